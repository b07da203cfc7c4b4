using System;

namespace Legends2
{
    /// <summary>
    /// Represents a rich text run.
    /// </summary>
    internal class LegendEntry : System.IDisposable, aks.ILegendEntry
    {
        /// <summary>
        /// Layout results; bounds starts empty and size starts at zero.
        /// </summary>
        internal System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(0, 0, 0, 0);
        internal acl.LegendEntryKind kind;
        internal System.Drawing.SizeF size;
        private System.Drawing.Font font;
        /// <summary>
        /// The constructor always overwrites this default, so Text can still be null.
        /// </summary>
        private string text = "";
        private System.Drawing.Color fontColor;
        private bool disposed;

        /// <summary>
        /// Contructor of the rich text run.
        /// </summary>
        /// <param name="text">Contains the text of the rich text run.</param>
        /// <param name="font">Represents the font of the rich text run.</param>
        /// <param name="color">Represents the font color of the rich text run.</param>
        /// <param name="type">Represents the type of the rich text run.</param>
        internal LegendEntry(string text, System.Drawing.Font font,
            System.Drawing.Color color,
            acl.LegendEntryKind type)
        {
            this.text = text;
            // Only the reference is kept, and Dispose disposes this font, so the entry takes
            // ownership of it.
            this.font = font;
            this.fontColor = color;
            this.kind = type;
            // The kind is assigned first and then corrected: a line break with null or empty text
            // is stored as a Text run.
            if (type == acl.LegendEntryKind.LineBreak)
                if (text == null || text == "")
                    this.SetKind(acl.LegendEntryKind.Text);
        }
        /// <summary>
        /// Represents the type of the rich text run.
        /// </summary>
        public acl.LegendEntryKind GetKind()
        {
            return this.kind;
        }
        /// <summary>
        /// Represents the type of the rich text run.
        /// </summary>
        public void SetKind(acl.LegendEntryKind value)
        {
            this.kind = value;
        }
        /// <summary>
        /// Contains the text of the rich text run.
        /// </summary>
        public string Text
        {
            get { return this.text; }
            set { this.text = value; }
        }
        /// <summary>
        /// Represents the font of the rich text run.
        /// </summary>
        public System.Drawing.Font Font
        {
            get { return this.font; }
        }
        
        /// <summary>
        /// Represents the font color of the rich text run.
        /// </summary>
        public System.Drawing.Color FontColor
        {
            get { return this.fontColor; }
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~LegendEntry()
        {
            // Only the flag is set here; the font is left alone because it is disposed only when
            // Dispose is called.
            this.Dispose(false);
        }
        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Dispose
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Repeat calls do nothing, so the font is disposed at most once.
            if (!this.disposed)
            {
                if (disposing)
                {
                    if (this.font != null) this.font.Dispose();
                }
                this.disposed = true;
            }
        }
    }
}
