using System;
using System.Collections;

namespace Labels
{
    /// <summary>
    /// Represents a paragraph of rich text.
    /// </summary>
    internal class DataLabelCollection : System.Collections.CollectionBase, axm.ILabelCollection
    {

        /// <summary>
        /// Gets the rich text run with the specified index.
        /// </summary>
        public aks.ILegendEntry this[int index]
        {
            get
            {
                // An index at or past Count returns null instead of throwing; a negative index
                // still throws from ArrayList.
                if (index >= this.InnerList.Count) return null;
                return (aks.ILegendEntry)this.InnerList[index];
            }
        }

        /// <summary>
        /// Gets the rich text run with the specified index.
        /// </summary>
        internal Legends2.LegendEntry GetLabel(int index)
        {
            if (index >= this.InnerList.Count) return null;
            return (Legends2.LegendEntry)this.InnerList[index];
        }

        /// <summary>
        /// Adds a rich text run to the paragraph.
        /// </summary>
        /// <param name="text">Contains the text of the rich text run.</param>
        /// <param name="font">Represents the font of the rich text run.</param>
        /// <param name="color">Represents the font color of the rich text run.</param>
        /// <param name="type">Represents the type of the rich text run.</param>
        public aks.ILegendEntry Add(string text, System.Drawing.Font font,
            System.Drawing.Color color,
            acl.LegendEntryKind type)
        {
            // The entry keeps the given font and disposes it with itself, so the caller must not
            // dispose or share that font.
            Legends2.LegendEntry i1 = new Legends2.LegendEntry(text,font,color,type);
            // Adding to InnerList directly bypasses the CollectionBase insert hooks.
            this.InnerList.Add(i1);
            return i1;
        }
	}
}
