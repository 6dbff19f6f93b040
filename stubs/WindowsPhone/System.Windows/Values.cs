// Stand-in for the value types and enums of System.Windows (Thickness, Point, Size, Rect,
// CornerRadius, GridLength, Duration, Visibility, alignments, text and font settings): plain values.
using System.Globalization;

namespace System.Windows
{
    public enum Visibility { Visible = 0, Collapsed = 1 }
    public enum HorizontalAlignment { Left = 0, Center = 1, Right = 2, Stretch = 3 }
    public enum VerticalAlignment { Top = 0, Center = 1, Bottom = 2, Stretch = 3 }
    public enum TextWrapping { Wrap = 2, NoWrap = 1 }
    public enum TextAlignment { Center = 0, Left = 1, Right = 2, Justify = 3 }
    public enum TextTrimming { None = 0, WordEllipsis = 4 }
    public enum FlowDirection { LeftToRight = 0, RightToLeft = 1 }
    public enum GridUnitType { Auto = 0, Pixel = 1, Star = 2 }
    public enum LineStackingStrategy { MaxHeight = 0, BlockLineHeight = 1 }

    public struct Thickness
    {
        public Thickness(double uniformLength) : this(uniformLength, uniformLength, uniformLength, uniformLength) { }

        public Thickness(double left, double top, double right, double bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", Left, Top, Right, Bottom);
        }
    }

    public struct CornerRadius
    {
        public CornerRadius(double uniformRadius) : this(uniformRadius, uniformRadius, uniformRadius, uniformRadius) { }

        public CornerRadius(double topLeft, double topRight, double bottomRight, double bottomLeft)
        {
            TopLeft = topLeft;
            TopRight = topRight;
            BottomRight = bottomRight;
            BottomLeft = bottomLeft;
        }

        public double TopLeft { get; set; }
        public double TopRight { get; set; }
        public double BottomRight { get; set; }
        public double BottomLeft { get; set; }
    }

    public struct Point
    {
        public Point(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }
        public double Y { get; set; }

