/*
 * Holds the single open FDI instance and the list of names that can be opened. OpenFdi disposes
 * the current instance before creating the next. It raises FdiChanged on both success and failure,
 * so listeners see every change, including a reset to null.
 */
using Fdi.Interface;
using FdiTestApp.Model.FdiServiceModel.LoggerModel;
using System;
using System.Collections.Generic;

namespace FdiTestApp.Model.FdiServiceModel
{
    public class FdiService : IFdiService
    {
        private const string BrukerProviderName = "Bruker";
        private const string VeloxProviderName = "Velox";
        private const string SimulatorProviderName = "Simulator";

        public IFdi Fdi { get; private set; }

        public string SelectedFdi { get; private set; }

        public List<string> AvailableFdis { get; } = new List<string>();

        public event EventHandler FdiChanged;

        public FdiLogger Logger { get; } = new FdiLogger();

        public FdiService()
        {
            AvailableFdis.Add(BrukerProviderName);
            AvailableFdis.Add(VeloxProviderName);
            AvailableFdis.Add(SimulatorProviderName);
        }

        public void OpenFdi(string fdiName)
        {
            try
            {
                Fdi?.Dispose();

                // Example: OpenFdi("Simulator") matches SimulatorProviderName and stores an
                // instance built with the shared Logger. Any name outside the three constants
                // throws InvalidOperationException.
                Fdi = CreateFdi(fdiName);
                SelectedFdi = fdiName;
                FdiChanged?.Invoke(this, EventArgs.Empty);
            }
            catch (System.Exception)
            {
                Fdi?.Dispose();
                Fdi = null;
                SelectedFdi = null;
                FdiChanged?.Invoke(this, EventArgs.Empty);
                // On failure Fdi and SelectedFdi end up null and listeners are notified; the
                // original exception still reaches the caller.
                throw;
            }
        }

        private IFdi CreateFdi(string fdiName)
        {
            switch (fdiName)
            {
                case BrukerProviderName:
                    return new global::Fdi.Bruker.FdiModel.Fdi(Logger);
                case VeloxProviderName:
                    return new global::Fdi.Bruker.FdiModel.Fdi(Logger);
                case SimulatorProviderName:
                    return new global::Fdi.Bruker.FdiModel.Fdi(Logger);
                default:
                    throw new InvalidOperationException($"Canot create fdi instance for fdi: {fdiName}");
            }
        }
    }
}
