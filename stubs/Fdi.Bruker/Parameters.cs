// Stand-in for the Bruker provider, which drives a device: the acquisition parameters of a dataset,
// each checked by a plain rule.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Fdi.Interface.Dataset.Parameters;

namespace Fdi.Bruker.FdiModel
{
    public class DatasetParameters : IDatasetParameters
    {
        internal DatasetParameters(Guid datasetId)
        {
            All = new Dictionary<string, DatasetParameter>
            {
                [nameof(Elements)] = new ElementsParameter(),
                [nameof(AcquisitionMode)] = new AcquisitionModeParameter(),
                [nameof(DwellTime)] = new ValueParameter<double>(10, AboveZero),
                [nameof(XRaySpacing)] = new ValueParameter<double>(1, AboveZero),
                [nameof(GrainSize)] = new ValueParameter<double>(5, AboveZero),
                [nameof(BseThreshold)] = new ValueParameter<double>(0.5, AboveZero),
                [nameof(TileImageHfw)] = new ValueParameter<double>(100, AboveZero),
                [nameof(BseHighVoltage)] = new ValueParameter<double>(15, AboveZero),
                [nameof(ExternalDatasetId)] = new ValueParameter<Guid>(datasetId, value => value == Guid.Empty ? "Enter a dataset id" : string.Empty),
                [nameof(SystemType)] = new ValueParameter<string>("Simulator", value => string.Empty),
                [nameof(ProcessingRecipe)] = new ValueParameter<string>("Default", value => string.Empty),
            };
        }

        /// <summary>
        /// Every parameter by its name, in the order above.
        /// </summary>
        internal Dictionary<string, DatasetParameter> All { get; }

        public IElementsParameter Elements => (IElementsParameter)All[nameof(Elements)];

        public IAcquisitionModeParameter AcquisitionMode => (IAcquisitionModeParameter)All[nameof(AcquisitionMode)];

        public IDataSetParameter<double> DwellTime => (IDataSetParameter<double>)All[nameof(DwellTime)];

        public IDataSetParameter<double> XRaySpacing => (IDataSetParameter<double>)All[nameof(XRaySpacing)];

        public IDataSetParameter<double> GrainSize => (IDataSetParameter<double>)All[nameof(GrainSize)];

        public IDataSetParameter<double> BseThreshold => (IDataSetParameter<double>)All[nameof(BseThreshold)];

        public IDataSetParameter<double> TileImageHfw => (IDataSetParameter<double>)All[nameof(TileImageHfw)];

        public IDataSetParameter<double> BseHighVoltage => (IDataSetParameter<double>)All[nameof(BseHighVoltage)];

        public IDataSetParameter<Guid> ExternalDatasetId => (IDataSetParameter<Guid>)All[nameof(ExternalDatasetId)];

        public IDataSetParameter<string> SystemType => (IDataSetParameter<string>)All[nameof(SystemType)];

        public IDataSetParameter<string> ProcessingRecipe => (IDataSetParameter<string>)All[nameof(ProcessingRecipe)];

        private static string AboveZero(double value)
        {
            return value > 0 ? string.Empty : "Must be above zero";
        }
    }

    public abstract class DatasetParameter : IDataSetParameter
    {
        private string isValidHint = string.Empty;

        public bool IsValid => isValidHint.Length == 0;

        public string IsValidHint => isValidHint;

        /// <summary>
        /// The simulator offers every parameter in every mode.
        /// </summary>
        public bool IsAvailable => true;

        public event EventHandler IsValidChanged;

        public event EventHandler IsValidHintChanged;

        public event EventHandler IsAvailableChanged
        {
            add { }
            remove { }
        }

        /// <summary>
        /// Raised after every change of the value, once it is checked.
        /// </summary>
        internal event EventHandler Changed;

        /// <summary>
        /// The value as invariant text, as it is saved and given in the metadata of an image.
        /// </summary>
        internal abstract string Text { get; set; }

        /// <summary>
        /// Empty when the value is valid, else what is wrong with it.
        /// </summary>
        protected abstract string Check();

        protected void OnValueChanged()
        {
            var wasValid = IsValid;
            var hint = Check();
            var hintChanged = hint != isValidHint;
            isValidHint = hint;
            if (wasValid != IsValid)
            {
                IsValidChanged?.Invoke(this, EventArgs.Empty);
            }
            if (hintChanged)
            {
                IsValidHintChanged?.Invoke(this, EventArgs.Empty);
            }
            Changed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class ValueParameter<T> : DatasetParameter, IDataSetParameter<T>
    {
        private static readonly TypeConverter Converter = TypeDescriptor.GetConverter(typeof(T));
        private readonly Func<T, string> rule;
        private T value;

        internal ValueParameter(T value, Func<T, string> rule)
        {
            this.rule = rule;
            Value = value;
        }

        public T Value
        {
            get => value;
            set
            {
                this.value = value;
                OnValueChanged();
            }
        }

        internal override string Text
        {
            get => Converter.ConvertToInvariantString(value);
            set => Value = (T)Converter.ConvertFromInvariantString(value);
        }

        protected override string Check()
        {
            return rule(value);
        }
    }

    public class AcquisitionModeParameter : ValueParameter<string>, IAcquisitionModeParameter
    {
        private static readonly string[] Modes = { "BSE", "BSE and EDS", "EDS mapping" };

        internal AcquisitionModeParameter()
            : base(Modes[0], value => Modes.Contains(value) ? string.Empty : "Pick one of: " + string.Join(", ", Modes))
        {
        }

        public IEnumerable<string> GetAvailableAcquisitionModes()
        {
            return Modes;
        }
    }

    public class ElementsParameter : DatasetParameter, IElementsParameter
    {
        private readonly List<string> elements = new List<string> { "O" };

        public List<string> GetElements()
        {
            return elements;
        }

        public void SetElements(List<string> newElements)
        {
            var copy = newElements.ToList();
            elements.Clear();
            elements.AddRange(copy);
            OnValueChanged();
        }

        internal override string Text
        {
            get => string.Join(",", elements);
            set => SetElements(value.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList());
        }

        protected override string Check()
        {
            return elements.Count > 0 ? string.Empty : "Pick at least one element";
        }
    }
}
