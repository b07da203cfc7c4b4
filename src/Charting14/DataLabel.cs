using System;
using System.Drawing;

namespace Charting14
{
    /// <summary>
    /// Represents a data label for a chart point.
    /// </summary>
	internal class DataLabel : IDisposable, ael.IDataLabel
	{
        /// <summary>
        /// Indicates whether or not the data label is the series name.
        /// </summary>
		private bool seriesNameShown;
        /// <summary>
        /// Indicates whether or not the data label is the category name.
        /// </summary>
		private bool categoryNameShown;
        /// <summary>
        /// Indicates whether or not the data label has the legend icon.
        /// </summary>
		private bool legendKeyShown;      
        /// <summary>
        /// Indicates whether or not the data label is the percentage.
        /// </summary>
		private bool percentageShown;
        /// <summary>
        /// Indicates whether or not the data label is the value.
        /// </summary>
        private bool valueShown;      
        /// <summary>
        /// Indicates whether or not the data label is the bubble size.
        /// </summary>
		private bool bubbleSizeShown;  
        /// <summary>
        /// Represents the position of the data label.
        /// </summary>
		private cie.LabelPosition position;
        /// <summary>
        /// The element that owns the data label.
        /// </summary>
		private bxy.BarFill parent;
        /// <summary>
        /// Represents the separator between two data labels.
        /// </summary>
		private bxc.LabelSeparator separator;
        /// <summary>
        /// Represents the number of degrees that the data label will be rotated.
        /// </summary>
		private int rotation;
        /// <summary>
        /// Represents the horizontal alignment of a data label.
        /// </summary>
		private alf.TextAlignment horizontalAlignment;
        /// <summary>
        /// Represents the vertical alignment of a data label.
        /// </summary>
		private alf.TextAlignment verticalAlignment;
        /// <summary>
        /// Represents the number format of the data label.
        /// </summary>
		private string numberFormat;
        /// <summary>
        /// Determines if the number format is linked to the source cell.
        /// </summary>
		private bool linkedSource;
        /// <summary>
        /// Determines whether or not the data label contains text.
        /// </summary>
		private bool hasCustomText;
        /// <summary>
        /// Contains the text of the data label.
        /// </summary>
		private string text;
        /// <summary>
        /// Represents the rich text of a data label.
        /// </summary>
		private Labels.DataLabelCollection customLabels;
        /// <summary>
        /// Layout state for placing the label; every rectangle and point starts at zero origin and
        /// zero size.
        /// </summary>
        internal RectangleF bounds = new RectangleF(0, 0,0,0);
        internal RectangleF labelBounds = new RectangleF(0,0,0,0);
        internal RectangleF boundingBox = new RectangleF(0,0,0,0);
        internal PointF anchor = new PointF(0, 0);
        internal PointF textPosition = new PointF(0, 0);
        internal PointF labelPoint = new PointF(0, 0);
        /// <summary>
        /// Angle in radians; IsOnLeft and IsOnRight compare it against negative bounds down to -2π,
        /// so the sides come out right only for angles in that range.
        /// </summary>
        internal double angle;
        internal bool isOutside;
        private bool disposed;
        /// <summary>
        /// Gets the element that owns the data label.
        /// </summary>
        internal bxy.BarFill GetSeries() { return this.parent; }
        /// <summary>
        /// Gets the element that owns the data label.
        /// </summary>
        public bau.IChartElement GetChartElement() { return this.parent; }
        /// <summary>
        /// Creates the label of a series or data point; parent is the frame of the owner.
        /// </summary>
        internal DataLabel(bxy.BarFill parent)
        {
            this.parent = parent;
            this.customLabels = new Labels.DataLabelCollection();
            this.position = cie.LabelPosition.BestFit;
            this.separator = bxc.LabelSeparator.Auto;
            this.horizontalAlignment = alf.TextAlignment.Center;
            this.verticalAlignment = alf.TextAlignment.Center;
            this.linkedSource = true;
        }
        bau.IChartElement ael.IDataLabel.GetFrame() { return this.parent; }
        axm.ILabelCollection ael.IDataLabel.GetRichText() { return this.customLabels; }
        /// <summary>
        /// Determines if the data label will be displayed.
        /// </summary>
        internal bool HasContent()
        {
            // Non-empty custom text alone makes the label shown, even when every show flag is off.
            if (this.Text != null && this.Text.Length > 0) return true;
            // The legend key flag is not checked, so a label that shows only the legend key has no
            // content.
            if (!this.IsBubbleSizeShown && !this.IsCategoryNameShown && !this.IsPercentageShown && !this.IsSeriesNameShown && !this.IsValueShown) return false;
            return true;
        }
        /// <summary>
        /// Indicates whether or not the data label is the category name.
        /// </summary>
		public bool IsCategoryNameShown
		{
			get{return this.categoryNameShown;}
			set{this.categoryNameShown = value;}
		}
        /// <summary>
        /// Indicates whether or not the data label has the legend icon.
        /// </summary>
		public bool IsLegendKeyShown
		{
			get{return this.legendKeyShown;}
			set{this.legendKeyShown = value;}
		}
        /// <summary>
        /// Indicates whether or not the data label is the percentage.
        /// </summary>
		public bool IsPercentageShown
		{
			get{return this.percentageShown;}
			set{this.percentageShown = value;}
		}
        /// <summary>
        /// Indicates whether or not the data label is the value.
        /// </summary>
		public bool IsValueShown
		{
			get{return this.valueShown;}
			set{this.valueShown = value;}
		}
        /// <summary>
        /// Indicates whether or not the data label is the series name.
        /// </summary>
		public bool IsSeriesNameShown
		{
			get{return this.seriesNameShown;}
			set{this.seriesNameShown = value;}
		}                    
        /// <summary>
        /// Indicates whether or not the data label is the bubble size.
        /// </summary>        
		public bool IsBubbleSizeShown
		{
			get{return this.bubbleSizeShown;}
			set{this.bubbleSizeShown = value;}
		}   
        /// <summary>
        /// Represents the position of the data label.
        /// </summary>
        public cie.LabelPosition GetPosition()
        {
            // The stored position is used only when both parent checks pass; otherwise BestFit is
            // returned, whatever SetPosition stored.
            if (this.parent.imethod_0() && this.parent.IsOuterLayout()) return this.position;                        
            return cie.LabelPosition.BestFit;
        }
        /// <summary>
        /// Represents the position of the data label.
        /// </summary>
		public void SetPosition(cie.LabelPosition value){this.position = value;}
        /// <summary>
        /// Represents the separator between two data labels.
        /// </summary>
		public bxc.LabelSeparator Separator
		{
			get{return this.separator;}
			set{this.separator = value;}
		}  
        /// <summary>
        /// Represents the number of degrees that the data label will be rotated.
        /// </summary>
		public int Rotation
		{
			get{return this.rotation;}
			set{this.rotation = value;}
		}   
        /// <summary>
        /// Represents the horizontal alignment of a data label.
        /// </summary>
		public alf.TextAlignment TextHorizontalAlignment
		{
			get{return this.horizontalAlignment;}
			set{this.horizontalAlignment = value;}
		}
        /// <summary>
        /// Represents the vertical alignment of a data label.
        /// </summary>
		public alf.TextAlignment TextVerticalAlignment
		{
			get{return this.verticalAlignment;}
			set{this.verticalAlignment = value;}
		}                
        /// <summary>
        /// Represents the number format of the data label.
        /// </summary>
		public string GetNumberFormat(){return this.numberFormat;}
        /// <summary>
        /// Represents the number format of the data label.
        /// </summary>
		public void SetNumberFormat(string value){this.numberFormat = value;}
        /// <summary>
        /// Determines if the number format is linked to the source cell.
        /// </summary>
		public bool LinkedSource
		{
			get{return this.linkedSource;}
			set{this.linkedSource = value;}
		}
        /// <summary>
        /// Determines whether or not the data label contains text.
        /// </summary>
        public bool HasCustomText() { return this.hasCustomText; }
        /// <summary>
        /// Contains the text of the data label.
        /// </summary>
        public string Text
		{
			get{return this.text;}
			set{this.text = value;}
		}

