using System;
using FdiTestApp.Common;
using FdiTestApp.Model.FdiDiscoveryServiceModel;
using FdiTestApp.Model.FdiServiceModel;
using Xunit;

// The tests share the ServiceLocator's services, as the program does.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FdiTestApp.Tests
{
    /// <summary>
    /// The services as App.RegisterServices registers them; App itself is a WPF Application, which
    /// does not run here.
    /// </summary>
    internal static class AppServices
    {
        static AppServices()
        {
            ServiceLocator.RegisterService<IFdiService>(() => new FdiService());
            ServiceLocator.RegisterService<IFdiDiscoveryService>(() => new FdiDiscoveryService());
        }

        internal static IFdiService FdiService => ServiceLocator.GetService<IFdiService>();

        internal static IFdiDiscoveryService FdiDiscoveryService => ServiceLocator.GetService<IFdiDiscoveryService>();

        /// <summary>
        /// A view model's private event handler, so that a test can take it off again: handlers
        /// that marshal to the WPF dispatcher fail here once their event is raised.
        /// </summary>
        internal static T Handler<T>(object viewModel, string name) where T : Delegate
        {
            return (T)Delegate.CreateDelegate(typeof(T), viewModel, name);
        }
    }
}
