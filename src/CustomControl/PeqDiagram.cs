/*
 * Draws an equalizer's total magnitude response over the base diagram's frequency and gain grid,
 * and lets the user pick and drag each band's point. Setting PeqParam moves the change handlers
 * from the old filters to the new ones, so a Freq, Gain, QValue or ByPass change redraws. For each
 * active band, OnRender puts peaking-filter coefficients into shared fields and then adds that
 * band's dB response at every pixel column, so SetPeakingCoefficients must run before
 * PeakingResponse for the same band. Mouse down selects a band and captures the mouse, a move
 * writes the pointer position back into that band's frequency and gain, and release ends the drag.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using static Tiger.bas.DspParams;

namespace Seeker.CustomControl
{
    /// <summary>
    /// 参数均衡曲线图：七段峰值滤波器的总响应，每段一个控制点，可点选和拖动
    /// </summary>
    public class PeqDiagram : BaseDiagram
    {
        /// <summary>
        /// 选中控制点事件
        /// </summary>
        public event EventHandler CurrentEQIndexChanged;

        private Equalizer_P _peqParam;

        public PeqDiagram()
        {
            // Padding arguments are in the order left, top, right, bottom.
            BgMargin = new System.Windows.Forms.Padding(30, 10, 10, 20);
            // Frequency gridlines run from 20 Hz to 20 kHz, and gain gridlines run from +18 to -18
            // dB in 6 dB steps.
            HorMarkValues = new float[] { 20, 50, 100, 200, 500, 1000, 2000, 5000, 10000, 20000 };
            VerMarkValues = new float[] { 18, 12, 6, 0, -6, -12, -18 };
        }

        /// <summary>
        /// 当前显示的均衡器；任一段参数改变时重绘
        /// </summary>
        public Equalizer_P PeqParam
        {
            get { return _peqParam; }
            set
            {
                // The old filters are detached before the swap, so edits to a replaced equalizer
                // no longer redraw this control.
                SubscribeFilters(_peqParam, false);
                _peqParam = value;
                SubscribeFilters(_peqParam, true);
                InvalidateVisual();
            }
        }

        private int _gdCurrentEqIndex;

        /// <summary>
        /// 当前选中的段
        /// </summary>
        public int GdCurrentEqIndex
        {
            get { return _gdCurrentEqIndex; }
            // Redraws so that the highlighted point follows the selection.
            set { _gdCurrentEqIndex = value; InvalidateVisual(); }
        }

        /// <summary>
        /// Always removes the handlers first, so repeated subscribing never doubles them; with
        /// subscribe false this only detaches. Only the filters present in EQFilter at this moment
        /// are covered.
        /// </summary>
        private void SubscribeFilters(Equalizer_P peq, bool subscribe)
        {
            if (peq == null)
                return;
            foreach (Filter filter in peq.EQFilter)
            {
                filter.Freq.PropertyChanged -= Filter_PropertyChanged;
                filter.Gain.PropertyChanged -= Filter_PropertyChanged;
                filter.QValue.PropertyChanged -= Filter_PropertyChanged;
                filter.ByPass.PropertyChanged -= Filter_PropertyChanged;
                if (subscribe)
                {
                    filter.Freq.PropertyChanged += Filter_PropertyChanged;
                    filter.Gain.PropertyChanged += Filter_PropertyChanged;
                    filter.QValue.PropertyChanged += Filter_PropertyChanged;
                    filter.ByPass.PropertyChanged += Filter_PropertyChanged;
                }
            }
        }

        private void Filter_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            InvalidateVisual();
        }

        /// <summary>
        /// Sets the RBJ peaking-filter coefficients of one band; false for a band that does not
        /// act (bypassed, no frequency or no Q).
        /// </summary>
        private bool SetPeakingCoefficients(Filter filter)
        {
            // QValue is in hundredths, so 70 gives Q 0.7. It is read first because the
            // pass-through test needs it.
            q_factor = filter.QValue.Value / 100.0;
            if (filter.ByPass.Value || q_factor <= 0 || filter.Freq.Value == 0)
                return false;
            // Gain is in tenths of dB, and this computes A = 10^(dB/40). For example, Gain.Value
            // 60 is 6 dB, giving A ≈ 1.413, which makes the band peak at exactly 6 dB at its
            // centre frequency.
            gain_lin = Math.Pow(10, filter.Gain.Value / 10.0 / 40.0);
            // Freq is in tenths of Hz, so Freq.Value 10000 puts the centre at 1000 Hz.
            omega_c = TWO_PI * (filter.Freq.Value / 10.0) / fs;
            sin_omega_c = Math.Sin(omega_c);
            cos_omega_c = Math.Cos(omega_c);
            double alpha = sin_omega_c / (2 * q_factor);
            // Boost or cut comes only through A: A > 1 enlarges the numerator's alpha term, A < 1
            // enlarges the denominator's, and A = 1 (0 dB) makes b equal a, a flat band.
            b0 = 1 + alpha * gain_lin;
            b1 = -2 * cos_omega_c;
            b2 = 1 - alpha * gain_lin;
            a0 = 1 + alpha / gain_lin;
            a1 = -2 * cos_omega_c;
            a2 = 1 - alpha / gain_lin;
            return true;
        }

        /// <summary>
        /// Response in dB at frequency f of the filter whose coefficients are set.
        /// </summary>
        private double PeakingResponse(double f)
        {
            // Evaluates the transfer function on the unit circle at f, using the coefficients last
            // set by SetPeakingCoefficients. It overwrites the shared real and imaginary fields.
            double w = TWO_PI * f / fs;
            real1 = b0 + b1 * Math.Cos(w) + b2 * Math.Cos(2 * w);
            imag1 = -(b1 * Math.Sin(w) + b2 * Math.Sin(2 * w));
            real2 = a0 + a1 * Math.Cos(w) + a2 * Math.Cos(2 * w);
            imag2 = -(a1 * Math.Sin(w) + a2 * Math.Sin(2 * w));
            // Ten times log10 of the squared magnitude ratio equals 20·log10|H|, the gain in dB.
            // The dB values of cascaded bands add, which is why OnRender sums them.
            return 10 * Math.Log10((real1 * real1 + imag1 * imag1) / (real2 * real2 + imag2 * imag2));
        }

        private Point GetCtrlPoint(Filter filter)
        {
            // Gain is clamped to the plotted range, so the point of an out-of-range band sits on
            // the edge. Frequency is raised to at least 10 Hz, so a band at 0 still has a place.
            double db = Math.Max(MinDb, Math.Min(MaxDb, filter.Gain.Value / 10.0));
            return new Point(GetX(Math.Max(filter.Freq.Value / 10.0, 10)), GetY(db));
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            // Nothing is drawn while the control is no wider than the left margin or no taller
            // than both vertical margins.
            if (ActualWidth <= BgMargin.Left || ActualHeight <= BgMargin.Top + BgMargin.Bottom)
                return;
            DrawBase(drawingContext);
            if (PeqParam == null)
                return;

            // One curve point per pixel column from the left margin to 20 kHz.
            int count = (int)(GetX(20000) - BgMargin.Left) + 1;
            double[] freqs = new double[count];
            // The db array starts at zeros, so with no active band the curve lies flat at 0 dB.
            double[] db = new double[count];
            for (int i = 0; i < count; i++)
            {
                freqs[i] = GetF(BgMargin.Left + i);
            }
            foreach (Filter filter in PeqParam.EQFilter)
            {
                // Bypassed bands, bands with zero frequency and bands with no Q add nothing to the
                // sum.
                if (!SetPeakingCoefficients(filter))
                    continue;
                for (int i = 0; i < count; i++)
                {
                    db[i] += PeakingResponse(freqs[i]);
                }
            }
            LinePoints = new Point[count];
            for (int i = 0; i < count; i++)
            {
                // Each summed value is clamped to MinDb..MaxDb, so a large boost runs along the
                // plot edge instead of leaving it.
                LinePoints[i] = new Point(BgMargin.Left + i, GetY(Math.Max(MinDb, Math.Min(MaxDb, db[i]))));
            }
            drawingContext.DrawGeometry(null, new Pen(ConncteLineColor, ConncteLineWidth), GetConnectLineGeometry());

            // The curve is always drawn, but points and labels only when
            // IsDrawMarkLineAndCtrlPoint is set.
            if (!IsDrawMarkLineAndCtrlPoint)
                return;
            for (int i = 0; i < PeqParam.EQFilter.Count; i++)
            {
                Point point = GetCtrlPoint(PeqParam.EQFilter[i]);
                // The selected band's point is filled with the border brush so it stands out.
                // Labels are 1-based band numbers centred above each point.
                bool selected = i == GdCurrentEqIndex;
                drawingContext.DrawEllipse(selected ? CtrlPointBorderColor : CtrlPointFillColor, new Pen(CtrlPointBorderColor, 1), point, CtrlPointRadius, CtrlPointRadius);
                FormattedText text = DrawText((i + 1).ToString());
                drawingContext.DrawText(text, new Point(point.X - text.Width / 2, point.Y - CtrlPointRadius - text.Height));
            }
        }

        /// <summary>
        /// Pressing a control point selects its band.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            if (PeqParam == null)
                return;
            Point position = e.GetPosition(this);
            for (int i = 0; i < PeqParam.EQFilter.Count; i++)
            {
                Vector distance = GetCtrlPoint(PeqParam.EQFilter[i]) - position;
                // The hit radius is twice the drawn radius. Bands are tested in order, so where
                // points overlap the lowest-numbered band wins.
                if (distance.Length <= CtrlPointRadius * 2)
                {
                    GdCurrentEqIndex = i;
                    CurrentEQIndexChanged?.Invoke(this, null);
                    IsMouseDown = true;
                    // Capturing keeps move and release events coming while the pointer is dragged
                    // outside the control.
                    CaptureMouse();
                    break;
                }
            }
        }

        /// <summary>
        /// Dragging the selected point moves its band's frequency (20 Hz to 20 kHz) and gain.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // Dragging needs a press that hit a point here, IsCanMoveFreqGain set, and a held left
            // button.
            if (!IsMouseDown || !IsCanMoveFreqGain || PeqParam == null || e.LeftButton != MouseButtonState.Pressed)
                return;
            Point position = e.GetPosition(this);
            // Frequency is clamped between 20 Hz and MaxFre, and gain is clamped to MinDb..MaxDb.
            double f = Math.Max(20, Math.Min(MaxFre, GetF(position.X)));
            double db = Math.Max(MinDb, Math.Min(MaxDb, GetD(position.Y)));
            Filter filter = PeqParam.EQFilter[GdCurrentEqIndex];
            // Values are written back in tenths: 1234.56 Hz becomes 12346. Math.Round rounds
            // halves to even, so -3.25 dB becomes -32, not -33. A change that these properties
            // report reaches Filter_PropertyChanged and redraws the curve.
            filter.Freq.Value = (uint)Math.Round(f * 10);
            filter.Gain.Value = (int)Math.Round(db * 10);
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            // Ends the drag on any left release, even one whose press started elsewhere.
            IsMouseDown = false;
            ReleaseMouseCapture();
        }
    }
}
