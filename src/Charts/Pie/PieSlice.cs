/*
 * Holds a pie slice's name, colour, outline points, percentage and data values, with no checks or
 * logic of its own. The arrays and lists are stored by reference, so callers share them with the
 * slice.
 */
using System;
using System.Collections.Generic;
using System.Drawing;


namespace Charts.Pie
{
    public class PieSlice
    {
        private string SliceName_;
        private Color SliceColor_;
        private Point[] SlicePoints_;
        private Double SlicePercent_;
        private List<double> SliceData_;

        /// <summary>
        /// Leaves the name, points and data null, the colour at Color.Empty and the percentage at
        /// 0.
        /// </summary>
        public PieSlice()
        {
        }
        /// <summary>
        /// The percentage and data list are not set here and keep their defaults until assigned.
        /// </summary>
        public PieSlice(string sName, Color cColor1, Point[] apPoints)
        {
            SliceName_ = sName;
            SliceColor_ = cColor1;
            SlicePoints_ = apPoints;
        }
        //Slice name associated with the slice
        public string SliceName
        {
            get { return SliceName_; }
            set { SliceName_ = value; }
        }
        //Color of the slice
        public Color PieSliceColor
        {
            get { return SliceColor_; }
            set { SliceColor_ = value; }
        }

        //The points defined for the slice
        public Point[] SlicePoints
        {
            // Returns the stored array itself, so changing its elements changes the slice's
            // outline.
            get { return SlicePoints_; }
            set { SlicePoints_ = value; }
        }
        //The percentage value of the slice
        public double SlicePercent
        {
            get { return SlicePercent_; }
            set { SlicePercent_ = value; }
        }
        /// <summary>
        /// Raw values behind the slice. Nothing here ties them to SlicePercent.
        /// </summary>
        public List<double> SliceData
        {
            get { return SliceData_; }
            set { SliceData_ = value; }
        }
    }
}
