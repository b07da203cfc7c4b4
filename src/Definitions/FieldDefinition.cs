/*
 * Holds the layout and naming data of one field item: format, alignment, size, order, title and a
 * base name. DisplayName shows the base name alone unless isComputed is set, in which case it
 * prefixes the sort name derived from format. BaseName clears that flag, so a name assigned
 * directly is shown as it stands.
 */
#pragma warning disable
namespace Definitions
{
    using System.Runtime.CompilerServices;
    using bsc = Values2;

    internal class FieldDefinition
    {
        #region Fields
        internal bsc.Alignment format;
        internal xo.Alignment alignment;
        internal int width;
        internal int height;
        internal short order;
        internal string title;
        internal string baseName;
        internal Sessions.TreeItem item;
        internal bool isComputed;
        #endregion
        #region Constructors
        internal FieldDefinition() { }

        internal FieldDefinition(Sessions.TreeItem item)
        {
            this.item = item;
        }
        #endregion

        /// <summary>
        /// Copies every layout and name field but leaves item untouched, so the copy stays bound to
        /// its own TreeItem.
        /// </summary>
        internal void CopyFrom(FieldDefinition source)
        {
            this.format = source.format;
            this.alignment = source.alignment;
            this.width = source.width;
            this.height = source.height;
            this.order = source.order;
            this.title = source.Title();
            this.baseName = source.baseName;
            this.isComputed = source.isComputed;
        }

        [SpecialName]
        internal string Title() { return this.title; }

        [SpecialName]
        internal void Title(string value) { this.title = value; }

        [SpecialName]
        internal string DisplayName()
        {
            // The computed form is the sort name for format, then an atbh separator string, then
            // baseName.
            if (this.isComputed)
                return Spreadsheet.Labels.EnumDescriptions.GetSortName(this.format) + Config2.FeatureFlags.atbh(131224) + this.baseName;
            return this.baseName;
        }

        [SpecialName]
        internal void BaseName(string value)
        {
            this.baseName = value;
            this.isComputed = false;
        }
    }
}
