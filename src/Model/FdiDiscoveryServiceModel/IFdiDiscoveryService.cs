/*
 * Lets callers trigger a rescan for FDI definition files and then read the set that the last scan
 * found.
 */
using FdiTestApp.Model.FdiDiscoveryServiceModel.FdiDefinitionModel;
using System.Collections.Generic;

namespace FdiTestApp.Model.FdiDiscoveryServiceModel
{
    public interface IFdiDiscoveryService
    {
        void ScanForFdiDefinitions();

        IEnumerable<FdiDefinition> FdiDefinitions { get; }
    }
}
