/*
 * In-memory application logger. Each Log method builds a LogMessage whose Originator defaults to
 * "Fdi" and hands it to AddLogMessage. AddLogMessage appends the message to LogMessages and raises
 * LogMessageAdded synchronously on the calling thread.
 */
namespace FdiTestApp.Model.FdiServiceModel.LoggerModel
{
    using Fdi.Interface.ApplicationLogger;
    using FdiTestApp.Common;
    using System;
    using System.Collections.Generic;

    public class FdiLogger : IApplicationLogger
    {
        public event EventHandler<EventArgs<LogMessage>> LogMessageAdded;

        public List<LogMessage> LogMessages { get; } = new List<LogMessage>();

        public void LogInfo(string message, string originator = null)
        {
            AddLogMessage(new LogMessage()
            {
                MessageType = MessageTypes.Info,
                Message = message,
                Originator = originator??"Fdi",
            });
        }

        public void LogWarn(string message, System.Exception exception = null, string originator = null)
        {
            AddLogMessage(new LogMessage()
            {
                MessageType = MessageTypes.Warn,
                Message = $"{message}{(exception != null? Environment.NewLine: "")}{exception}",
                Originator = originator??"Fdi",
            });
        }

        public void LogError(string message, System.Exception exception = null, string originator = null)
        {
            AddLogMessage(new LogMessage()
            {
                MessageType = MessageTypes.Error,
                Message = $"{message}{(exception != null? Environment.NewLine: "")}{exception}",
                Originator = originator??"Fdi",
            });
        }

        public void LogPerformance(string message, TimeSpan timeSpan, string originator = null)
        {
            // The TimeSpan prefixes the text in its default format; for example, 1.5 seconds gives
            // "00:00:01.5000000 message".
            AddLogMessage(new LogMessage()
            {
                MessageType = MessageTypes.Performance,
                Message = $"{timeSpan} {message}",
                Originator = originator??"Fdi",
            });
        }

        public void AddLogMessage(LogMessage logMessage)
        {
            LogMessages.Add(logMessage);
            this.LogMessageAdded?.Invoke(this, new EventArgs<LogMessage>(logMessage));
        }
    }
}
