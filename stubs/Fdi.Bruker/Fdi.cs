// Stand-in for the Bruker provider, which drives a device: it simulates the device and keeps each
// dataset in a folder of the workspace, so that every job of FdiTestApp can run without one.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Xml.Linq;
using Fdi.Interface;
using Fdi.Interface.ApplicationLogger;
using Fdi.Interface.Dataset;
using Fdi.Interface.Exceptions;
using Fdi.Interface.HealthCheck;

namespace Fdi.Bruker.FdiModel
{
    public class Fdi : IFdi, IAbout, ISimulatorSettingsWindowProvider
    {
        internal const string Originator = "Bruker";

        private readonly IApplicationLogger logger;
        private readonly HealthCheck healthCheck = new HealthCheck();
        private readonly Dictionary<string, Dataset> datasets = new Dictionary<string, Dataset>();

        public Fdi(IApplicationLogger logger)
        {
            this.logger = logger;
            healthCheck.Report(HealthStatus.Ok, "Simulator ready");
            logger.LogInfo("Simulator started", Originator);
        }

        private static AssemblyName RunningApplication => (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName();

        public IAbout About => this;

        public IHealthCheck HealthCheck => healthCheck;

        public bool HasDatasetParameters => true;

        public bool IsDatasetCloningSupported => true;

        public string ApplicationName => RunningApplication.Name;

        public Version ApplicationVersion => RunningApplication.Version;

        public Version FdiVersion => typeof(Fdi).Assembly.GetName().Version;

        public string FdiName => "Bruker simulator";

        public string[] DetectorModels { get; } = { "Simulated BSE detector", "Simulated EDS detector" };

        public IDataset CreateDataset(string workspace)
        {
            return CreateDataset(workspace, null);
        }

        public IDataset CreateDataset(Guid sourceDatasetId, string workspace)
        {
            var source = (Dataset)GetDataset(sourceDatasetId, workspace)
                ?? throw new FdiException($"Dataset {sourceDatasetId} does not exist");
            return CreateDataset(workspace, new XElement("Dataset", source.ParametersToXml()));
        }

        public IDataset GetDataset(Guid id, string workspace)
        {
            var folder = Path.Combine(workspace, id.ToString());
            if (!datasets.TryGetValue(folder, out var dataset) && Directory.Exists(folder))
            {
                var saved = XElement.Load(Path.Combine(folder, Dataset.FileName));
                dataset = datasets[folder] = new Dataset(id, folder, logger, saved);
                logger.LogInfo($"Dataset {id} loaded", Originator);
            }
            return dataset;
        }

        private Dataset CreateDataset(string workspace, XElement saved)
        {
            var id = Guid.NewGuid();
            var folder = Path.Combine(workspace, id.ToString());
            Directory.CreateDirectory(folder);
            var dataset = datasets[folder] = new Dataset(id, folder, logger, saved);
            dataset.Save();
            logger.LogInfo($"Dataset {id} created", Originator);
            return dataset;
        }

        public Window GetSettingsWindow()
        {
            return new Window { Title = "Simulator settings", Width = 320, Height = 160, Content = FdiName };
        }

        public void Dispose()
        {
            foreach (var dataset in datasets.Values)
            {
                dataset.Stop();
            }
            healthCheck.Report(HealthStatus.Unknown, "Simulator closed");
            logger.LogInfo("Simulator closed", Originator);
        }
    }

    public class HealthCheck : IHealthCheck
    {
        private HealthStatus status;
        private string hint;

        public HealthStatus Status => status;

        public string Hint => hint;

        public event EventHandler StatusChanged;

        public event EventHandler HintChanged;

        internal void Report(HealthStatus newStatus, string newHint)
        {
            Change.Set(this, ref status, newStatus, StatusChanged);
            Change.Set(this, ref hint, newHint, HintChanged);
        }
    }

    internal static class Change
    {
        /// <summary>
        /// Stores the value and raises the event when it differs from the stored one.
        /// </summary>
        internal static void Set<T>(object sender, ref T field, T value, EventHandler changed)
        {
            if (!Equals(field, value))
            {
                field = value;
                changed?.Invoke(sender, EventArgs.Empty);
            }
        }
    }
}
