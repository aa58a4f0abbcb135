/*
 * Checks that FdiLogger keeps one LogMessage per call, in call order. Each message holds its type,
 * its text and its originator. The logger also raises LogMessageAdded with the stored message.
 */
using System;
using System.Linq;
using FdiTestApp.Common;
using FdiTestApp.Model.FdiServiceModel.LoggerModel;
using Xunit;

namespace FdiTestApp.Tests
{
    public class FdiLoggerTests
    {
        [Fact]
        public void LogsEachKindWithItsTextAndOriginator()
        {
            var logger = new FdiLogger();
            var exception = new InvalidOperationException("broken");

            logger.LogInfo("info");
            logger.LogWarn("warn", exception, "Test");
            logger.LogError("error");
            logger.LogPerformance("load", TimeSpan.FromSeconds(1.5));

            Assert.Equal(
                new[] { MessageTypes.Info, MessageTypes.Warn, MessageTypes.Error, MessageTypes.Performance },
                logger.LogMessages.Select(message => message.MessageType));
            Assert.Equal(
                new[] { "info", "warn" + Environment.NewLine + exception, "error", "00:00:01.5000000 load" },
                logger.LogMessages.Select(message => message.Message));
            // Calls that give no originator are expected to get "Fdi".
            Assert.Equal(new[] { "Fdi", "Test", "Fdi", "Fdi" }, logger.LogMessages.Select(message => message.Originator));
        }

        [Fact]
        public void LogMessageAddedCarriesTheKeptMessage()
        {
            var logger = new FdiLogger();
            EventArgs<LogMessage> added = null;
            logger.LogMessageAdded += (sender, args) => added = args;

            logger.LogError("error", new InvalidOperationException("broken"), "Test");

            // Assert.Same requires the event to carry the very instance kept in LogMessages, not
            // an equal copy.
            Assert.Same(Assert.Single(logger.LogMessages), added.Data);
        }
    }
}
