/*
 * Holds one row grouping, made of a caption, a size, a locked flag and a placement, and tests
 * whether a row belongs to it. A group is built from a row, from a worksheet's row settings with a
 * numbered caption, or empty, and MatchesPoint compares a row's enabled state and size with the
 * stored values.
 */
namespace AxisModels
{
    using App.Conversion;
    using App.Sequencing;
    using Config2;
    using bhk;
    using Spreadsheet5;
    using System;

    internal class AxisGroup
    {
        private string caption;
        private double size;
        private bool isLocked;
        private Alignment placement;

        internal string Caption()
        {
            return this.caption;
        }

        internal void Caption(string value)
        {
            this.caption = value;
        }

        /// <summary>
        /// Caption() by the name the page writer calls it by (the row style name).
        /// </summary>
        internal string GetCaption()
        {
            return this.caption;
        }

        internal double Size()
        {
            return this.size;
        }

        internal void Size(double value)
        {
            this.size = value;
        }

        internal bool IsLocked()
        {
            return this.isLocked;
        }

        internal void IsLocked(bool value)
        {
            this.isLocked = value;
        }

        internal Alignment Placement()
        {
            return this.placement;
        }

        internal void Placement(Alignment value)
        {
            this.placement = value;
        }

        /// <summary>
        /// Leaves the caption null. ExportContext sets it after adding the group to
        /// builder.auxList, so the number in the caption matches the group's position in that list.
        /// </summary>
        internal AxisGroup(EventList row, double size)
        {
            this.size = size;
            this.isLocked = row.IsEnabled();
        }

        /// <summary>
        /// The row height is divided by 72, so a height of 18 becomes a size of 0.25. MatchesPoint
        /// and ExportContext use sizes on this same scale.
        /// </summary>
        internal AxisGroup(Worksheet2 worksheet, int index)
        {
            this.caption = FeatureFlags.atbh(615750) + ValueConverter.FormatInt(index);
            this.size = worksheet.RowHeight() / 72.0;
            this.isLocked = worksheet.IsVisible();
        }

        internal AxisGroup()
        {
        }

        /// <summary>
        /// Caption and placement are not compared. Sizes must be exactly equal, so 0.25 and
        /// 0.2500001 count as different groups.
        /// </summary>
        internal bool MatchesPoint(EventList row, double size)
        {
            if (row.IsEnabled() != this.isLocked)
            {
                return false;
            }
            if (!size.Equals(this.size))
            {
                return false;
            }
            return true;
        }
    }
}
