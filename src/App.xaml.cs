/*
 * Registers the two FDI service factories with ServiceLocator in the application constructor, so
 * they exist before any window or view model resolves them.
 */
using Fdi.Interface;
using System.Windows;
using FdiTestApp.Common;
using FdiTestApp.Model.FdiServiceModel;
using FdiTestApp.Model.FdiDiscoveryServiceModel;

namespace FdiTestApp
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        public App()
        {
            RegisterServices();
        }

        private void RegisterServices()
        {
            ServiceLocator.RegisterService<IFdiService>(() => new FdiService());
            ServiceLocator.RegisterService<IFdiDiscoveryService>(() => new FdiDiscoveryService());
        }
    }
}
