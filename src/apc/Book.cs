using System.Collections;

namespace apc {
	/// <summary>
	/// A sheet of a package being read: the sheet it fills, its position, id and relationship
	/// id in the workbook part, its own relationships and the ids of the parts it refers to.
	/// </summary>
	public class Book {
		/// <summary>
		/// Position of the sheet in the workbook.
		/// </summary>
		internal int mxa;

		/// <summary>
		/// Sheet id in the workbook part.
		/// </summary>
		internal string mxb;

		/// <summary>
		/// Relationship id of the sheet part in the workbook part.
		/// </summary>
		internal string mxc;

		/// <summary>
		/// The sheet being filled.
		/// </summary>
		internal Spreadsheet3.Sheet mxd;

		/// <summary>
		/// The sheet part's relationships by id (App.Data.ConnectionSettings).
		/// </summary>
		internal Hashtable mxe;

		/// <summary>
		/// Relationship ids of the sheet's drawing, comment, table and legacy drawing parts.
		/// </summary>
		internal string mxf;
		internal string mxg;
		internal string mxh;
		internal string mxi;

		/// <summary>
		/// Relationship id of the sheet's background picture.
		/// </summary>
		internal string mxj;

		/// <summary>
		/// Relationship id of the sheet's comments part. The sheet names it only by its
		/// relationship type (a hidden string, blank in the stand-in), so it stays null unless a
		/// reader sets it.
		/// </summary>
		internal string mxo;

		/// <summary>
		/// Relationships of the other pictures (App.Data.ConnectionSettings).
		/// </summary>
		internal ArrayList mxk = new ArrayList();

		/// <summary>
		/// The comments read for the sheet, by cell.
		/// </summary>
		internal Hashtable mxl;

		/// <summary>
		/// Parts read for the sheet that are written back unchanged.
		/// </summary>
		internal ArrayList mxm = new ArrayList();

		/// <summary>
		/// The registry of the package the sheet is read from.
		/// </summary>
		internal App.Protocol.HeaderRegistry mxn;

		internal Book(App.Protocol.HeaderRegistry registry, Spreadsheet3.Sheet sheet) {
			mxn = registry;
			mxd = sheet;
		}

		internal int Index => mxa;

		internal string Key => mxc;

		internal Spreadsheet3.Sheet Sheet => mxd;

		internal Spreadsheet3.Sheet ActiveSheet => mxd;

		internal Spreadsheet3.Sheet Workspace => mxd;

		internal App.Protocol.HeaderRegistry ImportContext => mxn;

		/// <summary>
		/// The sheet, whose name (GetText) selects it for import.
		/// </summary>
		internal Spreadsheet3.Sheet Name => mxd;

		/// <summary>
		/// Package path of the sheet's comments part, or null.
		/// </summary>
		internal string GetCommentsPath() => GetRelationshipTarget(mxo);

		/// <summary>
		/// Adds to list the sheet relationships that none of the fields above takes (their parts
		/// are kept and written back), in id order, each with its id as Host: a save gives them
		/// new ids (Account) and rewrites the references from Host.
		/// </summary>
		internal void AddOtherRelationships(ArrayList list) {
			if (mxe == null)
				return;
			ArrayList ids = new ArrayList(mxe.Keys);
			ids.Sort();
			foreach (string id in ids) {
				if (id == mxf || id == mxg || id == mxh || id == mxi || id == mxj || id == mxo)
					continue;
				App.Data.ConnectionSettings settings = (App.Data.ConnectionSettings)mxe[id];
				if (mxk.Contains(settings))
					continue;
				settings.Host = settings.Account;
				list.Add(settings);
			}
		}

		/// <summary>
		/// The sheet relationship with the given id, or null.
		/// </summary>
		internal App.Data.ConnectionSettings GetRelationship(string id) {
			if (id == null || mxe == null)
				return null;
			return (App.Data.ConnectionSettings)mxe[id];
		}

		/// <summary>
		/// Target of the sheet relationship with the given id, or null.
		/// </summary>
		internal string GetRelationshipTarget(string id) {
			App.Data.ConnectionSettings settings = GetRelationship(id);
			return settings == null ? null : settings.Location;
		}
	}
}
