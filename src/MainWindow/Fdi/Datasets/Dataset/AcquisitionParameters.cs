/*
 * Holds three settable integers and a list of input image file names behind the
 * IAcquisitionParameters interface.
 */
using Fdi.Interface.Dataset;
using System.Collections.Generic;

namespace FdiTestApp.MainWindow.Fdi.Datasets.Dataset
{
    class AcquisitionParameters : IAcquisitionParameters
    {
        public int X { get; set; }
        public int Y { get; set; }
        public int Z { get; set; }
        public List<string> InputImageFiles { get; set; }
    }
}
