/*
 * Defines three mutable data holders that do not refer to each other. PointParam pairs a point
 * with a rectangle. EqCircularPointS records a location, colors, band and hit rectangles.
 * EqLinePoint holds integer coordinates and tests whether a position lies near them.
 */
namespace Seeker.CustomControl
{
    using System.Windows;

    public class PointParam
    {
        public Point Point;

        public Rect Rect;

    }

    public class EqCircularPointS
    {
        public System.Windows.Point Location;
        public System.Windows.Rect MainRect;
        public System.Windows.Rect SubRect;
        public int Diameter;
        public System.Windows.Media.Color MainCtrlColor;
        public System.Windows.Media.Color SubCtrlColor;
        public int Band;
        public int Ismidnumber;

        /// <summary>
        /// Both setters overwrite the shared Diameter, Band, Ismidnumber and Location, so whichever
        /// is called last wins.
        /// </summary>
        public void SetMainCtrlPoint(int tdiameter, System.Windows.Media.Color tmainCtrlColor, int tband, int tismidnumber, System.Windows.Point tpoint)
        {
            this.Diameter = tdiameter;
            this.MainCtrlColor = tmainCtrlColor;
            this.Band = tband;
            this.Ismidnumber = tismidnumber;
            this.Location = tpoint;
            // Offset by half the diameter (integer division) but sized at twice it. Diameter 10 at
            // (100,100) gives a box from (95,95) to (115,115).
            this.MainRect = new System.Windows.Rect(tpoint.X - tdiameter / 2, tpoint.Y - tdiameter / 2, 2 * tdiameter, 2 * tdiameter);
        }
        
        public void SetSubCtrlPoint(int tdiameter, System.Windows.Media.Color tsubCtrlColor, int tband, int tismidnumber, System.Windows.Point tpoint)
        {
            this.Diameter = tdiameter;
            this.SubCtrlColor = tsubCtrlColor;
            this.Band = tband;
            this.Ismidnumber = tismidnumber;
            this.Location = tpoint;
            // Anchored at Location as its top-left corner, so the box lies below and right of the
            // point.
            this.SubRect = new System.Windows.Rect(this.Location.X, this.Location.Y, tdiameter, tdiameter);
        }


    }

    public class EqLinePoint
    {
        public long X;
        public long Y;
        public readonly int PtSize = 4;

        public EqLinePoint(long x, long y)
        {
            this.X = x;
            this.Y = y;
        }

        public EqLinePoint()
        {
            this.X = 0;
            this.Y = 0;
        }

        /// <summary>
        /// Inclusive square of side 2×PtSize+1. For a point at (10,10), (14,6) is inside and
        /// (15,10) is outside.
        /// </summary>
        public bool Within(long x, long y)
        {
            if (x >= (this.X - this.PtSize) && (y >= this.Y - this.PtSize) && (x <= this.X + this.PtSize) && (y <= this.Y + this.PtSize))
            {
                return true;
            }
            return false;
        }
    }

   
}
