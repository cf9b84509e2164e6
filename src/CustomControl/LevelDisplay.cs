/*
 * Draws a level bar: a background image stretched over the control, then a slice of a fill image
 * sized in proportion to Value between Minimun and Maximum, growing up, down or rightward
 * according to Orientation. IsDefault picks between two background images and two left-to-right
 * fill images. Every property setter goes through NotifyChanged, which raises PropertyChanged and
 * invalidates the visual, so OnRender reruns after each change. GetVaildImg crops the fill image
 * to the same fraction as the drawn rectangle, so the slice keeps its natural proportions instead
 * of being squashed.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Seeker.CustomControl
{
    /// <summary>
    /// 表示线高
    /// </summary>
    public class LevelDisplay : UserControl
    {
        /// <summary>
        /// DownToUp fills from the bottom edge, UpToDown from the top edge, LeftToRight from the
        /// left edge.
        /// </summary>
        public enum orientation
        {
            DownToUp,//矩形放西向上
            UpToDown,//矩形放西向下
            LeftToRight//矩形放西向右
        }
        public LevelDisplay()
        {
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raised after each Value assignment with null sender and arguments, even when the value
        /// did not change.
        /// </summary>
        public EventHandler ValueChanged;
        public void NotifyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
            InvalidateVisual();

        }
        /// <summary>
        /// Defaults are Minimun -7200, Maximum 0 and Value -7200, so a fresh control draws no fill.
        /// </summary>
        private int minimun = -7200;
        /// <summary>
        /// 最大值
        /// </summary>
        private int maximum;
        public int Maximum
        {
            get { return maximum; }
            set
            {
                maximum = value;
                NotifyChanged("Maximum");
            }
        }
        /// <summary>
        /// 最小值
        /// </summary>
        public int Minimun
        {
            get { return minimun; }
            set
            {
                minimun = value;
                NotifyChanged("Minimun");
            }
        }
        private bool _IsDefault = false;

        /// <summary>
        /// 当前是否默认
        /// </summary>
        public bool IsDefault
        {
            get { return _IsDefault; }
            set
            {
                _IsDefault = value;
                NotifyChanged("IsDefault");
            }
        }


        double CurrValue = -7200;
        public double Value
        {
            get { return CurrValue; }
            set
            {
                // Clamps to Minimun first, then Maximum, so if Maximum is below Minimun the result
                // is Maximum. Example with defaults: 100 becomes 0 and -8000 becomes -7200.
                if (value < minimun)
                {
                    value = minimun;
                }
                if (value > Maximum)
                {
                    value = Maximum;
                }
                CurrValue = value;

                NotifyChanged("Value");
                
                
                if(ValueChanged != null)
                {
                    ValueChanged(null, null);
                }
            }
          }

        orientation _orientation;

        public orientation Orientation
        {
            get { return _orientation; }
            set { _orientation = value;
                NotifyChanged("Orientation"); }
        }



        BitmapSource backgroundImageSource;
        BitmapSource downToUpImageSource;
        BitmapSource upToDownImageSource;
        BitmapSource leftToRightImageSource;

        BitmapSource backgroundImageSource2;
        BitmapSource leftToRightImageSource2;
        public BitmapSource LeftToRightImageSource2
        {
            get { return leftToRightImageSource2; }

            set
            {
                leftToRightImageSource2 = value;
                NotifyChanged("LeftToRightImageSource2");

            }
        }
        public BitmapSource BackgroundImageSource2
        {
            get { return backgroundImageSource2; }
            set
            {
                backgroundImageSource2 = value;
                NotifyChanged("BackgroundImageSource2");
            }
        }
        public BitmapSource LeftToRightImageSource
        {
            get { return leftToRightImageSource; }
       
            set
            {
                leftToRightImageSource = value;
                NotifyChanged("LeftToRightImageSource");

            }
        }
        public BitmapSource BackgroundImageSource
        {
            get { return backgroundImageSource; }
            set
            {
                backgroundImageSource = value;
                NotifyChanged("BackgroundImageSource");
            }
        }
        public BitmapSource DownToUpImageSource
        {
            get { return downToUpImageSource; }

            set
            {
                downToUpImageSource = value;
                NotifyChanged("DownToUpImageSource");

            }
        }
        public BitmapSource UpToDownImageSource
        {
            get { return upToDownImageSource; }
   
            set
            {
                upToDownImageSource = value;
                NotifyChanged("UpToDownImageSource");

            }
        }
         
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);


            // The background is stretched to the full control size; a missing image skips it but
            // not the fill.
            if ((IsDefault ? BackgroundImageSource : this.BackgroundImageSource2) != null)
                drawingContext.DrawImage(IsDefault ? BackgroundImageSource : this.BackgroundImageSource2,
                    new Rect
                    {
                        X = 0,
                        Y = 0,
                        Height = this.ActualHeight,
                        Width = this.ActualWidth
                    });

  

            // A missing fill image for either vertical mode ends rendering after the background.
            if (Orientation == orientation.DownToUp)
            {
                if (DownToUpImageSource == null)
                    return;
            }
            else if (Orientation == orientation.UpToDown)
            {
                if (this.UpToDownImageSource == null)
                    return;
            }
            if (Orientation != orientation.LeftToRight)
            {


                // Example: range -7200..0 with ActualHeight 200 gives perH 200/7200; Value -3600
                // gives sta 100, so DownToUp draws at Y 100 with height 100.
                int tDis = Math.Abs(Maximum - Minimun);


                double perH = this.ActualHeight / tDis;

                double sta = Math.Abs(Value - Minimun) * perH;



                // A null crop means zero pixels of fill, so nothing is drawn.
                BitmapSource source = GetVaildImg(Orientation == orientation.DownToUp ? DownToUpImageSource : UpToDownImageSource);
                if (source == null)
                    return;


                drawingContext.DrawImage(source, new Rect
                {
                    X = 0,
                    Y = Orientation == orientation.DownToUp ? this.ActualHeight - sta : 0,
                    Height = sta,
                    Width = this.ActualWidth
                });

            }
            else
            {

                // IsDefault selects the left-to-right image set the same way it selects the
                // background.
                if (IsDefault)
                {
                    if (LeftToRightImageSource == null)
                        return;
                }
                else
                    if (this.LeftToRightImageSource2 == null)
                    return;


                int tDis = Math.Abs(Maximum - Minimun);


                double perW = this.ActualWidth / tDis;

                double sta = Math.Abs(Value - Minimun) * perW;


                BitmapSource source = GetVaildImg(IsDefault ? LeftToRightImageSource : LeftToRightImageSource2);
                if (source == null)
                    return;

                // Width grows from the left edge with the value; height is always the full control
                // height.
                drawingContext.DrawImage(source, new Rect
                {
                    X = 0,
                    Y = 0,
                    Height = this.ActualHeight,
                    Width = sta
                });

            }




        }
        /// <summary>
        /// Builds a new BitmapImage from the text of source.ToString() taken as a URI, then crops
        /// it to the share of pixels matching Value; returns null when that share truncates to zero
        /// pixels.
        /// </summary>
        BitmapSource GetVaildImg(BitmapSource source)
        {
            BitmapImage tempImg = new BitmapImage(new Uri(source.ToString()));


            int pointcount = Math.Abs(Maximum - Minimun);




            if (Orientation != orientation.LeftToRight)
            {
                double perH = (double)tempImg.PixelHeight / pointcount;

                double y = Math.Abs(Value - Minimun) * perH;

                // Example: PixelHeight 300 at half range gives y = 150. DownToUp keeps rows 150 to
                // 299, the bottom half; UpToDown keeps rows 0 to 149, the top half.
                int rect_y = Orientation == orientation.DownToUp ? (int)(tempImg.PixelHeight - y) : 0;
                int rect_height = (int)y;
                if (rect_height == 0)
                    return null;




                // The crop rectangle is clamped to the image: a negative top becomes 0 and the
                // height is capped at PixelHeight.
                return new CroppedBitmap(tempImg, new Int32Rect(
                       0,
                       rect_y > 0 ? rect_y : 0, tempImg.PixelWidth,
                       rect_height > tempImg.PixelHeight ? tempImg.PixelHeight : rect_height));
            }
            else
            {

                // Example: PixelWidth 400 with Value a quarter of the way through the range gives
                // tW 100, keeping columns 0 to 99.
                double perW = (double)tempImg.PixelWidth / pointcount;

                double tW = Math.Abs(Value - Minimun) * perW;

                // Inside this branch Orientation is always LeftToRight, so w is tW truncated.
                int w = Orientation == orientation.LeftToRight ? (int)tW : (int)(tempImg.PixelHeight - tW);



                if (w > 0)
                    return
                        new CroppedBitmap(tempImg, new Int32Rect(
                            0, 0, w, tempImg.PixelHeight));

                return null;
            }

        }
    }
}
