/*
 * Keeps the DataPoint values of one Series2 in a COM-visible list, and each point built here is
 * given this list as its parent. AddValue and AddColoredValue build a point from a value, a colour
 * and the int passed to SetPercent, then append it. The index methods read and write the
 * underlying ArrayList directly, and CopyFrom rebuilds the contents point by point from another
 * list.
 */
using System.Collections;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;

using ahc;
using cgx;
using ChartData;
using Charting4;
using Fills;

namespace Graphing
{
    [ComVisible(true)]
    [DefaultMember("Item")]
    public class ChartSeriesList : CollectionBase
    {
        private Series2 owner;

        internal Series2 GetSeriesModel()
        {
            return owner;
        }

        internal ChartSeriesList(Series2 ownerEllipse)
            : base()
        {
            owner = ownerEllipse;
        }
        
        /// <summary>
        /// Takes its colour from clr.kkh, while AddColoredValue builds a new RGB ColorChoice from a
        /// System.Drawing.Color.
        /// </summary>
        public void AddValue(double weightPt, BoundsData clr, int type)
        {
            DataPoint cap = new DataPoint(this);
            cap.SetValue(weightPt);
            cap.color = clr.kkh;
            cap.SetPercent(type);
            AddItem(cap);
        }

        public void AddColoredValue(double weightPt, Color color, int type)
        {
            DataPoint cap = new DataPoint(this);
            cap.SetValue(weightPt);
            cap.color = new ColorChoice(true);
            cap.color.SetColor(ValueKind.Rgb, color.ToArgb());
            cap.SetPercent(type);
            AddItem(cap);
        }
        
        /// <summary>
        /// Goes through InnerList, so CollectionBase's OnInsert and OnValidate hooks are not
        /// called; SetItem and InsertItem bypass them the same way.
        /// </summary>
        internal void AddItem(DataPoint outLine)
        {
            this.InnerList.Add(outLine);
        }

        /// <summary>
        /// An index outside 0 to Count - 1 makes the ArrayList throw ArgumentOutOfRangeException.
        /// </summary>
        public DataPoint GetItem(int nIndex)
        {
            return (DataPoint)this.InnerList[nIndex];
        }

        internal DataPoint GetAt(int nIndex)
        {
            return this.GetItem(nIndex);
        }

        public void SetItem(int nIndex, DataPoint outLine)
        {
            this.InnerList[nIndex] = outLine;
        }

        internal void InsertItem(int nIndex, DataPoint outLine)
        {
            this.InnerList.Insert(nIndex, outLine);
        }

        internal void CopyFrom(ChartSeriesList fromCol)
        {
            // If fromCol is this same list, Clear empties the source too, the loop then runs zero
            // times and the list ends up empty.
            this.InnerList.Clear();
            for (int i = 0; i < fromCol.Count; ++i)
            {
                DataPoint er = new DataPoint(this);
                er.CopyFrom(fromCol.GetItem(i));
                this.InnerList.Add(er);
            }
        }
    }
}
