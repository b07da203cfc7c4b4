/*
 * Keeps a format's font name and tells whether another format has the same name.
 */
namespace ItemKeys
{
    using App.Formatting2;
    using System;

    internal class ItemKey
    {
        private string name;
        private string group;
        private string tag;

        internal string Name()
        {
            return this.name;
        }

        internal string Group()
        {
            return this.group;
        }

        internal string Tag()
        {
            return this.tag;
        }

        internal ItemKey(CellFormat format)
        {
            this.name = format.GetFontName();
        }

        /// <summary>
        /// string.Equals here compares ordinally and is case-sensitive.
        /// </summary>
        internal bool Matches(CellFormat format)
        {
            return format.GetFontName().Equals(this.name) ? true : false;
        }
    }
}
