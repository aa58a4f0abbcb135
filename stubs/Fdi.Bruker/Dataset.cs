// Stand-in for the Bruker provider, which drives a device: a dataset that simulates its acquisition
// on the input image files and keeps parameters and results in its folder.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Fdi.Interface.ApplicationLogger;
using Fdi.Interface.Dataset;
using Fdi.Interface.Dataset.AcquisitionReporter;
using Fdi.Interface.Dataset.Parameters;
using Fdi.Interface.Dataset.Results;
using Fdi.Interface.Exceptions;

namespace Fdi.Bruker.FdiModel
{
    public class Dataset : IDataset
    {
        internal const string FileName = "dataset.xml";

        private static readonly TimeSpan TimePerImage = TimeSpan.FromSeconds(1);
        private static readonly TimeSpan Tick = TimeSpan.FromMilliseconds(100);

        private readonly string folder;
        private readonly IApplicationLogger logger;
        private readonly DatasetParameters parameters;
        private readonly Results results;
        private readonly AcquisitionReporter reporter = new AcquisitionReporter();
        private bool isSetUp;
        private volatile bool isRunning;
        private volatile bool stopRequested;

        /// <summary>
        /// Takes its parameters and results from what was saved, where there is any.
        /// </summary>
        internal Dataset(Guid id, string folder, IApplicationLogger logger, XElement saved)
        {
            Id = id;
            this.folder = folder;
            this.logger = logger;
            parameters = new DatasetParameters(id);
            results = new Results(folder);
            foreach (var parameter in saved?.Element("Parameters")?.Elements() ?? Enumerable.Empty<XElement>())
            {
                parameters.All[parameter.Name.LocalName].Text = parameter.Value;
            }
            var savedResults = saved?.Element("Results");
            if (savedResults != null)
            {
                results.Load(savedResults);
            }
            foreach (var parameter in parameters.All.Values)
            {
                parameter.Changed += (sender, args) =>
                {
                    Save();
                    RaiseStateChanged();
                };
            }
        }

        public Guid Id { get; }

        public string SetupHint => isSetUp ? "Dataset is set up" : "Set up the dataset before acquiring";

        public string CanAcquireHint => AcquireProblem ?? "Ready to acquire";

        public bool CanSetup => !isRunning;

        public bool CanAcquire => AcquireProblem == null;

        public IAcquisitionReporter AcquisitionReporter => reporter;

        public IResults Results => results;

        public IDatasetParameters Parameters => parameters;

        public event EventHandler SetupHintChanged;

        public event EventHandler CanSetupChanged;

        public event EventHandler CanAcquireChanged;

        public event EventHandler CanAcquireHintChanged;

        private string AcquireProblem =>
            isRunning ? "An acquisition is running"
            : !isSetUp ? SetupHint
            : parameters.All.Where(p => !p.Value.IsValid).Select(p => $"{p.Key}: {p.Value.IsValidHint}").FirstOrDefault();

        public void Setup()
        {
            isSetUp = true;
            logger.LogInfo($"Dataset {Id} set up", Fdi.Originator);
            RaiseStateChanged();
        }

        public void Acquire(IAcquisitionParameters acquisitionParameters)
        {
            if (!CanAcquire)
            {
                throw new FdiException(CanAcquireHint);
            }
            var files = acquisitionParameters.InputImageFiles;
            var missing = files.FirstOrDefault(file => !File.Exists(file));
            if (missing != null)
            {
                throw new FdiException($"Input image file not found: {missing}");
            }

            stopRequested = false;
            isRunning = true;
            RaiseStateChanged();
            var watch = Stopwatch.StartNew();
            var estimatedTime = TimeSpan.FromTicks(TimePerImage.Ticks * files.Count);
            var left = estimatedTime;
            var state = AcquisitionState.Finished;
            try
            {
                for (var index = 0; index < files.Count && state != AcquisitionState.Stopped; index++)
                {
                    reporter.Report(AcquisitionState.Running, estimatedTime, left, $"Acquiring image {index + 1} of {files.Count}");
                    for (var spent = TimeSpan.Zero; spent < TimePerImage; spent += Tick)
                    {
                        if (stopRequested)
                        {
                            state = AcquisitionState.Stopped;
                            break;
                        }
                        Thread.Sleep(Tick);
                        left -= Tick;
                        reporter.Report(AcquisitionState.Running, estimatedTime, left, reporter.Description);
                    }
                    if (state != AcquisitionState.Stopped)
                    {
                        var metadata = parameters.All.ToDictionary(p => p.Key, p => (object)p.Value.Text);
                        results.Add(files[index], acquisitionParameters, metadata);
                        Save();
                    }
                }
            }
            finally
            {
                isRunning = false;
                reporter.Report(state, estimatedTime, left, $"Acquisition {state.ToString().ToLowerInvariant()}");
                logger.LogPerformance($"Dataset {Id} acquisition {state}", watch.Elapsed, Fdi.Originator);
                RaiseStateChanged();
            }
        }

        public void Stop()
        {
            stopRequested = true;
        }

        public void Reset()
        {
            Stop();
            results.Clear();
            reporter.Report(AcquisitionState.Idle, TimeSpan.Zero, TimeSpan.Zero, "Reset");
            Save();
            logger.LogInfo($"Dataset {Id} reset", Fdi.Originator);
        }

        public void StartBatchAcquisition()
        {
            logger.LogInfo($"Dataset {Id} batch acquisition started", Fdi.Originator);
        }

        public void StopBatchAcquisition()
        {
            logger.LogInfo($"Dataset {Id} batch acquisition stopped", Fdi.Originator);
        }

        internal XElement ParametersToXml()
        {
            return new XElement("Parameters", parameters.All.Select(p => new XElement(p.Key, p.Value.Text)));
        }

        internal void Save()
        {
            // Results lock themselves while they change, so a save never reads a half-changed list.
            lock (results)
            {
                new XElement("Dataset", ParametersToXml(), results.ToXml()).Save(Path.Combine(folder, FileName));
            }
        }

        private void RaiseStateChanged()
        {
            SetupHintChanged?.Invoke(this, EventArgs.Empty);
            CanSetupChanged?.Invoke(this, EventArgs.Empty);
            CanAcquireChanged?.Invoke(this, EventArgs.Empty);
            CanAcquireHintChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public class AcquisitionReporter : IAcquisitionReporter
    {
        private AcquisitionState acquisitionState;
        private TimeSpan estimatedTime;
        private TimeSpan estimatedTimeLeft;
        private string description = string.Empty;

        public AcquisitionState AcquisitionState => acquisitionState;

        public TimeSpan EstimatedTime => estimatedTime;

        public TimeSpan EstimatedTimeLeft => estimatedTimeLeft;

        public string Description => description;

        public event EventHandler StateChanged;

        public event EventHandler EstimatedTimeChanged;

        public event EventHandler EstimatedTimeLeftChanged;

        public event EventHandler DescriptionChanged;

        /// <summary>
        /// The estimated time is stored before the time left, so a listener of either sees both.
        /// </summary>
        internal void Report(AcquisitionState state, TimeSpan estimated, TimeSpan left, string text)
        {
            Change.Set(this, ref acquisitionState, state, StateChanged);
            Change.Set(this, ref estimatedTime, estimated, EstimatedTimeChanged);
            Change.Set(this, ref estimatedTimeLeft, left, EstimatedTimeLeftChanged);
            Change.Set(this, ref description, text, DescriptionChanged);
        }
    }
}
