/*
 * Draws a mirrored waveform of the latest audio buffer. The constructor subscribes to the static
 * RecordPathChanged event, whose sender carries the raw sample bytes. The handler moves to the UI
 * thread and decodes the bytes as 16-bit or 24-bit samples. It takes one sample per pixel column
 * and builds an upper and lower point for each column. Assigning LineData invalidates the visual,
 * and OnRender then joins consecutive points with lines; a null sender clears the chart.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using static Seeker.Core.NAudioRecordHelper;

namespace Seeker.CustomControl
{
    /// <summary>
    /// RecordChart.xaml 的交互逻辑
    /// </summary>
    public partial class RecordChart : UserControl
    {

        public RecordChart()
        {
            InitializeComponent();
            RecordPathChanged += NAudioRecordHelper_RecordPathChanged;
        }
        private List<Point> _lineData = new List<Point>();
        public List<Point> LineData
        {
            get { return _lineData; }
            // Only assigning a new list triggers a redraw; adding to the existing list in place
            // leaves the screen stale until something else invalidates it.
            set { _lineData = value; base.InvalidateVisual(); }
        }

        private void NAudioRecordHelper_RecordPathChanged(object sender, EventArgs e)
        {
            // The event can be raised off the UI thread, and ActualWidth, ActualHeight and the
            // render invalidation must be used on the dispatcher thread.
            Dispatcher.BeginInvoke((Action)(() =>
            {
                if (sender != null)
                {
                    List<Point> data = new List<Point>();
                    byte[] buffer = (byte[])sender;
                    float[] samples;
                    // Decodes as 16-bit when InDepth is 0 or FileFarmat is 1; every other
                    // combination is decoded as 24-bit.
                    if (Seeker.Views.MainViewMode.MainViewMode.InDepth == 0 || Seeker.Core.NAudioRecordHelper.FileFarmat == 1) { samples = Convert16BitToFloat(buffer); }
                    else { samples = Convert24BitToFloat(buffer); }
                    double width = ActualWidth, height = ActualHeight / 2, x, y_down, y_up;
                    // Samples per pixel column: 4800 samples across a width of 400 gives step 12,
                    // so column i reads samples[12 * i]. With fewer samples than pixels, step is 0
                    // and every column shows samples[0].
                    int step = (int)width > 0 ? samples.Length / (int)width : 0;
                    for (int i = 0; i < width; i++)
                    {
                        x = i;double amplitude = samples[i * step] * height;
                        if (Math.Abs(amplitude) > height)
                        {
                            amplitude = height; //超出范围的进行截断处理
                        }
                        // Points mirror about the vertical center: with half-height 50 and
                        // amplitude 20, y_up is 30 and y_down is 70. Because pairs are appended
                        // column by column, OnRender draws a vertical bar per column joined by
                        // diagonal segments.
                        y_up = height - amplitude;
                        y_down = height + amplitude;
                        data.Add(new Point(x, y_up));
                        data.Add(new Point(x, y_down));
                    }
                    LineData = data;
                }
                else
                {
                    LineData = new List<Point>();
                }
            }));
        }
        public float[] Convert16BitToFloat(byte[] input)
        {
            int inputSamples = input.Length / 2; // 2 bytes per sample for 16 bit audio
            float[] output = new float[inputSamples];
            int outputIndex = 0;
            for (int n = 0; n < inputSamples; n++)
            {
                // Reads little-endian signed 16-bit values, scales them to [-1, 1) and multiplies
                // by 10; for example, 16384 becomes 0.5 * 10 = 5.
                short sample = BitConverter.ToInt16(input, n * 2);
                output[outputIndex++] = (sample / 32768f * 10);
            }
            return output;
        }
        public float[] Convert24BitToFloat(byte[] input)
        {
            int inputSamples = input.Length / 3; // 3 bytes per sample for 24 bit audio
            float[] output = new float[inputSamples];
            int outputIndex = 0;

            byte[] tempBuffer = new byte[4];
            for (int n = 0; n < inputSamples; n++)
            {
                // The three sample bytes fill bytes 1 to 3 and byte 0 stays zero, so ToInt32 gives
                // the 24-bit value shifted left by 8 with its sign kept. For the bytes 00 00 40,
                // the result is 0x40000000, divided by 16777216 gives 64, and divided by 20 gives
                // 3.2.
                Array.Copy(input, n * 3, tempBuffer, 1, 3);
                int sample = BitConverter.ToInt32(tempBuffer, 0);
                output[outputIndex++] = (sample / 16777216f / 20);
            }
            return output;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            // At least two points are needed to draw a segment.
            if (LineData.Count > 1)
            {
                for (int i = 0; i < LineData.Count - 1; i++)
                {
                    drawingContext.DrawLine(new Pen(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#238bcd")), 1), LineData[i], LineData[i + 1]);
                }
            }
        }
    }
}
