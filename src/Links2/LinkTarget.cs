namespace Links2 {
    using System;
    using System.Collections;
    using System.Text;
    using App.Spreadsheet3;
    using PathUtilities;
    using Timelines;

    internal class LinkTarget {
        private bvo.NameScope kind;

        /// <summary>
        /// NameEntry objects bound to this target; FindOrAddItem numbers them from 1, and CopyFrom
        /// appends to this list rather than replacing it.
        /// </summary>
        private ArrayList items;

        /// <summary>
        /// Names whose positions line up with rows: FindRowByName finds a name's index and returns
        /// the row stored at that same index, so the two must be kept in step.
        /// </summary>
        private string[] names;

        /// <summary>
        /// Sparse list of RowSet objects that stays null until first needed. Slots may be null,
        /// either as padding added by GetOrCreateRow or copied over by CopyFrom.
        /// </summary>
        private ArrayList rows;

        private string encodedPath;

        /// <summary>
        /// Leaves kind at the enum's default value, and leaves names, rows and the path null.
        /// </summary>
        internal LinkTarget() {
            this.items = new ArrayList();
        }

        internal LinkTarget(bvo.NameScope kind) {
            this.kind = kind;
            this.items = new ArrayList();
        }

        internal bvo.NameScope Kind {
            get { return this.kind; }
            set { this.kind = value; }
        }

        internal ArrayList Items {
            get { return this.items; }
            set { this.items = value; }
        }

        /// <summary>
        /// Returns a 1-based index. A match on GetName() ignores case and gives position + 1. With no
        /// match, a new entry is appended and the new count is returned. Example: with three items
        /// and a match at position 1 the result is 2; with no match the result is 4.
        /// </summary>
        internal int FindOrAddItem(afe.Workbook2 workbook, string name) {
            int index = 0;
            bool found = false;
            index = -1;
            found = false;
            for (int position = 0; position < this.Items.Count; ++position) {
                id.NameEntry entry = (id.NameEntry)this.Items[position];
                // Both sides are upper-cased before comparing, so a null name throws at
                // name.ToUpper().
                if (entry.GetName().ToUpper() == name.ToUpper()) {
                    index = position + 1;
                    found = true;
                    break;
                }
            }

            if (!found) {
                id.NameEntry newEntry = new id.NameEntry(this);
                this.Items.Add((object)newEntry);
                index = this.Items.Count;
            }

            return index;
        }

        /// <summary>
        /// Grows the array by exactly one per call by copying into a new array, so adding n names
        /// copies quadratically; the first call creates a one-element array. The new name's index
        /// is the old length, which is the row position to pass to GetOrCreateRow.
        /// </summary>
        internal void AddName(string name) {
            if (this.names == null) {
                this.names = new string[1] {name};
                return;
            }

            string[] newNames = new string[this.names.Length + 1];
            for (int index = 0; index < this.names.Length; ++index) {
                newNames[index] = this.names[index];
            }

            newNames[newNames.Length - 1] = name;
            this.names = newNames;
        }

        internal string[] Names {
            get { return this.names; }
            set { this.names = value; }
        }

        /// <summary>
        /// Case-insensitive search (string.Compare with ignoreCase true) that returns a 0-based
        /// index, unlike FindOrAddItem's 1-based result. Returns -1 when the name is absent or no
        /// names are set.
        /// </summary>
        internal int IndexOfName(string name) {
            if (this.names == null || this.names.Length == 0)
                return -1;
            for (int index = 0; index < this.names.Length; ++index) {
                if (string.Compare(this.names[index], name, true) == 0)
                    return index;
            }

            return -1;
        }

        internal ArrayList GetRows() {
            return this.rows;
        }

        internal void SetRows(ArrayList value) {
            this.rows = value;
        }

        /// <summary>
        /// Pads the list with nulls until position is a valid index, then fills that slot with a
        /// new RowSet if it is empty. Example: with 2 rows and position 4, indexes 2, 3 and 4 are
        /// added as null, then index 4 gets a new RowSet while 2 and 3 stay null. A negative
        /// position throws.
        /// </summary>
        internal RowSet GetOrCreateRow(int position) {
            if (this.rows == null) {
                this.rows = new ArrayList();
            }

            if (position >= this.rows.Count) {
                for (int index = this.rows.Count; index < position + 1; ++index) {
                    this.rows.Add((object)null);
                }
            }

            RowSet row = (RowSet)this.rows[position];
            if (row == null) {
                row = new RowSet();
                this.rows[position] = (object)row;
            }

            return row;
        }

        /// <summary>
        /// Read-only counterpart of GetOrCreateRow: returns null when no list exists, when position
        /// is past the end, or when the slot holds padding.
        /// </summary>
        internal RowSet GetRowAt(int position) {
            if (this.rows == null) {
                return (RowSet)null;
            }

            if (position >= this.rows.Count) {
                return (RowSet)null;
            }

            return (RowSet)this.rows[position];
        }

        /// <summary>
        /// Matches names case-insensitively and returns the row at the matched index, so the first
        /// matching name wins. A matched index past the end of rows yields null through GetRowAt,
        /// and a null name throws at ToUpper.
        /// </summary>
        internal RowSet FindRowByName(string name) {
            name = name.ToUpper();
            if (this.names != null) {
                for (int index = 0; index < this.names.Length; ++index) {
                    if (this.names[index].ToUpper() == name)
                        return this.GetRowAt(index);
                }
            }

            return (RowSet)null;
        }

        internal bool IsKindOne {
            get { return this.kind == bvo.NameScope.Internal; }
            set { this.kind = bvo.NameScope.Internal; }
        }

        internal bool IsKindTwo {
            get { return this.kind == bvo.NameScope.AddIn; }
        }

        internal bool IsKindZero {
            get { return this.kind == bvo.NameScope.External; }
        }

        /// <summary>
        /// Makes a deep copy. Items are appended to the existing list, and each copy is bound to
        /// this target through CopyFrom. Names and rows are replaced only when the source has them. Null
        /// row slots are kept so the rows still line up with the names.
        /// </summary>
        internal void CopyFrom(LinkTarget source) {
            this.kind = source.kind;
            this.encodedPath = source.encodedPath;
            if (source.names != null) {
                this.names = new string[source.names.Length];
                for (int index = 0; index < source.names.Length; ++index) {
                    this.names[index] = source.names[index];
                }
            }

            if (source.items != null && source.items.Count > 0) {
                for (int index = 0; index < source.items.Count; ++index) {
                    id.NameEntry sourceEntry = (id.NameEntry)source.items[index];
                    id.NameEntry entry = new id.NameEntry(this);
                    entry.CopyFrom(sourceEntry);
                    this.items.Add((object)entry);
                }
            }

            if (source.rows != null) {
                this.rows = new ArrayList();
                for (int index = 0; index < source.rows.Count; ++index) {
                    RowSet sourceRow = (RowSet)source.rows[index];
                    if (sourceRow == null) {
                        this.rows.Add((object)null);
                    } else {
                        RowSet row = new RowSet();
                        row.CopyFrom(sourceRow);
                        this.rows.Add((object)row);
                    }
                }
            }
        }

        internal string EncodedPath {
            get { return this.encodedPath; }
            set { this.encodedPath = value; }
        }

        /// <summary>
        /// Returns null for a null or empty path, where DecodePath itself would return an empty
        /// string.
        /// </summary>
        internal string GetDecodedPath() {
            if (this.encodedPath != null && this.encodedPath != "")
                return DecodePath(this.encodedPath);
            return (string) null;
        }

        internal string ExpandMacros(agw.Workbook2 workbook) {
            if (this.encodedPath == null || this.encodedPath == "")
                return (string)null;
            string path = this.encodedPath;
            StringBuilder builder = new StringBuilder();
            char[] chars = path.ToCharArray();
            switch (chars[0]) {
                case '\u0001':
                    break;
                case '\u0000':
                case '\u0002':
                    return "";
                default:
                    if (workbook.GetFilePath() != null)
                        builder.Append(workbook.GetFilePath());
                    builder.Append(path);
                    return builder.ToString();
            }

            // Walks the characters after the marker; several cases read the next character and
            // advance index so the pair is consumed together, so those codes expect a following
            // character.
            for (int index = 1; index < chars.Length; ++index) {
                switch (chars[index]) {
                    // A quote followed by a non-quote character emits a configured string; a quote
                    // at the end, or directly before another quote, adds nothing.
                    case '\'':
                        if (index + 1 >= chars.Length || chars[index + 1] == '\'')
                            break;
                        builder.Append(Config2.FeatureFlags.atbh(205514));
                        break;
                    // Volume code: when followed by '@' it emits one configured string and
                    // consumes the '@'. Otherwise the next character (the drive letter, as
                    // EncodePath writes it) is copied and followed by another configured string.
                    case '\u0001':
                        if (chars[index + 1] == '@') {
                            ++index;
                            builder.Append(Config2.FeatureFlags.atbh(205522));
                            break;
                        }

                        builder.Append(chars[index + 1]);
                        ++index;
                        builder.Append(Config2.FeatureFlags.atbh(205530));
                        break;
                    // Same-volume code: emits the root of the workbook file path, or a configured
                    // string when the workbook has no path.
                    case '\u0002':
                        if (workbook.GetFilePath() != null) {
                            builder.Append(PathHelper.GetPathRoot(workbook.GetFilePath()));
                            break;
                        }

                        builder.Append(Config2.FeatureFlags.atbh(205538));
                        break;
                    // Emits the workbook file path only when the output is still empty; later
                    // occurrences emit a configured string.
                    case '\u0003':
                        if (workbook.GetFilePath() != null && builder.Length == 0) {
                            builder.Append(workbook.GetFilePath());
                            break;
                        }

                        builder.Append(Config2.FeatureFlags.atbh(205548));
                        break;
                    // Directory of the workbook: the file path up to and including its last
                    // backslash, so C:\Books\a.xls gives C:\Books\. With no backslash, or with one
                    // at the very end, the whole path is used.
                    case '\u0004':
                        if (workbook.GetFilePath() != null) {
                            int length = workbook.GetFilePath().LastIndexOf('\\');
                            if (length != -1 && length != workbook.GetFilePath().Length - 1) {
                                builder.Append(workbook.GetFilePath().Substring(0, length + 1));
                                break;
                            }

                            builder.Append(workbook.GetFilePath());
                            break;
                        }

                        builder.Append(Config2.FeatureFlags.atbh(205554));
                        break;
                    case '\u0005':
                        if (index == 1)
                            return path.Substring(index + 2);
                        builder.Append(chars[index]);
                        break;
                    // Codes 6, 7 and 8 map to the primary, tertiary and secondary texts, in that
                    // order; a null text adds nothing.
                    case '\u0006':
                        if (SpreadsheetUtils.GetPrimaryText() != null)
                            builder.Append(SpreadsheetUtils.GetPrimaryText());
                        break;
                    case '\u0007':
                        if (SpreadsheetUtils.GetTertiaryText() != null)
                            builder.Append(SpreadsheetUtils.GetTertiaryText());
                        break;
                    case '\b':
                        if (SpreadsheetUtils.GetSecondaryText() != null)
                            builder.Append(SpreadsheetUtils.GetSecondaryText());
                        break;
                    // Any other character is copied; when it is the first character after the
                    // marker, the workbook path is put in front of it.
                    default:
                        if (index == 1 && workbook.GetFilePath() != null)
                            builder.Append(workbook.GetFilePath());
                        builder.Append(chars[index]);
                        break;
                }
            }

            return builder.ToString();
        }

        internal void SplitPathParts(out string source, out string destination) {
            destination = source = "";
            if (this.kind == bvo.NameScope.Dde || this.kind == bvo.NameScope.Ole) {
                string[] parts = this.encodedPath.Split(new char[1] {'\u0003'});
                source = parts[0];
                destination = parts[1];
            }
        }

        internal void JoinPathParts(string source, string destination) {
            this.encodedPath = source + '\u0003' + destination;
        }

        /// <summary>
        /// Same split as SplitPathParts, with one extra step for a destination longer than two
        /// characters. If it looks like a drive path (second character ':') or a UNC path (starts
        /// with two backslashes), a configured prefix is added. JoinPathStrippingPrefix removes an
        /// 8-character prefix on the way back.
        /// </summary>
        internal void SplitPathWithDrive(out string source, out string destination) {
            source = destination = "";
            if (this.kind == bvo.NameScope.Dde || this.kind == bvo.NameScope.Ole) {
                string[] parts = this.encodedPath.Split(new char[1] {'\u0003'});
                source = parts[0];
                destination = parts[1];
                if (destination != null && destination.Length > 2) {
                    if (destination[1] == ':') {
                        destination = Config2.FeatureFlags.atbh(205564) + destination;
                        return;
                    }

                    if (destination[0] == '\\' && destination[1] == '\\')
                        destination = Config2.FeatureFlags.atbh(205584) + destination;
                }
            }
        }

        /// <summary>
        /// Strips the first 8 characters when destination starts with the configured prefix, then
        /// joins the parts like JoinPathParts.
        /// </summary>
        internal void JoinPathStrippingPrefix(string source, string destination) {
            if (destination.StartsWith(Config2.FeatureFlags.atbh(205604)))
                destination = destination.Substring(8);

            this.encodedPath = source + '\u0003' + destination;
        }

        /// <summary>
        /// A null or empty path clears encodedPath; otherwise the path is encoded with the given
        /// alignment. The names array reference is stored as given, replacing any names added
        /// earlier.
        /// </summary>
        internal void SetPathAndNames(string path, string[] names, wx.Alignment alignment) {
            if (path == null || path == "") {
                this.encodedPath = (string)null;
            } else {
                this.encodedPath = EncodePath(path, alignment);
            }
            this.names = names;
        }

        /// <summary>
        /// For Dde and Ole, returns the first stored part, and throws when the path is null. For
        /// other kinds, returns the decoded path, which is an empty string when none is set.
        /// </summary>
        internal string ScriptPath {
            get {
                if (this.kind == bvo.NameScope.Dde || this.kind == bvo.NameScope.Ole)
                    return this.encodedPath.Split(new char[1] {'\u0003'})[0];
                return DecodePath(this.encodedPath);
            }
        }

        /// <summary>
        /// Same base value as ScriptPath, plus the drive and UNC prefixing that SplitPathWithDrive
        /// applies to its destination.
        /// </summary>
        internal string FullPath {
            get {
                string path = null;
                if (this.kind == bvo.NameScope.Dde || this.kind == bvo.NameScope.Ole)
                    path = this.encodedPath.Split(new char[1] {'\u0003'})[0];
                else
                    path = DecodePath(this.encodedPath);
                if (path == null)
                    return (string)null;
                if (path.Length > 2) {
                    if (path[1] == ':')
                        path = Config2.FeatureFlags.atbh(205624) + path;
                    else if (path[0] == '\\' && path[1] == '\\')
                        path = Config2.FeatureFlags.atbh(205644) + path;
                }

                return path;
            }
            // Strips an 8-character prefix when present, then encodes with no alignment, so a
            // value with no slashes or backslashes is stored plain. A null value throws.
            set {
                string path = value;
                if (path.StartsWith(Config2.FeatureFlags.atbh(205664)))
                    path = path.Substring(8);
                this.encodedPath = EncodePath(path, wx.Alignment.None);
            }
        }

        internal static string EncodePath(string path, wx.Alignment alignment) {
            path = path.Replace('/', '\\');
            if (alignment == wx.Alignment.None && path.IndexOf('\\') == -1)
                return path;
            char[] chars = path.ToCharArray();
            StringBuilder builder = new StringBuilder();
            builder.Append('\u0001');
            int index = 0;
            bool absolute = false;
            // Handles the leading forms, which only paths of two or more characters get. Two
            // backslashes give the Volume code plus '@' and skip 2 characters, and one backslash
            // gives SameVolume and skips 1. A leading '..' gives UpDir and skips 3, taking the
            // separator after it; only this first '..' is coded, and later ones are copied as
            // dots. A drive like C: gives Volume plus the letter and skips 3.
            if (chars.Length >= 2) {
                if (chars[0] == '\\') {
                    if (chars[1] == '\\') {
                        absolute = true;
                        builder.Append(KindToChar(wx.Alignment.Volume));
                        builder.Append('@');
                        index = 2;
                    } else {
                        builder.Append(KindToChar(wx.Alignment.SameVolume));
                        index = 1;
                    }
                } else if (chars[0] == '.' && chars[1] == '.') {
                    builder.Append(KindToChar(wx.Alignment.UpDir));
                    index = 3;
                } else if (chars[1] == ':') {
                    absolute = true;
                    builder.Append(KindToChar(wx.Alignment.Volume));
                    builder.Append(chars[0]);
                    index = 3;
                }
            }

            // Alignment codes apply only to relative paths and are inserted right after the
            // marker, ahead of any SameVolume or UpDir code; other alignments add nothing here.
            if (!absolute) {
                switch (alignment) {
                    case wx.Alignment.StartupDir:
                    case wx.Alignment.AltStartupDir:
                    case wx.Alignment.LibraryDir:
                        if (builder.Length < 2)
                            builder.Append(KindToChar(alignment));
                        else
                            builder.Insert(1, KindToChar(alignment));
                        break;
                }
            }

            for (; index < chars.Length; ++index) {
                if (chars[index] == '\\')
                    builder.Append(KindToChar(wx.Alignment.DownDir));
                else
                    builder.Append(chars[index]);
            }

            return builder.ToString();
        }

        internal static string DecodePath(string path) {
            if (path == null || path == "")
                return "";
            StringBuilder builder = new StringBuilder();
            char[] chars = path.ToCharArray();
            switch (chars[0]) {
                case '\u0001':
                    break;
                case '\u0000':
                case '\u0002':
                    return "";
                default:
                    return path;
            }

            for (int index = 1; index < chars.Length; ++index) {
                switch (chars[index]) {
                    case '\u0001':
                        if (chars[index + 1] == '@') {
                            ++index;
                            builder.Append(Config2.FeatureFlags.atbh(205684));
                        } else {
                            builder.Append(chars[index + 1]);
                            ++index;
                            builder.Append(Config2.FeatureFlags.atbh(205692));
                        }
                        break;
                    case '\u0002':
                        builder.Append(Config2.FeatureFlags.atbh(205700));
                        break;
                    case '\u0003':
                        builder.Append(Config2.FeatureFlags.atbh(205706));
                        break;
                    case '\u0004':
                        builder.Append(Config2.FeatureFlags.atbh(205712));
                        break;
                    case '\u0005':
                        ++index;
                        break;
                    case '\u0006':
                    case '\u0007':
                    case '\b':
                        break;
                    default:
                        builder.Append(chars[index]);
                        break;
                }
            }

            return builder.ToString();
        }

        /// <summary>
        /// Casts the enum's numeric value to a char, so the Alignment values are the codes written
        /// into encoded paths; changing them changes the stored format.
        /// </summary>
        internal static char KindToChar(wx.Alignment type) {
            return (char)(int)type;
        }
    }
}
