/*
 * Serializes the configuration of a DataTable2 into a standalone XML document. WriteDocument opens
 * the root element, then calls WriteAttributes, WriteKind, WriteHeaders and WriteNames in that
 * order, appends Prefix as raw markup and closes the root; each helper descends into nested
 * helpers (headers into values and formats, names into control states, kind into inputs). Many
 * helpers are gated by FeatureFlags.IsEnabled, some running only when their flag is on and others
 * returning when it is on. WriteHeader also changes shared state: it sets table.CurrentHeader and
 * rewrites a header's integer-only and decimal flags.
 */
using App.Cells;
using App.Collections4;
using tp;
using App.Control;
using App.Data3;
using App.Formulas;
using App.Media;
using App.Options3;
using Config2;
using Converters2;
using Markup2;
using zj;
using BitDepth = che.BitDepth;
using Runtime3;
using Spreadsheet;
using System;
using System.Collections;
using System.Globalization;
using System.Xml;
namespace ProjectExport;
internal class ProjectXmlWriter
{
	private DataTable2 table;

	/// <summary>
	/// Bootstrap.Initialize runs on every construction, before the table is stored; the table is
	/// mostly read while writing, but WriteHeader also updates it and its headers.
	/// </summary>
	internal ProjectXmlWriter(DataTable2 dataTable)
	{
		Bootstrap.Initialize();
		table = dataTable;
	}

	/// <summary>
	/// The writer is flushed but not closed, so the caller keeps ownership of the underlying
	/// stream. No exception is caught here, so a failure partway leaves the output cut off inside
	/// open elements.
	/// </summary>
	internal void WriteDocument(XmlTextWriter writer)
	{
		writer.WriteStartDocument(standalone: true);
		writer.WriteStartElement(FeatureFlags.GetText(656906));
		writer.WriteAttributeString(FeatureFlags.GetText(656950), EnumTextMapper.HeaderTemplate);
		// WriteAttributes must run first: XmlTextWriter accepts root attributes only until the
		// first child element starts, and WriteKind begins one.
		WriteAttributes(writer);
		WriteKind(writer);
		WriteHeaders(writer);
		WriteNames(writer);
		// WriteRaw copies Prefix without escaping or checking, so it must already be well-formed
		// markup; it lands after the names section, inside the root.
		if (table.Prefix != null)
		{
			writer.WriteRaw(table.Prefix);
		}
		writer.WriteEndElement();
		writer.WriteEndDocument();
		writer.Flush();
	}

	[Flag(true)]
	private void WriteNames(XmlTextWriter writer)
	{
		// No element at all is written when Names is null or empty, unlike WriteHeaders, which
		// always writes its element.
		if (table.Names == null)
		{
			return;
		}
		int count = table.Names.Count;
		if (count == 0)
		{
			return;
		}
		writer.WriteStartElement(FeatureFlags.GetText(656964));
		// The count attribute is the full list size, including formulas that WriteName later skips
		// because of flag 24028 or an empty option list.
		writer.WriteAttributeString(FeatureFlags.GetText(656998), EnumTextMapper.FormatInt(count));
		FormulaList names = table.Names;
		for (int num = 0; num < names.Count; num++)
		{
			App.Formulas.Formula formula = names.GetFormula(num);
			WriteName(writer, formula);
		}
		writer.WriteEndElement();
	}

