/*
 * Writes the result rows of a DataTable2 as a standalone XML document: one root element carrying a
 * row count, one child element per row, and inside it one element per cell whose name and value
 * attribute depend on the cell's runtime type. Nothing is written unless feature flag 24064 is
 * enabled, and the writer is flushed but not closed.
 */
using Config2;
using Converters2;
using Runtime3;
using Spreadsheet;
using System;
using System.Collections;
using System.Globalization;
using System.Xml;
namespace LegacyExport;
internal class LegacyRowWriter
{
	/// <summary>
	/// Only its Results.Rows list is read; the table itself is not changed here.
	/// </summary>
	private DataTable2 table;

	internal LegacyRowWriter(DataTable2 dataTable)
	{
		Bootstrap.Initialize();
		table = dataTable;
	}

	internal void WriteRows(XmlTextWriter writer)
	{
		// When the flag is off the method returns before the XML declaration, so nothing at all is
		// written.
		if (!FeatureFlags.IsEnabled(24064))
		{
			return;
		}
		// Any exception, including one caused by null Results, ends the write and is passed on to the
		// caller, and the output may stop partway through an element.
		try
		{
			writer.WriteStartDocument(standalone: true);
			writer.WriteStartElement(FeatureFlags.GetText(659842));
			writer.WriteAttributeString(FeatureFlags.GetText(659880), EnumTextMapper.HeaderTemplate);
			writer.WriteAttributeString(FeatureFlags.GetText(659894), FeatureFlags.GetText(659908), null, FeatureFlags.GetText(659914));
			ArrayList rows = table.Results.Rows;
			// The count attribute must be written before any row element, because XmlTextWriter
			// accepts attributes only while the root start tag is still open.
			int count = rows.Count;
			writer.WriteAttributeString(FeatureFlags.GetText(660052), EnumTextMapper.FormatInt(count));
			for (int i = 0; i < count; i++)
			{
				writer.WriteStartElement(FeatureFlags.GetText(660066));
				// Each row must be an object[]; any other entry throws InvalidCastException. Cells
				// of types not tested below, such as long or decimal, produce no element, so a row
				// can hold fewer elements than its array length.
				object[] array = (object[])rows[i];
				int num = array.Length;
				for (int j = 0; j < num; j++)
				{
					object obj = array[j];
					// A null cell gets one empty element and then matches none of the type tests,
					// so nothing more is written for it.
					if (obj == null)
					{
						writer.WriteElementString(FeatureFlags.GetText(660072), null);
					}
					if (obj is string)
					{
						writer.WriteStartElement(FeatureFlags.GetText(660078));
						writer.WriteAttributeString(FeatureFlags.GetText(660084), (string)obj);
						writer.WriteEndElement();
					}
					else if (obj is double)
					{
						string value = EnumTextMapper.FormatDouble((double)obj);
						writer.WriteStartElement(FeatureFlags.GetText(660090));
						writer.WriteAttributeString(FeatureFlags.GetText(660096), value);
						writer.WriteEndElement();
					}
					else if (obj is int)
					{
						string value2 = EnumTextMapper.FormatInt((int)obj);
						writer.WriteStartElement(FeatureFlags.GetText(660102));
						writer.WriteAttributeString(FeatureFlags.GetText(660108), value2);
						writer.WriteEndElement();
					}
					else if (obj is short)
					{
						string value3 = EnumTextMapper.FormatShort((short)obj);
						writer.WriteStartElement(FeatureFlags.GetText(660114));
						writer.WriteAttributeString(FeatureFlags.GetText(660120), value3);
						writer.WriteEndElement();
					}
					else if (obj is DateTime)
					{
						DateTime dateTime = (DateTime)obj;
						// The invariant culture keeps the date text independent of the machine's
						// regional settings.
						string value4 = dateTime.ToString(FeatureFlags.GetText(660126), CultureInfo.InvariantCulture);
						writer.WriteStartElement(FeatureFlags.GetText(660178));
						writer.WriteAttributeString(FeatureFlags.GetText(660184), value4);
						writer.WriteEndElement();
					}
					else if (obj is bool)
					{
						string value5 = (((bool)obj) ? FeatureFlags.GetText(660196) : FeatureFlags.GetText(660190));
						writer.WriteStartElement(FeatureFlags.GetText(660202));
						writer.WriteAttributeString(FeatureFlags.GetText(660208), value5);
						writer.WriteEndElement();
					}
				}
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
			writer.WriteEndDocument();
			writer.Flush();
		}
		catch (Exception)
		{
			throw;
		}
	}
}
