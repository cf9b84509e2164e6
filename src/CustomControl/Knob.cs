/*
 * Turns a WPF Slider into a rotary knob whose template is fed by the angle and appearance
 * dependency properties declared here. A mouse press captures the mouse, and a left-button drag
 * then changes Value in proportion to the rightward-plus-upward distance, at most once per 50 ms,
 * rounded to DecimalOffset digits and clamped to Minimum..Maximum. Typed characters build
 * InputText, which Enter parses into Value and focus loss discards. Each ValueChanged recomputes
 * the pointer angles through UpdateUi and overwrites StringFormat with the value text, while
 * DecimalOffset, Minimum and Maximum changes reset TickFrequency.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace Seeker.CustomControl
{
    public class Knob : Slider
    {

        /// <summary>
        /// TipHeight and InputTextMargin are overwritten by InputTextVisibilityChanged each time
        /// InputTextVisibility changes, so values set on them directly last only until the next
        /// visibility change.
        /// </summary>
        public static readonly DependencyProperty TipHeightProperty =
            DependencyProperty.Register("TipHeight", typeof(double), typeof(Knob), new PropertyMetadata(0.0d));
        public static readonly DependencyProperty InputTextMarginProperty =
            DependencyProperty.Register("InputTextMargin", typeof(Thickness), typeof(Knob), new PropertyMetadata(new Thickness(0, 0, 0, 0)));

        public static readonly DependencyProperty AccentProperty = DependencyProperty.Register(
        "Accent", typeof(Brush), typeof(Knob), new PropertyMetadata(Brushes.Green));

        public static readonly DependencyProperty BackgroundBrushProperty = DependencyProperty.Register(
        "BackgroundBrush", typeof(Brush), typeof(Knob), new PropertyMetadata(Brushes.LightGray));

        public static readonly DependencyProperty BackImageProperty = DependencyProperty.Register(
        "BackImage", typeof(ImageSource), typeof(Knob), new PropertyMetadata(null));

        public static readonly DependencyProperty BaseImageProperty = DependencyProperty.Register(
        "BaseImage", typeof(ImageSource), typeof(Knob), new PropertyMetadata(null));

        public static readonly DependencyProperty DefaultProperty = DependencyProperty.Register(
        "Default", typeof(double), typeof(Knob), new PropertyMetadata(100.0));

        /// <summary>
        /// With the -135 StartAngle default, the default sweep is 270 degrees, symmetric about
        /// zero.
        /// </summary>
        public static readonly DependencyProperty EndAngleProperty = DependencyProperty.Register(
        "EndAngle", typeof(double), typeof(Knob), new PropertyMetadata(135.0));

        /// <summary>
        /// LevelEndAngle and both pointer angles receive the same computed angle in UpdateUi, so
        /// these three defaults only hold until the first update on Loaded or on a value change.
        /// </summary>
        public static readonly DependencyProperty LevelEndAngleProperty = DependencyProperty.Register(
        "LevelEndAngle", typeof(double), typeof(Knob), new PropertyMetadata(10.0));

        public static readonly DependencyProperty PointerEndAngleProperty = DependencyProperty.Register(
        "PointerEndAngle", typeof(double), typeof(Knob), new PropertyMetadata(13.0));

        public static readonly DependencyProperty PointerStartAngleProperty = DependencyProperty.Register(
        "PointerStartAngle", typeof(double), typeof(Knob), new PropertyMetadata(7.0));

        public static readonly DependencyProperty StartAngleProperty = DependencyProperty.Register(
        "StartAngle", typeof(double), typeof(Knob), new PropertyMetadata(-135.0));

        public static readonly DependencyProperty TitleFontProperty = DependencyProperty.Register(
        "TitleFont", typeof(FontFamily), typeof(Knob));

        public static readonly DependencyProperty TitleFontSizeProperty = DependencyProperty.Register(
        "TitleFontSize", typeof(double), typeof(Knob), new PropertyMetadata(0.0));

        public static readonly DependencyProperty TitleForegroundProperty = DependencyProperty.Register(
        "TitleForeground", typeof(Brush), typeof(Knob), new PropertyMetadata(Brushes.Black));

        public static readonly DependencyProperty TitleStyleProperty = DependencyProperty.Register(
        "TitleStyle", typeof(Style), typeof(Knob));

        public static readonly DependencyProperty TitleVisibilityProperty = DependencyProperty.Register(
        "TitleVisibility", typeof(Visibility), typeof(Knob), new PropertyMetadata(Visibility.Visible));

        public static readonly DependencyProperty TurnImageProperty = DependencyProperty.Register(
        "TurnImage", typeof(ImageSource), typeof(Knob), new PropertyMetadata(null));

        public static readonly DependencyProperty TurnKnobForegroundProperty = DependencyProperty.Register(
        "TurnKnobForeground", typeof(Brush), typeof(Knob),
        new PropertyMetadata(Brushes.Green, TurnKnobForegroundPropertyChanged));

        /// <summary>
        /// Despite the default "0", SetValueString replaces this with Value.ToString() on each
        /// value change, so after the first change it holds the current value text.
        /// </summary>
        public static readonly DependencyProperty StringFormatProperty = DependencyProperty.Register(
        "StringFormat", typeof(string), typeof(Knob), new PropertyMetadata("0"));

        /// <summary>
        /// Buffer of typed characters, filled in OnPreviewTextInput and consumed by Enter in
        /// TurnKnob_KeyDown.
        /// </summary>
        public static readonly DependencyProperty InputTextProperty = DependencyProperty.Register(
        "InputText", typeof(string), typeof(Knob), new PropertyMetadata(string.Empty));

        /// <summary>
        /// Collapsed by default; the change callback keeps TipHeight and InputTextMargin in step
        /// with it.
        /// </summary>
        public static readonly DependencyProperty InputTextVisibilityProperty = DependencyProperty.Register(
        "InputTextVisibility", typeof(Visibility), typeof(Knob),
        new PropertyMetadata(Visibility.Collapsed, InputTextVisibilityChanged));

        public static readonly DependencyProperty ContentProperty = DependencyProperty.Register(
        "Content", typeof(string), typeof(Knob), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty IsDefaultBkgProperty = DependencyProperty.Register(
        "IsDefaultBkg", typeof(bool), typeof(Knob), new PropertyMetadata(false));

        public bool IsDefaultBkg
        {
            get { return (bool)GetValue(IsDefaultBkgProperty); }
            set { SetValue(IsDefaultBkgProperty, value); }
        }

        private static void InputTextVisibilityChanged(
            DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as Knob).InputTextVisibilityChanged();
        }
        /// <summary>
        /// Visible gives a 25-unit tip and pulls the input text up by 30 through a negative top
        /// margin; Collapsed and Hidden both reset the two to zero.
        /// </summary>
        private void InputTextVisibilityChanged()
        {
            if (InputTextVisibility == Visibility.Collapsed || InputTextVisibility == Visibility.Hidden)
            {
                TipHeight = 0;
                InputTextMargin = new Thickness(0);
            }
            else
            {
                TipHeight = 25;
                InputTextMargin = new Thickness(0, -30, 0, 0);
            }
        }

        public double TipHeight
        {
            get { return (double)GetValue(TipHeightProperty); }
            set { SetValue(TipHeightProperty, value); }
        }
        public Thickness InputTextMargin
        {
            get { return (Thickness)GetValue(InputTextMarginProperty); }
            set { SetValue(InputTextMarginProperty, value); }
        }

        /// <summary>
        /// Makes WPF look up the default style by the Knob type key, so the control's look comes
        /// from a theme style keyed on Knob rather than the Slider style.
        /// </summary>
        static Knob()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(Knob),
                new FrameworkPropertyMetadata(typeof(Knob)));
        }

        /// <summary>
        /// Step settings exposed through StepValue and StepCount; InitTurnKnob derives StepValue
        /// from the range and StepCount, e.g. range 0..120 with 60 steps gives 2.
        /// </summary>
        double _stepCount = 60;
        double _stepValue = 10;

        public Knob()
        {
            // Runs before any XAML attributes are applied, so attributes set in markup still
            // override the local values set inside RegisterEvent.
            RegisterEvent();
        }

        public string StringFormat
        {
            get { return (string)GetValue(StringFormatProperty); }
            set { SetValue(StringFormatProperty, value); }
        }

        public Brush Accent
        {
            get { return (Brush)GetValue(AccentProperty); }
            set { SetValue(AccentProperty, value); }
        }

        public Brush BackgroundBrush
        {
            get { return (Brush)GetValue(BackgroundBrushProperty); }
            set { SetValue(BackgroundBrushProperty, value); }
        }

        public ImageSource BackImage
        {
            get { return (ImageSource)GetValue(BackImageProperty); }
            set { SetValue(BackImageProperty, value); }
        }

        public ImageSource BaseImage
        {
            get { return (ImageSource)GetValue(BaseImageProperty); }
            set { SetValue(BaseImageProperty, value); }
        }

        /// <summary>
        /// Number of decimal digits: drag and typed values are rounded to it, and it sets
        /// TickFrequency to 10 to the power of minus DecimalOffset.
        /// </summary>
        public static readonly DependencyProperty DecimalOffsetProperty =
            DependencyProperty.Register("DecimalOffset", typeof(int), typeof(Knob),
                new PropertyMetadata(1, DecimalOffsetChanged));

        public int DecimalOffset
        {
            get { return (int)GetValue(DecimalOffsetProperty); }
            set { SetValue(DecimalOffsetProperty, value); }
        }

        private static void DecimalOffsetChanged(
            DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as Knob).UpdateTickFrequency();
        }

        public double Default
        {
            get { return (double)GetValue(DefaultProperty); }
            set { SetValue(DefaultProperty, value); }
        }

        public double EndAngle
        {
            get { return (double)GetValue(EndAngleProperty); }
            set { SetValue(EndAngleProperty, value); }
        }

        public double LevelEndAngle
        {
            get { return (double)GetValue(LevelEndAngleProperty); }
            set { SetValue(LevelEndAngleProperty, value); }
        }

        public double PointerEndAngle
        {
            get { return (double)GetValue(PointerEndAngleProperty); }
            set { SetValue(PointerEndAngleProperty, value); }
        }

        public double PointerStartAngle
        {
            get { return (double)GetValue(PointerStartAngleProperty); }
            set { SetValue(PointerStartAngleProperty, value); }
        }

        public double StartAngle
        {
            get { return (double)GetValue(StartAngleProperty); }
            set { SetValue(StartAngleProperty, value); }
        }

        public FontFamily TitleFont
        {
            get { return (FontFamily)GetValue(TitleFontProperty); }
            set { SetValue(TitleFontProperty, value); }
        }

        public double TitleFontSize
        {
            get { return (double)GetValue(TitleFontSizeProperty); }
            set { SetValue(TitleFontSizeProperty, value); }
        }

        public Brush TitleForeground
        {
            get { return (Brush)GetValue(TitleForegroundProperty); }
            set { SetValue(TitleForegroundProperty, value); }
        }

        public Style TitleStyle
        {
            get { return (Style)GetValue(TitleStyleProperty); }
            set { SetValue(TitleStyleProperty, value); }
        }

        public Visibility TitleVisibility
        {
            get { return (Visibility)GetValue(TitleVisibilityProperty); }
            set { SetValue(TitleVisibilityProperty, value); }
        }

        public ImageSource TurnImage
        {
            get { return (ImageSource)GetValue(TurnImageProperty); }
            set { SetValue(TurnImageProperty, value); }
        }

        public Brush TurnKnobForeground
        {
            get { return (Brush)GetValue(TurnKnobForegroundProperty); }
            set { SetValue(TurnKnobForegroundProperty, value); }
        }

        public string InputText
        {
            get { return (string)GetValue(InputTextProperty); }
            set { SetValue(InputTextProperty, value); }
        }

        public string Content
        {
            get { return (string)GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }

        public Visibility InputTextVisibility
        {
            get { return (Visibility)GetValue(InputTextVisibilityProperty); }
            set { SetValue(InputTextVisibilityProperty, value); }
        }

        private void SetValueString()
        {
            this.StringFormat = this.Value.ToString();
        }

        /// <summary>
        /// Range edits reset TickFrequency; UpdateTickFrequency skips the reset while the range is
        /// empty or inverted.
        /// </summary>
        protected override void OnMaximumChanged(double oldMaximum, double newMaximum)
        {
            base.OnMaximumChanged(oldMaximum, newMaximum);
            this.UpdateTickFrequency();
        }
        protected override void OnMinimumChanged(double oldMinimum, double newMinimum)
        {
            base.OnMinimumChanged(oldMinimum, newMinimum);
            this.UpdateTickFrequency();
        }

        private void UpdateTickFrequency()
        {
            var valuespan = this.Maximum - this.Minimum;
            if (valuespan <= 0)
                return;

            // Example: DecimalOffset 1 gives 0.1, 2 gives 0.01, 0 gives 1. When Maximum does not
            // exceed Minimum, the early return leaves the previous TickFrequency in place.
            this.TickFrequency = Math.Pow(10, -this.DecimalOffset);
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            // Only these property names trigger InvalidateVisual here; any other property change
            // does not redraw through this override.
            if (e.Property.Name == "VerticalContentAlignment" ||
               e.Property.Name == "HorizontalContentAlignment" ||
                    e.Property.Name == "Background" || e.Property.Name == "MaxValue" || e.Property.Name == "MinValue")
            {
                this.InvalidateVisual();
            }
        }

        /// <summary>
        /// TurnKnobForeground forces a redraw through its own change callback rather than the name
        /// list in OnPropertyChanged.
        /// </summary>
        private static void TurnKnobForegroundPropertyChanged(
            DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Knob)d).InvalidateVisual();
        }

        private Point _previousMousePosition;

        /// <summary>
        /// Running UpdateUi on Loaded makes the pointer angles reflect Value even when Value never
        /// changed from its default and no ValueChanged fired.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            this.UpdateUi();
        }

        /// <summary>
        /// Anchor of the last applied drag step, truncated to whole units; _lastTime holds DateTime
        /// ticks of that step.
        /// </summary>
        private int _lastX, _lastY;
        private long _lastTime;

        private void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Any button press starts a drag, but OnMouseMove only steps while the left button is
            // held. This handler is attached to both PreviewMouseDown and MouseDown, so it can run
            // twice per press, each run recording the same anchor.
            _lastX = (int)e.GetPosition(this).X;
            _lastY = (int)e.GetPosition(this).Y;
            _isMouseDown = true;
            // Starting a drag hides the typed-value tip but keeps the InputText buffer.
            this.InputTextVisibility = Visibility.Collapsed;

            (sender as Knob).CaptureMouse();

            _previousMousePosition = e.GetPosition(sender as Knob);
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            // The move is marked handled even when no step is applied.
            e.Handled = true;
            // Elapsed milliseconds since the last applied step. Steps are applied at most once per
            // 50 ms. _lastTime starts at 0, so the first move after creation always passes.
            var tDuration = (DateTime.Now.Ticks - this._lastTime) / TimeSpan.TicksPerMillisecond;
            if (_isMouseDown && tDuration > 50 && e.LeftButton == MouseButtonState.Pressed)
            {
                var position = e.GetPosition((Knob)sender);
                var startPoint = _previousMousePosition.Y;
                var endPoint = position.Y;
                _previousMousePosition = position;

                // Distances are measured from the last applied step, not the last event, so motion
                // during the 50 ms gap accumulates into the next step instead of being lost.
                double distanceX = e.GetPosition(this).X - this._lastX;
                double distanceY = e.GetPosition(this).Y - this._lastY;
                double incrementer = GetMoveValue(distanceX, distanceY);
                // Example: Value 50, incrementer 15.04, DecimalOffset 1 gives 65.0; a result of
                // 120 with Maximum 100 is clamped to 100.
                double tempValue = Math.Round((this.Value + incrementer), DecimalOffset);
                if (tempValue >= this.Maximum)
                    this.Value = this.Maximum;
                else if (tempValue <= this.Minimum)
                    this.Value = this.Minimum;
                else
                    this.Value = tempValue;

                // Anchor and timestamp advance only when a step is applied.
                this._lastX = (int)e.GetPosition(this).X;
                this._lastY = (int)e.GetPosition(this).Y;
                _lastTime = DateTime.Now.Ticks;
            }
        }

        /// <summary>
        /// Also attached to PreviewMouseUp, so it may run twice per release; clearing the flag a
        /// second time changes nothing.
        /// </summary>
        private void OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            _isMouseDown = false;
            (sender as Knob).ReleaseMouseCapture();
        }

        private void OnMouseWheel(object sender, MouseWheelEventArgs e)
        {
        }

        private double GetMoveValue(double my)
        {
            double tDis = this.Maximum - this.Minimum;
            if (tDis <= 0)
                return 0;
            var areaLength = 2 * this.ActualWidth;
            var movementSum = -my;
            return (movementSum / areaLength) * tDis;
        }

        /// <summary>
        /// Moving right or up raises the value. Example: Width 100 and range 0 to 100, a drag of 20
        /// right and 10 up gives (10 + 20) / 200 * 100 = 15. Dragging twice the rendered width
        /// sweeps the whole range.
        /// </summary>
        private double GetMoveValue(double mx, double my)
        {
            var tDis = this.Maximum - this.Minimum;
            // An empty or inverted range yields no change.
            if (tDis <= 0)
                return 0;
            var areaLength = 2 * this.ActualWidth;
            var movementSum = -my + mx;
            return (movementSum / areaLength) * tDis;
        }

        private void RegisterEvent()
        {
            // These local values replace the registered defaults (green accent, light grey
            // background brush, visible title).
            this.Accent = Brushes.Transparent;
            this.BackgroundBrush = Brushes.Transparent;
            this.Background = Brushes.Transparent;
            this.TitleVisibility = Visibility.Collapsed;
            // Mouse and key handlers are attached to both the tunneling Preview event and its
            // bubbling pair, so each may run twice per input; the second run finds the state the
            // first already applied.
            this.PreviewMouseDown += this.OnMouseDown;
            this.MouseDown += this.OnMouseDown;
            this.KeyDown += TurnKnob_KeyDown;
            this.PreviewKeyDown += TurnKnob_KeyDown;
            this.MouseMove += this.OnMouseMove;
            this.MouseUp += this.OnMouseUp;
            this.PreviewMouseUp += this.OnMouseUp;
            this.MouseWheel += this.OnMouseWheel;
            this.ValueChanged += this.Knob_ValueChanged;
            this.Loaded += this.OnLoaded;
            this.LostFocus += TurnKnob_LostFocus;
            // Sets TickFrequency from the default DecimalOffset of 1, since the DecimalOffset
            // callback only fires on later changes.
            this.UpdateTickFrequency();
        }

        /// <summary>
        /// Losing focus clears the drag flag and discards any half-typed value.
        /// </summary>
        private void TurnKnob_LostFocus(object sender, RoutedEventArgs e)
        {
            _isMouseDown = false;
            this.InputText = string.Empty;
            this.InputTextVisibility = Visibility.Collapsed;
        }

        private void TurnKnob_KeyDown(object sender, KeyEventArgs e)
        {
            // Example: InputText "12.345" with DecimalOffset 1 gives 12.3, parsed with the current
            // culture; text that does not parse leaves Value unchanged. The buffer is cleared
            // either way, so the duplicate PreviewKeyDown/KeyDown run parses an empty string and
            // does nothing.
            if (e.Key == Key.Return)
            {
                var t = 0.0;
                if (double.TryParse(InputText, out t))
                {
                    double tempValue = Math.Round(t, DecimalOffset);

                    if (tempValue >= this.Maximum)
                        this.Value = this.Maximum;
                    else if (tempValue <= this.Minimum)
                        this.Value = this.Minimum;
                    else
                        this.Value = tempValue;
                }
                this.InputText = string.Empty;
                this.InputTextVisibility = Visibility.Collapsed;
            }
        }

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            base.OnPreviewTextInput(e);
            // Backspace arrives as "\b" text; it trims one character and returns. On an empty
            // buffer it falls through and, being a control character, is ignored below.
            if (e.Text == "\b" && InputText.Length > 0)
            {
                InputText = this.InputText.Substring(
                  0, this.InputText.Length - 1);
                return;
            }
            // Only the first character is tested; a printable first character appends the whole
            // text and reveals the tip, whose visibility callback then sets TipHeight and the
            // margin.
            if (e.Text.Length > 0 &&
               !char.IsControl(e.Text[0]))
            {
                InputText += e.Text;
                if (InputTextVisibility == Visibility.Collapsed)
                    InputTextVisibility = Visibility.Visible;
            }
        }

        private void Knob_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            this.UpdateUi();
            this.SetValueString();
        }

        #region Knob
        /// <summary>
        /// StepValue and StepCount are plain fields rather than dependency properties, so they
        /// cannot be bound or styled and raise no change notification.
        /// </summary>
        public double StepValue
        {
            get { return _stepValue; }
            set { _stepValue = value; }
        }
        public double StepCount
        {
            get { return _stepCount; }
            set
            {

                if (_stepCount != value)
                {
                    _stepCount = value;
                }
            }
        }

        /// <summary>
        /// Copy of the array passed to InitTurnKnob; it stays null until a call with at least three
        /// points.
        /// </summary>
        int[] _dividedPoint;

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="tDividedPoint"></param>
        public void InitTurnKnob(int[] tDividedPoint)
        {
            // Arrays with fewer than three entries are ignored. Example: {0, 50, 100} sets Minimum
            // 0 and Maximum 100 and, with the default StepCount 60, StepValue 100/60, about 1.67.
            // Only the first and last entries set the range.
            if (tDividedPoint != null && tDividedPoint.Length > 2)
            {
                Maximum = tDividedPoint[tDividedPoint.Length - 1];
                Minimum = tDividedPoint[0];
                StepValue = (this.Maximum - this.Minimum) / StepCount;
                // Copied element by element, so later edits to the caller's array do not reach the
                // knob.
                _dividedPoint = new int[tDividedPoint.Length];
                for (int i = 0; i < tDividedPoint.Length; i++)
                {
                    _dividedPoint[i] = tDividedPoint[i];
                }
            }
        }

        #region Update UI
        private void UpdateUi()
        {
            // Linear map from the value range onto the angle range. Example: StartAngle -135,
            // EndAngle 135, range 0..100, Value 25 gives 270/100*25 - 135 = -67.5.
            double newPointerAngle =
                (this.EndAngle - this.StartAngle) /
                (this.Maximum - this.Minimum) *
                (this.Value - this.Minimum) + this.StartAngle;
            this.LevelEndAngle = newPointerAngle;
            this.PointerStartAngle = newPointerAngle;
            this.PointerEndAngle = newPointerAngle;
        }

        #endregion
        #endregion
        /// <summary>
        /// Set by mouse down and cleared by mouse up and focus loss; OnMouseMove steps only while
        /// it is true.
        /// </summary>
        bool _isMouseDown;
    }
}
