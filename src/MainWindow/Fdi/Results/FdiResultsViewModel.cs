/*
 * View models for result trees: channel groups hold image groups, which hold images. Both group
 * types create their collection in the constructor and queue EnableCollectionSynchronization to
 * the UI dispatcher, using each collection as its own lock, so that WPF bindings lock on it while
 * reading. Each image offers a lazily created command that opens the folder containing its file.
 */
namespace FdiTestApp.MainWindow.Fdi.Results
{
    using Common;
    using System;
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Threading;

    public class ChannelGroupViewModel : ViewModelBase
    {
        public ChannelGroupViewModel()
        {
            this.ImageGroups = new ObservableCollection<ImageGroupViewModel>();
            // The call is queued at Background priority because it belongs on the UI thread, while
            // this constructor may run elsewhere. Without Application.Current, synchronization is
            // never enabled.
            Application.Current?.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                BindingOperations.EnableCollectionSynchronization(ImageGroups, ImageGroups);
            }));
        }

        public Guid ChannelId { get; set; }

        public string ChannelName { get; set; }

        public ObservableCollection<ImageGroupViewModel> ImageGroups { get; set; }
    }

    public class ImageGroupViewModel : ViewModelBase
    {
        public ImageGroupViewModel()
        {
            this.Images = new ObservableCollection<ImageViewModel>();

            Application.Current?.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                BindingOperations.EnableCollectionSynchronization(Images, Images);
            }));
        }

        public string ImageName { get; set; }

        public ObservableCollection<ImageViewModel> Images { get; set; }
    }

    public class ImageViewModel : ViewModelBase
    {
        public string ImagePath { get; set; }
        public Guid ChannelId { get; set; }
        public Guid ImageId { get; set; }

        public string AcquisitionParameters { get; set; }

        public System.Collections.Generic.Dictionary<string,string> Metadata { get; set; }

        /// <summary>
        /// True only when Metadata is non-null and has at least one entry; a null Metadata makes
        /// the lifted comparison false.
        /// </summary>
        public bool MetadataAvialable => Metadata?.Count > 0;

        private Command openImage;
        public Command OpenImageCommand
        {
            get
            {
                return this.openImage ?? (this.openImage = Command.CreateCommand(this.OpenImageFile, null));
            }
        }

        private void OpenImageFile(object url)
        {
            // Passes the file's directory, not the file itself, to Process.Start; a missing file
            // shows a message box instead.
            if (System.IO.File.Exists(ImagePath))
            {
                System.Diagnostics.Process.Start(System.IO.Path.GetDirectoryName(ImagePath));
            }
            else
            {
                MessageBox.Show("Image file does not exist.");
            }
        }
    }
}
