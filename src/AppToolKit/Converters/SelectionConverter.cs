/*
 * Returns true when the bound value and the BindingContext of the View passed as the parameter
 * have equal hash codes, and false for any other parameter; ConvertBack returns the value
 * unchanged.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Bridario.MobileApp.Client.AppToolKit.Converters
{
    public class SelectionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (parameter is View view)
            {
                var firstValue = view.BindingContext?.GetHashCode();
                var secondValue = value?.GetHashCode();
                // If both the context and the value are null, both hashes are null, so the result
                // is true.
                bool isEqual = firstValue == secondValue;

                return isEqual;
            }

            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
