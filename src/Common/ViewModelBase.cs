using System.ComponentModel;
using FdiTestApp.Model.FdiServiceModel;

namespace FdiTestApp.Common
{
    /// <summary>
    /// Base of every view model: raises PropertyChanged and gives the IFdiService registered in the
    /// ServiceLocator.
    /// </summary>
    public class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected IFdiService FdiService => ServiceLocator.GetService<IFdiService>();

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
