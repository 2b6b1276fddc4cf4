/*
 * Holds a line as a slope and intercept, plus start and end positions along it, and compares it
 * with points and ranges. For a vertical line the axes swap, so x is computed from y.
 */
using System;

namespace PicFind
{
    public class LineSegment
    {
        //Vertical or Horizontal
        private bool m_Vertical;
        //The line's slope
        private float m_Slope;
        //The line's y value where it is at x==0
        private float m_Intercept;
        //The beggining of the line
        private int m_Start;
        //The end of the line
        private int m_End;

        public LineSegment(bool vert, float slope, float intercept, int start, int end)
        {
            m_Vertical = vert;
            m_Slope = slope;
            m_Intercept = intercept;
            m_Start = start;
            m_End = end;
        }

        public bool SlopeNearZero()
        {
            // True only for slopes strictly between -0.0875 and 0.0875; 0.05 passes, 0.1 does not.
            return m_Slope < .0875 && m_Slope > -.0875;
        }

        public float OrthoDistanceFromPoint(System.Drawing.Point p)
        {
            float dist=0;
            // Distance is taken along one axis, not perpendicular: vertical slope 0, intercept 10,
            // point (13, 5) gives |13 - 10| = 3.
            if(m_Vertical == true)
            {
                float f = p.Y * m_Slope + m_Intercept;
                dist = System.Math.Abs(p.X - f);
            }
            else
            {
                float f = p.X * m_Slope + m_Intercept;
                dist = System.Math.Abs(p.Y - f);
            }
            return dist;
        }

        /// <summary>
        /// True when the segment covers more than half of i0 to i1; segment 0 to 60 over range 0 to
        /// 100 gives 60 / 100 = 0.6, so true.
        /// </summary>
        public bool CoversInterceptRange(int i0, int i1)
        {
            float howMuch = 0;
            float lineLength = m_End-m_Start;
            float iLength = i1-i0;
            if (m_Start >= i0)
            {
                if (m_End <= i1)
                    howMuch = lineLength/iLength;
                else
                    howMuch = (i1-m_Start)/iLength;
            }
            else
            {
                if (m_End <= i1)
                    howMuch = (m_End-i0)/iLength;
                else
                    howMuch = 1;
            }
            return (howMuch > .5);
        }

        public float Slope
        {
            get { return m_Slope; }
        }

        public float Intercept
        {
            get { return m_Intercept; }
        }

        public bool Vertical
        {
            get { return m_Vertical; }
        }
    }
}
