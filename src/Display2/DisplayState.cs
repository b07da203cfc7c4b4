/*
 * Holds display settings: a shared flag, a color table, several hashtables and three switches
 * (enabled, visible, flagged) with public getters and setters. Every constructor marks the state
 * ready and sets the color table, and only a state that is not shared gets its own table.
 */
using System.Collections;
using System.Runtime.InteropServices;
using bms;
namespace Display2
{
    [ComVisible(true)]
    public class DisplayState
    {
        /// <summary>
        /// When true the constructors skip creating table, so it stays null for shared states.
        /// </summary>
        internal bool shared;
        internal System.Collections.Hashtable table;
        internal Palette2 colorTable;
        internal Hashtable cache;
        internal bool Dirty;
        private bool visible;
        internal Hashtable Names;
        internal Hashtable Tags;
        private bool enabled;
        internal Hashtable Lookup;
        internal Hashtable Values;
        private bool flagged;
        private bool ready;

        /// <summary> 
        /// Constructor
        /// </summary>
        public DisplayState()
        {
            // The parameterless form always takes the non-shared branch, so it always creates a
            // table and uses ANSI_CHARSET.
            ready = true;
            this.shared = false;
            if (!this.shared)
            {
                this.table = new Hashtable();
                colorTable = Palette2.ANSI_CHARSET;
            }
            else
            {
                colorTable = Palette2.ANSI_CHARSET;
            }
        }


        /// <summary> 
        /// Constructor
        /// </summary>
        internal DisplayState(bool inESI)
        {
            ready = true;
            this.shared = inESI;
            if (!inESI)
            {
                this.table = new Hashtable();
                colorTable = Palette2.ANSI_CHARSET;
            }
            else
            {
                colorTable = Palette2.ANSI_CHARSET;
            }
        }

        /// <summary>
        /// Here the caller chooses the color table instead of ANSI_CHARSET.
        /// </summary>
        internal DisplayState(bool inESI, Palette2 charset)
        {
            ready = true;
            this.shared = inESI;
            this.colorTable = charset;
            if (!inESI) this.table = new Hashtable();
        }
        public bool IsEnabled() => enabled;
        public void SetEnabled(bool value) => enabled = value;
        public bool IsVisible() => visible;
        public void SetVisible(bool value) => visible = value;
        public bool IsFlagged() => flagged;
        public void SetFlagged(bool value) => flagged = value;
        internal bool IsReady() => this.ready;
    }
}
