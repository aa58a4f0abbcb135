/*
 * Carries one discovered definition: the Fdi root element's attributes plus the path of the XML
 * file it was read from.
 */
namespace FdiTestApp.Model.FdiDiscoveryServiceModel.FdiDefinitionModel
{
    public class FdiDefinition
    {
        public string Name { get; set; }
        public string Version { get; set; }
        public string Id { get; set; }
        public string FdiPath { get; set; }
        public string XmlPath { get; set; }
    }
}
