// Stand-in for the Xamarin.CommunityToolkit package (not served here): the value converters the
// XAML uses, each usable both as a resource and as a markup extension.
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Xamarin.CommunityToolkit.Converters
{
    public abstract class ValueConverterExtension : IMarkupExtension<IValueConverter>
    {
        public IValueConverter ProvideValue(IServiceProvider serviceProvider) => (IValueConverter)this;

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
    }

    /// <summary>A bool to its inverse, both ways.</summary>
    public class InvertedBoolConverter : ValueConverterExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => Invert(value);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => Invert(value);

        private static bool Invert(object value)
        {
            if (value is bool b)
                return !b;
            throw new ArgumentException("Value is not a valid boolean", nameof(value));
        }
    }

    /// <summary>A bool to TrueObject or FalseObject, and back.</summary>
    public class BoolToObjectConverter<TObject> : ValueConverterExtension, IValueConverter
    {
        public TObject TrueObject { get; set; }

        public TObject FalseObject { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool b)
                return b ? TrueObject : FalseObject;
            throw new ArgumentException("Value is not a valid boolean", nameof(value));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is TObject result)
                return Equals(result, TrueObject);
            throw new ArgumentException($"Value is not a valid {typeof(TObject).Name}", nameof(value));
        }
    }
}
