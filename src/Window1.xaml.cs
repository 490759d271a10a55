/*
 * Runs an interactive curve editor. A list of control points, each stored relative to an origin in
 * axis_points[0], is drawn on a canvas with gray axes, a red curve through the points and a green
 * copy mirrored about the vertical axis. Points come from one of five preset parametric functions,
 * from mouse edits (a plain click drags, Ctrl appends, Alt inserts on the curve, Shift deletes) or
 * from a text file, and DrawCanvas rebuilds the picture after each edit. ComputeDenseCurvePoints
 * samples the points as a C2 Bezier or Catmull-Rom spline for drawing, for picking where to insert
 * and for a four-resolution export. Because points are relative, moving the origin in
 * ReleaseMouseLeftDrag shifts the whole drawing without touching the list. need_to_save tracks
 * unsaved edits, so closing can offer to save the points and a .cfg file holding the sample count
 * and interpolation name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using ovp;
using Path = System.Windows.Shapes.Path;

namespace BezierCurve
{
    /// <summary>
    /// Interaction logic for Window1.xaml
    /// </summary>
    public partial class Window1 : Window
    {
        /// <summary>
        /// Selects which preset ReGenPoints2 builds. The AffectsRender flag makes a change re-run
        /// OnRender, but the point list is replaced by ReGenPoints2, not by the property change
        /// itself.
        /// </summary>
        public CurveNames Curve
        {
            get { return (CurveNames)GetValue(CurveProperty); }
            set { SetValue(CurveProperty, value); }
        }
        public static readonly DependencyProperty CurveProperty =
            DependencyProperty.Register(
                "Curve",
                typeof(CurveNames),
                typeof(Window1),
                new FrameworkPropertyMetadata
                    (
                        CurveNames.Sin,
                        FrameworkPropertyMetadataOptions.AffectsMeasure |
                        FrameworkPropertyMetadataOptions.AffectsRender
                    ),
                new ValidateValueCallback(validateCurve)
            );
        /// <summary>
        /// Accepts only values defined in CurveNames. An integer cast to the enum that matches no
        /// member makes this return false, and SetValue then rejects the value.
        /// </summary>
        private static bool validateCurve(object value)
        {
            CurveNames CurveValue = (CurveNames)value;
            foreach (CurveNames curve in Enum.GetValues(typeof(CurveNames)))
            {
                if (curve == CurveValue) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Chooses between the C2 branch and the Catmull-Rom branch in both DrawCurve and
        /// ComputeDenseCurvePoints.
        /// </summary>
        public InterpolationNames Interpolation
        {
            get { return (InterpolationNames)GetValue(InterpolationProperty); }
            set { SetValue(InterpolationProperty, value); }
        }
        public static readonly DependencyProperty InterpolationProperty =
            DependencyProperty.Register(
                "Interpolation",
                typeof(InterpolationNames),
                typeof(Window1),
                new FrameworkPropertyMetadata
                    (
                        InterpolationNames.CatmullRom,
                        FrameworkPropertyMetadataOptions.AffectsMeasure |
                        FrameworkPropertyMetadataOptions.AffectsRender
                    ),
                new ValidateValueCallback(validateInterpolation)
            );
        /// <summary>
        /// Same membership test as validateCurve: a value is accepted only if it appears in
        /// Enum.GetValues for InterpolationNames.
        /// </summary>
        private static bool validateInterpolation(object value)
        {
            InterpolationNames InterpValue = (InterpolationNames)value;
            foreach (InterpolationNames inter in Enum.GetValues(typeof(InterpolationNames)))
            {
                if (inter == InterpValue) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Number of samples per segment used to draw the Catmull-Rom curve and for the first block
        /// of the export. A count of 1 makes ComputeDenseCurvePoints return the control points
        /// themselves.
        /// </summary>
        public int PointSampleCount
        {
            get { return (int)GetValue(PointSampleCountProperty); }
            set { SetValue(PointSampleCountProperty, value); }
        }
        public static readonly DependencyProperty PointSampleCountProperty =
            DependencyProperty.Register(
                "PointSampleCount",
                typeof(int),
                typeof(Window1),
                new FrameworkPropertyMetadata
                    (
                        10,
                        FrameworkPropertyMetadataOptions.AffectsMeasure |
                        FrameworkPropertyMetadataOptions.AffectsRender
                    ),
                new ValidateValueCallback(validatePointSampleCount)
            );
        private static bool validatePointSampleCount(object value)
        {
            // Zero and negative counts are rejected here. ComputeDenseCurvePoints returns null for
            // them, and DrawCurve indexes its result without a null check. No upper bound is
            // enforced in this callback.
            int PointSampleCountValue = (int)value;
            // use sldrPointSampleCount.Minimum or sldrPointSampleCount.Maximum to access the
            // range of values of the point sample count instead of directly constrain here.
            if (PointSampleCountValue < 1)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Multiplies the first coordinate of each preset. GenCurvePoints swaps coordinates, so
        /// this ends up scaling the canvas Y direction. It is read only when a preset is generated.
        /// </summary>
        public double ScaleX
        {
            get { return (double)GetValue(ScaleXProperty); }
            set { SetValue(ScaleXProperty, value); }
        }
        public static readonly DependencyProperty ScaleXProperty =
            DependencyProperty.Register(
                "ScaleX",
                typeof(double),
                typeof(Window1),
                new FrameworkPropertyMetadata
                    (
                        50.0,
                        FrameworkPropertyMetadataOptions.AffectsMeasure |
                        FrameworkPropertyMetadataOptions.AffectsRender
                    ),
                new ValidateValueCallback(validateScaleX)
            );
        /// <summary>
        /// Written as !(v &gt;= 1.0) so that NaN is rejected as well, because every comparison with
        /// NaN is false. For example 0.5 and NaN fail, while 1.0 and positive infinity pass.
        /// </summary>
        private static bool validateScaleX(object value)
        {
            double ScaleXValue = (double)value;
            if (!(ScaleXValue >= 1.0))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Multiplies the second coordinate of each preset, which becomes the canvas X direction
        /// after the swap in GenCurvePoints.
        /// </summary>
        public double ScaleY
        {
            get { return (double)GetValue(ScaleYProperty); }
            set { SetValue(ScaleYProperty, value); }
        }
        public static readonly DependencyProperty ScaleYProperty =
            DependencyProperty.Register(
                "ScaleY",
                typeof(double),
                typeof(Window1),
                new FrameworkPropertyMetadata
                    (
                        50.0,
                        FrameworkPropertyMetadataOptions.AffectsMeasure |
                        FrameworkPropertyMetadataOptions.AffectsRender
                    ),
                new ValidateValueCallback(validateScaleY)
            );
        /// <summary>
        /// Same rule as validateScaleX: anything below 1.0, and NaN, is rejected.
        /// </summary>
        private static bool validateScaleY(object value)
        {
            double ScaleYValue = (double)value;
            if (!(ScaleYValue >= 1.0))
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Samples per segment for dense_control_point_hit. Control point k lands on dense index
        /// k*100, so integer division of a hit index gives the segment it lies on.
        /// </summary>
        const int EXTREAM_DENSE_SAMPLE_RATE = 100;
        /// <summary>
        /// Five canvas points: [0] is the origin, [1] and [2] are the left and right ends of the
        /// horizontal axis, and [3] and [4] are the top and bottom ends of the vertical axis.
        /// InitAxis and GenCurvePoints place each end 300 from the origin.
        /// </summary>
        Point[] axis_points;
        /// <summary>
        /// Control points relative to axis_points[0]; a point's canvas position is the point plus
        /// the origin. The mouse handlers subtract the origin before storing, and drawing and hit
        /// tests add it back.
        /// </summary>
        List<Point> points = new List<Point>();

        /// <summary>
        /// Rebuilds all canvas children whenever the window renders, which any change to the
        /// dependency properties above triggers through AffectsRender.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            DrawCanvas();
            base.OnRender(drawingContext);
        }

        // The Curve functions geneate curves in [0, 0] to [x, y] coordinates range, and the
        // functions need modify to meet our canvas coordinates definition. 
        private List<Point> GenCurvePoints(Function curve)
        {
            // The preset returns its points in curve coordinates and, as a side effect, writes
            // axis_points[0] in the same coordinates. The origin transform below must run after
            // this call, or it would convert a stale origin.
            Point[] curvePoints = curve();

            // switch x, y, and move orgin to [500, 400]
            for (int i = 0; i < curvePoints.Length; ++i)
            {
                // Swaps the coordinates and shifts by (500, 400). With Sin and both scales at 50,
                // the first sample (0, 50) becomes (550, 400); its origin (157.08, 50) becomes
                // (550, 557.08), so the stored relative point is (0, -157.08).
                double tmp = curvePoints[i].X;
                curvePoints[i].X = curvePoints[i].Y + 500;
                curvePoints[i].Y = tmp + 400;
            }
            // The origin receives the same swap and offset as the samples, so the offsets between
            // each point and the origin survive the transform.
            double tmpx = axis_points[0].X;
            axis_points[0].X = axis_points[0].Y + 500;
            axis_points[0].Y = tmpx + 400;

            // assume x-axis and y-axis are the same length
            axis_points[1].X = axis_points[0].X - 300;
            axis_points[2].X = axis_points[0].X + 300;
            axis_points[2].Y = axis_points[1].Y = axis_points[0].Y;

            axis_points[3].Y = axis_points[0].Y - 300;
            axis_points[4].Y = axis_points[0].Y + 300;
            axis_points[4].X = axis_points[3].X = axis_points[0].X;

            // canvas is null until InitializeComponent has assigned it, so the flag on the canvas
            // is set only once it exists.
            if (canvas != null) {
                canvas.canvas_size_reset = true;
            }
            List<Point> tmpPoints = new List<Point>();
            for (int i = 0; i < curvePoints.Length; ++i)
            {
                // Stored relative to the origin, like every other entry in points.
                tmpPoints.Add(new Point(curvePoints[i].X - axis_points[0].X, curvePoints[i].Y - axis_points[0].Y));
            }
            return tmpPoints;
        }
        /// <summary>
        /// Axes are added before the curve so that the markers and curve paths, being later
        /// children, are drawn over them.
        /// </summary>
        private void DrawCanvas()
        {
            canvas.Children.Clear();
            DrawAxis();
            if (points.Count > 0) {
                DrawCurve();
            }
        }

        /// <summary>
        /// Builds two open polylines, [1]→[0]→[2] and [3]→[0]→[4]. Each path's button-up handler
        /// calls ReleaseMouseLeftDrag.
        /// </summary>
        private void DrawAxis()
        {
            PathSegmentCollection pathSegmentCollection = new PathSegmentCollection();
            pathSegmentCollection.Add(new LineSegment(axis_points[0], true /* IsStroked */));
            pathSegmentCollection.Add(new LineSegment(axis_points[2], true));

            PathFigure pathFigure =
                new PathFigure(
                    axis_points[1],                // start point
                    pathSegmentCollection,
                    false                   // bool closed
                );

            PathGeometry pathGeometry = new PathGeometry(new PathFigure[] { pathFigure });

            Path path = new Path();
            path.Stroke = Brushes.Gray;
            path.StrokeThickness = 1;
            path.Data = pathGeometry;
            path.MouseLeftButtonUp += new MouseButtonEventHandler(rect_MouseLeftButtonUp);

            canvas.Children.Add(path);

            PathSegmentCollection pathSegmentCollection2 = new PathSegmentCollection();
            pathSegmentCollection2.Add(new LineSegment(axis_points[0], true));
            pathSegmentCollection2.Add(new LineSegment(axis_points[4], true));

            PathFigure pathFigure2 =
                new PathFigure(
                    axis_points[3],                // start point
                    pathSegmentCollection2,
                    false                   // bool closed
                );
            PathGeometry pathGeometry2 = new PathGeometry(new PathFigure[] { pathFigure2 });

            Path path2 = new Path();
            path2.Stroke = Brushes.Gray;
            path2.StrokeThickness = 1;
            path2.Data = pathGeometry2;
            path2.MouseLeftButtonUp += new MouseButtonEventHandler(rect_MouseLeftButtonUp);

            canvas.Children.Add(path2);
        }
        private void DrawCurve()
        {
            // Works on a copy converted to canvas coordinates, so points keeps its relative
            // values. A relative point (0, -157) with origin (550, 557) is drawn at (550, 400).
            Point[] newpoints = new Point[points.Count];
            points.CopyTo(newpoints);
            for (int i = 0; i < newpoints.Length; ++i)
            {
                newpoints[i].X += axis_points[0].X;
                newpoints[i].Y += axis_points[0].Y;
            }

            for (int i = 0; i < newpoints.Length; ++i)
            {
                // The selected point is checked first, so it takes the red marker even when it is
                // the first point. The offset 3.5 + 2 = 5.5 is half of the 11-pixel side, which
                // centers the square. Only this marker gets a button-up handler.
                if (point_sel_index == i) {
                    Rectangle rectangle2 = new Rectangle();
                    rectangle2.Stroke = Brushes.Yellow;
                    rectangle2.Fill = Brushes.Red;
                    rectangle2.Height = 11;
                    rectangle2.Width = 11;
                    rectangle2.MouseLeftButtonUp += new MouseButtonEventHandler(rect_MouseLeftButtonUp);

                    Canvas.SetLeft(rectangle2, newpoints[i].X - 3.5 - 2); // -3.5 because setting zero will be [0, 0] to be the left-top corner
                    Canvas.SetTop(rectangle2, newpoints[i].Y - 3.5 - 2);

                    canvas.Children.Add(rectangle2);
                } else if (i == 0) {
                    Rectangle rectangle2 = new Rectangle();
                    rectangle2.Stroke = Brushes.Purple;
                    rectangle2.Fill = Brushes.Blue;
                    rectangle2.Height = 11;
                    rectangle2.Width = 11;

                    Canvas.SetLeft(rectangle2, newpoints[i].X - 3.5 - 2); // -3.5 because setting zero will be [0, 0] to be the left-top corner
                    Canvas.SetTop(rectangle2, newpoints[i].Y - 3.5 - 2);

                    canvas.Children.Add(rectangle2);
                }
                else
                {
                    // Every other point gets a 7-pixel black square, centered by offsetting it
                    // 3.5, half its side.
                    Rectangle rectangle = new Rectangle();
                    rectangle.Stroke = Brushes.Black;
                    rectangle.Fill = Brushes.Black;
                    rectangle.Height = 7;
                    rectangle.Width = 7;

                    Canvas.SetLeft(rectangle, newpoints[i].X - 3.5); // -3.5 because setting zero will be [0, 0] to be the left-top corner
                    Canvas.SetTop(rectangle, newpoints[i].Y - 3.5);

                    canvas.Children.Add(rectangle);
                }
            }

            bool wrap = (bool)cbCurveWrap.IsChecked;
            // Drawing original point sets                    
            if (points.Count >= 2)
            {
                // Reached only with at least two points. The C2 branch draws cubic BezierSegments
                // straight from the control pairs returned by ovp.BezierSpline instead of sampling
                // the curve.
                if (Interpolation == InterpolationNames.C2)
                {
                    if (wrap)
                    {
                        // For wrapping, the last point is prepended and the first is appended. For
                        // example A,B,C becomes C,A,B,C,A, so the spline sees neighbours across
                        // the seam.
                        Point[] tmp = new Point[newpoints.Length + 2];
                        newpoints.CopyTo(tmp, 1);
                        tmp[0] = newpoints[newpoints.Length - 1];
                        tmp[tmp.Length - 1] = newpoints[0];
                        newpoints = tmp;
                    }
                    Point[] ControlPoints, ControlPointsForward;//Bezier Control Points
                    ovp.BezierSpline.GetCurveControlPoints(newpoints, out ControlPoints, out ControlPointsForward);

                    PathSegmentCollection segments = new PathSegmentCollection();
                    // Each segment i runs from newpoints[i] to newpoints[i+1] with control pair i.
                    // When wrapping, the last pair is skipped. The loop needs ControlPoints to be
                    // no longer than newpoints minus one.
                    for (int i = 0; i < (wrap ? ControlPoints.Length - 1 : ControlPoints.Length); ++i)
                    {
                        segments.Add(new BezierSegment(ControlPoints[i], ControlPointsForward[i], newpoints[i + 1], true));
                    }

                    PathFigure pathFigure = new PathFigure(newpoints[0], segments, false);
                    PathGeometry pathGeometry = new PathGeometry(new PathFigure[] { pathFigure });

                    Path path = new Path();
                    path.Stroke = Brushes.Red;
                    path.StrokeThickness = 1;
                    path.Data = pathGeometry;
                    path.MouseLeftButtonUp += new MouseButtonEventHandler(rect_MouseLeftButtonUp);

                    canvas.Children.Add(path);

                    PathSegmentCollection segments_second = new PathSegmentCollection();
                    for (int i = 0; i < (wrap ? ControlPoints.Length - 1 : ControlPoints.Length); ++i)
                    {
                        Point p0 = ControlPoints[i];
                        Point p1 = ControlPointsForward[i];
                        Point p2 = newpoints[i + 1];

                        // Reflects across the vertical axis with x' = 2*ox - x and keeps Y. For
                        // example, with the origin at x = 500, a point at 550 maps to 450.
                        p0.X = axis_points[0].X * 2 - p0.X;
                        p1.X = axis_points[0].X * 2 - p1.X;
                        p2.X = axis_points[0].X * 2 - p2.X;

                        segments_second.Add(new BezierSegment(p0, p1, p2, true));
                    }

                    // The mirrored figure starts at the reflected first point, so it lines up with
                    // the reflected segments.
                    PathFigure pathFigure_second = new PathFigure(new Point(axis_points[0].X * 2 - newpoints[0].X, newpoints[0].Y), segments_second, false);
                    PathGeometry pathGeometry_second = new PathGeometry(new PathFigure[] { pathFigure_second });

                    Path path_second = new Path();
                    path_second.Stroke = Brushes.ForestGreen;
                    path_second.StrokeThickness = 1;
                    path_second.Data = pathGeometry_second;
                    path_second.MouseLeftButtonUp += new MouseButtonEventHandler(rect_MouseLeftButtonUp);
                    canvas.Children.Add(path_second);
                }
                else if (Interpolation == InterpolationNames.CatmullRom)
                {
                    // Returns points relative to the origin, possibly in reverse order. For a
                    // polyline the order does not change what is drawn.
                    Point[] denseCurvePoints = ComputeDenseCurvePoints(PointSampleCount);

                    for (int i = 0; i < denseCurvePoints.Length; ++i)
                    {
                        denseCurvePoints[i].X += axis_points[0].X;
                        denseCurvePoints[i].Y += axis_points[0].Y;
                    }

                    // Pass 0 draws the samples in red. Pass 1 reflects the same array in place and
                    // draws it in green. Point is a struct, so the red path's LineSegments keep
                    // the values they were built with.
                    for (int neg = 0; neg < 2; ++neg)
                    {
                        if (neg == 1)
                        {
                            for (int i = 0; i < denseCurvePoints.Length; ++i)
                            {
                                denseCurvePoints[i].X = axis_points[0].X * 2 - denseCurvePoints[i].X;
                            }
                        }

                        PathSegmentCollection pathSegmentCollection = new PathSegmentCollection();
                        for (int i = 1; i < denseCurvePoints.Length; ++i)
                        {
                            pathSegmentCollection.Add(new LineSegment(denseCurvePoints[i], true));
                        }
                        PathFigure pathFigure =
                            new PathFigure(
                                denseCurvePoints[0],                // start point
                                pathSegmentCollection,
                                false                   // bool closed
                            );
                        PathGeometry pathGeometry = new PathGeometry(new PathFigure[] { pathFigure });

                        Path tmppath;
                        if (neg == 1)
                        {
                            Path path_second = new Path();
                            path_second.Stroke = Brushes.ForestGreen;
                            path_second.StrokeThickness = 1;
                            path_second.Data = pathGeometry;
                            tmppath = path_second;
                        } else
                        {
                            Path path = new Path();
                            path.Stroke = Brushes.Red;
                            path.StrokeThickness = 1;
                            path.Data = pathGeometry;
                            tmppath = path;
                        }
                        tmppath.MouseLeftButtonUp += new MouseButtonEventHandler(rect_MouseLeftButtonUp);
                        canvas.Children.Add(tmppath);
                    }
                }
            }
        }

        /// <summary>
        /// Twenty-one samples give 20 intervals: a step of 2π/20 ≈ 0.314 rad in Sin, Straight and
        /// Astroid, and 180/20 = 9 degrees in Arc and Cardioid.
        /// </summary>
        int preset_curve_sample_num = 21; // the point set is fininte and can be the discrete approximation of the curve function
        Point[] Sin()
        {
            Point[] ret = new Point[preset_curve_sample_num];
            // to make start and end points the same, so we should not include the end point 2*Pi degree
            double DeltaAngleInRadians = 2 * Math.PI / (preset_curve_sample_num - 1);
            
            for (int i = 0; i < preset_curve_sample_num; ++i)
            {
                // The first coordinate is ScaleX·θ and the second is ScaleY·(1 - sin θ), which
                // ranges from 0 to 2·ScaleY. With both scales at 50, i=5 gives θ=π/2 and the point
                // (78.5, 0).
                ret[i] = new Point(ScaleX * i * DeltaAngleInRadians, ScaleY * (1.0 - Math.Sin(i * DeltaAngleInRadians)));
            }

            // The origin sits at the middle of the θ range and on the line ScaleY, halfway between
            // the curve's extremes.
            axis_points[0].X = ScaleX * Math.PI;
            axis_points[0].Y = ScaleY;

            return ret;
        }
        /// <summary>
        /// Every sample has a second coordinate of 0, so after the swap all points share the
        /// origin's canvas X: a vertical line. With ScaleX 50, the relative Y runs from -157 to
        /// 157.
        /// </summary>
        Point[] Straight()
        {
            Point[] ret = new Point[preset_curve_sample_num];
            double DeltaAngleInRadians = 2 * Math.PI / (preset_curve_sample_num - 1);

            for (int i = 0; i < preset_curve_sample_num; ++i)
            {
                double AngleInRadians = i * DeltaAngleInRadians;
                ret[i] = new Point(ScaleX * AngleInRadians, 0);
            }

            axis_points[0].X = ScaleX * Math.PI;
            axis_points[0].Y = 0;

            return ret;
        }
        /// <summary>
        /// A half circle of radius π times the scale around the origin. With both scales at 50, i=0
        /// ends up at relative (0, 157.08) and i=10 (90 degrees) at (157.08, 0).
        /// </summary>
        Point[] Arc()
        {
            Point[] ret = new Point[preset_curve_sample_num];
            double DeltaAngle = 180.0 / (preset_curve_sample_num - 1);

            for (int i = 0; i < preset_curve_sample_num; ++i)
            {
                double AngleInRadians = Math.PI * (0 + i * DeltaAngle) / 180.0;
                ret[i] = new Point(ScaleX * Math.PI * (1 + Math.Cos(AngleInRadians)), ScaleY * Math.PI * (1 + Math.Sin(AngleInRadians)));
            }

            axis_points[0].X = ScaleX * Math.PI;
            axis_points[0].Y = ScaleY * Math.PI;

            return ret;
        }
        /// <summary>
        /// The second coordinate is ScaleY·(2π - (π^(2/3) - |θ-π|^(2/3))^1.5). At θ=0 the inner
        /// difference is 0, giving 2π·ScaleY. At θ=π it gives π·ScaleY, the origin's level.
        /// </summary>
        Point[] Astroid()
        {
            Point[] ret = new Point[preset_curve_sample_num];
            // to make start and end points the same, so we should not include the end point 2*Pi degree
            double DeltaAngleInRadians = 2 * Math.PI / (preset_curve_sample_num - 1);
            const double Pi = Math.PI;
            const double TwoPi = 2 * Math.PI;
            double Pow3Pi = Math.Pow(Pi, 2.0 / 3);

            for (int i = 0; i < preset_curve_sample_num; ++i)
            {
                double AngleInRadians = i * DeltaAngleInRadians;
                double AngleDt = System.Math.Abs(AngleInRadians - Pi);
                AngleDt = Math.Pow(AngleDt, 2.0 / 3);
                // |θ-π| never exceeds π, so BackendPart is never negative, and Math.Pow with
                // exponent 1.5 returns a real number.
                double BackendPart = Pow3Pi - AngleDt;

                ret[i] = new Point(ScaleX * AngleInRadians, ScaleY * (TwoPi - Math.Pow(BackendPart, 1.5)));
            }

            axis_points[0].X = ScaleX * Math.PI;
            axis_points[0].Y = ScaleY * Math.PI;

            return ret;
        }
        /// <summary>
        /// At angle 0, X=4π and Y=3π, scaled to (2π·ScaleX, π·ScaleY). At 180 degrees, X=0 and
        /// Y=3π, giving (0, π·ScaleY). Both ends sit on the origin's level in the second
        /// coordinate.
        /// </summary>
        Point[] Cardioid()
        {
            Point[] ret = new Point[preset_curve_sample_num];
            double DeltaAngle = 180.0 / (preset_curve_sample_num - 1);

            for (int i = 0; i < preset_curve_sample_num; ++i)
            {
                double AngleInRadians = Math.PI * (0 + i * DeltaAngle) / 180.0;
                double X = Math.PI * (3 + (2 * Math.Cos(AngleInRadians) - Math.Cos(2 * AngleInRadians)));
                double Y = Math.PI * (3 + 2 * Math.Sin(AngleInRadians) - Math.Sin(2 * AngleInRadians));

                ret[i] = new Point(ScaleX / 2 * X, ScaleY / 3 * Y);
            }

            axis_points[0].X = ScaleX * Math.PI;
            axis_points[0].Y = ScaleY * Math.PI;

            return ret;
        }        
        /// <summary>
        /// Contract for the presets: return points in curve coordinates and set axis_points[0] in
        /// those same coordinates before GenCurvePoints transforms both.
        /// </summary>
        delegate Point[] Function();        
        private void ReGenPoints2()
        {
            // Drag and selection are cleared before the list is replaced, because an index from
            // the old list would otherwise address the new one. A Curve value not listed below
            // leaves points unchanged.
            mouse_left_mouse_drag = false;
            point_sel_index = -1;
            switch (Curve)
            {
                case CurveNames.Sin:
                    points = GenCurvePoints(new Function(Sin));
                    break;
                case CurveNames.Straight:
                    points = GenCurvePoints(new Function(Straight));
                    break;
                case CurveNames.Arc:
                    points = GenCurvePoints(new Function(Arc));
                    break;
                case CurveNames.Astroid:
                    points = GenCurvePoints(new Function(Astroid));
                    break;
                case CurveNames.Cardioid:
                    points = GenCurvePoints(new Function(Cardioid));
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// True between a press that starts a drag (plain or Alt click) and ReleaseMouseLeftDrag.
        /// canvas_MouseMove moves a point only while this is set.
        /// </summary>
        bool mouse_left_mouse_drag;
        /// <summary>
        /// Index into points of the selected control point, or -1 when none is selected.
        /// </summary>
        int point_sel_index;
        /// <summary>
        /// Set by any edit of the points or of a drawing setting. Cleared by a completed save, a
        /// load or a clear. wndMain_Closing reads it.
        /// </summary>
        bool need_to_save;
        // reset the control point coordinates set
        private void ReGenPoints()
        {
            // Only interaction state is reset here; the list itself is left as it is.
            mouse_left_mouse_drag = false;
            point_sel_index = -1;
        }
        /// <summary>
        /// The origin (0, 0) goes through the same swap and offset as in GenCurvePoints and lands
        /// at (500, 400). The axis ends become [1]=(200,400), [2]=(800,400), [3]=(500,100) and
        /// [4]=(500,700).
        /// </summary>
        private void InitAxis() {
            // define the coordinates of original point and the draggable point due to mouse left button
            axis_points[0].X = 0;
            axis_points[0].Y = 0;

            double tmpx = axis_points[0].X;
            axis_points[0].X = axis_points[0].Y + 500;
            axis_points[0].Y = tmpx + 400;
            
            axis_points[1].X = axis_points[0].X - 300;
            axis_points[2].X = axis_points[0].X + 300;
            axis_points[2].Y = axis_points[1].Y = axis_points[0].Y;

            axis_points[3].Y = axis_points[0].Y - 300;
            axis_points[4].Y = axis_points[0].Y + 300;
            axis_points[4].X = axis_points[3].X = axis_points[0].X;

            if (canvas != null) {
                canvas.canvas_size_reset = true;
            }
        }
        public Window1()
        {
            // axis_points must be allocated before InitAxis writes into it. InitializeComponent
            // runs last, so canvas is still null during InitAxis and its guard skips the flag.
            // points starts empty, so only the axes appear at first.
            axis_points = new Point[5];
            need_to_save = false;
            mouse_left_mouse_drag = false;
            InitAxis();
            ReGenPoints();
            InitializeComponent();
        }

        private void sldrPointSampleCount_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Marks the curve unsaved only when it has points, and cancels any drag in progress.
            // This handler does not assign PointSampleCount itself.
            if (points.Count >= 1) { // just wanna save non-empty curves
                need_to_save = true;
            }
            mouse_left_mouse_drag = false;
        }

        /// <summary>
        /// Replaces points with the preset named by Curve and clears the selection and drag.
        /// </summary>
        private void cbxCurve_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ReGenPoints2();
        }

        /// <summary>
        /// Finds the control point nearest to (x, y) by Manhattan distance on canvas coordinates,
        /// and selects it only if the distance is under 9. For a point at (550, 400), a click at
        /// (554, 403) gives 7 and hits, while (556, 404) gives 10 and misses. Ties keep the earlier
        /// index, and an empty list yields -1. The method sets point_sel_index as well as returning
        /// it.
        /// </summary>
        private int control_point_hit(double x, double y)
        {
            double min_dt = 1e10;
            int min_index = -1;

            int point_count = points.Count;
            for (int i = 0; i < point_count; ++i)
            {
                double dt = Math.Abs(points[i].X + axis_points[0].X - x) + Math.Abs(points[i].Y + axis_points[0].Y - y);
                if (dt < min_dt) {
                    min_dt = dt;
                    min_index = i;
                }
            }
            if (min_dt < 9) {
                point_sel_index = min_index;
            }
            else
            {
                point_sel_index = -1;
            }
            return point_sel_index;
        }
        /// <summary>
        /// Finds which segment a click lies on. It samples the curve at 100 per segment, takes the
        /// nearest sample within Manhattan distance 9, and maps that sample to the index of the
        /// control point that starts its segment. It returns -1 with fewer than two points or when
        /// no sample is close enough.
        /// </summary>
        private int dense_control_point_hit(double x, double y)
        {
            int ret_point_index = -1;
            Point[] denseCurvePoints = ComputeDenseCurvePoints(EXTREAM_DENSE_SAMPLE_RATE);
            if (denseCurvePoints == null) {
                return -1;
            }
            double min_dt = 1e10;
            int min_density_index = -1;
            int point_count = denseCurvePoints.Length;
            for (int i = 0; i < point_count; ++i)
            {
                double dt = Math.Abs(denseCurvePoints[i].X + axis_points[0].X - x) + Math.Abs(denseCurvePoints[i].Y + axis_points[0].Y - y);
                if (dt < min_dt) {
                    min_dt = dt;
                    min_density_index = i;
                }
            }
            if (min_dt < 9) {
                ret_point_index = min_density_index;
            }
            else
            {
                ret_point_index = -1;
            }
            if (ret_point_index < 0) {
                return ret_point_index;
            }
            // ComputeDenseCurvePoints may hand the samples back reversed. The control points it
            // copies in at every EXTREAM_DENSE_SAMPLE_RATE-th sample tell which order came back.
            if ((denseCurvePoints[0] != points[0]) || (denseCurvePoints[EXTREAM_DENSE_SAMPLE_RATE] != points[1])) {
                // Mirrors the index back to forward order. With 3 points there are 201 samples, so
                // a hit at 50 in the reversed array becomes 200 - 50 = 150.
                ret_point_index = denseCurvePoints.Length - 1 - ret_point_index;
            }
            // Integer division gives the segment. For example 150/100 = 1, and the caller inserts
            // at index 2, between points[1] and points[2].
            return ret_point_index / EXTREAM_DENSE_SAMPLE_RATE;
        }
        private void canvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Point Cp = e.GetPosition(canvas);// Mouse coord relative to canvas - absolute position
            double x = Cp.X;
            double y = Cp.Y;

            // Control.ModifierKeys is compared for equality, so a combination such as Ctrl+Shift
            // matches none of these branches and is handled as a plain click.
            if (System.Windows.Forms.Control.ModifierKeys == System.Windows.Forms.Keys.Control)
            {
                // Ctrl appends the click position to the end of the list, whatever its position,
                // and selects it without starting a drag.
                Point movepoint = new Point(x - axis_points[0].X, y - axis_points[0].Y);
                points.Add(movepoint);

                need_to_save = true;
                point_sel_index = points.Count - 1;
            }
            else if (System.Windows.Forms.Control.ModifierKeys == System.Windows.Forms.Keys.Alt)
            {
                // Alt inserts only when the click lands on the curve. The new point is placed
                // after the segment's starting control point and dragged right away.
                int insert_index = dense_control_point_hit(x, y);
                if (insert_index >= 0) {
                    Point insertpoint = new Point(x - axis_points[0].X, y - axis_points[0].Y);
                    points.Insert(insert_index + 1, insertpoint);
                    need_to_save = true;

                    // while the new point insert in [insert_index+1, insert_index+2], drag it as mouse travels
                    point_sel_index = insert_index + 1;
                    mouse_left_mouse_drag = true;
                }
            }
            else if (System.Windows.Forms.Control.ModifierKeys == System.Windows.Forms.Keys.Shift)
            {
                // Shift removes the control point within hit distance, if there is one, and clears
                // the selection.
                control_point_hit(x, y);
                if (point_sel_index >= 0) {
                    points.RemoveAt(point_sel_index);
                    need_to_save = true;
                    point_sel_index = -1;
                }
            }
            else
            {
                // A plain click selects the nearest point and starts a drag. The drag flag is set
                // even on a miss, but canvas_MouseMove also requires a selection.
                control_point_hit(x, y);
                mouse_left_mouse_drag = true;
            }
            // Redraws so the new selection marker and any added or removed point show at once.
            DrawCanvas();
        }
        private void canvas_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ReleaseMouseLeftDrag();
        }
        public void rect_MouseLeftButtonUp(object sender, EventArgs e)
        {
            ReleaseMouseLeftDrag();// Make sure mouse button released properly
        }

        /// <summary>
        /// Ends the drag and keeps the drawing inside a 50-pixel margin. If the lowest canvas x or
        /// y of any point is under 50, every axis point, and with it every relative control point,
        /// moves by the shortfall. For example, a minimum x of 20 moves everything right by 30. The
        /// origin is only ever shifted right or down here. An empty list leaves the minimum at 1e10
        /// and nothing moves.
        /// </summary>
        public void ReleaseMouseLeftDrag()
        {
            mouse_left_mouse_drag = false;

            // If point(s) are outside the canvas y-minus axis and x-minus axis, re-assign the origin point to make all the points shown on the view
            double loosed_min_x = 1e10;
            double loosed_min_y = 1e10;
            int point_count = points.Count;
            for (int i = 0; i < point_count; ++i)
            {
                loosed_min_x = Math.Min(points[i].X, loosed_min_x);
                loosed_min_y = Math.Min(points[i].Y, loosed_min_y);
            }
            loosed_min_x += axis_points[0].X;
            loosed_min_y += axis_points[0].Y;
            if (loosed_min_x < 50)
            {
                double dx = 50 - loosed_min_x;
                for (int i = 0; i < axis_points.Length; ++i)
                {
                    axis_points[i].X += dx;
                }
            }
            if (loosed_min_y < 50)
            {
                double dy = 50 - loosed_min_y;
                for (int i = 0; i < axis_points.Length; ++i)
                {
                    axis_points[i].Y += dy;
                }
            }
            DrawCanvas();
        }

        /// <summary>
        /// While dragging, writes the mouse position minus the origin into the selected point,
        /// marks the curve unsaved and redraws, so the curve follows the pointer.
        /// </summary>
        private void canvas_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if ((mouse_left_mouse_drag) && (point_sel_index >= 0))
            {
                Point Cp = e.GetPosition(canvas);// Mouse coord relative to canvas - absolute position
                double x = Cp.X - axis_points[0].X;
                double y = Cp.Y - axis_points[0].Y;

                points[point_sel_index] = new Point(x, y);

                need_to_save = true;
                DrawCanvas();
            }
        }

        private void bSaveSamples_Click(object sender, RoutedEventArgs e)
        {
            // Needs at least two points, since ComputeDenseCurvePoints returns null for fewer.
            if (points.Count < 2) {
                return;
            }
            System.Windows.Forms.SaveFileDialog saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            saveFileDialog1.Filter = "Dense Point Sample Files (.apts)|*.apts|All Files (*.*)|*.*";
            saveFileDialog1.FilterIndex = 1;

            System.Windows.Forms.DialogResult result = saveFileDialog1.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                // File.CreateText overwrites an existing file of the same name.
                StreamWriter fileobj = File.CreateText(saveFileDialog1.FileName);

                Point[] tmppoints = ComputeDenseCurvePoints(this.PointSampleCount);
                // The counts are 75%, 50% and 25% of PointSampleCount, floored and kept at least
                // 1. For a count of 10 the four blocks use 10, 7, 5 and 2 samples per segment.
                Point[] tmppoints2 = ComputeDenseCurvePoints(Math.Max((int)(this.PointSampleCount * 0.75), 1));
                Point[] tmppoints3 = ComputeDenseCurvePoints(Math.Max((int)(this.PointSampleCount * 0.50), 1));
                Point[] tmppoints4 = ComputeDenseCurvePoints(Math.Max((int)(this.PointSampleCount * 0.25), 1));

                for (int i = 0; i < tmppoints.Length; ++i)
                {
                    // Each line is "x y" in relative coordinates times 0.01, with Y negated so
                    // that upward on screen is positive. A line holding "-" separates the blocks.
                    // Numbers are formatted with the current culture.
                    fileobj.WriteLine((tmppoints[i].X * save_scale_x).ToString() + " " + (-tmppoints[i].Y * save_scale_y).ToString());
                }
                fileobj.WriteLine("-");
                for (int i = 0; i < tmppoints2.Length; ++i)
                {
                    fileobj.WriteLine((tmppoints2[i].X * save_scale_x).ToString() + " " + (-tmppoints2[i].Y * save_scale_y).ToString());
                }
                fileobj.WriteLine("-");
                for (int i = 0; i < tmppoints3.Length; ++i)
                {
                    fileobj.WriteLine((tmppoints3[i].X * save_scale_x).ToString() + " " + (-tmppoints3[i].Y * save_scale_y).ToString());
                }
                fileobj.WriteLine("-");
                for (int i = 0; i < tmppoints4.Length; ++i)
                {
                    fileobj.WriteLine((tmppoints4[i].X * save_scale_x).ToString() + " " + (-tmppoints4[i].Y * save_scale_y).ToString());
                }
                fileobj.Close();
            }
        }
        /// <summary>
        /// Ray-crossing test: true when segment B1-B2 spans A's height (ends included) and crosses
        /// it strictly to the right of A. For A=(0,0), B1=(5,-1), B2=(5,1), the crossing x is 5
        /// &gt; 0, so it returns true. A horizontal segment at A's height divides 0 by 0, the NaN
        /// comparison is false, and the result is false.
        /// </summary>
        private bool Intersect(Point A, Point B1, Point B2)
        {
            if (((B1.Y > A.Y) && (B2.Y > A.Y)) ||
               ((B1.Y < A.Y) && (B2.Y < A.Y)))
                return false;

            if (B1.Y < A.Y)
            {
                if (B1.X + (B2.X - B1.X) * (A.Y - B1.Y) / (B2.Y - B1.Y) > A.X)
                {
                    return true;
                }
                else
                    return false;
            }
            else
            {
                if (B2.X + (B1.X - B2.X) * (A.Y - B2.Y) / (B1.Y - B2.Y) > A.X)
                {
                    return true;
                }
                else
                    return false;
            }
        }
        /// <summary>
        /// Samples the curve through points at sample_rate steps per segment, in relative
        /// coordinates. Samples at indices k*sample_rate equal control point k exactly. The result
        /// is returned forward or reversed according to the orientation vote at the end.
        /// </summary>
        private Point[] ComputeDenseCurvePoints(int sample_rate)
        {
            bool wrap = (bool)cbCurveWrap.IsChecked;
            int old_array_size = points.Count;
            // Fewer than two points, or a rate below 1, returns null; callers either check for it
            // or guard against it first.
            if ((old_array_size <= 1) || (sample_rate <= 0)) {
                return null;
            }
            if (sample_rate == 1)
            {
                // A rate of 1 returns a plain copy of the control points, with no interpolation,
                // wrapping or reordering.
                Point[] ret = new Point[old_array_size];
                points.CopyTo(ret);
                return ret;
            }
            double step = 1.0 / sample_rate;
            // Each of the n-1 segments adds sample_rate samples after the first. For example 4
            // points at rate 10 give 31 samples.
            Point[] denseCurvePoints = new Point[(old_array_size - 1) * sample_rate + 1];
            Point[] ret_points = new Point[(old_array_size - 1) * sample_rate + 1];

            denseCurvePoints[0] = points[0];
            if (Interpolation == InterpolationNames.C2)
            {
                Point[] ControlPoints, ControlPointsForward;//Bezier Control Points
                // This branch samples the list as it is; unlike DrawCurve, it does not add
                // neighbours across the seam when wrap is checked.
                ovp.BezierSpline.GetCurveControlPoints(points, out ControlPoints, out ControlPointsForward);

                for (int segment_index = 1; segment_index < old_array_size; ++segment_index)
                {
                    int offset = sample_rate * (segment_index - 1);
                    for (int i = 1; i < sample_rate; ++i)
                    {
                        double t = step * i;
                        double t_compl = 1.0 - t;
                        // These are the cubic Bernstein weights. At t=0.5 they are 0.125, 0.375,
                        // 0.375 and 0.125, giving (P0 + 3·C1 + 3·C2 + P1)/8.
                        double blend_0 = t_compl * t_compl * t_compl;
                        double blend_1 = t_compl * t_compl * t * 3;
                        double blend_2 = t_compl * t * t * 3;
                        double blend_3 = t * t * t;
                        denseCurvePoints[offset + i].X = blend_0 * points[segment_index-1].X + blend_1 * ControlPoints[segment_index-1].X + blend_2 * ControlPointsForward[segment_index-1].X + blend_3 * points[segment_index].X;
                        denseCurvePoints[offset + i].Y = blend_0 * points[segment_index-1].Y + blend_1 * ControlPoints[segment_index-1].Y + blend_2 * ControlPointsForward[segment_index-1].Y + blend_3 * points[segment_index].Y;
                    }
                    // The segment's last sample is set to the control point exactly instead of
                    // being computed at t=1.
                    denseCurvePoints[sample_rate * segment_index] = points[segment_index];
                }
            } else if (Interpolation == InterpolationNames.CatmullRom)
            {
                List<Point> onsidepoints = points;
                if (wrap) {
                    // The wrap copy gets the first point appended as a closing segment, so points
                    // itself is not modified. The arrays are resized for one extra segment.
                    onsidepoints = new List<Point>(points);// used for wrap
                    onsidepoints.Insert(onsidepoints.Count, points[0]);
                    old_array_size = onsidepoints.Count;

                    denseCurvePoints = new Point[(old_array_size - 1) * sample_rate + 1];
                    ret_points = new Point[(old_array_size - 1) * sample_rate + 1];
                    denseCurvePoints[0] = onsidepoints[0];
                }

                for (int segment_index = 1; segment_index < old_array_size; ++segment_index)
                {
                    Point p0 = onsidepoints[segment_index - 1];
                    Point p1 = onsidepoints[(segment_index) % old_array_size];

                    Point p_1;
                    Point p2;
                    if (wrap == false)
                    {
                        // Without wrap, the missing neighbour at either end is replaced by the end
                        // point itself, which clamps the tangent there.
                        p_1 = segment_index == 1 ? p0 : points[segment_index - 2];
                        p2 = segment_index == (old_array_size - 1) ? p1 : points[segment_index + 1];
                    } else {
                        // With wrap, the first segment's previous neighbour is the last original
                        // point. The last two segments take their next neighbour from the start of
                        // the list.
                        p_1 = segment_index == 1 ? onsidepoints[onsidepoints.Count - 2] : onsidepoints[(segment_index - 2)];
                        if (segment_index == old_array_size - 2)
                        {
                            p2 = onsidepoints[0];
                        } else if(segment_index == old_array_size - 1)
                        {
                            p2 = onsidepoints[1];
                        } else
                        {
                            p2 = onsidepoints[(segment_index + 1)];
                        }
                    }
                    int offset = sample_rate * (segment_index - 1);

                    for (int i = 1; i < sample_rate; ++i)
                    {
                        double t = step * i;
                        // Catmull-Rom weights, later halved. At t=0.5 the halved weights are
                        // -0.0625, 0.5625, 0.5625 and -0.0625, which sum to 1. At t=0 the result
                        // is p0, and at t=1 it is p1.
                        double blend_0 = t * ((2 - t) * t - 1.0);
                        double blend_1 = t * t * (3.0 * t - 5.0) + 2.0;
                        double blend_2 = ((4.0 - 3.0 * t) * t + 1.0) * t;
                        double blend_3 = (t - 1.0) * t * t;
                        denseCurvePoints[offset + i].X = ((blend_0 * p_1.X + blend_1 * p0.X + blend_2 * p1.X + blend_3 * p2.X) * 0.5);
                        denseCurvePoints[offset + i].Y = ((blend_0 * p_1.Y + blend_1 * p0.Y + blend_2 * p1.Y + blend_3 * p2.Y) * 0.5);
                    }
                    // The control point is copied to the end of its segment, so dense index
                    // k*sample_rate always equals the k-th point.
                    denseCurvePoints[sample_rate * segment_index] = onsidepoints[segment_index];
                }
            }

            // Sometimes these are unwanted points that makes the curve fold over itself.
            // There is no direct replacement values to these points but to use the same
            // y-value as the previous point and the same x-value as the next point.
            for (int i = 0; i < (old_array_size - 1) * sample_rate + 1; ++i)
            {
                // ret_points holds the same samples in reverse order: ret_points[i] =
                // denseCurvePoints[last - i].
                ret_points[i] = denseCurvePoints[(old_array_size - 1) * sample_rate - i];
            }

            // Starts as the sample count and is lowered once for each sample flagged below.
            int new_array_size = (old_array_size - 1) * sample_rate + 1;
            bool[] not_modified = new bool[(old_array_size - 1) * sample_rate + 1];
            for (int i = 0; i < (old_array_size - 1) * sample_rate + 1; ++i)
            {
                Point currentPoint = denseCurvePoints[i];

                not_modified[i] = true;
                // A sample is flagged when its rightward ray crosses a control-polygon edge
                // points[j]→points[j+1]. The edges counted are those below old_array_size-1, or
                // old_array_size-2 when wrap is checked.
                for (int j = 0; j < (wrap ? (old_array_size - 2) : (old_array_size - 1)); ++j) {
                    Point p0 = points[j];
                    Point p1 = points[j + 1];

                    if (Intersect(currentPoint, p0, p1))
                    {
                        not_modified[i] = false;
                        new_array_size--;
                        break;
                    }
                }
            }

            // Counts unflagged samples whose step from the previous sample increases the canvas Y,
            // which points down on screen.
            int positive = 0;
            for (int i = 1; i < (old_array_size - 1) * sample_rate + 1; ++i)
            {
                if (not_modified[i])
                {
                    Point newpoint = new Point();
                    newpoint.X = denseCurvePoints[i].X - denseCurvePoints[i - 1].X;
                    newpoint.Y = denseCurvePoints[i].Y - denseCurvePoints[i - 1].Y;
                    if (newpoint.Y > 0)
                    {
                        positive++;
                    }
                }
            }
            // Forward order is kept when these steps outnumber half the unflagged count minus one.
            // For example, 21 samples with 5 flagged give 16, so the threshold is 7; 8 or more
            // downward steps keep the forward order, and otherwise the reversed array is returned.
            return positive > (0.5 * new_array_size - 1) ? denseCurvePoints : ret_points;
        }
        private void cbxCurveInteplation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The same canvas guard as InitAxis: redraw only once the canvas exists, and mark the
            // curve unsaved.
            if (canvas != null) {
                need_to_save = true;
                DrawCanvas();
            }
        }

        private void canvas_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {

        }

        private void canvas_MouseRightButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {

        }

        private void canvas_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
        }

        private void canvas_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {

        }
        /// <summary>
        /// Writes the control points, then writes a companion file named after the chosen file plus
        /// ".cfg". need_to_save is cleared only when the dialog returns OK, which wndMain_Closing
        /// relies on.
        /// </summary>
        private void SaveCurve()
        {
            if (points.Count < 1) {
                return;
            }
            System.Windows.Forms.SaveFileDialog saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();

            saveFileDialog1.Filter = "Text Files (.txt)|*.txt|All Files (*.*)|*.*";
            saveFileDialog1.FilterIndex = 1;

            System.Windows.Forms.DialogResult result = saveFileDialog1.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                StreamWriter fileobj = File.CreateText(saveFileDialog1.FileName);

                int ibound = points.Count;
                for (int i = 0; i < ibound; ++i)
                {
                    // Each point is written as relative x times 0.01 and negated y times 0.01.
                    // LoadCurve reverses this by dividing and negating.
                    fileobj.WriteLine((points[i].X * save_scale_x).ToString() + " " + (-points[i].Y * save_scale_y).ToString());
                }
                fileobj.Close();

                StreamWriter fileobjconfig = File.CreateText(saveFileDialog1.FileName + @".cfg");
                // The config holds two lines: the sample count, then the interpolation member
                // name. LoadCurve accepts exactly these two words.
                fileobjconfig.WriteLine(PointSampleCount);
                fileobjconfig.WriteLine(Enum.GetName(typeof(InterpolationNames), Interpolation));
                fileobjconfig.Close();

                need_to_save = false;
            }
        }
        /// <summary>
        /// Converts between pixels and file units: a relative 150 pixels is written as 1.5, with Y
        /// also negated.
        /// </summary>
        double save_scale_x = 1.0 / 100;
        double save_scale_y = 1.0 / 100;
        /// <summary>
        /// Loads points from a whitespace-separated text file, then the sample count and
        /// interpolation from the matching .cfg file. Each part is read in its own try, so a
        /// missing or unreadable config leaves the loaded points in place. The loaded values are
        /// treated as relative to the current origin.
        /// </summary>
        private void LoadCurve() {
            System.Windows.Forms.OpenFileDialog openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            openFileDialog1.Multiselect = false;
            openFileDialog1.Filter = "Text Files (.txt)|*.txt|All Files (*.*)|*.*";
            openFileDialog1.FilterIndex = 1;

            System.Windows.Forms.DialogResult result = openFileDialog1.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                char[] delimiterChars = { ' ', '\r', '\t', '\n' };
                // read in data
                try
                {
                    using (StreamReader strdr = new StreamReader(openFileDialog1.FileName))
                    {
                        String FileData = strdr.ReadToEnd();
                        String[] words = FileData.Split(delimiterChars, StringSplitOptions.RemoveEmptyEntries);
                        // with temporary array only, success read the data into the vectors
                        if (words.Length >= 2) // at least one point has been read
                        {
                            // Parsed into read_points first. If a value fails to parse, the catch
                            // below reports it and points keeps the curve it had.
                            List<Point> read_points = new List<Point>();
                            // Words are read in pairs, so an odd trailing word is ignored. For
                            // example, five words give two points.
                            int ibound = words.Length / 2;
                            for (int i = 0; i < ibound; i++)
                            {
                                // Reverses SaveCurve's scaling: the pair "1.5 -2" becomes the
                                // relative point (150, 200).
                                read_points.Add(new Point(double.Parse(words[i * 2]) / save_scale_x, -double.Parse(words[i * 2 + 1]) / save_scale_y));
                            }
                            points.Clear();
                            points.AddRange(read_points);
                            need_to_save = false;
                        }
                        else
                        {
                            System.Console.WriteLine("The file has less than one point:" + openFileDialog1.FileName);
                        }

                        strdr.Close();
                        point_sel_index = -1;
                    }
                }
                catch
                {
                    System.Console.WriteLine("The point file could not be read:" + openFileDialog1.FileName);
                }

                // read config file
                try
                {
                    using (StreamReader strdr = new StreamReader(openFileDialog1.FileName + @".cfg"))
                    {
                        String FileData = strdr.ReadToEnd();
                        String[] words = FileData.Split(delimiterChars, StringSplitOptions.RemoveEmptyEntries);
                        // Only a config of exactly two words is applied; any other count leaves
                        // both settings unchanged.
                        if (words.Length == 2)
                        {
                            // A count below 1 fails validateSampleCount, SetValue throws, and the
                            // catch below reports the config as unreadable.
                            PointSampleCount = int.Parse(words[0]);
                            foreach (InterpolationNames inter in Enum.GetValues(typeof(InterpolationNames)))
                            {
                                // Takes the member whose name compares equal to the stored word.
                                // If none matches, Interpolation keeps its current value.
                                if (Enum.GetName(typeof(InterpolationNames), inter).CompareTo(words[1]) == 0)
                                {
                                    Interpolation = inter;
                                }
                            }
                        }
                        else
                        {
                            System.Console.WriteLine("The file has less than one point:" + openFileDialog1.FileName);
                        }

                        strdr.Close();
                        point_sel_index = -1;
                    }
                }
                catch
                {
                    System.Console.WriteLine("The configure file could not be read:" + openFileDialog1.FileName + @".cfg");
                }
            }

            // Redraws whether or not a file was chosen or read.
            DrawCanvas();
        }
        private void bSaveCurve_Click(object sender, RoutedEventArgs e)
        {
            SaveCurve();
        }

        private void bLoadCurve_Click(object sender, RoutedEventArgs e)
        {
            LoadCurve();
        }

        private void bClearCurve_Click(object sender, RoutedEventArgs e)
        {
            // Clearing leaves nothing to save, so the unsaved flag is dropped as well.
            points.Clear();
            need_to_save = false;
            DrawCanvas();
        }

        private void wndMain_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The prompt appears only when there are unsaved edits and at least one point;
            // otherwise the window closes without asking.
            if (need_to_save && (points.Count >= 1))
            {
                System.Windows.Forms.DialogResult result = System.Windows.Forms.MessageBox.Show("The curve has been modified. Save changes?", "\tCurve modified",
                System.Windows.Forms.MessageBoxButtons.YesNoCancel);
                if (result == System.Windows.Forms.DialogResult.Yes)
                {
                    SaveCurve();
                    // A cancelled save dialog leaves need_to_save set and keeps the window open.
                    e.Cancel = need_to_save;
                }
                else if (result == System.Windows.Forms.DialogResult.No)
                {
                    // No discards the edits and lets the window close.
                    e.Cancel = false;
                }
                else if (result == System.Windows.Forms.DialogResult.Cancel)
                {
                    // Cancel keeps the window open.
                    e.Cancel = true;
                }
            }
        }

        private void cbCurveWrap_Checked(object sender, RoutedEventArgs e)
        {
            // Wrapping changes how both interpolations close the curve, so the canvas is redrawn
            // and the curve marked unsaved once the canvas exists.
            if (canvas != null)
            {
                need_to_save = true;
                DrawCanvas();
            }

        }
    }
}
