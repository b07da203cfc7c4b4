/*
 * Reads a font table section from a ByteReader: it consumes a header, passes over one offset
 * table, keeps the next, and parses that table's bytes into a TopDict, whose entry under key 1230
 * HasTopDict tests.
 */
using Binary;
using cmd;
using Dictionaries;
using Offsets3;
using Parsing2;
using Reading;
using Serialization3;
using System;

namespace FontTables2
{
	internal class FontTableWriter : BinaryRecord
	{
		private TableReader reader;

		private readonly OffsetTable offsetTable;

		private readonly TopDict topDict;

		internal FontTableWriter(ByteReader source)
		{
			TableReader tableReader = new TableReader(source);
			this.reader = tableReader;
			this.SkipHeader();
			// This offset table is read only to move the reader past it; the next one is the table
			// that is kept.
			tableReader.CreateOffsetTable();
			OffsetTable table = tableReader.CreateOffsetTable();
			this.offsetTable = table;
			DictParser parser = new DictParser(table.Data());
			this.topDict = new TopDict(parser.Parse());
		}

		internal bool HasTopDict()
		{
			return !(this.topDict.CharStrings() == null);
		}

		/// <summary>
		/// Consumes four values, each through the source's ReadByteValue, so that the first offset
		/// table starts right after them.
		/// </summary>
		private void SkipHeader()
		{
			TableReader tableReader = this.reader;
			tableReader.ReadInt16();
			tableReader.ReadInt16();
			tableReader.ReadInt16();
			tableReader.ReadEntrySelector();
		}

		internal override void Write(BinaryDataWriter writer)
		{
			throw new NotImplementedException(Config2.FeatureFlags.atbh(296768));
		}
	}
}