        /// <summary>
        /// Determines if the data label contains text.
        /// </summary>
        internal bool HasDisplayedText()
        {
            // Text, series name, category name and value count on their own. Percentage and bubble
            // size count only when the owning series allows them.
            if (this.Text != null && this.Text != "") return true; //Check for Text
            if (this.IsSeriesNameShown) return true;
            if (this.IsCategoryNameShown) return true;
            if (this.IsValueShown) return true;
            age.ChartSeries owner = null;
            // The parent's element is either a series or a data point, and a data point is
            // followed to its series. Any other element returns false before percentage or bubble
            // size are checked.
            if (this.parent.GetOwnerElement() is age.ChartSeries)
            {
                owner = (age.ChartSeries)this.parent.GetOwnerElement();
            }
            else
            {
                if (this.parent.GetOwnerElement() is acj.DataPoint)
                {
                    owner = ((acj.DataPoint)this.parent.GetOwnerElement()).GetEnvironment().Initialize();
                }
                else
                {
                    return false;
                }
            }
            if (owner != null && owner.IsPieType() && this.IsPercentageShown) return true;
            if (owner != null && owner.IsBubbleType() && this.IsBubbleSizeShown) return true;            
            return false;
        }
        
        /// <summary>
        /// Represents the rich text of a data label.
        /// </summary>
        public axm.ILabelCollection GetCustomLabels() { return this.customLabels; }
        /// <summary>
        /// Determines if the data label is a rich text.
        /// </summary>
        internal bool HasCustomLabels() { return this.customLabels.Count > 0; }

