/*
 * Builds the panel view models against the shared IFdiService registered by AppServices, which is
 * the same instance every test here uses. Because that service outlives each test, every test
 * first opens the provider it needs instead of relying on state left by another test. The log
 * panel and the datasets panel subscribe to the service when they are constructed. Their tests
 * unhook those handlers right away so that later events from other tests do not reach them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;
using FdiTestApp.Common;
using FdiTestApp.MainWindow.Fdi.About;
using FdiTestApp.MainWindow.Fdi.Datasets;
using FdiTestApp.MainWindow.Fdi.HealthCheck;
using FdiTestApp.MainWindow.Fdi.Logger;
using FdiTestApp.Model.FdiServiceModel;
using FdiTestApp.Model.FdiServiceModel.LoggerModel;
using Xunit;

namespace FdiTestApp.Tests
{
    /// <summary>
    /// The panels of an open provider, built on the registered IFdiService as the main window builds
    /// them.
    /// </summary>
    public class PanelTests
    {
        /// <summary>
        /// Reading this property runs AppServices' static constructor, which registers the services
        /// before the first lookup.
        /// </summary>
        private static IFdiService FdiService => AppServices.FdiService;

        [Fact]
        public void AboutPanelSelectsTheFirstDetector()
        {
            FdiService.OpenFdi("Simulator");

            var about = new FdiAboutViewModel();

            // The panel is expected to select the first detector model of the open provider.
            Assert.Equal(FdiService.Fdi.About.DetectorModels[0], about.SelectedDetector);
        }

        [Fact]
        public void HealthCheckPanelNotifiesChangesOfTheProvidersStatusAndHint()
        {
            FdiService.OpenFdi("Bruker");
            var healthCheck = new FdiHealthCheckViewModel();
            var changed = new List<string>();
            healthCheck.PropertyChanged += (sender, args) => changed.Add(args.PropertyName);

            // Opening another provider disposes the one the panel watches.
            FdiService.OpenFdi("Velox");

            // Exactly these two notifications are expected, Status before Hint, and no other
            // property changes.
            Assert.Equal(new[] { "Status", "Hint" }, changed);
        }

        [Fact]
        public void LogPanelCopiesTheEarlierMessages()
        {
            FdiService.OpenFdi("Bruker");

            var log = new LoggerViewModel();
            // Handler builds a delegate with the same target and method as the subscribed one.
            // Delegate equality depends on exactly those two, so this removal succeeds.
            FdiService.Logger.LogMessageAdded -= AppServices.Handler<EventHandler<EventArgs<LogMessage>>>(log, "Logger_LogMessageAdded");

            Assert.NotEmpty(log.LogMessages);
            // The panel's collection must match the logger's messages element by element and in
            // order.
            Assert.Equal(FdiService.Logger.LogMessages, log.LogMessages);
        }

        [Fact]
        public void DatasetsPanelReopensTheRecentDatasets()
        {
            FdiService.OpenFdi("Bruker");
            var ids = new ObservableCollection<Guid> { Guid.NewGuid(), Guid.NewGuid() };
            // The file goes in the current working directory, where the datasets panel is expected
            // to read it.
            var file = Path.Combine(Directory.GetCurrentDirectory(), "datasetids.xml");
            // Written as MainWindowView writes the recent datasets when it closes.
            using (var stream = new FileStream(file, FileMode.Create))
            using (var writer = XmlWriter.Create(stream))
            {
                // This serializer matches the collection's runtime type,
                // ObservableCollection<Guid>, so that reading it back yields the same ids.
                new DataContractSerializer(ids.GetType()).WriteObject(writer, ids);
            }

            try
            {
                var datasets = new DatasetsViewModel();
                FdiService.FdiChanged -= AppServices.Handler<EventHandler>(datasets, "FdiService_FdiChanged");

                // The recent ids must come back in the order they were written.
                Assert.Equal(ids, datasets.RecentDatasets);
                // Loading saved datasets is expected to mark a dataset as created.
                Assert.True(datasets.IsDatasetCreated);
            }
            finally
            {
                // The file is removed even when an assertion fails, so that it cannot affect later
                // runs.
                File.Delete(file);
            }
        }
    }
}
