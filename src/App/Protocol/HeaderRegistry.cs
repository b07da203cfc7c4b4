using System.Collections;

namespace App.Protocol {
	/// <summary>
	/// What a package import keeps about the workbook part: its relationships (headers), the
	/// sheet entries (apc.Book) by position, the aliases and shared tables the parts refer to,
	/// and the items still to be resolved once all parts are read.
	/// </summary>
	public class HeaderRegistry {
		private global::Metadata7.Workbook2 host;
		private string label;
		private Hashtable headers = new Hashtable();
		private SortedList entries = new SortedList();
		private Hashtable aliases = new Hashtable();
		private ArrayList extendedHeaders = new ArrayList();
		private ArrayList items = new ArrayList();
		private ArrayList pending = new ArrayList();
		private Hashtable imageIndexes = new Hashtable();
		private Hashtable fontIndexes = new Hashtable();

		internal HeaderRegistry(global::Metadata7.Workbook2 host) {
			this.host = host;
		}

		/// <summary>
		/// The workbook being read.
		/// </summary>
		internal global::Metadata7.Workbook2 Host => host;

		/// <summary>
		/// Name of the workbook part, when the package names one; null for the default.
		/// </summary>
		internal string Label {
			get { return label; }
			set { label = value; }
		}

		/// <summary>
		/// The workbook part's relationships by id (App.Data.ConnectionSettings).
		/// </summary>
		internal Hashtable FetchHeaders() => headers;

		internal Hashtable GetHeaders() => headers;

		internal void AssignHeaders(Hashtable value) {
			headers = value ?? new Hashtable();
		}

		/// <summary>
		/// Relationships of the extra parts (App.Data.ConnectionSettings), added to the
		/// workbook's own by id.
		/// </summary>
		internal void AddExtendedHeaders(ArrayList settings) {
			if (settings == null)
				return;
			foreach (App.Data.ConnectionSettings entry in settings) {
				extendedHeaders.Add(entry);
				if (entry.Account != null && !headers.ContainsKey(entry.Account))
					headers[entry.Account] = entry;
			}
		}

		/// <summary>
		/// The sheet entries (apc.Book) keyed by sheet position.
		/// </summary>
		internal SortedList ListEntries() => entries;

		internal SortedList GetEntries() => entries;

		/// <summary>
		/// The sheet at the given position, or null.
		/// </summary>
		/// <summary>
		/// Records a sheet of the workbook part: its position, its sheet id and the relationship
		/// id of its part.
		/// </summary>
		internal void RegisterEntry(global::Spreadsheet3.Sheet sheet, int position, string entryId, string relationId) {
			apc.Book book = new apc.Book(this, sheet);
			book.mxa = position;
			book.mxb = entryId;
			book.mxc = relationId;
			entries[position] = book;
		}

		internal global::Spreadsheet3.Sheet GetEntry(int position) {
			apc.Book book = (apc.Book)entries[position];
			return book == null ? null : book.mxd;
		}

		internal Hashtable GetAliases() => aliases;

		internal void SetAliases(Hashtable value) {
			aliases = value ?? new Hashtable();
		}

		/// <summary>
		/// Source tokens read from the parts, resolved after all sheets are loaded.
		/// </summary>
		internal ArrayList Items => items;

		/// <summary>
		/// Table references waiting for their tables.
		/// </summary>
		internal ArrayList Pending => pending;

		/// <summary>
		/// Cell formats of the style part by index, replaced on every read.
		/// </summary>
		internal Hashtable Tables { get; set; }

		/// <summary>
		/// Formats already built from Tables, by index.
		/// </summary>
		internal Hashtable Cache { get; set; }

		/// <summary>
		/// Positions of the images already stored, by part path, so that shared images are
		/// stored once.
		/// </summary>
		internal Hashtable ImageIndexes => imageIndexes;

		/// <summary>
		/// The fonts of the package's style part by their position there, as the book's font
		/// source indexes (what the text runs of notes refer to).
		/// </summary>
		internal Hashtable GetIndexes() => fontIndexes;
	}
}
