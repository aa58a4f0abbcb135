/*
 * Adapts one IDataset for WPF binding: most properties read straight through to the dataset, its
 * Results and its AcquisitionReporter, and dataset events are turned into PropertyChanged and
 * can-execute notifications. The constructor reads the global parameter-support flag, stores the
 * dataset, then Initialize subscribes to events and rebuilds channel and image view models from
 * any results already present, and only then are the commands created. While acquiring,
 * ImageResultAvailable and ChannelListChanged events append to the Channels tree incrementally.
 * Every acquisition parameter appears as a string property plus IsValid, IsValidHint and
 * IsAvailable companions, all gated on advancedAcquisitionSupported.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using FdiTestApp.Common;
using FdiTestApp.MainWindow.Fdi.Results;
using Fdi.Interface.Dataset;
using Fdi.Interface.Dataset.AcquisitionReporter;
using Fdi.Interface.Dataset.Results;
using System.IO;
using System.Windows.Threading;
using System.Reflection;

namespace FdiTestApp.MainWindow.Fdi.Datasets.Dataset
{
    public class DatasetViewModel : ViewModelBase
    {
        /// <summary>
        /// Assigned once in the constructor; nothing read from it is cached here, so every
        /// forwarding property reflects the dataset's current state at the moment of the get.
        /// </summary>
        private IDataset dataset;

        /// <summary>
        /// Holds elapsed seconds (estimated total minus estimated remaining), not a fraction or
        /// percentage; AcquireCommand resets it to 0 before each run.
        /// </summary>
        private double progress;

        /// <summary>
        /// Assigned only in the constructor from FdiService.Fdi.HasDatasetParameters, so
        /// SetupRequired and HasAcquisitionParameters never change and are never re-notified.
        /// </summary>
        private bool advancedAcquisitionSupported;

        /// <summary>
        /// Tree of channel groups, each holding image groups; built by BuildChannelsList and
        /// extended by the ChannelListChanged and ImageResultAvailable handlers.
        /// </summary>
        private ObservableCollection<ChannelGroupViewModel> channels;

        private bool resultAvailable;

        /// <summary>
        /// Toggled by ShowOrHideElementsPopUpSuggestionsCommand; purely view state with no link to
        /// the dataset.
        /// </summary>
        private bool elementSuggestionsPopUpVisible;

        private bool acquisitionModePopUpVisible;

        /// <summary>
        /// Defaults to a fixed image file in a subfolder beside the executing assembly;
        /// AcquireCommand passes it as the single entry of InputImageFiles.
        /// </summary>
        public string InputImageFile { get; set; } = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "BrukerTestImages", "testBSEImage3.tif");
        /// <summary>
        /// This and the other Results-backed properties below have no backing field; they re-read
        /// dataset.Results on each get and only raise change notification where a handler calls
        /// OnPropertyChanged for them.
        /// </summary>
        public Dictionary<Guid, IEnumerable<IImageResult>> ImageResultsByChannelId
        {
            get
            {
                return dataset.Results.ImageResultsByChannelId;
            }
        }

        public IEnumerable<Guid> ChannelList
        {
            get
            {
                return dataset.Results.ChannelList;
            }
        }

        public Dictionary<Guid, IChannelMetadata> ChannelMetadaByChannelId
        {
            get
            {
                return dataset.Results.ChannelMetadaByChannelId;
            }
        }

        public ObservableCollection<ChannelGroupViewModel> Channels
        {
            get
            {
                return channels;
            }
            set
            {
                channels = value;
                OnPropertyChanged(nameof(Channels));
            }
        }

        /// <summary>
        /// Re-announced by Results_ImageResultAvailable, so bindings re-read the list each time a
        /// new image result arrives.
        /// </summary>
        public List<IResultFile> ExtraFiles
        {
            get
            {
                return dataset.Results.ExtraFiles;
            }
        }

        public Guid Id
        {
            get
            {
                return dataset.Id;
            }
        }

        public string SetupHint
        {
            get
            {
                return dataset.SetupHint;
            }
        }

        /// <summary>
        /// Exposes the dataset's CanAcquireHint; the CanAcquireHintChanged handler raises the
        /// notification for this name.
        /// </summary>
        public string AcquireHint
        {
            get
            {
                return dataset.CanAcquireHint;
            }
        }

        /// <summary>
        /// Always the inverse of HasAcquisitionParameters; both depend only on the flag fixed at
        /// construction.
        /// </summary>
        public bool SetupRequired
        {
            get
            {
                return !advancedAcquisitionSupported;
            }
        }

        public bool HasAcquisitionParameters
        {
            get
            {
                return advancedAcquisitionSupported;
            }
        }

        public Command SetupDatasetCommand { get; set; }

        public Command AcquireCommand { get; set; }

        public Command StopCommand { get; set; }

        /// <summary>
        /// Plain auto-properties with no change notification; AcquireCommand copies X, Y and Z into
        /// the AcquisitionParameters, and ShowImageResults overwrites them from the last stored
        /// result.
        /// </summary>
        public int XValue { get; set; }

        public int YValue { get; set; }

        public int ZValue { get; set; }

        /// <summary>
        /// This and the three properties after it forward to dataset.AcquisitionReporter; the
        /// StateChanged, EstimatedTimeChanged, EstimatedTimeLeftChanged and DescriptionChanged
        /// handlers raise their notifications.
        /// </summary>
        public AcquisitionState AcquisitionState
        {
            get
            {
                return dataset.AcquisitionReporter.AcquisitionState;
            }
        }

        public TimeSpan EstimatedTime
        {
            get
            {
                return dataset.AcquisitionReporter.EstimatedTime;
            }
        }

        public TimeSpan EstimatedTimeLeft
        {
            get
            {
                return dataset.AcquisitionReporter.EstimatedTimeLeft;
            }
        }

        public string Description
        {
            get
            {
                return dataset.AcquisitionReporter.Description;
            }
        }

        public bool ResultAvailable
        {
            get
            {
                return resultAvailable;
            }
            set
            {
                resultAvailable = value;
                OnPropertyChanged(nameof(ResultAvailable));
            }
        }

        /// <summary>
        /// Bound as elapsed seconds; for example an estimate of 120 s with 30 s left gives 90.
        /// </summary>
        public double Progress
        {
            get
            {
                return progress;
            }
            set
            {
                progress = value;
                OnPropertyChanged(nameof(Progress));
            }
        }

        public Command ResetCommand
        {
            get; private set;
        }

        /// <summary>
        /// The flag must be read and the dataset stored before Initialize, because Initialize reads
        /// ChannelList from dataset.Results and HookupToAcquisitionPropertyEvents checks the flag.
        /// </summary>
        public DatasetViewModel(IDataset dataset)
        {
            advancedAcquisitionSupported = FdiService.Fdi.HasDatasetParameters;
            this.dataset = dataset;
            Initialize();
            CreateCommands(dataset);
            
        }

        /// <summary>
        /// Builds every command; the dataset is passed in and captured by the lambdas rather than
        /// read from the field.
        /// </summary>
        private void CreateCommands(IDataset dataset)
        {
            
            // No can-execute predicate is given, yet the CanAcquireChanged handler still calls
            // RaiseCanExecuteChanged on it alongside AcquireCommand.
            StopCommand = Command.CreateCommand(p =>
            {
                dataset.Stop();
            });
            StopCommand.IsExecutedOnUiThread = false;

            // Both toggle commands only flip a popup flag and, unlike the dataset commands, keep
            // the default IsExecutedOnUiThread setting.
            ShowOrHideAcqModePopUpSuggestionsCommand = Command.CreateCommand(p =>
            {
                AcquisitionModePopUpVisible = !AcquisitionModePopUpVisible;
            });

            ShowOrHideElementsPopUpSuggestionsCommand = Command.CreateCommand(p =>
            {
                ElementSuggestionsPopUpVisible = !ElementSuggestionsPopUpVisible;
            });

            // Can-execute defers to dataset.CanSetup and is re-queried by the CanSetupChanged
            // handler.
            SetupDatasetCommand = Command.CreateCommand(p =>
            {
                dataset.Setup();
            }, () =>
            {
                return dataset.CanSetup;
            });
            SetupDatasetCommand.IsExecutedOnUiThread = false;

            // Can-execute defers to dataset.CanAcquire, re-queried on CanAcquireChanged and
            // whenever any parameter's validity, hint or availability changes.
            AcquireCommand = Command.CreateCommand(p =>
            {
                // Building the parameters sits inside the try, so StopBatchAcquisition in the
                // finally runs even if that step, StartBatchAcquisition or Acquire throws.
                try
                {
                    AcquisitionParameters parameters = new AcquisitionParameters()
                    {
                        X = XValue,
                        Y = YValue,
                        Z = ZValue,
                        InputImageFiles = new List<string> { InputImageFile }
                    };

                    // Reset before acquiring so progress from a previous run does not carry over
                    // until the first EstimatedTimeLeftChanged event.
                    Progress = 0;
                    dataset.StartBatchAcquisition();
                    dataset.Acquire(parameters);
                }
                finally
                {
                    // Pairs with StartBatchAcquisition; the finally makes the pair hold on both
                    // success and exception paths, and the exception still propagates.
                    dataset.StopBatchAcquisition();
                }
            }, () =>
            {
                return dataset.CanAcquire;
            });
            // Acquire is the only command also flagged IsAsynchronous and ShowWaitCursor; Stop,
            // Setup, Acquire and Reset all set IsExecutedOnUiThread to false.
            AcquireCommand.IsExecutedOnUiThread = false;
            AcquireCommand.IsAsynchronous = true;
            AcquireCommand.ShowWaitCursor = true;

            ResetCommand = Command.CreateCommand(p =>
            {
                dataset.Reset();
            });
            ResetCommand.IsExecutedOnUiThread = false;
        }

        /// <summary>
        /// Creates the channel collection, wires events, then, only when the dataset already has
        /// channels, restores ResultAvailable, progress and the channel/image tree from existing
        /// results.
        /// </summary>
        private void Initialize()
        {
            Channels = new ObservableCollection<ChannelGroupViewModel>();
            // Posted at Background priority through the application dispatcher;
            // EnableCollectionSynchronization registers Channels as its own lock object so WPF
            // bindings can accept changes made to it from other threads. When Application.Current
            // is null the ?. skips this step entirely.
            System.Windows.Application.Current?.Dispatcher.BeginInvoke(
                DispatcherPriority.Background, new Action(() =>
                {
                    BindingOperations.EnableCollectionSynchronization(Channels, Channels);
                }));

            InitializeEventHandlers();

            // With no channels yet, ResultAvailable stays false and Progress stays 0; later events
            // fill in the tree.
            if (!ChannelList.Any())
            {
                return;
            }

            ResultAvailable = true;

            // Same calculation as the EstimatedTimeLeftChanged handler, applied once so a dataset
            // opened mid-run or after a run shows its elapsed seconds straight away.
            Progress = EstimatedTime.TotalSeconds - EstimatedTimeLeft.TotalSeconds;
            OnPropertyChanged(nameof(EstimatedTimeLeft));

            // Channels must exist before ShowImageResults, which only attaches images to groups
            // already in the collection.
            BuildChannelsList();

            ShowImageResults();
        }

        /// <summary>
        /// For each channel group that has stored results, adds one image group per result, in the
        /// stored order.
        /// </summary>
        private void ShowImageResults()
        {
            foreach (var channel in Channels)
            {
                if (!ImageResultsByChannelId.ContainsKey(channel.ChannelId))
                {
                    continue;
                }
                // Materialized once so the last element and the full loop both use the same
                // snapshot of the sequence.
                var imageResults = ImageResultsByChannelId[channel.ChannelId].ToList();
                // An empty result list gives null here, and that channel is skipped without
                // touching X, Y or Z.
                var imageResult = imageResults.LastOrDefault();

                if (imageResult == null)
                {
                    continue;
                }
                // Channels are visited in collection order, so the X, Y, Z left behind are those
                // of the last result in the last channel that has any.
                XValue = imageResult.AcquisitionParameters.X;
                YValue = imageResult.AcquisitionParameters.Y;
                ZValue = imageResult.AcquisitionParameters.Z;
                foreach (var iResult in imageResults)
                {
                    // Each result is fetched again by Id from dataset.Results; ids for which
                    // GetImageResult returns null are skipped, and imageResult is reused as the
                    // loop variable.
                    imageResult = dataset.Results.GetImageResult(iResult.Id);
                    if (imageResult != null)
                    {
                        var imageGroupViewModel = CreateImageGroup(imageResult);
                        channel.ImageGroups.Add(imageGroupViewModel);
                    }   
                }
               
            }
            
        }

        /// <summary>
        /// Maps dataset, reporter, results and parameter events onto change notifications; none of
        /// the handlers are ever detached.
        /// </summary>
        private void InitializeEventHandlers()
        {
            dataset.CanAcquireChanged += (sender, args) =>
            {
                AcquireCommand.RaiseCanExecuteChanged();
                StopCommand.RaiseCanExecuteChanged();
            };

            // Recomputes elapsed seconds, e.g. total 300 s and 45 s left gives Progress 255, then
            // re-announces EstimatedTimeLeft because it has no setter of its own.
            dataset.AcquisitionReporter.EstimatedTimeLeftChanged += (sender, args) =>
            {
                Progress = EstimatedTime.TotalSeconds - EstimatedTimeLeft.TotalSeconds;
                OnPropertyChanged(nameof(EstimatedTimeLeft));
            };

            dataset.SetupHintChanged += (sender, args) =>
            {
                OnPropertyChanged(nameof(SetupHint));
            };

            dataset.CanSetupChanged += (sender, args) =>
            {
                SetupDatasetCommand.RaiseCanExecuteChanged();
            };

            dataset.CanAcquireHintChanged += (sender, args) =>
            {
                OnPropertyChanged(nameof(AcquireHint));
            };

            dataset.AcquisitionReporter.StateChanged += (sender, args) =>
            {
                OnPropertyChanged(nameof(AcquisitionState));
            };

            dataset.AcquisitionReporter.EstimatedTimeChanged += (sender, args) =>
            {
                OnPropertyChanged(nameof(EstimatedTime));
            };

            dataset.AcquisitionReporter.DescriptionChanged += (sender, args) =>
            {
                OnPropertyChanged(nameof(Description));
            };

            // Named methods rather than lambdas because these handlers also restructure Channels,
            // not just raise notifications.
            dataset.Results.ChannelListChanged += Results_ChannelListChanged;
            dataset.Results.ImageResultAvailable += Results_ImageResultAvailable;
            // Parameter events are only subscribed when the flag is set; otherwise the method
            // returns before touching dataset.Parameters.
            HookupToAcquisitionPropertyEvents();
        }

        /// <summary>
        /// Runs for each new image result; it sets ResultAvailable even when the result's channel
        /// is not in Channels.
        /// </summary>
        private void Results_ImageResultAvailable(object sender, IImageResult imageResult)
        {
            ResultAvailable = true;
            var imageGroupViewModel = CreateImageGroup(imageResult);
            // Matches on ChannelId; if no group matches, the ?. on the next line discards the new
            // image group.
            var channel = Channels.FirstOrDefault(p => p.ChannelId == imageResult.ChannelId);
            channel?.ImageGroups.Add(imageGroupViewModel);
            OnPropertyChanged(nameof(ExtraFiles));
        }

        /// <summary>
        /// Wraps a single result in a group holding exactly one ImageViewModel, named after the
        /// file without its extension, e.g. a path ending in img01.tif gives img01.
        /// </summary>
        private ImageGroupViewModel CreateImageGroup(IImageResult imageResult)
        {
            ImageGroupViewModel imageGroup = new ImageGroupViewModel()
            {
                ImageName = Path.GetFileNameWithoutExtension(imageResult.ImagePath)
            };
            // AcquisitionParameters is rendered as "X, Y, Z", e.g. 10, 20, 0 becomes "10, 20, 0";
            // Metadata is cast to Dictionary<string, object>, so a result whose Metadata has
            // another runtime type makes the cast throw InvalidCastException.
            imageGroup.Images.Add(new ImageViewModel()
            {
                ImagePath = imageResult.ImagePath,
                ChannelId = imageResult.ChannelId,
                ImageId = imageResult.Id,
                AcquisitionParameters = imageResult.AcquisitionParameters.X + ", " + imageResult.AcquisitionParameters.Y + ", " + imageResult.AcquisitionParameters.Z,
                Metadata = TranslateMetadata((Dictionary<string, object>)imageResult.Metadata)
            });
            return imageGroup;
        }

        /// <summary>
        /// Copies each entry with its value's ToString(); keys come from a dictionary so Add never
        /// meets a duplicate, but a null value would make ToString throw.
        /// </summary>
        private Dictionary<string, string> TranslateMetadata(Dictionary<string, object> metadata)
        {
            Dictionary<string, string> translatedMetadata = new Dictionary<string, string>();
            foreach (var metadataProperty in metadata)
            {
                translatedMetadata.Add(metadataProperty.Key, metadataProperty.Value.ToString());
            }
            return translatedMetadata;
        }

        /// <summary>
        /// Requires a non-empty ChannelList, since First() throws on an empty sequence; Initialize
        /// returns early before calling it in that case.
        /// </summary>
        private void BuildChannelsList()
        {
            // The presence of the first channel id is the only check, so a tree that already
            // starts with that channel is left as is and never rebuilt.
            if (Channels.Any(channelGroup => channelGroup.ChannelId == ChannelList.First()))
            {
                return;
            }

            // Otherwise the existing groups are dropped and the tree is rebuilt in ChannelList
            // order.
            if (Channels.Count > 0)
            {
                Channels.Clear();
            }

            foreach (var channel in ChannelList)
            {
                // Each group is titled with the metadata name followed by the id in brackets; a
                // channel with no metadata entry makes the indexer throw KeyNotFoundException.
                Channels.Add(new ChannelGroupViewModel()
                {
                    ChannelId = channel,
                    ChannelName = ChannelMetadaByChannelId[channel].Name + " [" + channel + "]"
                });
            }         
        }

        /// <summary>
        /// Inspects only the last id in ChannelList, so each event adds at most one group, and only
        /// when no group has that id.
        /// </summary>
        private void Results_ChannelListChanged(object sender, EventArgs e)
        {
            if (Channels.SingleOrDefault(channel => channel.ChannelId == ChannelList.LastOrDefault()) == null)
            {
                Channels.Add(new ChannelGroupViewModel()
                {
                    ChannelId = ChannelList.LastOrDefault(),
                    ChannelName = ChannelMetadaByChannelId[ChannelList.LastOrDefault()].Name + " [" + ChannelList.LastOrDefault() + "]"
                });
            }
        }

        /// <summary>
        /// Subscribes the same handler set to all eleven parameters, so a change on any one of them
        /// refreshes the flags of every parameter.
        /// </summary>
        private void HookupToAcquisitionPropertyEvents()
        {
            if (!advancedAcquisitionSupported)
            {
                return;
            }
            HookupToAcquisitionPropertyEvents(dataset.Parameters.Elements);
            HookupToAcquisitionPropertyEvents(dataset.Parameters.AcquisitionMode);
            HookupToAcquisitionPropertyEvents(dataset.Parameters.DwellTime);
            HookupToAcquisitionPropertyEvents(dataset.Parameters.XRaySpacing);
            HookupToAcquisitionPropertyEvents(dataset.Parameters.GrainSize);
            HookupToAcquisitionPropertyEvents(dataset.Parameters.BseThreshold);
            HookupToAcquisitionPropertyEvents(dataset.Parameters.TileImageHfw);
            HookupToAcquisitionPropertyEvents(dataset.Parameters.ExternalDatasetId);
            HookupToAcquisitionPropertyEvents(dataset.Parameters.BseHighVoltage);
            HookupToAcquisitionPropertyEvents(dataset.Parameters.SystemType);
            HookupToAcquisitionPropertyEvents(dataset.Parameters.ProcessingRecipe);
        }

        /// <summary>
        /// The handlers ignore sender, which is why each one raises notifications for all eleven
        /// properties of its kind and re-queries AcquireCommand.
        /// </summary>
        private void HookupToAcquisitionPropertyEvents(global::Fdi.Interface.Dataset.Parameters.IDataSetParameter parameter)
        {
            // Validity feeds both the per-parameter indicators and, through
            // RaiseCanExecuteChanged, whether AcquireCommand can run.
            parameter.IsValidChanged += (sender, args) =>
            {
                OnPropertyChanged(nameof(AcquisitionPropertyDwellTimeIsValid));
                OnPropertyChanged(nameof(AcquisitionPropertyElementsIsValid));
                OnPropertyChanged(nameof(AcquisitionPropertyAcquisitionModeIsValid));
                OnPropertyChanged(nameof(AcquisitionPropertyXRaySpacingIsValid));
                OnPropertyChanged(nameof(AcquisitionPropertyGrainSizeIsValid));
                OnPropertyChanged(nameof(AcquisitionPropertyBseThresholdIsValid));
                OnPropertyChanged(nameof(AcquisitionPropertyTileImageHfwIsValid));
                OnPropertyChanged(nameof(AcquisitionPropertyExternalDatasetIdIsValid));
                OnPropertyChanged(nameof(AcquisitionPropertyBseHighVoltageIsValid));
                OnPropertyChanged(nameof(AcquisitionPropertyProcessingRecipeIsValid));
                OnPropertyChanged(nameof(AcquisitionPropertySystemTypeIsValid));
                AcquireCommand.RaiseCanExecuteChanged();
            };
            // Hint changes also re-query AcquireCommand, even though only the hint text changed.
            parameter.IsValidHintChanged += (sender, args) =>
            {
                OnPropertyChanged(nameof(AcquisitionPropertyDwellTimeIsValidHint));
                OnPropertyChanged(nameof(AcquisitionPropertyElementsIsValidHint));
                OnPropertyChanged(nameof(AcquisitionPropertyAcquisitionModeIsValidHint));
                OnPropertyChanged(nameof(AcquisitionPropertyXRaySpacingIsValidHint));
                OnPropertyChanged(nameof(AcquisitionPropertyGrainSizeIsValidHint));
                OnPropertyChanged(nameof(AcquisitionPropertyBseThresholdIsValidHint));
                OnPropertyChanged(nameof(AcquisitionPropertyTileImageHfwIsValidHint));
                OnPropertyChanged(nameof(AcquisitionPropertyExternalDatasetIdIsValidHint));
                OnPropertyChanged(nameof(AcquisitionPropertyBseHighVoltageIsValidHint));
                OnPropertyChanged(nameof(AcquisitionPropertyProcessingRecipeIsValidHint));
                OnPropertyChanged(nameof(AcquisitionPropertySystemTypeIsValidHint));
                AcquireCommand.RaiseCanExecuteChanged();
            };
            // Availability changes follow the same pattern, refreshing all eleven IsAvailable
            // properties.
            parameter.IsAvailableChanged += (sender, args) =>
            {
                OnPropertyChanged(nameof(AcquisitionPropertyDwellTimeIsAvailable));
                OnPropertyChanged(nameof(AcquisitionPropertyElementsIsAvailable));
                OnPropertyChanged(nameof(AcquisitionPropertyAcquisitionModeIsAvailable));
                OnPropertyChanged(nameof(AcquisitionPropertyXRaySpacingIsAvailable));
                OnPropertyChanged(nameof(AcquisitionPropertyGrainSizeIsAvailable));
                OnPropertyChanged(nameof(AcquisitionPropertyBseThresholdIsAvailable));
                OnPropertyChanged(nameof(AcquisitionPropertyTileImageHfwIsAvailable));
                OnPropertyChanged(nameof(AcquisitionPropertyExternalDatasetIdIsAvailable));
                OnPropertyChanged(nameof(AcquisitionPropertyBseHighVoltageIsAvailable));
                OnPropertyChanged(nameof(AcquisitionPropertyProcessingRecipeIsAvailable));
                OnPropertyChanged(nameof(AcquisitionPropertySystemTypeIsAvailable));
                AcquireCommand.RaiseCanExecuteChanged();
            };
        }

        /// <summary>
        /// Getter returns a fixed placeholder message when parameters are unsupported, otherwise
        /// the value's ToString(); the setter silently ignores input in that case.
        /// </summary>
        public string AcquisitionPropertyDwellTime
        {
            get
            {
                if (!advancedAcquisitionSupported)
                {
                    return "Acquisition Properties not supported";
                }
                return dataset.Parameters.DwellTime.Value.ToString();
            }
            set
            {
                if (!advancedAcquisitionSupported)
                {
                    return;
                }
                // double.Parse uses the current culture and throws on text that is empty, null or
                // not a number; unlike the Elements and AcquisitionMode setters, no change
                // notification is raised here.
                dataset.Parameters.DwellTime.Value = double.Parse(value);
            }
        }

        /// <summary>
        /// The &amp;&amp; short-circuits, so dataset.Parameters is not read when parameters are
        /// unsupported.
        /// </summary>
        public bool AcquisitionPropertyDwellTimeIsValid
        {
            get
            {
                return advancedAcquisitionSupported && dataset.Parameters.DwellTime.IsValid;
            }
        }

        /// <summary>
        /// Unlike IsValid and IsAvailable this is not gated on the flag; the ?. only guards a null
        /// Parameters object and then yields null.
        /// </summary>
        public string AcquisitionPropertyDwellTimeIsValidHint
        {
            get
            {
                return dataset.Parameters?.DwellTime.IsValidHint;
            }
        }

        public bool AcquisitionPropertyDwellTimeIsAvailable
        {
            get
            {
                return advancedAcquisitionSupported && dataset.Parameters.DwellTime.IsAvailable;
            }
        }

        /// <summary>
        /// Getter joins the elements with a trailing ", ", e.g. O and Ca give "O, Ca, "; the
        /// setter's splitting accepts that form back unchanged.
        /// </summary>
        public string AcquisitionParameterElements
        {
            get
            {
                if (!advancedAcquisitionSupported)
                {
                    return "Acquisition Properties not supported";
                }
                string allParameterElements = "";
                // ToList takes a snapshot of the collection before the loop reads it.
                foreach (string element in dataset.Parameters.Elements.GetElements().ToList())
                {
                    allParameterElements += element + ", ";
                }
                return allParameterElements;
            }
            set
            {
                if (!advancedAcquisitionSupported)
                {
                    return;
                }
                // Clear is called on the collection GetElements returns before SetElements is
                // handed the new list.
                dataset.Parameters.Elements.GetElements().Clear();
                // Splits on commas, trims each piece and drops empty ones, so "O, Ca, " becomes O
                // and Ca and an all-blank input sets an empty list.
                string[] elementInputs = value.Split(',');
                List<string> elementList = new List<string>();
                foreach (string elementInput in elementInputs)
                {
                    string element = elementInput.Trim();
                    if (!string.IsNullOrEmpty(element))
                    {
                        elementList.Add(element);
                    }
                }
                dataset.Parameters.Elements.SetElements(elementList);
                OnPropertyChanged(nameof(AcquisitionParameterElements));
            }
        }

        /// <summary>
        /// Returns null when unsupported; otherwise a fixed list in which "O, Ca" is a single entry
        /// that the Elements setter splits into two elements.
        /// </summary>
        public List<string> AcquisitionParameterElementSuggestions
        {
            get
            {
                if (!advancedAcquisitionSupported)
                {
                    return null;
                }
                return new List<string>() { "O", "Ca", "O, Ca", "I", "H", "Br", "F" };
            }
        }

        public Command ShowOrHideElementsPopUpSuggestionsCommand { get; set; }

        public bool ElementSuggestionsPopUpVisible
        {
            get
            {
                return elementSuggestionsPopUpVisible;
            }
            set
            {
                elementSuggestionsPopUpVisible = value;
                OnPropertyChanged(nameof(ElementSuggestionsPopUpVisible));
            }
        }

        public bool AcquisitionPropertyElementsIsValid
        {
            get
            {
                return advancedAcquisitionSupported && dataset.Parameters.Elements.IsValid;
            }
        }

        public string AcquisitionPropertyElementsIsValidHint
        {
            get
            {
                return dataset.Parameters?.Elements.IsValidHint;
            }
        }

        public bool AcquisitionPropertyElementsIsAvailable
        {
            get
            {
                return advancedAcquisitionSupported && dataset.Parameters.Elements.IsAvailable;
            }
        }
        /// <summary>
        /// Text is passed through unconverted in both directions, and the setter announces the
        /// change itself.
        /// </summary>
        public string AcquisitionParameterAcquisitionMode
        {
            get
            {
                if (!advancedAcquisitionSupported)
                {
                    return "Acquisition Properties not supported";
                }
                return dataset.Parameters.AcquisitionMode.Value;
            }
            set
            {
                if (!advancedAcquisitionSupported)
                {
                    return;
                }
                dataset.Parameters.AcquisitionMode.Value = value;
                OnPropertyChanged(nameof(AcquisitionParameterAcquisitionMode));
            }
        }

        /// <summary>
        /// Returns null when unsupported; otherwise a fresh list from GetAvailableAcquisitionModes
        /// on each get.
        /// </summary>
        public List<string> AcquisitionParameterAvailableAcquisitionModes
        {
            get
            {
                if (!advancedAcquisitionSupported)
                {
                    return null;
                }
                return dataset.Parameters.AcquisitionMode.GetAvailableAcquisitionModes().ToList();
            }
        }

        public bool AcquisitionPropertyAcquisitionModeIsValid
        {
            get
            {
                return advancedAcquisitionSupported && dataset.Parameters.AcquisitionMode.IsValid;
            }
        }

        public string AcquisitionPropertyAcquisitionModeIsValidHint
        {
            get
            {
                return dataset.Parameters?.AcquisitionMode.IsValidHint;
            }
        }

        public bool AcquisitionPropertyAcquisitionModeIsAvailable
        {
            get
            {
                return advancedAcquisitionSupported && dataset.Parameters.AcquisitionMode.IsAvailable;
            }
        }

        /// <summary>
        /// Toggled only by this command, mirroring the elements suggestions popup.
        /// </summary>
        public Command ShowOrHideAcqModePopUpSuggestionsCommand { get; set; }
        public bool AcquisitionModePopUpVisible
        {
            get
            {
                return acquisitionModePopUpVisible;
            }
            set
            {
                acquisitionModePopUpVisible = value;
                OnPropertyChanged(nameof(AcquisitionModePopUpVisible));
            }
        }

        /// <summary>
        /// Same gating and parsing as DwellTime: placeholder text when unsupported, double.Parse on
        /// set with no change notification.
        /// </summary>
        public string AcquisitionParameterXRaySpacing
        {
            get
            {
                if (!advancedAcquisitionSupported)
                {
                    return "Acquisition Properties not supported";
                }
                return dataset.Parameters.XRaySpacing.Value.ToString();
            }
            set
            {
                if (!advancedAcquisitionSupported)
                {
                    return;
                }
                dataset.Parameters.XRaySpacing.Value = double.Parse(value);
            }
        }

        public bool AcquisitionPropertyXRaySpacingIsValid
        {
            get
            {
                return advancedAcquisitionSupported && dataset.Parameters.XRaySpacing.IsValid;
            }
        }

        public string AcquisitionPropertyXRaySpacingIsValidHint
        {
            get
            {
                return dataset.Parameters?.XRaySpacing.IsValidHint;
            }
        }

        public bool AcquisitionPropertyXRaySpacingIsAvailable
        {
            get
            {
                return advancedAcquisitionSupported && dataset.Parameters.XRaySpacing.IsAvailable;
            }
        }

        /// <summary>
        /// Follows the DwellTime pattern; malformed text makes double.Parse throw out of the
        /// setter.
        /// </summary>
        public string AcquisitionParameterGrainSize
        {
            get
            {
                if (!advancedAcquisitionSupported)
                {
                    return "Acquisition Properties not supported";
                }
                return dataset.Parameters.GrainSize.Value.ToString();
            }
            set
            {
                if (!advancedAcquisitionSupported)
                {
                    return;
                }
                dataset.Parameters.GrainSize.Value = double.Parse(value);
            }
        }

        public bool AcquisitionPropertyGrainSizeIsValid
        {
            get
            {
                return advancedAcquisitionSupported && dataset.Parameters.GrainSize.IsValid;
            }
        }

        public string AcquisitionPropertyGrainSizeIsValidHint
        {
            get
            {
                return dataset.Parameters?.GrainSize.IsValidHint;
            }
        }

        public bool AcquisitionPropertyGrainSizeIsAvailable
        {
            get
            {
                return advancedAcquisitionSupported && dataset.Parameters.GrainSize.IsAvailable;
            }
        }

        /// <summary>
        /// Follows the DwellTime pattern, exposing the numeric value as text.
        /// </summary>
        public string AcquisitionParameterBseThreshold
        {
            get
            {
                if (!advancedAcquisitionSupported)
                {
                    return "Acquisition Properties not supported";
                }
                return dataset.Parameters.BseThreshold.Value.ToString();
            }
            set
            {
                if (!advancedAcquisitionSupported)
                {
                    return;
                }
                dataset.Parameters.BseThreshold.Value = double.Parse(value);
            }
        }

        public bool AcquisitionPropertyBseThresholdIsValid
        {
            get
            {
                return advancedAcquisitionSupported && dataset.Parameters.BseThreshold.IsValid;
            }
        }

        public string AcquisitionPropertyBseThresholdIsValidHint
        {
            get
            {
                return dataset.Parameters?.BseThreshold.IsValidHint;
            }
        }

        public bool AcquisitionPropertyBseThresholdIsAvailable
        {
            get
            {
                return advancedAcquisitionSupported && dataset.Parameters.BseThreshold.IsAvailable;
            }
        }

        /// <summary>
        /// Follows the DwellTime pattern for both get and set.
        /// </summary>
        public string AcquisitionParameterTileImageHfw
        {
            get
            {
                if (!advancedAcquisitionSupported)
                {
                    return "Acquisition Properties not supported";
                }
                return dataset.Parameters.TileImageHfw.Value.ToString();
            }
            set
            {
                if (!advancedAcquisitionSupported)
                {
                    return;
                }
                dataset.Parameters.TileImageHfw.Value = double.Parse(value);
            }
        }

        public bool AcquisitionPropertyTileImageHfwIsValid
        {
            get
            {
                return advancedAcquisitionSupported && dataset.Parameters.TileImageHfw.IsValid;
            }
        }

        public string AcquisitionPropertyTileImageHfwIsValidHint
        {
            get
            {
                return dataset.Parameters?.TileImageHfw.IsValidHint;
            }
        }

        public bool AcquisitionPropertyTileImageHfwIsAvailable
        {
            get
            {
                return advancedAcquisitionSupported && dataset.Parameters.TileImageHfw.IsAvailable;
            }
        }

        /// <summary>
        /// The only parameter converted with Guid.Parse, which throws FormatException on text that
        /// is not a valid GUID.
        /// </summary>
        public string AcquisitionParameterExternalDatasetId
        {
            get
            {
                if (!advancedAcquisitionSupported)
                {
                    return "Acquisition Properties not supported";
                }
                return dataset.Parameters.ExternalDatasetId.Value.ToString();
            }
            set
            {
                if (!advancedAcquisitionSupported)
                {
                    return;
                }
                dataset.Parameters.ExternalDatasetId.Value = Guid.Parse(value);
            }
        }

        public bool AcquisitionPropertyExternalDatasetIdIsValid
        {
            get
            {
                return advancedAcquisitionSupported && dataset.Parameters.ExternalDatasetId.IsValid;
            }
        }

        public string AcquisitionPropertyExternalDatasetIdIsValidHint
        {
            get
            {
                return dataset.Parameters?.ExternalDatasetId.IsValidHint;
            }
        }

        public bool AcquisitionPropertyExternalDatasetIdIsAvailable
        {
            get
            {
                return advancedAcquisitionSupported && dataset.Parameters.ExternalDatasetId.IsAvailable;
            }
        }

        /// <summary>
        /// Follows the DwellTime pattern, with double parsing on set.
        /// </summary>
        public string AcquisitionPropertyBseHighVoltage
        {
            get
            {
                if (!advancedAcquisitionSupported)
                {
                    return "Acquisition Properties not supported";
                }
                return dataset.Parameters.BseHighVoltage.Value.ToString();
            }
            set
            {
                if (!advancedAcquisitionSupported)
                {
                    return;
                }
                dataset.Parameters.BseHighVoltage.Value = double.Parse(value);
            }
        }

        public bool AcquisitionPropertyBseHighVoltageIsValid
        {
            get
            {
                return advancedAcquisitionSupported && dataset.Parameters.BseHighVoltage.IsValid;
            }
        }

        public string AcquisitionPropertyBseHighVoltageIsValidHint
        {
            get
            {
                return dataset.Parameters?.BseHighVoltage.IsValidHint;
            }
        }

        public bool AcquisitionPropertyBseHighVoltageIsAvailable
        {
            get
            {
                return advancedAcquisitionSupported && dataset.Parameters.BseHighVoltage.IsAvailable;
            }
        }

        /// <summary>
        /// String value passed through unconverted, like AcquisitionMode, but the setter raises no
        /// change notification.
        /// </summary>
        public string AcquisitionPropertySystemType
        {
            get
            {
                if (!advancedAcquisitionSupported)
                {
                    return "Acquisition Properties not supported";
                }
                return dataset.Parameters.SystemType.Value;
            }
            set
            {
                if (!advancedAcquisitionSupported)
                {
                    return;
                }
                dataset.Parameters.SystemType.Value = value;
            }
        }

        public bool AcquisitionPropertySystemTypeIsValid
        {
            get
            {
                return advancedAcquisitionSupported && dataset.Parameters.SystemType.IsValid;
            }
        }

        public string AcquisitionPropertySystemTypeIsValidHint
        {
            get
            {
                return dataset.Parameters?.SystemType.IsValidHint;
            }
        }

        public bool AcquisitionPropertySystemTypeIsAvailable
        {
            get
            {
                return advancedAcquisitionSupported && dataset.Parameters.SystemType.IsAvailable;
            }
        }


        /// <summary>
        /// String value passed through unconverted; like SystemType, no change notification is
        /// raised on set.
        /// </summary>
        public string AcquisitionPropertyProcessingRecipe
        {
            get
            {
                if (!advancedAcquisitionSupported)
                {
                    return "Acquisition Properties not supported";
                }
                return dataset.Parameters.ProcessingRecipe.Value;
            }
            set
            {
                if (!advancedAcquisitionSupported)
                {
                    return;
                }
                dataset.Parameters.ProcessingRecipe.Value = value;
            }
        }

        public bool AcquisitionPropertyProcessingRecipeIsValid
        {
            get
            {
                return advancedAcquisitionSupported && dataset.Parameters.ProcessingRecipe.IsValid;
            }
        }

        public string AcquisitionPropertyProcessingRecipeIsValidHint
        {
            get
            {
                return dataset.Parameters?.ProcessingRecipe.IsValidHint;
            }
        }

        public bool AcquisitionPropertyProcessingRecipeIsAvailable
        {
            get
            {
                return advancedAcquisitionSupported && dataset.Parameters.ProcessingRecipe.IsAvailable;
            }
        }
    }
}
