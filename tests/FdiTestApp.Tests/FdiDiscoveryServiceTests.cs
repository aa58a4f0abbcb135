/*
 * Checks that FdiDiscoveryService finds provider definitions in the XML files placed in the
 * application folder. The test writes its own files into the folder that holds the service's
 * assembly, scans, and checks the definitions found. It then deletes one file and scans again.
 * Each instance records the files it wrote so that Dispose removes them after the test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FdiTestApp.Model.FdiDiscoveryServiceModel;
using Xunit;

namespace FdiTestApp.Tests
{
    public class FdiDiscoveryServiceTests : IDisposable
    {
        private readonly string appFolder = Path.GetDirectoryName(typeof(FdiDiscoveryService).Assembly.Location);
        private readonly List<string> files = new List<string>();

        public void Dispose()
        {
            // This deletes every file the test wrote, including the one the test already removed.
            // File.Delete does not throw for a missing file.
            files.ForEach(File.Delete);
        }

        [Fact]
        public void ScanFindsOneDefinitionPerIdNextToTheApp()
        {
            Write("first.fdi.xml", "<Fdi id='one' name='First' />");
            // This file shares the id 'one' with the previous file, so the scan is expected to
            // keep a single definition for that id. Which name wins is not checked.
            Write("copy.fdi.xml", "<Fdi id='one' name='Copy' />");
            // The root element is Provider rather than Fdi, so the scan is expected to skip this
            // file.
            Write("other.fdi.xml", "<Provider id='three' name='Other' />");
            var second = Write("second.fdi.xml", "<Fdi id='two' name='Second' version='2.0' fdiPath='second.dll' />");
            var discovery = AppServices.FdiDiscoveryService;

            discovery.ScanForFdiDefinitions();

            // The ids are sorted before comparing because the test does not check the scan order.
            Assert.Equal(new[] { "one", "two" }, discovery.FdiDefinitions.Select(definition => definition.Id).OrderBy(id => id));
            var found = discovery.FdiDefinitions.Single(definition => definition.Id == "two");
            // XmlPath is expected to be the full path that Write returned.
            Assert.Equal(("Second", "2.0", "second.dll", second), (found.Name, found.Version, found.FdiPath, found.XmlPath));

            File.Delete(second);
            discovery.ScanForFdiDefinitions();

            // A second scan replaces the earlier results rather than adding to them.
            Assert.Equal("one", Assert.Single(discovery.FdiDefinitions).Id);
        }

        private string Write(string name, string xml)
        {
            var path = Path.Combine(appFolder, name);
            File.WriteAllText(path, xml);
            files.Add(path);
            return path;
        }
    }
}
