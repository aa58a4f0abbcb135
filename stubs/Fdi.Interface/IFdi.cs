// Stand-in for the outside provider interface library: only the members FdiTestApp calls.
using System;
using System.Windows;
using Fdi.Interface.Dataset;
using Fdi.Interface.HealthCheck;

namespace Fdi.Interface
{
    public interface IFdi : IDisposable
    {
        IAbout About { get; }

        IHealthCheck HealthCheck { get; }

        bool HasDatasetParameters { get; }

        bool IsDatasetCloningSupported { get; }

        IDataset CreateDataset(string workspace);

        IDataset CreateDataset(Guid sourceDatasetId, string workspace);

        /// <summary>
        /// Null when the workspace holds no dataset with that id.
        /// </summary>
        IDataset GetDataset(Guid id, string workspace);
    }

    public interface IAbout
    {
        string ApplicationName { get; }

        Version ApplicationVersion { get; }

        Version FdiVersion { get; }

        string FdiName { get; }

        string[] DetectorModels { get; }
    }

    public interface ISimulatorSettingsWindowProvider
    {
        Window GetSettingsWindow();
    }
}

namespace Fdi.Interface.ApplicationLogger
{
    public interface IApplicationLogger
    {
        void LogInfo(string message, string originator = null);

        void LogWarn(string message, Exception exception = null, string originator = null);

        void LogError(string message, Exception exception = null, string originator = null);

        void LogPerformance(string message, TimeSpan timeSpan, string originator = null);
    }
}

namespace Fdi.Interface.HealthCheck
{
    public enum HealthStatus
    {
        Unknown,
        Ok,
        Warning,
        Error
    }

    public interface IHealthCheck
    {
        HealthStatus Status { get; }

        string Hint { get; }

        event EventHandler StatusChanged;

        event EventHandler HintChanged;
    }
}

namespace Fdi.Interface.Exceptions
{
    public class FdiException : Exception
    {
        public FdiException(string message) : base(message)
        {
        }
    }
}