        public static bool operator ==(Point a, Point b) { return a.X == b.X && a.Y == b.Y; }
        public static bool operator !=(Point a, Point b) { return !(a == b); }
        public override bool Equals(object o) { return o is Point && (Point)o == this; }
        public override int GetHashCode() { return X.GetHashCode() ^ Y.GetHashCode(); }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0},{1}", X, Y);
        }
    }

    public struct Size
    {
        /// <summary>
        /// Negative sizes are stored as given here; the phone's Size throws ArgumentException when
        /// the width or height is below zero.
        /// </summary>
        public Size(double width, double height)
        {
            Width = width;
            Height = height;
        }

        public double Width { get; set; }
        public double Height { get; set; }

        public static Size Empty { get { return new Size(double.NegativeInfinity, double.NegativeInfinity); } }
        public bool IsEmpty { get { return Width < 0; } }

        public static bool operator ==(Size a, Size b) { return a.Width == b.Width && a.Height == b.Height; }
        public static bool operator !=(Size a, Size b) { return !(a == b); }
        public override bool Equals(object o) { return o is Size && (Size)o == this; }
        public override int GetHashCode() { return Width.GetHashCode() ^ Height.GetHashCode(); }
    }

    public struct Rect
    {
        /// <summary>
        /// Width and height are not checked here, unlike the phone's Rect, which throws
        /// ArgumentException when either is negative.
        /// </summary>
        public Rect(double x, double y, double width, double height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public Rect(Point point1, Point point2)
            : this(Math.Min(point1.X, point2.X), Math.Min(point1.Y, point2.Y), Math.Abs(point2.X - point1.X), Math.Abs(point2.Y - point1.Y)) { }

        public Rect(Point location, Size size) : this(location.X, location.Y, size.Width, size.Height) { }

        public double X { get; set; }
        public double Y { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public double Left { get { return X; } }
        public double Top { get { return Y; } }
        /// <summary>
        /// For Rect.Empty this adds positive and negative infinity, which gives NaN, whereas the
        /// phone's Rect gives negative infinity for Right and Bottom of an empty rectangle.
        /// </summary>
        public double Right { get { return X + Width; } }
        public double Bottom { get { return Y + Height; } }
        public static Rect Empty { get { return new Rect(double.PositiveInfinity, double.PositiveInfinity, double.NegativeInfinity, double.NegativeInfinity); } }
        public bool IsEmpty { get { return Width < 0; } }

        public bool Contains(Point point)
        {
            return point.X >= X && point.X <= X + Width && point.Y >= Y && point.Y <= Y + Height;
        }

        public void Intersect(Rect rect)
        {
            double left = Math.Max(X, rect.X), top = Math.Max(Y, rect.Y);
            double right = Math.Min(Right, rect.Right), bottom = Math.Min(Bottom, rect.Bottom);
            if (right < left || bottom < top) { this = Empty; return; }
            X = left; Y = top; Width = right - left; Height = bottom - top;
        }
    }

    public struct GridLength
    {
        public GridLength(double pixels) : this(pixels, GridUnitType.Pixel) { }

        public GridLength(double value, GridUnitType type)
        {
            Value = value;
            GridUnitType = type;
        }

        public double Value { get; private set; }
        public GridUnitType GridUnitType { get; private set; }
        public bool IsAuto { get { return GridUnitType == GridUnitType.Auto; } }
        public bool IsStar { get { return GridUnitType == GridUnitType.Star; } }
        public bool IsAbsolute { get { return GridUnitType == GridUnitType.Pixel; } }
        public static GridLength Auto { get { return new GridLength(1, GridUnitType.Auto); } }
    }

    public struct Duration
    {
        private readonly TimeSpan? _timeSpan;

        public Duration(TimeSpan timeSpan)
        {
            _timeSpan = timeSpan;
        }

        public bool HasTimeSpan { get { return _timeSpan.HasValue; } }
        /// <summary>
        /// Automatic gives TimeSpan.Zero here; the phone's Duration throws
        /// InvalidOperationException when it holds no time span.
        /// </summary>
        public TimeSpan TimeSpan { get { return _timeSpan ?? TimeSpan.Zero; } }
        public static Duration Automatic { get { return new Duration(); } }

        public static implicit operator Duration(TimeSpan timeSpan)
        {
            return new Duration(timeSpan);
        }
    }

    public struct FontWeight
    {
        internal int Weight;

        public override string ToString() { return Weight.ToString(CultureInfo.InvariantCulture); }
        public static bool operator ==(FontWeight a, FontWeight b) { return a.Weight == b.Weight; }
        public static bool operator !=(FontWeight a, FontWeight b) { return a.Weight != b.Weight; }
        public override bool Equals(object o) { return o is FontWeight && ((FontWeight)o).Weight == Weight; }
        public override int GetHashCode() { return Weight; }
    }

    public static class FontWeights
    {
        public static FontWeight Thin { get { return new FontWeight { Weight = 100 }; } }
        public static FontWeight ExtraLight { get { return new FontWeight { Weight = 200 }; } }
        public static FontWeight Light { get { return new FontWeight { Weight = 300 }; } }
        public static FontWeight Normal { get { return new FontWeight { Weight = 400 }; } }
        public static FontWeight Medium { get { return new FontWeight { Weight = 500 }; } }
        public static FontWeight SemiBold { get { return new FontWeight { Weight = 600 }; } }
        public static FontWeight Bold { get { return new FontWeight { Weight = 700 }; } }
        public static FontWeight ExtraBold { get { return new FontWeight { Weight = 800 }; } }
        public static FontWeight Black { get { return new FontWeight { Weight = 900 }; } }
    }

    public struct FontStyle
    {
        internal int Style;
    }

    public static class FontStyles
    {
        public static FontStyle Normal { get { return new FontStyle { Style = 0 }; } }
        public static FontStyle Italic { get { return new FontStyle { Style = 2 }; } }
    }

    public struct FontStretch
    {
        internal int Stretch;
    }

    public sealed class TextDecorationCollection
    {
        internal string Name;
    }

    public static class TextDecorations
    {
        public static readonly TextDecorationCollection Underline = new TextDecorationCollection { Name = "Underline" };
    }
}
