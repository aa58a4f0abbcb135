/*
 * Contract for the service that holds the open FDI, lists the names that can be opened, switches
 * between them by name and exposes a logger.
 */
using System;
using System.Collections.Generic;
using FdiTestApp.Model.FdiServiceModel.LoggerModel;
using Fdi.Interface;

namespace FdiTestApp.Model.FdiServiceModel
{
    public interface IFdiService
    {
        FdiLogger Logger { get; }

        IFdi Fdi { get; }

        string SelectedFdi { get; }

        List<string> AvailableFdis { get; }

        event EventHandler FdiChanged;

        void OpenFdi(string fdiName);
    }
}
