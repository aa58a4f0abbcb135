/*
 * Lists the FDI names known to FdiService and opens the one chosen through SelectedFdiDefinition.
 * A command shows the FDI's settings window when the current FDI provides one. FdiChanged
 * refreshes the selection binding and the command state. The window's Loaded and Closed events
 * toggle CanOpenSettingsWindow and re-query the command.
 */
using Fdi.Interface;
using FdiTestApp.Common;
using System;
using System.Collections.ObjectModel;
using System.Windows;

namespace FdiTestApp.MainWindow.FdiSelector
{
    public class FdiSelectorViewModel : ViewModelBase
    {
        public ObservableCollection<string> AvailableFdiDefinitions { get; } = new ObservableCollection<string>();

        private Window fdiSettingsWindow;
        private bool fdiCanBeSetup = false;
        private bool canOpenSettingsWindow = true;

        public FdiSelectorViewModel()
        {
            // The names are copied once at construction; later changes to FdiService.AvailableFdis
            // are not reflected here.
            Initialize();
            FdiService.FdiChanged += FdiService_FdiChanged;
            // Created with the Command defaults, so SetupFdi runs queued on the UI thread and any
            // exception it throws is logged rather than propagated.
            SetupFdiCommand = Command.CreateCommand((param) => SetupFdi(), () => CanSetupFdi());
        }

        private void FdiService_FdiChanged(object sender, EventArgs e)
        {
            OnPropertyChanged(nameof(SelectedFdiDefinition));
            SetupFdiCommand.RaiseCanExecuteChanged();
        }

        private void Initialize()
        {
            foreach (var fdiDefinition in FdiService.AvailableFdis)
            {
                AvailableFdiDefinitions.Add(fdiDefinition);
            }
        }

        public Command SetupFdiCommand { get; }

        public bool FdiCanBeSetup
        {
            get { return fdiCanBeSetup; }
            set { fdiCanBeSetup = value; OnPropertyChanged(nameof(FdiCanBeSetup)); }
        }

        public bool CanOpenSettingsWindow
        {
            get { return canOpenSettingsWindow; }
            set { canOpenSettingsWindow = value; OnPropertyChanged(nameof(CanOpenSettingsWindow)); }
        }

        private bool CanSetupFdi()
        {
            // Runs on every CanExecute query and updates FdiCanBeSetup as a side effect, so
            // bindings follow the current FDI.
            FdiCanBeSetup = FdiService.Fdi is ISimulatorSettingsWindowProvider;
            return FdiCanBeSetup;
        }

        public string SelectedFdiDefinition
        {
            get
            {
                return FdiService.SelectedFdi;
            }
            set
            {
                // The setter raises no change itself; the getter always reads
                // FdiService.SelectedFdi, and FdiChanged notifies bindings.
                FdiService.OpenFdi(value);
            }
        }

        private void SetupFdi()
        {
            // Relies on CanSetupFdi having confirmed the provider interface before the command was
            // enabled.
            fdiSettingsWindow = (FdiService.Fdi as ISimulatorSettingsWindowProvider).GetSettingsWindow();
            fdiSettingsWindow.Closed += FdiSettingsWindow_Closed;
            fdiSettingsWindow.Loaded += FdiSettingsWindow_Loaded;
            fdiSettingsWindow.Show();
        }

        private void FdiSettingsWindow_Loaded(object sender, EventArgs e)
        {
            CanOpenSettingsWindow = false;
            // Each handler unsubscribes after its single use, because every SetupFdi call creates
            // a new window with new subscriptions.
            fdiSettingsWindow.Loaded -= FdiSettingsWindow_Loaded;
            SetupFdiCommand.RaiseCanExecuteChanged();
        }

        private void FdiSettingsWindow_Closed(object sender, EventArgs e)
        {
            CanOpenSettingsWindow = true;
            fdiSettingsWindow.Closed -= FdiSettingsWindow_Closed;
            SetupFdiCommand.RaiseCanExecuteChanged();
        }
    }
}