	[Flag(true)]
	private void WriteName(XmlTextWriter writer, App.Formulas.Formula formula)
	{
		// When flag 24028 is on, or the formula has no option items, nothing is written for this
		// formula.
		if (FeatureFlags.IsEnabled(24028))
		{
			return;
		}
		CellOptions options = formula.Options;
		ArrayList items = options.Items;
		int count = items.Count;
		if (count == 0)
		{
			return;
		}
		writer.WriteStartElement(FeatureFlags.GetText(657012));
		// Substring(1) removes exactly one leading character when the evaluated text starts with
		// the configured prefix.
		string text = formula.Evaluate();
		if (text.StartsWith(FeatureFlags.GetText(657044)))
		{
			text = text.Substring(1);
		}
		writer.WriteAttributeString(FeatureFlags.GetText(657050), text);
		writer.WriteStartElement(FeatureFlags.GetText(657068));
		// The three nested elements opened here are closed by the three WriteEndElement calls at
		// the end, innermost first; the two option flags are written as 1 or 0.
		writer.WriteAttributeString(FeatureFlags.GetText(657090), EnumTextMapper.FormatInt(options.GetBit14() ? 1 : 0));
		writer.WriteAttributeString(FeatureFlags.GetText(657114), EnumTextMapper.FormatInt(options.GetExtBit0() ? 1 : 0));
		writer.WriteAttributeString(FeatureFlags.GetText(657132), EnumTextMapper.FormatByte(options.Level));
		writer.WriteStartElement(FeatureFlags.GetText(657162));
		writer.WriteAttributeString(FeatureFlags.GetText(657186), EnumTextMapper.FormatInt(count));
		for (int i = 0; i < count; i++)
		{
			// Every option item must be a ControlState, otherwise the cast throws
			// InvalidCastException.
			ControlState state = (ControlState)items[i];
			WriteControlState(writer, state);
		}
		writer.WriteEndElement();
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	[Flag(true)]
	private void WriteControlState(XmlTextWriter writer, ControlState state)
	{
		// The body runs only when flag 24032 is on, the opposite of the early returns in WriteName
		// and others; states with no items produce no element.
		if (FeatureFlags.IsEnabled(24032))
		{
			ArrayList items = state.Items;
			int count = items.Count;
			if (count == 0)
			{
				return;
			}
			writer.WriteStartElement(FeatureFlags.GetText(657200));
			writer.WriteAttributeString(FeatureFlags.GetText(657222), EnumTextMapper.FormatInt(state.GetStatusCode()));
			writer.WriteAttributeString(FeatureFlags.GetText(657236), EnumTextMapper.FormatInt(count));
			for (int i = 0; i < count; i++)
			{
				writer.WriteStartElement(FeatureFlags.GetText(657250));
				// Each item is unboxed to int, so a boxed value of any other type, even a short or
				// long, throws InvalidCastException.
				writer.WriteAttributeString(FeatureFlags.GetText(657256), EnumTextMapper.FormatInt((int)state.Items[i]));
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
	}

	[Flag(true)]
	private void WriteHeaders(XmlTextWriter writer)
	{
		writer.WriteStartElement(FeatureFlags.GetText(657262));
		// With null Headers the element is still written, only without a count attribute or
		// children.
		if (table.Headers != null)
		{
			writer.WriteAttributeString(FeatureFlags.GetText(657288), EnumTextMapper.FormatInt(table.Headers.Count));
			ArrayList headers = table.Headers;
			for (int num = 0; num < headers.Count; num++)
			{
				CellData header = (CellData)headers[num];
				WriteHeader(writer, header);
			}
		}
		writer.WriteEndElement();
	}

	[Flag(true)]
	private void WriteValue(XmlTextWriter writer, object item)
	{
		if (FeatureFlags.IsEnabled(24036))
		{
			// A null item writes nothing, while a non-null item whose Value is null writes one
			// empty element and then matches none of the type tests below.
			if (item == null)
			{
				return;
			}
			// Items must be NamedValue; isText adds the same extra attribute to whichever typed
			// element is written.
			NamedValue namedValue = (NamedValue)item;
			object data = namedValue.Value;
			bool isText = namedValue.IsText;
			if (data == null)
			{
				writer.WriteElementString(FeatureFlags.GetText(657302), null);
			}
			if (data is string)
			{
				string text = (string)data;
				// The string goes through EncodeName first; if the encoded text equals one of the
				// seven strings in numberFormats (ordinal equality via Array.IndexOf), it is
				// written under a different element name, otherwise under the plain string
				// element.
				string encoded = EnumTextMapper.EncodeName(text);
				string[] numberFormats =
				{
					FeatureFlags.GetText(657308),
					FeatureFlags.GetText(657326),
					FeatureFlags.GetText(657338),
					FeatureFlags.GetText(657354),
					FeatureFlags.GetText(657370),
					FeatureFlags.GetText(657384),
					FeatureFlags.GetText(657398)
				};
				if (encoded != null && Array.IndexOf(numberFormats, encoded) != -1)
				{
					writer.WriteStartElement(FeatureFlags.GetText(657416));
					writer.WriteAttributeString(FeatureFlags.GetText(657422), encoded);
					if (isText)
					{
						writer.WriteAttributeString(FeatureFlags.GetText(657428), FeatureFlags.GetText(657434));
					}
					writer.WriteEndElement();
				}
				else
				{
					writer.WriteStartElement(FeatureFlags.GetText(657440));
					writer.WriteAttributeString(FeatureFlags.GetText(657446), encoded);
					if (isText)
					{
						writer.WriteAttributeString(FeatureFlags.GetText(657452), FeatureFlags.GetText(657458));
					}
					writer.WriteEndElement();
				}
			}
			else if (data is double)
			{
				string value = EnumTextMapper.FormatDouble((double)data);
				writer.WriteStartElement(FeatureFlags.GetText(657464));
				writer.WriteAttributeString(FeatureFlags.GetText(657470), value);
				if (isText)
				{
					writer.WriteAttributeString(FeatureFlags.GetText(657476), FeatureFlags.GetText(657482));
				}
				writer.WriteEndElement();
			}
			else if (data is decimal)
			{
				// Decimal is formatted with the invariant culture directly rather than through
				// EnumTextMapper. Values of types not handled here, such as short, produce no
				// element, whereas WriteChildValue handles short but not decimal.
				decimal num = (decimal)data;
				string value2 = num.ToString(CultureInfo.InvariantCulture);
				writer.WriteStartElement(FeatureFlags.GetText(657488));
				writer.WriteAttributeString(FeatureFlags.GetText(657494), value2);
				if (isText)
				{
					writer.WriteAttributeString(FeatureFlags.GetText(657500), FeatureFlags.GetText(657506));
				}
				writer.WriteEndElement();
			}
			else if (data is int)
			{
				string value3 = EnumTextMapper.FormatInt((int)data);
				writer.WriteStartElement(FeatureFlags.GetText(657512));
				writer.WriteAttributeString(FeatureFlags.GetText(657518), value3);
				if (isText)
				{
					writer.WriteAttributeString(FeatureFlags.GetText(657524), FeatureFlags.GetText(657530));
				}
				writer.WriteEndElement();
			}
			else if (data is DateTime)
			{
				DateTime dateTime = (DateTime)data;
				string value4 = dateTime.ToString(FeatureFlags.GetText(657536), CultureInfo.InvariantCulture);
				writer.WriteStartElement(FeatureFlags.GetText(657588));
				writer.WriteAttributeString(FeatureFlags.GetText(657594), value4);
				if (isText)
				{
					writer.WriteAttributeString(FeatureFlags.GetText(657600), FeatureFlags.GetText(657606));
				}
				writer.WriteEndElement();
			}
			else if (data is bool)
			{
				string value5 = (((bool)data) ? FeatureFlags.GetText(657618) : FeatureFlags.GetText(657612));
				writer.WriteStartElement(FeatureFlags.GetText(657624));
				writer.WriteAttributeString(FeatureFlags.GetText(657630), value5);
				if (isText)
				{
					writer.WriteAttributeString(FeatureFlags.GetText(657636), FeatureFlags.GetText(657642));
				}
				writer.WriteEndElement();
			}
		}
	}

	[Flag(true)]
	private void WriteChildValue(XmlTextWriter writer, object item)
	{
		// Skipped when flag 24040 is on. Unlike WriteValue, strings are written without encoding
		// and there is no decimal branch, so a decimal child value produces no element.
		if (FeatureFlags.IsEnabled(24040))
		{
			return;
		}
		if (item == null)
		{
			return;
		}
		NamedValue namedValue = (NamedValue)item;
		object data = namedValue.Value;
		bool isText = namedValue.IsText;
		if (data == null)
		{
			writer.WriteElementString(FeatureFlags.GetText(657648), null);
		}
		if (data is string)
		{
			writer.WriteStartElement(FeatureFlags.GetText(657654));
			writer.WriteAttributeString(FeatureFlags.GetText(657660), (string)data);
			if (isText)
			{
				writer.WriteAttributeString(FeatureFlags.GetText(657666), FeatureFlags.GetText(657672));
			}
			writer.WriteEndElement();
		}
		else if (data is double)
		{
			string value = EnumTextMapper.FormatDouble((double)data);
			writer.WriteStartElement(FeatureFlags.GetText(657678));
			writer.WriteAttributeString(FeatureFlags.GetText(657684), value);
			if (isText)
			{
				writer.WriteAttributeString(FeatureFlags.GetText(657690), FeatureFlags.GetText(657696));
			}
			writer.WriteEndElement();
		}
		else if (data is int)
		{
			string value2 = EnumTextMapper.FormatInt((int)data);
			writer.WriteStartElement(FeatureFlags.GetText(657702));
			writer.WriteAttributeString(FeatureFlags.GetText(657708), value2);
			if (isText)
			{
				writer.WriteAttributeString(FeatureFlags.GetText(657714), FeatureFlags.GetText(657720));
			}
			writer.WriteEndElement();
		}
		else if (data is short)
		{
			string value3 = EnumTextMapper.FormatShort((short)data);
			writer.WriteStartElement(FeatureFlags.GetText(657726));
			writer.WriteAttributeString(FeatureFlags.GetText(657732), value3);
			if (isText)
			{
				writer.WriteAttributeString(FeatureFlags.GetText(657738), FeatureFlags.GetText(657744));
			}
			writer.WriteEndElement();
		}
		else if (data is DateTime)
		{
			DateTime dateTime = (DateTime)data;
			string value4 = dateTime.ToString(FeatureFlags.GetText(657750), CultureInfo.InvariantCulture);
			writer.WriteStartElement(FeatureFlags.GetText(657802));
			writer.WriteAttributeString(FeatureFlags.GetText(657808), value4);
			if (isText)
			{
				writer.WriteAttributeString(FeatureFlags.GetText(657814), FeatureFlags.GetText(657820));
			}
			writer.WriteEndElement();
		}
		else if (data is bool)
		{
			string value5 = (((bool)data) ? FeatureFlags.GetText(657832) : FeatureFlags.GetText(657826));
			writer.WriteStartElement(FeatureFlags.GetText(657838));
			writer.WriteAttributeString(FeatureFlags.GetText(657844), value5);
			if (isText)
			{
				writer.WriteAttributeString(FeatureFlags.GetText(657850), FeatureFlags.GetText(657856));
			}
			writer.WriteEndElement();
		}
	}

	[Flag(true)]
	private void WriteHeader(XmlTextWriter writer, CellData header)
	{
		// The whole header element is written only when flag 24044 is on; otherwise WriteHeaders
		// has still counted this header in its count attribute.
		if (FeatureFlags.IsEnabled(24044))
		{
			writer.WriteStartElement(FeatureFlags.GetText(657862));
			writer.WriteAttributeString(FeatureFlags.GetText(657886), header.Name);
			if (header.GetFormulaText() != null)
			{
				// CurrentHeader is left pointing at the last formula header written. Formula
				// headers get no inner value-list element, only the trimmed formula and a fixed
				// marker attribute.
				table.CurrentHeader = header;
				writer.WriteAttributeString(FeatureFlags.GetText(657898), EnumTextMapper.TrimLeadingEquals(header.GetFormulaText()));
				writer.WriteAttributeString(FeatureFlags.GetText(657916), FeatureFlags.GetText(657946));
			}
			else
			{
				if (header.Flagged)
				{
					writer.WriteAttributeString(FeatureFlags.GetText(657952), FeatureFlags.GetText(657982));
				}
				// Every attribute of this inner element must be written before WriteValue adds
				// children, which is why the value count comes last.
				writer.WriteStartElement(FeatureFlags.GetText(657988));
				// Date-groupable headers get only date-related attributes; the other branch
				// derives type attributes from the header's content checks.
				if (header.CanGroupByDate())
				{
					if (header.ContainsDate())
					{
						if (!header.HasNonDateValues())
						{
							writer.WriteAttributeString(FeatureFlags.GetText(658014), FeatureFlags.GetText(658048));
						}
						writer.WriteAttributeString(FeatureFlags.GetText(658054), FeatureFlags.GetText(658082));
					}
					writer.WriteAttributeString(FeatureFlags.GetText(658088), FeatureFlags.GetText(658120));
					writer.WriteAttributeString(FeatureFlags.GetText(658126), FeatureFlags.GetText(658156));
				}
				else
				{
					if (!header.HasTextOrBlank())
					{
						writer.WriteAttributeString(FeatureFlags.GetText(658162), FeatureFlags.GetText(658210));
					}
					if (header.ContainsDate())
					{
						if (!header.HasNonDateValues())
						{
							writer.WriteAttributeString(FeatureFlags.GetText(658216), FeatureFlags.GetText(658250));
						}
						writer.WriteAttributeString(FeatureFlags.GetText(658256), FeatureFlags.GetText(658284));
					}
					if (!header.ContainsText())
					{
						writer.WriteAttributeString(FeatureFlags.GetText(658290), FeatureFlags.GetText(658322));
					}
					if (header.ContainsBlank())
					{
						writer.WriteAttributeString(FeatureFlags.GetText(658328), FeatureFlags.GetText(658358));
					}
					if (!header.HasSingleKind())
					{
						writer.WriteAttributeString(FeatureFlags.GetText(658364), FeatureFlags.GetText(658404));
					}
					else
					{
						writer.WriteAttributeString(FeatureFlags.GetText(658410), FeatureFlags.GetText(658450));
					}
					if (header.IsNumeric())
					{
						writer.WriteAttributeString(FeatureFlags.GetText(658456), FeatureFlags.GetText(658488));
						if (header.Values != null)
						{
							// Integer-only is set to true first, then cleared as soon as one int
							// or double value formats with a '.'. For values 3 and 2.5, the first
							// formats without a dot and the second with one, so the header ends
							// decimal and not integer-only; values of other types are ignored.
							header.SetIntegerOnly(true);
							foreach (object current in header.Values)
							{
								NamedValue namedValue = (NamedValue)current;
								if (!(namedValue.Value is int) && !(namedValue.Value is double))
								{
									continue;
								}
								string text = "";
								text = ((namedValue.Value is int) ? EnumTextMapper.FormatInt((int)namedValue.Value) : EnumTextMapper.FormatDouble((double)namedValue.Value));
								if (text.IndexOf('.') != -1)
								{
									header.SetIntegerOnly(false);
									header.SetDecimal(true);
									break;
								}
							}
						}
					}
					// This check sits outside the IsNumeric block, so for a non-numeric header it
					// reflects whatever flag the header already held.
					if (header.IsIntegerOnly())
					{
						writer.WriteAttributeString(FeatureFlags.GetText(658494), FeatureFlags.GetText(658528));
					}
					if (header.Marked)
					{
						writer.WriteAttributeString(FeatureFlags.GetText(658534), FeatureFlags.GetText(658554));
					}
				}
				if (header.Values != null)
				{
					writer.WriteAttributeString(FeatureFlags.GetText(658560), EnumTextMapper.FormatInt(header.Values.Count));
					foreach (object item in header.Values)
					{
						WriteValue(writer, item);
					}
				}
				writer.WriteEndElement();
			}
			// The format element is a sibling of the inner element, written after it closes, and
			// is added for formula headers too.
			if (header.Format != null)
			{
				WriteFormat(writer, header);
			}
			writer.WriteEndElement();
		}
	}

	[Flag(true)]
	private void WriteFormat(XmlTextWriter writer, CellData header)
	{
		// Skipped when flag 24048 is on, in which case the header gets no format element even
		// though Format is set.
		if (FeatureFlags.IsEnabled(24048))
		{
			return;
		}
		CellFormat format = header.Format;
		writer.WriteStartElement(FeatureFlags.GetText(658574));
		// A value of -1 marks an absent column or row, and the attribute is then omitted.
		if (format.Column != -1)
		{
			writer.WriteAttributeString(FeatureFlags.GetText(658598), EnumTextMapper.FormatInt(format.Column));
		}
		if (format.Row != -1)
		{
			writer.WriteAttributeString(FeatureFlags.GetText(658608), EnumTextMapper.FormatInt(format.Row));
		}
		// With no Entries, a range element is written only if Children exist; with Entries, an
		// entry list is written instead, and Children follow in both cases. If both are null the
		// element carries only position attributes.
		if (format.Entries == null)
		{
			if (format.Children != null)
			{
				writer.WriteStartElement(FeatureFlags.GetText(658620));
				writer.WriteAttributeString(FeatureFlags.GetText(658638), EnumTextMapper.GetKindLabel(format.Kind));
				if (format.Enabled)
				{
					writer.WriteAttributeString(FeatureFlags.GetText(658656), FeatureFlags.GetText(658674));
				}
				else
				{
					writer.WriteAttributeString(FeatureFlags.GetText(658680), FeatureFlags.GetText(658698));
				}
				if (format.Visible)
				{
					writer.WriteAttributeString(FeatureFlags.GetText(658704), FeatureFlags.GetText(658726));
				}
				else
				{
					writer.WriteAttributeString(FeatureFlags.GetText(658732), FeatureFlags.GetText(658754));
				}
				// Kind 0 writes numeric bounds; any other kind writes date bounds formatted with
				// the invariant culture.
				if (format.Kind == 0)
				{
					writer.WriteAttributeString(FeatureFlags.GetText(658760), EnumTextMapper.FormatDouble(format.NumberStart));
					writer.WriteAttributeString(FeatureFlags.GetText(658780), EnumTextMapper.FormatDouble(format.NumberEnd));
				}
				else
				{
					writer.WriteAttributeString(FeatureFlags.GetText(658796), format.DateStart.ToString(FeatureFlags.GetText(658818), CultureInfo.InvariantCulture));
					writer.WriteAttributeString(FeatureFlags.GetText(658870), format.DateEnd.ToString(FeatureFlags.GetText(658888), CultureInfo.InvariantCulture));
				}
				// A scale of exactly 1.0 is left out.
				if (format.Scale != 1.0)
				{
					writer.WriteAttributeString(FeatureFlags.GetText(658940), EnumTextMapper.FormatDouble(format.Scale));
				}
				writer.WriteEndElement();
			}
		}
		else
		{
			writer.WriteStartElement(FeatureFlags.GetText(658970));
			writer.WriteAttributeString(FeatureFlags.GetText(658994), EnumTextMapper.FormatInt(format.Entries.Count));
			for (int i = 0; i < format.Entries.Count; i++)
			{
				writer.WriteStartElement(FeatureFlags.GetText(659008));
				// Each entry must be a string or null, otherwise the cast throws.
				writer.WriteAttributeString(FeatureFlags.GetText(659014), (string)format.Entries[i]);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
		if (format.Children != null)
		{
			WriteChildren(writer, format);
		}
		writer.WriteEndElement();
	}

	[Flag(true)]
	private void WriteChildren(XmlTextWriter writer, CellFormat format)
	{
		writer.WriteStartElement(FeatureFlags.GetText(659020));
		// The count is the full Children size, but WriteChildValue writes nothing for null
		// children or when flag 24040 is on.
		writer.WriteAttributeString(FeatureFlags.GetText(659044), EnumTextMapper.FormatInt(format.Children.Count));
		foreach (object child in format.Children)
		{
			WriteChildValue(writer, child);
		}
		writer.WriteEndElement();
	}

	private void WriteKind(XmlTextWriter writer)
	{
		writer.WriteStartElement(FeatureFlags.GetText(659058));
		// The kind attribute is always written; only the Soundtrack and CDROM kinds add child
		// content, and any other kind leaves the element empty.
		writer.WriteAttributeString(FeatureFlags.GetText(659084), EnumTextMapper.FormatCheKind(table.Kind));
		if (table.Kind == BitDepth.Soundtrack)
		{
			WriteSingleInput(writer);
		}
		else if (table.Kind == BitDepth.CDROM)
		{
			WriteInputs(writer);
		}
		writer.WriteEndElement();
	}

	private void WriteInputs(XmlTextWriter writer)
	{
		writer.WriteStartElement(FeatureFlags.GetText(659096));
		// The extra attribute marks a table that is not two-dimensional; input values are written
		// before input indexes.
		if (!table.TwoDimensional)
		{
			writer.WriteAttributeString(FeatureFlags.GetText(659126), FeatureFlags.GetText(659146));
		}
		if (table.InputValues != null)
		{
			WriteInputValues(writer);
		}
		if (table.InputIndexes != null)
		{
			WriteInputIndexes(writer);
		}
		writer.WriteEndElement();
	}

	[Flag(true)]
	private void WriteInputValues(XmlTextWriter writer)
	{
		writer.WriteStartElement(FeatureFlags.GetText(659152));
		writer.WriteAttributeString(FeatureFlags.GetText(659166), EnumTextMapper.FormatInt(table.InputValues.Length));
		for (int num = 0; num < table.InputValues.Length; num++)
		{
			// A null row throws NullReferenceException when its length is read.
			string[] row = table.InputValues[num];
			WriteInputRow(writer, row);
		}
		writer.WriteEndElement();
	}

	[Flag(true)]
	private void WriteInputRow(XmlTextWriter writer, string[] row)
	{
		writer.WriteStartElement(FeatureFlags.GetText(659180));
		writer.WriteAttributeString(FeatureFlags.GetText(659192), EnumTextMapper.FormatInt(row.Length));
		for (int num = 0; num < row.Length; num++)
		{
			string text = row[num];
			writer.WriteStartElement(FeatureFlags.GetText(659206));
			writer.WriteAttributeString(FeatureFlags.GetText(659226), text);
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	[Flag(true)]
	private void WriteInputIndexes(XmlTextWriter writer)
	{
		writer.WriteStartElement(FeatureFlags.GetText(659238));
		writer.WriteAttributeString(FeatureFlags.GetText(659260), EnumTextMapper.FormatInt(table.InputIndexes.Length));
		for (int i = 0; i < table.InputIndexes.Length; i++)
		{
			// InputIndexes[i] is paired with InputCells[i], so InputCells must be non-null and at
			// least as long as InputIndexes, or the access throws.
			int[] array = table.InputIndexes[i];
			WriteInputIndex(writer, array, table.InputCells[i]);
		}
		writer.WriteEndElement();
	}

	[Flag(true)]
	private void WriteInputIndex(XmlTextWriter writer, int[] indexes, ColumnDescriptor column)
	{
		if (FeatureFlags.IsEnabled(24052))
		{
			return;
		}
		writer.WriteStartElement(FeatureFlags.GetText(659274));
		// Indexes are written from the last position back to the first, each only if the array is
		// long enough. For {5, -1, 2} this writes indexes[2] = 2 and indexes[0] = 5, and skips
		// indexes[1] because it is -1.
		if (indexes.Length >= 4)
		{
			writer.WriteAttributeString(FeatureFlags.GetText(659294), EnumTextMapper.FormatInt(indexes[3]));
		}
		if (indexes.Length >= 3)
		{
			writer.WriteAttributeString(FeatureFlags.GetText(659302), EnumTextMapper.FormatInt(indexes[2]));
		}
		if (indexes.Length >= 2 && indexes[1] != -1)
		{
			writer.WriteAttributeString(FeatureFlags.GetText(659310), EnumTextMapper.FormatInt(indexes[1]));
		}
		if (indexes.Length >= 1)
		{
			writer.WriteAttributeString(FeatureFlags.GetText(659318), EnumTextMapper.FormatInt(indexes[0]));
		}
		if (column.Source != null)
		{
			// A non-empty source name is preferred; otherwise the source address is written.
			if (column.Source.GetName() != null && column.Source.GetName().Length > 0)
			{
				writer.WriteAttributeString(FeatureFlags.GetText(659326), column.Source.GetName());
			}
			else
			{
				writer.WriteAttributeString(FeatureFlags.GetText(659338), column.Source.GetAddress());
			}
		}
		if (column.Range != null)
		{
			writer.WriteAttributeString(FeatureFlags.GetText(659348), column.Range.ToText());
		}
		writer.WriteEndElement();
	}

	[Flag(true)]
	private void WriteSingleInput(XmlTextWriter writer)
	{
		if (FeatureFlags.IsEnabled(24056))
		{
			return;
		}
		// Without input cells, a formula element is written if Formula is set; with input cells,
		// only the first entry is used and later ones are ignored.
		if (table.InputCells == null)
		{
			if (table.Formula != null)
			{
				writer.WriteStartElement(FeatureFlags.GetText(659362));
				writer.WriteAttributeString(FeatureFlags.GetText(659396), table.Formula);
				writer.WriteEndElement();
			}
		}
		else
		{
			ColumnDescriptor column = table.InputCells[0];
			writer.WriteStartElement(FeatureFlags.GetText(659408));
			// Source supplies a name or, if the name is empty, an address; AltSource is consulted
			// only when Source is null, and only a non-empty name from it is written.
			if (column.Source != null)
			{
				if (column.Source.GetName() != null && column.Source.GetName().Length > 0)
				{
					writer.WriteAttributeString(FeatureFlags.GetText(659442), column.Source.GetName());
				}
				else
				{
					writer.WriteAttributeString(FeatureFlags.GetText(659454), column.Source.GetAddress());
				}
			}
			else if (column.AltSource != null && column.AltSource.GetName() != null && column.AltSource.GetName().Length > 0)
			{
				writer.WriteAttributeString(FeatureFlags.GetText(659464), column.AltSource.GetName());
			}
			// The range is omitted when IsRangeHidden is set.
			if (column.Range != null && !column.IsRangeHidden)
			{
				writer.WriteAttributeString(FeatureFlags.GetText(659476), column.Range.ToText());
			}
			if (column.Label != null)
			{
				writer.WriteAttributeString(FeatureFlags.GetText(659490), column.Label);
			}
			writer.WriteEndElement();
		}
	}

	[Flag(true)]
	private void WriteAttributes(XmlTextWriter writer)
	{
		// When flag 24060 is on, the root keeps only the header template attribute written by
		// WriteDocument.
		if (FeatureFlags.IsEnabled(24060))
		{
			return;
		}
		writer.WriteAttributeString(FeatureFlags.GetText(659502), FeatureFlags.GetText(659516), null, FeatureFlags.GetText(659522));
		// Results only needs to be non-null here; its rows are not read by this class.
		if (table.Results != null)
		{
			writer.WriteAttributeString(FeatureFlags.GetText(659660), FeatureFlags.GetText(659672));
		}
		// A Cursor of -1 omits the attribute.
		if (table.Cursor != -1)
		{
			writer.WriteAttributeString(FeatureFlags.GetText(659684), EnumTextMapper.FormatInt(table.Cursor));
		}
		writer.WriteAttributeString(FeatureFlags.GetText(659722), table.ColumnName);
		if (table.IsRowInput())
		{
			writer.WriteAttributeString(FeatureFlags.GetText(659754), FeatureFlags.GetText(659784));
		}
		// Written when flag bit 1 is clear or there are no Results; either condition leads to the
		// same attribute.
		if (!table.HasFlag(1) || table.Results == null)
		{
			writer.WriteAttributeString(FeatureFlags.GetText(659790), FeatureFlags.GetText(659810));
		}
		writer.WriteAttributeString(FeatureFlags.GetText(659816), EnumTextMapper.FormatInt(table.Tag));
	}
}
