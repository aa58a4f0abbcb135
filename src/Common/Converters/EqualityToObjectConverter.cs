/*
 * Maps a bound value to TrueValue when it equals EqualityObject and to FalseValue otherwise;
 * ConvertBack returns EqualityObject only when the control reports TrueValue.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace FdiTestApp.Common.Converters
{
    public class EqualityToObjectConverter : IValueConverter
    {
        public object EqualityObject { get; set; }
        public object TrueValue { get; set; }
        public object FalseValue { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null EqualityObject cannot call Equals, so null is matched directly: only a null
            // value yields TrueValue.
            if (EqualityObject == null)
            {
                if (value != (EqualityObject))
                {
                    return FalseValue;
                }
                else
                {
                    return TrueValue;
                }
            }

            if (!EqualityObject.Equals(value))
            {
                return FalseValue;
            }
            else
            {
                return TrueValue;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Compared with Equals, so a boxed value equal to TrueValue maps back; anything else
            // leaves the source unchanged.
            if (!Equals(TrueValue, value))
            {
                return DependencyProperty.UnsetValue;
            }
            else
            {
                // Example: with EqualityObject set to an enum member and TrueValue true, a checked
                // box writes that member back to the source.
                return EqualityObject;
            }
        }
    }
}
