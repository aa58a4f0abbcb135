/*
 * Exposes name and version details of the currently open FDI for an about view, reading each value
 * from FdiService.Fdi.About on every get.
 */
using FdiTestApp.Common;
using System;
using System.Linq;

namespace FdiTestApp.MainWindow.Fdi.About
{
    public class FdiAboutViewModel : ViewModelBase
    {
        public string ApplicationName => FdiService.Fdi.About.ApplicationName;

        public Version ApplicationVersion => FdiService.Fdi.About.ApplicationVersion;

        public Version FdiVersion => FdiService.Fdi.About.FdiVersion;

        public string FdiName => FdiService.Fdi.About.FdiName;

        /// <summary>
        /// First() throws when DetectorModels is empty.
        /// </summary>
        public string SelectedDetector => DetectorModels.First();

        public string[] DetectorModels => FdiService.Fdi.About.DetectorModels;
    }
}
