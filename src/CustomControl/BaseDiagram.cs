/*
 * Draws a chart grid with axis labels into a DrawingContext, converts values to pixels and back,
 * and builds path geometries for derived controls. It has two coordinate schemes.
 * DrawMarkAndMarkLines, GetPointByFreqGain, GetByFreq and GetByGain scale linearly inside
 * GetValueDrawRect. DrawBase and GetX/GetY/GetPhaseY/GetF/GetD use a base-10 logarithmic x axis
 * and a linear y axis, both offset by BgMargin. Styling setters call NotifyChanged, which raises
 * PropertyChanged and invalidates the visual. LinePoints must be filled before either geometry
 * method is called.
 */
using NAudio.Wave;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.TextFormatting;

namespace Seeker.CustomControl
{
    public class BaseDiagram : UserControl
    {
        public double fs = 96000.0;
        public double q_factor;
        public double TWO_PI = 2 * Math.PI;
        public double omega_3;
        public double denom;
        public double omega_c;
        public double sin_omega_c;
        public double cos_omega_c;
        public double gain_lin;
        public double equ1;
        public double equ2;
        public double res;
        public double res2;
        public double a0;
        public double a1;
        public double a2;
        public double b0;
        public double b1;
        public double b2;
        /// <summary>
        /// Vertical range for GetY and GetD: MaxDb maps to the grid top and MinDb to the bottom.
        /// The two must differ, or GetY divides by zero.
        /// </summary>
        public int MinDb = -18;
        public int MaxDb = 18;
        [Category("CurveDiagram")]
        public int MaxFre { get; set; } = 20000;

        public bool IsCanMoveFreqGain = true;
        /// <summary>
        /// Reentry guard for DrawBase: it is set while grid drawing runs and cleared when it ends.
        /// </summary>
        public bool isDrawing = false;
        public double real1;
        public double imag1;
        public double real2;
        public double imag2;
        /// <summary>
        /// Pixel size of the grid, recomputed by DrawBase from the control size minus BgMargin.
        /// Until DrawBase has run, graphHeight is 0, so GetY returns BgMargin.Top for any level.
        /// </summary>
        public int graphHeight;
        public int graphWidth;
        public int _tickCount;
        /// <summary>
        /// Pixel points for GetConnectLineGeometry and GetFillPathGeometry. Both read index 0, so
        /// the array must be non-null and non-empty before either is called.
        /// </summary>
        public Point[] LinePoints;
        public bool IsMouseDown;
        /// <summary>
        /// Span of the log axis used by GetX and GetF. log10 of the value minus 1 runs from 0 at
        /// BgMargin.Left to MaxF at the control's right edge, so a value of 10 lands on the left
        /// margin.
        /// </summary>
        public const double MaxF = 3.69897000433602;
        private int _LinePointNumber = 4;
        private byte _diaphaneity = 125;
        private double markFontsize = 10.0;
        private SolidColorBrush conncteLineColor = Brushes.DeepSkyBlue;
        private int _ConncteLineWidth = 1;
        private SolidColorBrush markColor = Brushes.White;
        private SolidColorBrush markLineColor = SystemColors.GrayTextBrush;
        private SolidColorBrush _GridBackColor = Brushes.Transparent;
        public bool isDrawRectBackColor = true;
        private Color fillPathColor = Color.FromArgb(byte.MaxValue, 35, 139, 205);
        private SolidColorBrush _ctrlPointBorderColor = Brushes.Red;

