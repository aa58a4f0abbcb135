/*
 * Finds *.fdi.xml files beside the executing assembly and in a fixed ProgramData folder, turns
 * each file whose root element is Fdi into an FdiDefinition, then keeps one definition per id. The
 * constructor runs the scan, so the list is filled as soon as the service exists. Calling
 * ScanForFdiDefinitions again clears and rebuilds the list. When an id repeats, a file in the
 * application directory wins.
 */
using FdiTestApp.Model.FdiDiscoveryServiceModel.FdiDefinitionModel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace FdiTestApp.Model.FdiDiscoveryServiceModel
{
    public class FdiDiscoveryService : IFdiDiscoveryService
    {
        public IEnumerable<FdiDefinition> FdiDefinitions => fdiDefinitions;
        private List<FdiDefinition> fdiDefinitions = new List<FdiDefinition>();
        private string exeAssemblyDirectoryPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        private readonly string programDataPath = @"C:\ProgramData\RENDARIO\FdiProviders\";

        public FdiDiscoveryService()
        {
            ScanForFdiDefinitions();
        }

        public void ScanForFdiDefinitions()
        {
            var executingDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            if (executingDirectory == null)
            {
                throw new InvalidOperationException("executing directory null");
            }

                var fdiDefinitionFilePaths = Directory.EnumerateFiles(executingDirectory, "*.fdi.xml");

                var fdiInProgramData = new List<string>();

                if (Directory.Exists(programDataPath))
                {
                    fdiInProgramData.AddRange(Directory.EnumerateFiles(programDataPath, "*.fdi.xml"));
                }

            // Clearing first keeps a rescan from piling entries on top of the previous scan's
            // results.
            fdiDefinitions.Clear();
            // Application-directory files come first in this order, so when no duplicate lies
            // there, the first ProgramData match is kept.
            foreach (var found in fdiDefinitionFilePaths.Concat(fdiInProgramData))
            {
                AddFoundFdiDefinition(found);
            }

            fdiDefinitions = FilterFdiDefinitions(fdiDefinitions);
        }

        private List<FdiDefinition> FilterFdiDefinitions(List<FdiDefinition> definitions)
        {
            // Definitions without an id attribute share the null key and are reduced to a single
            // entry.
            return definitions.GroupBy(p => p.Id)
                .Select(g =>
                {
                    if (g.Count() > 1)
                    {
                        // The folder comparison is an exact string match, so a difference in case
                        // or path form does not count as the application directory.
                        var fdiInApplicationDir = g.FirstOrDefault(i => Path.GetDirectoryName(i.XmlPath) == exeAssemblyDirectoryPath);
                        if (fdiInApplicationDir != null)
                        {
                            return fdiInApplicationDir;
                        }
                    }

                    return g.FirstOrDefault();

                })
                .ToList();
        }

        private void AddFoundFdiDefinition(string foundXml)
        {
            // XElement.Load throws on a malformed file, which ends the scan with the list only
            // partly rebuilt.
            var fdiXElement = XElement.Load(foundXml);
            // Any other root element is skipped, and each missing attribute becomes null.
            if (fdiXElement.Name.LocalName == "Fdi")
            {
                fdiDefinitions.Add(new FdiDefinition
                {
                    Name = fdiXElement.Attribute("name")?.Value,
                    Id = fdiXElement.Attribute("id")?.Value,
                    Version = fdiXElement.Attribute("version")?.Value,
                    FdiPath = fdiXElement.Attribute("fdiPath")?.Value,
                    XmlPath = foundXml
                });
            }
        }
    }
}
