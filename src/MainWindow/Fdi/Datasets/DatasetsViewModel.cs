/*
 * Manages datasets for the window. It keeps a list of recent dataset ids read from an XML file in
 * the current directory. It creates new or cloned datasets through FdiService.Fdi inside a
 * workspace folder and shows the selected one as the active view model. Setting SelectedDataset is
 * the central path: both create commands go through it, and it fetches and wraps the dataset or
 * drops a missing id from RecentDatasets. IsDatasetCreated follows whether RecentDatasets has
 * entries, through its collection-changed handler.
 */
using Fdi.Interface;
using FdiTestApp.Common;
using FdiTestApp.MainWindow.Fdi.Datasets.Dataset;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;
using System.Windows;
using System.Xml;

namespace FdiTestApp.MainWindow.Fdi.Datasets
{
    public class DatasetsViewModel : ViewModelBase
    {
        private DatasetViewModel activeDataset;
        private Guid selectedDataset;
        private bool isDatasetCreated = false;

        private ObservableCollection<DatasetViewModel> DatasetList = new ObservableCollection<DatasetViewModel>();

        private readonly string datasetIdsFile = Path.Combine(Directory.GetCurrentDirectory(), "datasetids.xml");

        private readonly string datasetsWorkspace = Path.Combine(Directory.GetCurrentDirectory(), "datasetsWorkspace");

        public ObservableCollection<Guid> RecentDatasets { get; } = new ObservableCollection<Guid>();

        public DatasetsViewModel()
        {
            // Subscribed before LoadDatasetIds so that each id read from the file raises the
            // handler and sets IsDatasetCreated.
            RecentDatasets.CollectionChanged += RecentDatasets_CollectionChanged;

            // Must run before FdiChanged is subscribed, because that handler calls
            // RaiseCanExecuteChanged on the clone command.
            CreateCommands();

            if (File.Exists(datasetIdsFile)) LoadDatasetIds();

            if (!Directory.Exists(datasetsWorkspace)) Directory.CreateDirectory(datasetsWorkspace);

            FdiService.FdiChanged += FdiService_FdiChanged;
        }

        /// <summary>
        /// When the Fdi instance changes, re-checks the clone command, whose availability depends
        /// on Fdi not being null, and refreshes the cloning-supported binding.
        /// </summary>
        private void FdiService_FdiChanged(object sender, EventArgs e)
        {
            CreateNewDatasetBasedOnSelectedCommand.RaiseCanExecuteChanged();
            OnPropertyChanged("IsDatasetCloningSupported");
        }

        private void CreateCommands()
        {
            CreateNewDatasetCommand = Command.CreateCommand(
                p =>
                {
                    DatasetViewModel newDataset = new DatasetViewModel(FdiService.Fdi.CreateDataset(this.datasetsWorkspace));

                    DatasetList.Add(newDataset);
                    RecentDatasets.Add(newDataset.Id);
                    // Assigning through the property reloads the dataset from the workspace and
                    // makes it ActiveDataset, so each creation that succeeds adds two view models
                    // to DatasetList.
                    SelectedDataset = newDataset.Id;
                },
                null);

            CreateNewDatasetBasedOnSelectedCommand = Command.CreateCommand(
                p =>
                {
                    // Clones the dataset whose id is currently selected.
                    DatasetViewModel newDataset = new DatasetViewModel(FdiService.Fdi.CreateDataset(this.SelectedDataset, this.datasetsWorkspace));

                    DatasetList.Add(newDataset);
                    RecentDatasets.Add(newDataset.Id);
                    SelectedDataset = newDataset.Id;
                },
                () => SelectedDataset != Guid.Empty && FdiService.Fdi != null);
        }

        public Command CreateNewDatasetBasedOnSelectedCommand { get; set; }

        private void RecentDatasets_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // The flag is reassigned on every change, so PropertyChanged fires even when the value
            // stays the same.
            if (RecentDatasets.Count > 0) IsDatasetCreated = true;
            else IsDatasetCreated = false;
        }

        private void LoadDatasetIds()
        {
            XmlDocument doc = new XmlDocument();
            // Expects a root element whose children each hold one GUID as text; an empty root adds
            // nothing.
            doc.Load(this.datasetIdsFile);

            XmlElement root = doc.DocumentElement;

            if (root == null) return;

            foreach (XmlNode node in root.ChildNodes)
            {
                // A malformed entry makes Guid.Parse throw out of the constructor, and duplicate
                // ids are added as they stand.
                this.RecentDatasets.Add(Guid.Parse(node.InnerText));
            }
        }

        public bool IsDatasetCreated
        {
            get => this.isDatasetCreated;
            set
            {
                this.isDatasetCreated = value;
                OnPropertyChanged("IsDatasetCreated");
            }
        }

        public DatasetViewModel ActiveDataset
        {
            get => activeDataset;
            set
            {
                activeDataset = value;
                OnPropertyChanged("ActiveDataset");
            }
        }

        public Guid SelectedDataset
        {
            get => selectedDataset;
            set
            {
                try
                {
                    // Stored before the lookup, so the id stays selected even when the lookup
                    // fails or throws.
                    this.selectedDataset = value;
                    var dataset = FdiService.Fdi.GetDataset(value, this.datasetsWorkspace);

                    if (dataset == null)
                    {
                        MessageBox.Show($"Dataset with id={value.ToString()} does not exist.", "Unable to retrieve dataset", MessageBoxButton.OK, MessageBoxImage.Information);
                        // When the dataset is missing, ActiveDataset keeps its previous value.
                        if (RecentDatasets.Contains(value)) RecentDatasets.Remove(value);
                    }
                    else
                    {
                        DatasetViewModel datasetModel = new DatasetViewModel(dataset);

                        // DatasetList grows on every selection, including reselecting the same id.
                        DatasetList.Add(datasetModel);
                        ActiveDataset = datasetModel;
                    }
                }
                catch (global::Fdi.Interface.Exceptions.FdiException e)
                {
                    MessageBox.Show(e.Message, "Unable to retrieve dataset", MessageBoxButton.OK, MessageBoxImage.Warning);
                }

                // Raised for found, missing and failed lookups alike, so bindings and the clone
                // command follow the new id.
                OnPropertyChanged("SelectedDataset");
                CreateNewDatasetBasedOnSelectedCommand.RaiseCanExecuteChanged();
            }
        }

        public Command CreateNewDatasetCommand { get; set; }

        public bool IsDatasetCloningSupported => FdiService.Fdi.IsDatasetCloningSupported;
    }
}
