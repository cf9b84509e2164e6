// Stand-in for the Blend SDK's Microsoft.Expression.Drawing assembly, which no package registry
// serves. It holds only the Arc shape that MainWindow.xaml draws: an arc between StartAngle and
// EndAngle (0 degrees straight up, clockwise), inset so that its stroke stays inside the bounds.
using System;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Shapes;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/expression/2010/drawing", "Microsoft.Expression.Shapes")]

namespace Microsoft.Expression.Shapes
{
    /// <summary>
    /// Arc of a circle fitted into the shape's bounds.
    /// </summary>
    public class Arc : Shape
    {
        public static readonly DependencyProperty StartAngleProperty = DependencyProperty.Register(
            "StartAngle", typeof(double), typeof(Arc), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty EndAngleProperty = DependencyProperty.Register(
            "EndAngle", typeof(double), typeof(Arc), new FrameworkPropertyMetadata(90.0, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty ArcThicknessProperty = DependencyProperty.Register(
            "ArcThickness", typeof(double), typeof(Arc), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));

        public double StartAngle
        {
            get { return (double)GetValue(StartAngleProperty); }
            set { SetValue(StartAngleProperty, value); }
        }

        public double EndAngle
        {
            get { return (double)GetValue(EndAngleProperty); }
            set { SetValue(EndAngleProperty, value); }
        }

        public double ArcThickness
        {
            get { return (double)GetValue(ArcThicknessProperty); }
            set { SetValue(ArcThicknessProperty, value); }
        }

        /// <summary>
        /// The arc takes whatever room its parent gives it.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            return new Size(0, 0);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            return finalSize;
        }

        protected override Geometry DefiningGeometry
        {
            get
            {
                double radius = Math.Min(RenderSize.Width, RenderSize.Height) / 2 - Math.Max(ArcThickness, StrokeThickness) / 2;
                if (radius <= 0 || StartAngle == EndAngle)
                    return Geometry.Empty;

                Point center = new Point(RenderSize.Width / 2, RenderSize.Height / 2);
                PathFigure figure = new PathFigure { StartPoint = PointAt(center, radius, StartAngle), IsClosed = false };
                figure.Segments.Add(new ArcSegment(PointAt(center, radius, EndAngle), new Size(radius, radius), 0,
                    Math.Abs(EndAngle - StartAngle) > 180,
                    EndAngle > StartAngle ? SweepDirection.Clockwise : SweepDirection.Counterclockwise, true));
                return new PathGeometry(new[] { figure });
            }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            drawingContext.DrawGeometry(Fill, new Pen(Stroke, StrokeThickness), DefiningGeometry);
        }

        /// <summary>
        /// Point on the circle at the given angle, 0 degrees straight up and growing clockwise.
        /// </summary>
        private static Point PointAt(Point center, double radius, double angle)
        {
            double rad = angle * Math.PI / 180;
            return new Point(center.X + radius * Math.Sin(rad), center.Y - radius * Math.Cos(rad));
        }
    }
}
