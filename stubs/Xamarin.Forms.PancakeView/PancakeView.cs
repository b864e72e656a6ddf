// Stand-in for the Xamarin.Forms.PancakeView package (not served here): PancakeView, a ContentView
// with rounded corners, an optional (dashed) border and a drop shadow. It lays out its content as a
// ContentView does; drawing the corners, border and shadow is the platform renderer's work.
using System;
using System.Globalization;
using System.Linq;

namespace Xamarin.Forms.PancakeView
{
    public class PancakeView : ContentView
    {
        public static readonly BindableProperty CornerRadiusProperty =
            BindableProperty.Create(nameof(CornerRadius), typeof(CornerRadius), typeof(PancakeView), default(CornerRadius));

        public static readonly BindableProperty BorderProperty =
            BindableProperty.Create(nameof(Border), typeof(Border), typeof(PancakeView), null,
                propertyChanged: (b, o, n) => ((PancakeView)b).Adopt((Element)o, (Element)n));

        public static readonly BindableProperty ShadowProperty =
            BindableProperty.Create(nameof(Shadow), typeof(DropShadow), typeof(PancakeView), null,
                propertyChanged: (b, o, n) => ((PancakeView)b).Adopt((Element)o, (Element)n));

        public PancakeView()
        {
            IsClippedToBounds = true;
        }

        public CornerRadius CornerRadius
        {
            get => (CornerRadius)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }

        public Border Border
        {
            get => (Border)GetValue(BorderProperty);
            set => SetValue(BorderProperty, value);
        }

        public DropShadow Shadow
        {
            get => (DropShadow)GetValue(ShadowProperty);
            set => SetValue(ShadowProperty, value);
        }

        // The border and shadow are parented to the view so that their DynamicResource and
        // Binding values resolve as the view's do.
        private void Adopt(Element oldValue, Element newValue)
        {
            if (oldValue != null && oldValue.Parent == this)
                oldValue.Parent = null;
            if (newValue != null)
                newValue.Parent = this;
        }
    }

    public class Border : Element
    {
        public static readonly BindableProperty ColorProperty =
            BindableProperty.Create(nameof(Color), typeof(Color), typeof(Border), Color.Default);

        public static readonly BindableProperty ThicknessProperty =
            BindableProperty.Create(nameof(Thickness), typeof(int), typeof(Border), 1);

        public static readonly BindableProperty DashPatternProperty =
            BindableProperty.Create(nameof(DashPattern), typeof(DashPattern), typeof(Border), null);

        public Color Color
        {
            get => (Color)GetValue(ColorProperty);
            set => SetValue(ColorProperty, value);
        }

        public int Thickness
        {
            get => (int)GetValue(ThicknessProperty);
            set => SetValue(ThicknessProperty, value);
        }

        public DashPattern DashPattern
        {
            get => (DashPattern)GetValue(DashPatternProperty);
            set => SetValue(DashPatternProperty, value);
        }
    }

    /// <summary>Lengths of the dashes and gaps of a border, alternately; written in XAML as "5,2,1,10".</summary>
    [TypeConverter(typeof(DashPatternTypeConverter))]
    public class DashPattern
    {
        public DashPattern(params int[] pattern)
        {
            Pattern = pattern;
        }

        public int[] Pattern { get; }
    }

    public class DashPatternTypeConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            if (value == null)
                throw new InvalidOperationException($"Cannot convert null into {typeof(DashPattern)}");
            return new DashPattern(value.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(part => int.Parse(part.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture))
                .ToArray());
        }
    }

    public class DropShadow : Element
    {
        public static readonly BindableProperty ColorProperty =
            BindableProperty.Create(nameof(Color), typeof(Color), typeof(DropShadow), Color.Black);

        public static readonly BindableProperty OffsetProperty =
            BindableProperty.Create(nameof(Offset), typeof(Point), typeof(DropShadow), new Point(0, 0));

        public static readonly BindableProperty BlurRadiusProperty =
            BindableProperty.Create(nameof(BlurRadius), typeof(float), typeof(DropShadow), 0f);

        public Color Color
        {
            get => (Color)GetValue(ColorProperty);
            set => SetValue(ColorProperty, value);
        }

        public Point Offset
        {
            get => (Point)GetValue(OffsetProperty);
            set => SetValue(OffsetProperty, value);
        }

        public float BlurRadius
        {
            get => (float)GetValue(BlurRadiusProperty);
            set => SetValue(BlurRadiusProperty, value);
        }
    }
}