        private SolidColorBrush _ctrlPointFillColor = Brushes.Transparent;
        private bool isDrawMarkLineAndCtrlPoint = true;
        private double ctrlPointRadius = 6.0;
        /// <summary>
        /// Grid offsets used by DrawBase and the GetX/GetY family: left 30, top 15. Right and
        /// Bottom are 0 here but are still subtracted when DrawBase sizes the grid.
        /// </summary>
        public System.Windows.Forms.Padding _bgMargin = new System.Windows.Forms.Padding(30, 15, 0, 0);
        /// <summary>
        /// Vertical ticks for DrawMarkAndMarkLines. Labels show each value divided by 10^offSet, so
        /// -6000 reads -60 with the default offset of 2. The first and last entries set the scale
        /// span.
        /// </summary>
        private float[] _verMarkValues = new float[]
        {
        -6000f,
        -5400f,
        -4800f,
        -4200f,
        -3600f,
        -3000f,
        -2400f,
        -1800f,
        -1200f,
        -600f,
        0.0f
        };
        /// <summary>
        /// Phase ticks drawn by DrawBase when IsShowPhase is set. GetPhaseY maps the last entry to
        /// the grid top and the first entry to the bottom, so the order of the entries sets the
        /// direction of the scale.
        /// </summary>
        public float[] VerMarkValues2 = new float[]
        {
        -180f,
        -120f,
        -60f,
        0.0f,
        60f,
        120f,
        180f
        };
        private bool isShowPhase = false;
        /// <summary>
        /// In DrawMarkAndMarkLines the first entry sits at the left edge and the first-to-last span
        /// fills the width. DrawBase instead places each entry on the log axis through GetX.
        /// </summary>
        private float[] _horMarkValues = new float[]
        {
        -6000f,
        -5400f,
        -4800f,
        -4200f,
        -3600f,
        -3000f,
        -2400f,
        -1800f,
        -1200f,
        -600f,
        0.0f
        };

        /// <summary>
        /// This setter, and those of LinePointNumber and Diaphaneity, skip NotifyChanged, so
        /// changing them does not redraw the control by itself.
        /// </summary>
        [Category("CurveDiagram")]
        public System.Windows.Forms.Padding BgMargin
        {
            get { return this._bgMargin; }
            set { this._bgMargin = value; }
        }

        public int LinePointNumber
        {
            get
            {
                return this._LinePointNumber;
            }
            set
            {
                this._LinePointNumber = value;
            }
        }

