/*
 * Keeps a workbook's list of DataTable2 entries and hands out their positions. Before creating an
 * entry, it looks for one whose kind and input display names already match. Each new entry gets an
 * id from NextId and is stored through AddEntry, which stamps a phase from AssignedCount;
 * AppendEntry stores an entry without that stamp. AcquireEntry shares or matches an entry from
 * another list and copies it only when nothing matches. A small token class holding text pieces
 * and a position ends the file.
 */
namespace App.Entries {
    using System;
    using System.Collections;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using che;
    using Holders;
    using global::Spreadsheet;
    using global::Spreadsheet3;

    [DefaultMember("Item")]
    internal class EntryList2 : CollectionBase {
        /// <summary>
        /// AcquireEntry compares this with the source entry's Host.Owner to decide whether the
        /// source can be returned as it is.
        /// </summary>
        internal Runtime2.Workbook2 Owner;
        /// <summary>
        /// Incremented before each construction, so the first entry created gets id 1.
        /// </summary>
        internal int NextId;
        /// <summary>
        /// Only AddEntry advances this, so entries stored through AppendEntry make it lag Count.
        /// </summary>
        internal int AssignedCount;

        internal EntryList2(Runtime2.Workbook2 owner) {
            this.Owner = owner;
            this.NextId = 0;
            this.AssignedCount = 0;
        }

        /// <summary>
        /// When reuse is false, a new Named entry is created even if one with that name exists.
        /// </summary>
        internal int GetOrCreateEntry(string name, Sheet sheet, bool reuse) {
            if (reuse) {
                int num = this.IndexOfEntry(BitDepth.Named, new string[] { name });
                if (num != -1) {
                    return num;
                }
            }

            this.NextId++;
            DataTable2 ex = new DataTable2(this, BitDepth.Named, new string[] { name }, null, false, this.NextId, sheet);
            return this.AddEntry(ex);
        }

        /// <summary>
        /// With AssignedCount at 2, the entry gets phase 2 and the counter becomes 3. The returned
        /// position is 3 in a list that now holds four entries.
        /// </summary>
        internal int AddEntry(DataTable2 entry) {
            entry.SetPhase(this.AssignedCount++);
            base.InnerList.Add(entry);
            return (this.Count - 1);
        }

        internal int FindOrCreate(BitDepth kind, string[] names, bool flag, RouteTable routes) {
            int num = this.IndexOfEntry(kind, names);
            if (num != -1) {
                return num;
            }

            this.NextId++;
            DataTable2 ex = new DataTable2(this, kind, names, routes, flag, this.NextId, null);
            return this.AddEntry(ex);
        }

        [SpecialName]
        public DataTable2 GetEntry(int index) {
            return (DataTable2)base.InnerList[index];
        }

        /// <summary>
        /// Scans in order, comparing the kind, the name count and each name against the matching
        /// input cell's display name. The same names in another order do not match, and null names
        /// give -1.
        /// </summary>
        public int IndexOfEntry(BitDepth kind, string[] names) {
            int index = -1;
            foreach (DataTable2 entry in base.InnerList) {
                index++;
                if ((entry.InputCells == null) || (names == null)) {
                    return -1;
                }

                bool flag = false;
                if ((entry.Kind == kind) && (entry.InputCells.Length == names.Length)) {
                    flag = true;
                    for (int i = 0; i < names.Length; i++) {
                        if (!names[i].Equals(entry.InputCells[i].GetDisplayName())) {
                            flag = false;
                            break;
                        }
                    }
                }

                if (flag) {
                    return index;
                }
            }

            return -1;
        }

        /// <summary>
        /// A source with the same owner, or a matching local entry, has its Index raised and is
        /// returned. Otherwise a copy is made under a fresh id.
        /// </summary>
        internal DataTable2 AcquireEntry(DataTable2 source, Sheet sheet) {
            if (ReferenceEquals(source.Host.Owner, this.Owner)) {
                source.Index++;
                return source;
            }

            int num = this.IndexOfEntry(source.Kind, source.GetInputNames());
            if (num != -1) {
                this.GetEntry(num).Index++;
                return this.GetEntry(num);
            }

            this.NextId++;
            DataTable2 ex = new DataTable2(this, this.NextId, sheet);
            ex.CopyFrom(source);
            this.AddEntry(ex);
            return ex;
        }

        internal void UpdateAll(int from, int to, Sheet sheet) {
            for (int i = 0; i < this.Count; i++) {
                this.GetEntry(i).AdjustRangesForMove(from, to, sheet);
            }
        }

        internal void AppendEntry(DataTable2 entry) {
            base.InnerList.Add(entry);
        }

        /// <summary>
        /// Compares against each entry's Row and returns the first match, or null if none matches.
        /// </summary>
        internal DataTable2 FindById(int id) {
            for (int i = 0; i < base.InnerList.Count; i++) {
                DataTable2 ex = (DataTable2)base.InnerList[i];
                if (ex.Row == id) {
                    return ex;
                }
            }

            return null;
        }
    }
}

namespace App.Parsing {
    using System;

    internal class SourceToken {

        internal string Text;

        internal string Prefix;

        internal string Suffix;

        internal string Label;

        internal int Position;

        /// <summary>
        /// Position starts at -1 rather than 0, and the string fields stay null until they are
        /// assigned.
        /// </summary>
        public SourceToken() {
            this.Position = -1;
        }
    }
}
