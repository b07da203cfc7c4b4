/*
 * Holds the per-workbook state used during loading: the context passed to the constructor, a
 * drawing collection, a title and ratio, a row list and a set of Hashtables keyed by caller-chosen
 * keys. Named entries are stored through AddEntry and resolved back to text with LookupText.
 */
namespace Spreadsheet.Model {
    internal class WorkbookData {
       
        #region Fields

        internal double Ratio;
        internal Metadata7.Workbook2 Context;
        internal System.Collections.Hashtable Styles = new System.Collections.Hashtable();
        internal System.Collections.Hashtable Borders = new System.Collections.Hashtable();
        internal System.Collections.Hashtable Entries = new System.Collections.Hashtable();
        internal System.Collections.Hashtable Formats = new System.Collections.Hashtable();
        internal System.Collections.Hashtable Colors = new System.Collections.Hashtable();
        internal System.Collections.Hashtable Fonts = new System.Collections.Hashtable();
        internal System.Collections.Hashtable Hyperlinks = new System.Collections.Hashtable();
        internal System.Collections.Hashtable Comments = new System.Collections.Hashtable();
        internal Settings4.PackageArchive Layout;
        internal System.Collections.Hashtable Ranges = new System.Collections.Hashtable();
        internal System.Collections.Hashtable Shapes = new System.Collections.Hashtable();
        internal System.Collections.ArrayList Rows = new System.Collections.ArrayList();
        internal akb.DrawingCollection Drawings;
        internal string Title;
        internal System.Collections.Hashtable Links = new System.Collections.Hashtable();

        #endregion // Fields

        #region Methods

        /// <summary>
        /// Only the context and a new, empty drawing collection are set here; Layout and Title stay
        /// null and Ratio stays 0 until assigned.
        /// </summary>
        internal WorkbookData(Metadata7.Workbook2 context)
        {
            this.Context = context;
            this.Drawings = new akb.DrawingCollection();
        }


        /// <summary>
        /// Returns null when the key is absent, because the Hashtable indexer yields null for a
        /// missing key. Otherwise the stored NamedRange builds its text and is given the whole
        /// Entries table.
        /// </summary>
        internal string LookupText(string key)
        {
            fi.NamedRange range = (fi.NamedRange)this.Entries[key];
            if (range == null)
                return null;
            return range.GetFullCode(this.Entries);
        }
        #endregion // Methods

        /// <summary>
        /// Hashtable.Add throws ArgumentException for a key already present, so each key can be
        /// added only once.
        /// </summary>
        internal void AddEntry(string key, string text, System.Collections.ArrayList items)
        {
            this.Entries.Add(key, new fi.NamedRange(text, items));
        }
    }
}
