using System.Collections.Generic;
using System.ComponentModel;

namespace Tiger.bas
{
    /// <summary>
    /// DSP参数模型：自定义均衡器
    /// </summary>
    public class DspParams
    {
        /// <summary>
        /// 滤波器类型
        /// </summary>
        public enum EqFilterType
        {
            ET_Filter_PeakingEQ,
            ET_Filter_PeakingQ,
            ET_Filter_LShelf,
            ET_Filter_LShelfQ,
            ET_Filter_HShelf,
            ET_Filter_HShelfQ,
            ET_Filter_LowPass,
            ET_Filter_LowPassQ,
            ET_Filter_HighPass,
            ET_Filter_HighPassQ,
            ET_Filter_BandPass,
            ET_Filter_BandPassQ,
        }

        /// <summary>
        /// One parameter value that notifies when it changes. Once max is set, larger values are
        /// held at max.
        /// </summary>
        public class ParamValue<T> : INotifyPropertyChanged
        {
            private T _value;
            private T _max;
            private bool _hasMax;

            public event PropertyChangedEventHandler PropertyChanged;

            /// <summary>
            /// 最大值
            /// </summary>
            public T max
            {
                get { return _max; }
                set { _max = value; _hasMax = true; }
            }

            /// <summary>
            /// 当前值
            /// </summary>
            public T Value
            {
                get { return _value; }
                set
                {
                    if (_hasMax && Comparer<T>.Default.Compare(value, _max) > 0)
                        value = _max;
                    if (!EqualityComparer<T>.Default.Equals(_value, value))
                    {
                        _value = value;
                        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Value)));
                    }
                }
            }
        }

        /// <summary>
        /// One band. Frequency and gain are kept in tenths, Q in hundredths.
        /// </summary>
        public class Filter
        {
            public ParamValue<uint> Freq { get; } = new ParamValue<uint>();
            public ParamValue<int> Gain { get; } = new ParamValue<int>();
            public ParamValue<int> QValue { get; } = new ParamValue<int>();
            public ParamValue<bool> ByPass { get; } = new ParamValue<bool>();
            public ParamValue<EqFilterType> SubType { get; } = new ParamValue<EqFilterType>();
            /// <summary>
            /// 改变频率时是否更改Q值
            /// </summary>
            public bool IsChangeQValue { get; set; }
        }

        /// <summary>
        /// 均衡器：七段滤波器
        /// </summary>
        public class Equalizer_P
        {
            /// <summary>
            /// 通道（自定义均衡器）序号
            /// </summary>
            public int ChnnIndex { get; set; }

            /// <summary>
            /// Set once any band is edited; Apply then selects this equaliser.
            /// </summary>
            public ParamValue<bool> ByPassAll { get; } = new ParamValue<bool>();

            /// <summary>
            /// 七段滤波器
            /// </summary>
            public List<Filter> EQFilter { get; } = new List<Filter>
            {
                new Filter(), new Filter(), new Filter(), new Filter(), new Filter(), new Filter(), new Filter(),
            };
        }
    }
}
