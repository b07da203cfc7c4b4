using System.Collections;

namespace uv
{
    /// <summary>
    /// The adjust options of a shape: the ayg.ShapeOption entries copied from its property
    /// table, in the order they were read. The renderers read them under several names.
    /// </summary>
    internal class Selection3
    {
        public ArrayList iil;

        internal Selection3()
        {
            this.iil = new ArrayList();
        }

        public ArrayList options
        {
            get { return this.iil; }
        }

        public ArrayList Options
        {
            get { return this.iil; }
        }

        public ArrayList Adjustments
        {
            get { return this.iil; }
        }

        public ArrayList AdjustValues
        {
            get { return this.iil; }
        }

        public ArrayList Items
        {
            get { return this.iil; }
        }
    }
}
