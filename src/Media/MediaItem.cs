using System;
using System.IO;
using System.Text;

namespace Media {
	/// <summary>
	/// An OLE object on a sheet, embedded or linked: its class name, the storage it is kept in
	/// (its entry id), the link it comes from, and, for an object added from a package, its data.
	/// </summary>
	public class MediaItem : bwf.DrawingObject {
		private string formatName;
		private string fileName;
		private string linkReference;
		private int entryId;
		private int entryIndex = -1;
		private byte flags;
		private bool linked;
		private bool locked;
		private bool deleted;
		private bool cached;
		private bool modified;
		private bool isNew;
		private byte[] rawData;
		private byte[] entryHeader;
		private Guid formatId = Guid.Empty;
		private bql.FormatKind mediaKind = bql.FormatKind.Unknown;

		internal MediaItem(gl.ItemList items) : base(items, bwq.ItemKind.Media, items) {
		}

		// ---- where the object is kept ----

		/// <summary>
		/// The id of the storage that holds the embedded object.
		/// </summary>
		internal int GetEntryId() => entryId;

		internal void SetEntryId(int value) {
			entryId = value;
		}

		/// <summary>
		/// The index of the external link a linked object comes from, or -1.
		/// </summary>
		internal int GetCurrentIndex() => entryIndex;

		internal void SetEntryIndex(int value) {
			entryIndex = value;
		}

		/// <summary>
		/// True when the object's storage is already in the workbook file it was read from.
		/// </summary>
		internal bool IsModified() => modified;

		internal void SetModified(bool value) {
			modified = value;
		}

		/// <summary>
		/// The flags of the object's link record.
		/// </summary>
		internal byte GetFlags() => flags;

		internal void SetFlags(byte value) {
			flags = value;
		}

		// ---- what the object is ----

		/// <summary>
		/// The class name (program id) of the object.
		/// </summary>
		internal string GetFormatName() => formatName;

		internal void SetFormatName(string value) {
			formatName = value;
		}

		internal Guid GetFormatId() => formatId;

		internal void SetFormatId(Guid value) {
			formatId = value;
		}

		internal bql.FormatKind GetMediaKind() => mediaKind;

		internal void SetMediaKind(bql.FormatKind value) {
			mediaKind = value;
		}

		/// <summary>
		/// The class id of the storage of an object of this kind.
		/// </summary>
		internal static Guid KindToGuid(bql.FormatKind kind) => App.Spreadsheet.WorkbookUtilities.GetFormatGuid(kind);

		internal string GetFileName() => fileName;

		/// <summary>
		/// Takes the object from a file: its name, and whether it stays linked to the file or is
		/// embedded.
		/// </summary>
		internal void LoadFromPath(string path, bool setFileName, bool embedded) {
			if (setFileName)
				fileName = path;
			linked = !embedded;
		}

		internal bool IsLinked() => linked;

		internal void SetLinked(bool value) {
			linked = value;
		}

		// ---- data ----

		internal byte[] GetRawData() => rawData;

		internal byte[] GetItemBytes() => rawData;

		internal byte[] GetBytes() => rawData;

		/// <summary>
		/// Takes the object's data from a package part: a compound file, a picture, or any other
		/// file, which is then stored as a new package object (IsNew).
		/// </summary>
		internal void ParseData(byte[] data) {
			rawData = data;
			isNew = !App.Spreadsheet.WorkbookUtilities.IsZipBytes(data) && !IsImageFile();
		}

		/// <summary>
		/// True when the data is a file to be wrapped in a new package object.
		/// </summary>
		internal bool IsNew() => isNew;

		/// <summary>
		/// True when the data is a picture file (PNG, JPEG, GIF, BMP, EMF or WMF).
		/// </summary>
		internal bool IsImageFile() {
			byte[] d = rawData;
			if (d == null || d.Length < 4)
				return false;
			if (d[0] == 0x89 && d[1] == 0x50 && d[2] == 0x4E && d[3] == 0x47)
				return true;
			if (d[0] == 0xFF && d[1] == 0xD8)
				return true;
			if (d[0] == 0x47 && d[1] == 0x49 && d[2] == 0x46 && d[3] == 0x38)
				return true;
			if (d[0] == 0x42 && d[1] == 0x4D)
				return true;
			if (d[0] == 0xD7 && d[1] == 0xCD && d[2] == 0xC6 && d[3] == 0x9A)
				return true;
			if (d[0] == 0x01 && d[1] == 0x00 && d[2] == 0x09 && d[3] == 0x00)
				return true;
			return d.Length >= 44 && d[0] == 0x01 && d[40] == 0x20 && d[41] == 0x45 && d[42] == 0x4D && d[43] == 0x46;
		}

		/// <summary>
		/// The native data of a new package object: the total size, then the label, the file
		/// path, the temporary path and the file's bytes.
		/// </summary>
		internal byte[] BuildRecord() {
			string name = fileName == null ? "" : Path.GetFileName(fileName);
			string path = fileName == null ? "" : fileName;
			byte[] data = rawData == null ? new byte[0] : rawData;
			MemoryStream body = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(body);
			writer.Write((ushort)2);
			WriteZeroTerminated(writer, name);
			WriteZeroTerminated(writer, path);
			writer.Write((ushort)0);
			writer.Write((ushort)3);
			byte[] tempPath = Encoding.Default.GetBytes(path);
			writer.Write(tempPath.Length + 1);
			writer.Write(tempPath);
			writer.Write((byte)0);
			writer.Write(data.Length);
			writer.Write(data);
			writer.Flush();
			byte[] content = body.ToArray();
			byte[] record = new byte[content.Length + 4];
			Array.Copy(BitConverter.GetBytes(content.Length), 0, record, 0, 4);
			Array.Copy(content, 0, record, 4, content.Length);
			return record;
		}

		private static void WriteZeroTerminated(BinaryWriter writer, string text) {
			writer.Write(Encoding.Default.GetBytes(text));
			writer.Write((byte)0);
		}

		/// <summary>
		/// The header of the storage entry given with the object, kept as read.
		/// </summary>
		internal void ApplyEntryHeader(byte[] value) {
			entryHeader = value;
		}

		// ---- display and update settings ----

		/// <summary>
		/// Sets the link the object is updated from.
		/// </summary>
		internal void ParseEntryReference(string value) {
			linkReference = value;
		}

		internal bool HasLinkReference() => linkReference != null;

		internal string GetLinkReference() => linkReference;

		/// <summary>
		/// True when the object is updated automatically from its link.
		/// </summary>
		internal bool IsAutoUpdate() => locked;

		internal void SetLocked(bool value) {
			locked = value;
		}

		/// <summary>
		/// True when the object is shown as an icon.
		/// </summary>
		internal bool IsShownAsIcon() => deleted;

		internal void SetDeleted(bool value) {
			deleted = value;
		}

		internal void SetCached(bool value) {
			cached = value;
		}
	}
}