        /// <summary>
        /// Determines if the data label shows only the series name.
        /// </summary>
        internal bool IsSeriesNameOnly()
        {
            // True only when the series name is the sole visible part. Custom text and the legend
            // key are not considered.
            age.ChartSeries owner = null;
            if (this.IsSeriesNameShown)
            {
                if ((this.IsCategoryNameShown == false) && (this.IsValueShown == false))
                {
                    owner = null;
                    // If the element is neither a series nor a data point, owner stays null, both
                    // checks below are skipped, and the result is true.
                    if (this.parent.GetOwnerElement() is age.ChartSeries)
                        owner = (age.ChartSeries)this.parent.GetOwnerElement();
                    else if (this.parent.GetOwnerElement() is acj.DataPoint)
                        owner = ((acj.DataPoint)this.parent.GetOwnerElement()).GetEnvironment().Initialize();

                    if (owner != null && owner.IsPieType() && this.IsPercentageShown) return false;
                    if (owner != null && owner.IsBubbleType() && this.IsBubbleSizeShown) return false;                                                            
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Gets the data label size.
        /// </summary>
        internal int GetFontSize()
        {
            int li = 0;

            age.ChartSeries owner = null;
            if (this.parent.GetOwnerElement() is age.ChartSeries) owner = (age.ChartSeries)this.parent.GetOwnerElement();
            else if (this.parent.GetOwnerElement() is acj.DataPoint) owner = ((acj.DataPoint)this.parent.GetOwnerElement()).GetEnvironment().Initialize();

            // With no resolvable owner, or when method_28 is true, the size is fixed at 27 instead
            // of being calculated.
            if (owner == null || owner.IsLineType()) li = 27;//send the value '27' to set the data label size
            else li = this.CalculateFontSize();
            return li;
        }

        /// <summary>
        /// Scales the series value GetFontHeight by 0.6 for fonts of size 6 or less, otherwise by 0.465, with
        /// a floor of 3 and 0 when there is no font. For example, GetFontHeight 20 with a size 10 font gives
        /// 20 × 0.465 = 9.3 before ChartMath.RoundToInt converts it.
        /// </summary>
        private int CalculateFontSize()
        {
            int li = 0;
            float ls = 0;
            if (this.GetSeries().Font != null && this.GetSeries().Font.Size <= 6) ls = 0.6f;
            else ls = 0.465f;
            ///Calculate the data label height
            if (this.GetSeries().Font != null)
            {
                li = ato.ChartMath.RoundToInt(this.GetSeries().GetFontHeight() * ls);///Gets the font height
                // Results below 3 are raised to 3, so a label with a font is never smaller than
                // that.
                if (li < 3) return 3;
                return li;
            }
            return 0;
        }

        /// <summary>
        /// Gets the data label height.
        /// </summary>
        internal int GetTextHeight()
        {
            // Unlike CalculateFontSize, this applies no scale and no minimum; without a font it
            // returns 0.
            int li = 0;
            ///Calculate the data label height
            if (this.GetSeries().Font != null)
            {
                li = ato.ChartMath.RoundToInt(this.GetSeries().GetFontHeight());///Gets the font height
                return li;
            }
            return 0;
        }
        /// <summary>
        /// Determines if the data label angle lies between -3π/2 and -π/2.
        /// </summary>
        internal bool IsOnLeft()
        {
            // Both bounds are exclusive, so -3π/2 and -π/2 themselves are not on the left.
            // Example: -π is on the left.
            if (this.angle > -4.71238898038469 && this.angle < -1.5707963267948966)
                return true;
            else
                return false;
        }
        /// <summary>
        /// Determines if the data label angle lies between -π and 0.
        /// </summary>
        internal bool IsOnRight()
        {
            // ld extends the right side a little past 0 and also admits angles below -2π + ld.
            // Example: 0.005 is on the right and 0.01 is not.
            double ld = 0.0086978306815632684;

            if ((this.angle < ld && this.angle > -3.1415926535897931) 
                || (this.angle < -6.2831853071795862 + ld))
                return true;
            else
                return false;
        }
        /// <summary>
        /// Gets the quadrant where the data label is located with regards to the center of the pie.
        /// </summary>
        internal int GetQuadrant()
        {            
            // Neither side gives 1, right only gives 2, both gives 3 and left only gives 4.
            // Examples: 0.5 → 1, -0.5 → 2, -2 → 3 (both ranges overlap between -π and -π/2), -4 →
            // 4.
            if (this.IsOnLeft() == false && this.IsOnRight() == false)
                return 1;
            else if (this.IsOnLeft() == false && this.IsOnRight() == true)
                return 2;
            else if (this.IsOnLeft() == true && this.IsOnRight() == true)
                return 3;
            else
                return 4;
        }
        
        /// <summary>
        /// Reached only when Dispose was not called; Dispose(false) touches no managed objects and
        /// only sets the flag.
        /// </summary>
        ~DataLabel()
        {
            this.Dispose(false);
        }
        
        /// <summary>
        /// Release all resources used by this object.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// When overridden in a derived class, releases the unmanaged resources used by the derived class and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to releases only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Repeat calls do nothing. Disposing the label also disposes its parent BarFill and
            // every custom label entry, and each entry disposes its font, so the label owns all of
            // these.
            if (!this.disposed)
            {
                 if (disposing)
                 {
                    if (this.parent != null)
                        this.parent.Dispose();
                    if (this.customLabels != null)
                    {
                        // GetLabel returns null past the end, and null entries are skipped.
                        for (int i1 = 0; i1 < this.customLabels.Count; i1++)
                        {
                            Legends2.LegendEntry i2 = this.customLabels.GetLabel(i1);
                            if (i2 != null)
                                i2.Dispose();
                        }
                    }
                 }
                this.disposed = true;
            }
        }
	}
}
