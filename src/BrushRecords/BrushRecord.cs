/*
 * Pairs an image with an optional matrix for one pattern definition.
 */
using Images;
using System.Drawing.Drawing2D;

namespace BrushRecords
{
    internal class BrushRecord
    {
        public Matrix Transform;
        public ImageElement Image;
    }
}
