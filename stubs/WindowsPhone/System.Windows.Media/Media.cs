// Stand-in for System.Windows.Media: colours, brushes, fonts, transforms, geometries and
// VisualTreeHelper. Values are kept; nothing is painted. Transforms map points plainly.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace System.Windows.Media
{
    public enum Stretch { None = 0, Fill = 1, Uniform = 2, UniformToFill = 3 }
    public enum AlignmentX { Left = 0, Center = 1, Right = 2 }
    public enum AlignmentY { Top = 0, Center = 1, Bottom = 2 }
    public enum BrushMappingMode { Absolute = 0, RelativeToBoundingBox = 1 }
    public enum PenLineJoin { Miter = 0, Bevel = 1, Round = 2 }

    public struct Color
    {
        public byte A { get; set; }
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }

        public static Color FromArgb(byte a, byte r, byte g, byte b)
        {
            return new Color { A = a, R = r, G = g, B = b };
        }

        public static bool operator ==(Color x, Color y) { return x.A == y.A && x.R == y.R && x.G == y.G && x.B == y.B; }
        public static bool operator !=(Color x, Color y) { return !(x == y); }
        public override bool Equals(object o) { return o is Color && (Color)o == this; }
        public override int GetHashCode() { return (A << 24) | (R << 16) | (G << 8) | B; }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "#{0:X2}{1:X2}{2:X2}{3:X2}", A, R, G, B);
        }

        /// <summary>Reads "#AARRGGBB", "#RRGGBB", "#RGB" or a colour name of Colors.</summary>
        internal static Color Parse(string text)
        {
            text = text.Trim();
            if (text.StartsWith("#"))
            {
                string hex = text.Substring(1);
                if (hex.Length == 3 || hex.Length == 4) hex = string.Concat(hex.Select(c => new string(c, 2)));
                if (hex.Length == 6) hex = "FF" + hex;
                uint v = uint.Parse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                return FromArgb((byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v);
            }
            var named = typeof(Colors).GetProperty(text, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
            if (named == null) throw new FormatException("Unknown colour: " + text);
            return (Color)named.GetValue(null, null);
        }
    }

    public sealed class Colors
    {
        public static Color Black { get { return Color.FromArgb(255, 0, 0, 0); } }
        public static Color Blue { get { return Color.FromArgb(255, 0, 0, 255); } }
        public static Color Brown { get { return Color.FromArgb(255, 165, 42, 42); } }
        public static Color Cyan { get { return Color.FromArgb(255, 0, 255, 255); } }
        public static Color DarkGray { get { return Color.FromArgb(255, 169, 169, 169); } }
        public static Color Gray { get { return Color.FromArgb(255, 128, 128, 128); } }
        public static Color Green { get { return Color.FromArgb(255, 0, 128, 0); } }
        public static Color LightGray { get { return Color.FromArgb(255, 211, 211, 211); } }
        public static Color Magenta { get { return Color.FromArgb(255, 255, 0, 255); } }
        public static Color Orange { get { return Color.FromArgb(255, 255, 165, 0); } }
        public static Color Purple { get { return Color.FromArgb(255, 128, 0, 128); } }
        public static Color Red { get { return Color.FromArgb(255, 255, 0, 0); } }
        public static Color Transparent { get { return Color.FromArgb(0, 255, 255, 255); } }
        public static Color White { get { return Color.FromArgb(255, 255, 255, 255); } }
        public static Color Yellow { get { return Color.FromArgb(255, 255, 255, 0); } }
    }

    public abstract class Brush : DependencyObject
    {
        public double Opacity { get; set; } = 1.0;
        public Transform Transform { get; set; }
        public Transform RelativeTransform { get; set; }
    }

    public sealed class SolidColorBrush : Brush
    {
        public SolidColorBrush() { }

        public SolidColorBrush(Color color)
        {
            Color = color;
        }

        public Color Color { get; set; }
    }

    public abstract class TileBrush : Brush
    {
        public Stretch Stretch { get; set; } = Stretch.Fill;
        public AlignmentX AlignmentX { get; set; } = AlignmentX.Center;
        public AlignmentY AlignmentY { get; set; } = AlignmentY.Center;
    }

    public sealed class ImageBrush : TileBrush
    {
        public ImageSource ImageSource { get; set; }
    }

    public sealed class GradientStop : DependencyObject
    {
        public Color Color { get; set; }
        public double Offset { get; set; }
    }

    public abstract class GradientBrush : Brush
    {
        public Collection<GradientStop> GradientStops { get; set; } = new Collection<GradientStop>();
        public BrushMappingMode MappingMode { get; set; } = BrushMappingMode.RelativeToBoundingBox;
    }

    public sealed class LinearGradientBrush : GradientBrush
    {
        public Point StartPoint { get; set; }
        public Point EndPoint { get; set; } = new Point(1, 1);
    }

    public abstract class ImageSource : DependencyObject
    {
    }

    public class FontFamily
    {
        public FontFamily(string familyName)
        {
            Source = familyName;
        }

        public string Source { get; private set; }

        public override string ToString() { return Source; }
    }

    #region Transforms

    public abstract class GeneralTransform : DependencyObject
    {
        public abstract Point Transform(Point point);

        public Rect TransformBounds(Rect rect)
        {
            Point a = Transform(new Point(rect.Left, rect.Top)), b = Transform(new Point(rect.Right, rect.Bottom));
            // This stub maps only two corners, so a rotation can give a smaller or flipped box;
            // the platform's TransformBounds returns the axis-aligned box around the whole
            // transformed rectangle.
            return new Rect(a, b);
        }

        /// <summary>
        /// This stub always gives the identity, whatever this transform does; the platform returns
        /// the transform that undoes this one.
        /// </summary>
        public GeneralTransform Inverse { get { return new MatrixTransform(); } }
    }

    public abstract class Transform : GeneralTransform
    {
    }

    public sealed class MatrixTransform : Transform
    {
        /// <summary>
        /// This stub has no matrix and returns the point unchanged, while the platform's
        /// MatrixTransform applies its Matrix.
        /// </summary>
        public override Point Transform(Point point) { return point; }
    }

    public sealed class TranslateTransform : Transform
    {
        public double X { get; set; }
        public double Y { get; set; }

        public override Point Transform(Point point) { return new Point(point.X + X, point.Y + Y); }
    }

    public sealed class ScaleTransform : Transform
    {
        public double ScaleX { get; set; } = 1;
        public double ScaleY { get; set; } = 1;
        public double CenterX { get; set; }
        public double CenterY { get; set; }

        public override Point Transform(Point point)
        {
            return new Point(CenterX + (point.X - CenterX) * ScaleX, CenterY + (point.Y - CenterY) * ScaleY);
        }
    }

    public sealed class RotateTransform : Transform
    {
        public double Angle { get; set; }
        public double CenterX { get; set; }
        public double CenterY { get; set; }

        public override Point Transform(Point point)
        {
            double r = Angle * Math.PI / 180, dx = point.X - CenterX, dy = point.Y - CenterY;
            return new Point(CenterX + dx * Math.Cos(r) - dy * Math.Sin(r), CenterY + dx * Math.Sin(r) + dy * Math.Cos(r));
        }
    }

    public sealed class CompositeTransform : Transform
    {
        public double CenterX { get; set; }
        public double CenterY { get; set; }
        public double ScaleX { get; set; } = 1;
        public double ScaleY { get; set; } = 1;
        public double SkewX { get; set; }
        public double SkewY { get; set; }
        public double Rotation { get; set; }
        public double TranslateX { get; set; }
        public double TranslateY { get; set; }

        /// <summary>
        /// SkewX and SkewY are ignored in this stub, which only scales, rotates and translates; the
        /// platform also applies the skew, between the scale and the rotation.
        /// </summary>
        public override Point Transform(Point point)
        {
            var scaled = new ScaleTransform { ScaleX = ScaleX, ScaleY = ScaleY, CenterX = CenterX, CenterY = CenterY }.Transform(point);
            var rotated = new RotateTransform { Angle = Rotation, CenterX = CenterX, CenterY = CenterY }.Transform(scaled);
            return new Point(rotated.X + TranslateX, rotated.Y + TranslateY);
        }
    }

    public sealed class TransformGroup : Transform
    {
        public Collection<Transform> Children { get; set; } = new Collection<Transform>();

        public override Point Transform(Point point)
        {
            foreach (var t in Children) point = t.Transform(point);
            return point;
        }
    }

    public abstract class Projection : DependencyObject
    {
    }

    public sealed class PlaneProjection : Projection
    {
        public double RotationX { get; set; }
        public double RotationY { get; set; }
        public double RotationZ { get; set; }
        public double CenterOfRotationX { get; set; } = 0.5;
        public double CenterOfRotationY { get; set; } = 0.5;
        public double GlobalOffsetX { get; set; }
        public double GlobalOffsetY { get; set; }
        public double GlobalOffsetZ { get; set; }
        public double LocalOffsetX { get; set; }
        public double LocalOffsetY { get; set; }
        public double LocalOffsetZ { get; set; }
    }

    public abstract class CacheMode : DependencyObject
    {
    }

    public sealed class BitmapCache : CacheMode
    {
    }

    #endregion

    #region Geometries

    public abstract class Geometry : DependencyObject
    {
        public Transform Transform { get; set; }
    }

    public sealed class RectangleGeometry : Geometry
    {
        public Rect Rect { get; set; }
        public double RadiusX { get; set; }
        public double RadiusY { get; set; }
    }

    public sealed class EllipseGeometry : Geometry
    {
        public Point Center { get; set; }
        public double RadiusX { get; set; }
        public double RadiusY { get; set; }
    }

    #endregion

    /// <summary>Walks the element tree (the logical tree stands for the visual tree: nothing is templated).</summary>
    public static class VisualTreeHelper
    {
        public static int GetChildrenCount(DependencyObject reference)
        {
            var element = reference as UIElement;
            return element == null ? 0 : element.ChildElements.Count();
        }

        public static DependencyObject GetChild(DependencyObject reference, int childIndex)
        {
            return ((UIElement)reference).ChildElements.ElementAt(childIndex);
        }

        public static DependencyObject GetParent(DependencyObject reference)
        {
            var element = reference as UIElement;
            return element == null ? null : element.ParentElement;
        }

        /// <summary>The popups open now, oldest first.</summary>
        public static IEnumerable<System.Windows.Controls.Primitives.Popup> GetOpenPopups()
        {
            lock (System.Windows.Controls.Primitives.Popup.OpenPopups) return System.Windows.Controls.Primitives.Popup.OpenPopups.ToList();
        }

        public static IEnumerable<UIElement> FindElementsInHostCoordinates(Point intersectingPoint, UIElement subtree)
        {
            // Always empty in this stub, as no layout exists; the platform hit-tests the subtree
            // and returns the elements under the point.
            return Enumerable.Empty<UIElement>();
        }
    }
}
