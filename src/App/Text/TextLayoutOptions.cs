/*
 * Holds text layout settings: horizontal and vertical alignment, a trimming value and layout
 * flags. The alignments can be read and written, but the trimming value and the flags can only be
 * written.
 */
using System.Drawing;
using axe;

namespace App.Text
{
    class TextLayoutOptions
    {
        private StringAlignment horizontalAlignment;

        private StringAlignment verticalAlignment;

        private Geometry6 trimming;

        private Fills4.BorderStyle2 layoutFlags;

        public StringAlignment GetHorizontalAlignment()
        {
            return horizontalAlignment;
        }

        public void SetHorizontalAlignment(StringAlignment value)
        {
            horizontalAlignment = value;
        }

        public StringAlignment GetVerticalAlignment()
        {
            return verticalAlignment;
        }

        public void SetVerticalAlignment(StringAlignment value)
        {
            verticalAlignment = value;
        }

        public void SetTrimming(Geometry6 value)
        {
            trimming = value;
        }

        public void SetLayoutFlags(Fills4.BorderStyle2 value)
        {
            layoutFlags = value;
        }

        /// <summary>
        /// Only the flags get an explicit start value; both alignments begin as
        /// StringAlignment.Near, the enum's zero member.
        /// </summary>
        public TextLayoutOptions()
        {
            layoutFlags = Fills4.BorderStyle2.Normal;
        }
    }
}