        public byte Diaphaneity { get{ return this._diaphaneity; }set { this._diaphaneity = value; } }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for any listeners, then calls InvalidateVisual so WPF schedules a
        /// fresh render. Every styling setter below goes through here.
        /// </summary>
        public void NotifyChanged(string propertyName)
        {
            if(PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
            this.InvalidateVisual();
        }

        public double MarkFontsize
        {
            get { return this.markFontsize; }
            set { this.markFontsize = value; NotifyChanged("MarkFontsize"); }
        }

        public SolidColorBrush ConncteLineColor
        {
            get { return this.conncteLineColor; }
            set { this.conncteLineColor = value; NotifyChanged("ConncteLineColor"); }
        }

        public int ConncteLineWidth
        {
            get { return this._ConncteLineWidth; }
            set { this._ConncteLineWidth = value; NotifyChanged("ConncteLineWidth"); }
        }

        public SolidColorBrush MarkForeColor
        {
            get { return this.markColor; }
            set { this.markColor = value; NotifyChanged("MarkForeColor"); }
        }

        public SolidColorBrush MarkLineColor
        {
            get { return this.markLineColor; }
            set { this.markLineColor = value; NotifyChanged("MarkLineColor"); }
        }

        public SolidColorBrush GridBackColor
        {
            get { return this._GridBackColor; }
            set { this._GridBackColor = value; NotifyChanged("GridBackColor"); }
        }

        public Color FillPathColor
        {
            get { return this.fillPathColor; }
            set { this.fillPathColor = value; NotifyChanged("FillPathColor"); }
        }

        public SolidColorBrush CtrlPointBorderColor
        {
            get { return this._ctrlPointBorderColor; }
            set { this._ctrlPointBorderColor = value; NotifyChanged("CtrlPointBorderColor"); }
        }

        public SolidColorBrush CtrlPointFillColor
        {
            get { return this._ctrlPointFillColor; }
            set { this._ctrlPointFillColor = value; NotifyChanged("CtrlPointFillColor"); }
        }

        public bool IsDrawMarkLineAndCtrlPoint
        {
            get { return this.isDrawMarkLineAndCtrlPoint; }
            set { this.isDrawMarkLineAndCtrlPoint = value; NotifyChanged("IsDrawMarkLineAndCtrlPoint"); }
        }

        /// <summary>
        /// Builds 10^decimalOffset by parsing "1" padded with zeros, e.g. 2 gives "100", which is
        /// 100, and 0 gives 1. An offset of 10 or more exceeds int and int.Parse throws
        /// OverflowException.
        /// </summary>
        public int GetMultiple(int decimalOffset)
        {
            return int.Parse("1".PadRight(decimalOffset+1,'0'));
        }

        public double CtrlPointRadius
        {
            get { return this.ctrlPointRadius; }
            set { this.ctrlPointRadius = value; NotifyChanged("CtrlPointRadius"); }
        }

        /// <summary>
        /// Whole control area from the origin, unlike GetValueDrawRect, which leaves out the label
        /// and radius margins.
        /// </summary>
        public Rect GridValueRect
        {
            get
            {
                return new Rect(0, 0, ActualWidth, ActualHeight);
            }
        }

        public static int MinTickNum = 20;

        /// <summary>
        /// Formats chart labels with the en-US culture, the default font family, MarkFontsize and
        /// MarkForeColor, so every label drawn through here shares one style.
        /// </summary>
        public FormattedText DrawText(string s)
        {
            return new FormattedText(s, new CultureInfo("en-us"), FlowDirection.LeftToRight, new Typeface(new FontFamily(), FontStyles.Normal, FontWeights.Normal,new FontStretch()), MarkFontsize, MarkForeColor);
        }

        public FormattedText SetText(string s, double _Fontsize, SolidColorBrush _ForeColor)
        {
            return new FormattedText(s, new CultureInfo("en-us"), FlowDirection.LeftToRight, new Typeface(new FontFamily(), FontStyles.Normal, FontWeights.Normal, new FontStretch()), _Fontsize, _ForeColor);
        }

        /// <summary>
        /// Uses the same font size as DrawText, so callers can center or right-align labels on grid
        /// lines. Trailing spaces count toward the width.
        /// </summary>
        public double MeasureTextWidth(string text)
        {
           FormattedText textToSize= new FormattedText(
                    text,
                    System.Globalization.CultureInfo.InvariantCulture,
                    FlowDirection.LeftToRight,
                    new Typeface(""),
                    MarkFontsize,MarkForeColor
                );
            return textToSize.WidthIncludingTrailingWhitespace;
        }

        /// <summary>
        /// Height of one label line: the font size times the default family's line spacing, rounded
        /// up. For example, 13.3 becomes 14.
        /// </summary>
        public double MeasureTextHeight()
        {
            FontFamily myFont = new FontFamily();
            return Math.Ceiling(MarkFontsize*myFont.LineSpacing);
        }

        public float[] VerMarkValues
        {
            get { return this._verMarkValues; }
            set { 
                this._verMarkValues = value;
                NotifyChanged("VerMarkValues");
            }
        }

        /// <summary>
        /// Switches DrawBase between VerMarkValues on the dB scale and VerMarkValues2 on the phase
        /// scale. It only invalidates and raises no PropertyChanged.
        /// </summary>
        public bool IsShowPhase {
            get
            {
                return this.isShowPhase;
            }
            set
            {
                isShowPhase = value;
                this.InvalidateVisual();
            }
        }

        public float[] HorMarkValues
        {
            get
            {
                return this._horMarkValues;
            }
            set
            {
                this._horMarkValues = value;
                NotifyChanged("HorMarkValues");
            }
        }

        /// <summary>
        /// X is the width of the wider of the first and last vertical labels, each divided by 100.
        /// With the defaults, "-60" is wider than "0". Y reserves one control-point radius above
        /// the grid. Both are 0 when IsDrawMarkLineAndCtrlPoint is false.
        /// </summary>
        public Point GetMarginLeftAndTopPonit()
        {
            return new Point(IsDrawMarkLineAndCtrlPoint?Math.Max(this.MeasureTextWidth((this.VerMarkValues[0]/100).ToString()), this.MeasureTextWidth((this.VerMarkValues[this.VerMarkValues.Length - 1]/100).ToString())):0,IsDrawMarkLineAndCtrlPoint?CtrlPointRadius:0);
        }

        public Rect GetValueDrawRect()
        {
            // Leaves a 5 px gap between the label column and the grid. The width also loses one
            // radius on the right for edge control points, and the height loses the top margin and
            // one text line for the frequency labels.
            double xMargin = this.GetMarginLeftAndTopPonit().X + 5;
            double yMargin = this.GetMarginLeftAndTopPonit().Y;
            // If the control is smaller than these margins, for example ActualWidth 0 before
            // layout, the width or height goes negative and the Rect constructor throws
            // ArgumentException.
            return new Rect(xMargin, yMargin, this.ActualWidth - xMargin - this.CtrlPointRadius, ActualHeight - yMargin - this.MeasureTextHeight());
        }

        public void DrawMarkAndMarkLines(DrawingContext drawingContext, Rect ValueRect,int offSet=2)
        {
            // The rectangle is recomputed here, so the lines always match GetValueDrawRect
            // whatever the caller passed.
            ValueRect = GetValueDrawRect();
            // Pixels per mark unit: the height over the first-to-last span. The default span is
            // 6000, so a 300 px tall rect gives 0.05. Equal first and last marks divide by zero.
            double yRatio = ValueRect.Height / Math.Abs((double)VerMarkValues[0] - (double)VerMarkValues[VerMarkValues.Length - 1]);
            double xRatio = ValueRect.Width / Math.Abs((double)HorMarkValues[0] - (double)HorMarkValues[HorMarkValues.Length - 1]);
            for (int i = 0; i < HorMarkValues.Length; i++)
            {
                double xTextWidth = MeasureTextWidth((HorMarkValues[i] / Math.Pow(10, offSet)).ToString());
                // Offsets each mark by the magnitude of the first mark. With the defaults and a
                // 600 px width (ratio 0.1), -4800 becomes 1200 units, which is 120 px right of
                // Left.
                double xPositon = xRatio * Math.Abs((double)HorMarkValues[i] + Math.Abs((double)HorMarkValues[0])) + ValueRect.Left;
                string textContext=(HorMarkValues[i] / Math.Pow(10, offSet)).ToString();
                drawingContext.DrawText(DrawText(textContext), new Point(xPositon - xTextWidth/2, ValueRect.Bottom + 5));
                drawingContext.DrawLine(new Pen(MarkLineColor, 1), new Point(xPositon, ValueRect.Top), new Point(xPositon, ValueRect.Bottom));
            }

            for (int i = 0; i < VerMarkValues.Length; i++)
            {
                double yTextHeight = MeasureTextHeight();
                // Only the magnitude is used, measured down from Top: 0 sits on the top edge, and
                // -1200 with ratio 0.05 sits 60 px below it.
                double yPosition = yRatio * Math.Abs((double)VerMarkValues[i]) + ValueRect.Top;
                string textContext = (VerMarkValues[i] / Math.Pow(10, offSet)).ToString();
                // Left-pads short labels so they line up roughly with wider ones. "0" gets four
                // spaces and "-6" gets two, while "-60" is unchanged.
                if(textContext.Length == 1)
                {
                    textContext = "    " + textContext;
                }
                else if(textContext.Length == 2)
                {
                    textContext = "  " + textContext;
                }
                drawingContext.DrawText(DrawText(textContext), new Point(0, yPosition - yTextHeight/2));
                drawingContext.DrawLine(new Pen(MarkLineColor, 1), new Point(ValueRect.Left, yPosition), new Point(ValueRect.Right, yPosition));
            }
        }

        /// <summary>
        /// Uses the same mapping as DrawMarkAndMarkLines. With the defaults, Left 40 and width 600,
        /// frep -3000 gives X = 40 + 0.1 × 3000 = 340. The gain's sign is dropped, so +1200 and
        /// -1200 give the same Y.
        /// </summary>
        public Point GetPointByFreqGain(float frep,float gain, Rect ValueRect)
        {
            double yRatio = ValueRect.Height / Math.Abs((double)VerMarkValues[0] - (double)VerMarkValues[VerMarkValues.Length - 1]);
            double xRatio = ValueRect.Width / Math.Abs((double)HorMarkValues[0] - (double)HorMarkValues[HorMarkValues.Length - 1]);
            return new Point()
            {
                X = ValueRect.Left + xRatio * Math.Abs((double)frep + Math.Abs((double)HorMarkValues[0])),
                Y = yRatio * Math.Abs((double)gain) + ValueRect.Top
            };
        }

        public PathGeometry GetConnectLineGeometry()
        {
            PathFigure pf = new PathFigure();
            pf.StartPoint = LinePoints[0];
            for (int i = 0; i < LinePoints.Length; i++)
            {
                LineSegment ls = new LineSegment();
                ls.Point = LinePoints[i];
                pf.Segments.Add(ls);
            }

            return new PathGeometry(new PathFigureCollection() { pf});
        }

        public PathGeometry GetFillPathGeometry(Rect myRec)
        {
            PathFigure pf = new PathFigure();
            pf.StartPoint = LinePoints[0];
            for (int i = 0; i < LinePoints.Length; i++)
            {
                LineSegment ls = new LineSegment();
                ls.Point = LinePoints[i];
                pf.Segments.Add(ls);
            }
            // Adds a segment to the bottom-right corner of myRec after the last point. When
            // filled, WPF closes the figure implicitly back to LinePoints[0].
            Point startPoint = new Point(myRec.Right, myRec.Bottom);
            LineSegment subls = new LineSegment();
            subls.Point = startPoint;
            pf.Segments.Add(subls);
            return new PathGeometry(new PathFigureCollection() { pf });
        }

        /// <summary>
        /// Converts a pixel x back to mark units measured from the left edge, truncated to int.
        /// With Left 40, width 600 and span 6000, x = 340 gives 3000.
        /// </summary>
        public int GetByFreq(double x)
        {
            Rect rect = GetValueDrawRect();
            var xRatio = Math.Abs((double)HorMarkValues[0] - (double)HorMarkValues[HorMarkValues.Length - 1]) / rect.Width;
            return (int)((x - rect.Left) * xRatio); 
        }

        /// <summary>
        /// Pixel y to mark units below the top edge, truncated. With a height of 300 and span 6000,
        /// Top + 150 gives 3000.
        /// </summary>
        public int GetByGain(double y)
        {
            Rect rect = GetValueDrawRect();
            var yRatio = Math.Abs((double)VerMarkValues[0] - (double)VerMarkValues[VerMarkValues.Length - 1]) / rect.Height;
            return (int)((y - rect.Top) * yRatio);
        }

        /// <summary>
        /// Log mapping. With ActualWidth 530 and Left 30, a value of 10 gives 30, and 100 gives 30
        /// + 500/MaxF ≈ 165.2. Zero or negative input makes Math.Log return -Infinity or NaN.
        /// </summary>
        public float GetX(double frequen)
        {
            return (float)((Math.Log(frequen) / Math.Log(10) - 1.0) / MaxF * (this.ActualWidth - BgMargin.Left)) + BgMargin.Left;
        }

        /// <summary>
        /// Linear mapping from MaxDb at the top to MinDb at the bottom. With graphHeight 300, 6 dB
        /// gives (18-6)/36 × 300 = 100, plus Top 15 = 115.
        /// </summary>
        public float GetY(double db)
        {
            return (float)((MaxDb - db) / (MaxDb - MinDb) * this.graphHeight)+ BgMargin.Top;
        }

        /// <summary>
        /// Maps the last VerMarkValues2 entry to the top and the first to the bottom. With
        /// graphHeight 300, 90 gives (180-90)/360 × 300 = 75, plus Top.
        /// </summary>
        public float GetPhaseY(double db)
        {
            return (float)((this.VerMarkValues2[this.VerMarkValues2.Length-1] - db) / (this.VerMarkValues2[this.VerMarkValues2.Length - 1] -this.VerMarkValues2[0]) * this.graphHeight) + BgMargin.Top;
        }

        /// <summary>
        /// Inverse of GetX: x = BgMargin.Left gives 10^1 = 10.
        /// </summary>
        public float GetF(double X)
        {
            return (float)Math.Pow(10, (X - BgMargin.Left) * MaxF / (this.ActualWidth - BgMargin.Left) + 1.0);
        }

        /// <summary>
        /// Inverse of GetY: with graphHeight 300 and Top 15, y = 115 gives -((100/300) × 36 - 18) =
        /// 6.
        /// </summary>
        public float GetD(double Y)
        {
            return (float)(-((Y- BgMargin.Top) / this.graphHeight * (MaxDb - MinDb) + MinDb));
        }

        

        public void DrawBase(DrawingContext g)
        {
            // Skips a nested call while a draw is already in progress.
            if (this.isDrawing)
            {
                return;
            }
            // Recomputed on every draw, so it follows resizing; GetY and GetPhaseY depend on it.
            this.graphHeight = (int)(ActualHeight - BgMargin.Bottom-BgMargin.Top);
            this.graphWidth = (int)(ActualWidth- BgMargin.Left- BgMargin.Right);
            this.isDrawing = true;
            
            if (isDrawRectBackColor)
            {
                // The grid's right edge is the x of 20000 from GetX. The lines below use the same
                // bound.
                g.DrawRectangle(GridBackColor, new Pen(Brushes.Transparent, 1), new System.Windows.Rect(BgMargin.Left, BgMargin.Top, GetX(20000) - BgMargin.Left, graphHeight));
            }
            var zeroPoint = GetY(0);
            
            if (!isShowPhase)
            {
                for (int i = 0; i < VerMarkValues.Length; i++)
                {
                    // Magnitude mode places each raw VerMarkValues entry on the MinDb..MaxDb
                    // scale. Labels end 2 px left of the grid and are centered on their line.
                    float yPostion = GetY(VerMarkValues[i]);
                    g.DrawLine(new Pen(MarkLineColor, 1), new System.Windows.Point(BgMargin.Left, yPostion), new System.Windows.Point(GetX(20000), yPostion));
                    string text = VerMarkValues[i].ToString();
                    double xTextWidth = MeasureTextWidth(text);
                    g.DrawText(DrawText(text), new Point(BgMargin.Left - xTextWidth - 2, yPostion - MeasureTextHeight() / 2));
                }
            }
            else
            {
                for (int i = 0; i < VerMarkValues2.Length; i++)
                {
                    // Phase mode labels are suffixed with a degree sign.
                    float yPostion = GetPhaseY(VerMarkValues2[i]);
                    g.DrawLine(new Pen(MarkLineColor, 1), new System.Windows.Point(BgMargin.Left, yPostion), new System.Windows.Point(GetX(20000), yPostion));
                    string text = VerMarkValues2[i].ToString()+"°";
                    double xTextWidth = MeasureTextWidth(text);
                    g.DrawText(DrawText(text), new Point(BgMargin.Left - xTextWidth-2, yPostion - MeasureTextHeight() / 2));
                }
            }

            for (int i = 0; i < HorMarkValues.Length; i++)

            {

                // A mark of 0 is pinned to the left margin because GetX(0) would take Math.Log(0),
                // which is -Infinity.
                var xPostion = HorMarkValues[i] == 0 ? BgMargin.Left : GetX(HorMarkValues[i]);

                g.DrawLine(new Pen(MarkLineColor, 1), new System.Windows.Point(xPostion, BgMargin.Top), new System.Windows.Point(xPostion, graphHeight + BgMargin.Top));

                // Values of 1000 and above are shown in thousands, e.g. 2000 becomes "2K". Smaller
                // values print as they are.
                string text = (HorMarkValues[i]>=1000)? (HorMarkValues[i]/1000) + "K" :HorMarkValues[i].ToString();

                double xTextWidth = MeasureTextWidth(text);

                g.DrawText(DrawText(text), new Point(xPostion - xTextWidth / 2, graphHeight + BgMargin.Top + 2));

            }
            // Reached only when drawing completes. If a call above throws, the flag stays set and
            // later DrawBase calls return at once.
            this.isDrawing = false;
        }

    }
}
