using System;

namespace id
{
	/// <summary>
	/// A name that a link (another book, an add-in, a DDE or OLE server) provides: its text, the
	/// option bits, the sheet or storage it refers to and its definition (formula tokens after a
	/// two-byte length).
	/// </summary>
	internal class NameEntry
	{
		/// <summary>
		/// Option bits: 1 built-in, 2 advise, 4 picture, 8 OLE, 16 OLE link.
		/// </summary>
		private const ushort BuiltIn = 1;
		private const ushort Advise = 2;
		private const ushort Picture = 4;
		private const ushort Ole = 8;

		private Links2.LinkTarget owner;
		private ushort options;
		private int sheetIndex;
		private string name;
		private byte[] definition;

		/// <summary>
		/// The code of a built-in name, written in place of its text.
		/// </summary>
		internal int builtInCode;

		internal NameEntry(Links2.LinkTarget owner)
		{
			this.owner = owner;
			this.name = string.Empty;
		}

		internal Links2.LinkTarget GetOwner()
		{
			return this.owner;
		}

		#region name

		internal string GetName()
		{
			return this.name;
		}

		internal string getCommand()
		{
			return this.name;
		}

		internal void SetName(string value)
		{
			this.name = value;
		}

		/// <summary>
		/// Sets the name; a function name of an add-in also asks for advise, so its value is
		/// updated by the add-in.
		/// </summary>
		internal void SetName(string value, bool function)
		{
			this.name = value;
			this.SetBit(Advise, function);
		}

		#endregion

		#region options

		internal int GetOptions()
		{
			return this.options;
		}

		internal void SetOptions(ushort value)
		{
			this.options = value;
		}

		private void SetBit(ushort bit, bool value)
		{
			if (value)
			{
				this.options |= bit;
			}
			else
			{
				this.options &= (ushort)~bit;
			}
		}

		internal bool IsBuiltIn()
		{
			return (this.options & BuiltIn) != 0;
		}

		internal bool IsOle()
		{
			return (this.options & Ole) != 0;
		}

		internal void SetOle(bool value)
		{
			this.SetBit(Ole, value);
		}

		internal bool IsAdvise()
		{
			return (this.options & Advise) != 0;
		}

		internal void SetAdvise(bool value)
		{
			this.SetBit(Advise, value);
		}

		internal bool IsPicture()
		{
			return (this.options & Picture) != 0;
		}

		internal void SetPicture(bool value)
		{
			this.SetBit(Picture, value);
		}

		#endregion

		#region sheet or storage

		internal int GetStorageId()
		{
			return this.sheetIndex;
		}

		internal int GetSheetIndex()
		{
			return this.sheetIndex;
		}

		internal void SetSheetIndex(int value)
		{
			this.sheetIndex = value;
		}

		#endregion

		#region definition

		internal byte[] GetData()
		{
			return this.definition;
		}

		internal byte[] getCode()
		{
			return this.definition;
		}

		internal void SetData(byte[] value)
		{
			this.definition = value;
		}

		internal void SetDefinition(byte[] value)
		{
			this.definition = value;
		}

		/// <summary>
		/// The definition as formula text, read with the book's formula reader.
		/// </summary>
		internal string GetFormula(Runtime2.Workbook2 book)
		{
			if (this.definition == null)
			{
				return null;
			}
			return book.GetFormulaDecoder().DecodeBlock(-1, -1, this.definition, 0, 0, true);
		}

		/// <summary>
		/// Sets the definition from formula text.
		/// </summary>
		internal void SetFormula(Runtime2.Workbook2 book, string formula)
		{
			this.definition = book.GetFormulaService().EvaluateToBytes(formula, 0, 0, ayp.ArgumentClass.Value, cet.BorderStyle2.None, false, true);
		}

		/// <summary>
		/// Reads the area a definition of one 3-D reference token points at. Rows and columns
		/// are counted from 0; a single cell gives equal first and last values. Returns false
		/// for any other definition.
		/// </summary>
		internal bool getParsedQual(bool isArray, ref int qualIndex, ref int sheet, ref int firstRow, ref int lastRow, ref int firstCol, ref int lastCol)
		{
			if (this.definition == null || this.definition.Length < 3)
			{
				return false;
			}
			// The token class (reference, value or array) sits in bits 5 and 6 and does not change
			// the area, so an array use reads the same token; the base token is 0x1A for a 3-D
			// cell and 0x1B for a 3-D area.
			int token = this.definition[2] & 0x1F;
			if (token == 0x1A && this.definition.Length >= 9)
			{
				qualIndex = BitConverter.ToUInt16(this.definition, 3);
				firstRow = lastRow = BitConverter.ToUInt16(this.definition, 5);
				firstCol = lastCol = BitConverter.ToUInt16(this.definition, 7) & 0x3FFF;
				sheet = this.sheetIndex - 1;
				return true;
			}
			if (token == 0x1B && this.definition.Length >= 13)
			{
				qualIndex = BitConverter.ToUInt16(this.definition, 3);
				firstRow = BitConverter.ToUInt16(this.definition, 5);
				lastRow = BitConverter.ToUInt16(this.definition, 7);
				firstCol = BitConverter.ToUInt16(this.definition, 9) & 0x3FFF;
				lastCol = BitConverter.ToUInt16(this.definition, 11) & 0x3FFF;
				sheet = this.sheetIndex - 1;
				return true;
			}
			return false;
		}

		#endregion

		/// <summary>
		/// Takes over the other entry's text, options, sheet and a copy of its definition.
		/// </summary>
		internal void CopyFrom(NameEntry source)
		{
			this.name = source.name;
			this.options = source.options;
			this.sheetIndex = source.sheetIndex;
			this.builtInCode = source.builtInCode;
			this.definition = source.definition == null ? null : (byte[])source.definition.Clone();
		}
	}
}
