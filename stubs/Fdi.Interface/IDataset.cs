// Stand-in for the outside provider interface library: only the members FdiTestApp calls.
using System;
using System.Collections.Generic;
using Fdi.Interface.Dataset.AcquisitionReporter;
using Fdi.Interface.Dataset.Parameters;
using Fdi.Interface.Dataset.Results;

namespace Fdi.Interface.Dataset
{
    public interface IDataset
    {
        Guid Id { get; }

        string SetupHint { get; }

        string CanAcquireHint { get; }

        bool CanSetup { get; }

        bool CanAcquire { get; }

        IAcquisitionReporter AcquisitionReporter { get; }

        IResults Results { get; }

        IDatasetParameters Parameters { get; }

        event EventHandler SetupHintChanged;

        event EventHandler CanSetupChanged;

        event EventHandler CanAcquireChanged;

        event EventHandler CanAcquireHintChanged;

        void Setup();

        void Acquire(IAcquisitionParameters parameters);

        void Stop();

        void Reset();

        void StartBatchAcquisition();

        void StopBatchAcquisition();
    }

    public interface IAcquisitionParameters
    {
        int X { get; }

        int Y { get; }

        int Z { get; }

        List<string> InputImageFiles { get; }
    }
}

namespace Fdi.Interface.Dataset.AcquisitionReporter
{
    public enum AcquisitionState
    {
        Idle,
        Running,
        Stopped,
        Finished
    }

    public interface IAcquisitionReporter
    {
        AcquisitionState AcquisitionState { get; }

        TimeSpan EstimatedTime { get; }

        TimeSpan EstimatedTimeLeft { get; }

        string Description { get; }

        event EventHandler StateChanged;

        event EventHandler EstimatedTimeChanged;

        event EventHandler EstimatedTimeLeftChanged;

        event EventHandler DescriptionChanged;
    }
}

namespace Fdi.Interface.Dataset.Results
{
    public interface IResults
    {
        Dictionary<Guid, IEnumerable<IImageResult>> ImageResultsByChannelId { get; }

        IEnumerable<Guid> ChannelList { get; }

        Dictionary<Guid, IChannelMetadata> ChannelMetadaByChannelId { get; }

        List<IResultFile> ExtraFiles { get; }

        event EventHandler ChannelListChanged;

        event EventHandler<IImageResult> ImageResultAvailable;

        IImageResult GetImageResult(Guid id);
    }

    public interface IImageResult
    {
        Guid Id { get; }

        Guid ChannelId { get; }

        string ImagePath { get; }

        IAcquisitionParameters AcquisitionParameters { get; }

        IDictionary<string, object> Metadata { get; }
    }

    public interface IChannelMetadata
    {
        string Name { get; }
    }

    public interface IResultFile
    {
    }
}

namespace Fdi.Interface.Dataset.Parameters
{
    public interface IDataSetParameter
    {
        bool IsValid { get; }

        string IsValidHint { get; }

        bool IsAvailable { get; }

        event EventHandler IsValidChanged;

        event EventHandler IsValidHintChanged;

        event EventHandler IsAvailableChanged;
    }

    public interface IDataSetParameter<T> : IDataSetParameter
    {
        T Value { get; set; }
    }

    public interface IElementsParameter : IDataSetParameter
    {
        /// <summary>
        /// The live list, not a copy.
        /// </summary>
        List<string> GetElements();

        void SetElements(List<string> elements);
    }

    public interface IAcquisitionModeParameter : IDataSetParameter<string>
    {
        IEnumerable<string> GetAvailableAcquisitionModes();
    }

    public interface IDatasetParameters
    {
        IElementsParameter Elements { get; }

        IAcquisitionModeParameter AcquisitionMode { get; }

        IDataSetParameter<double> DwellTime { get; }

        IDataSetParameter<double> XRaySpacing { get; }

        IDataSetParameter<double> GrainSize { get; }

        IDataSetParameter<double> BseThreshold { get; }

        IDataSetParameter<double> TileImageHfw { get; }

        IDataSetParameter<double> BseHighVoltage { get; }

        IDataSetParameter<Guid> ExternalDatasetId { get; }

        IDataSetParameter<string> SystemType { get; }

        IDataSetParameter<string> ProcessingRecipe { get; }
    }
}
