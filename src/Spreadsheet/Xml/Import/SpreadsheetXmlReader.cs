/*
 * Reads one worksheet's sheet-data XML into the workbook model: column definitions, rows and
 * cells, with nested group elements raising an outline level that is written onto the columns and
 * rows inside them. ReadSheetData must be called first; it stores the reader, context, sheet and
 * worksheet in fields and resets the row and column cursors to -1, and the other instance methods
 * then read from that same reader and move those cursors. On their normal path the reader methods
 * consume their whole element, so each caller's loop goes straight on to the next sibling after a
 * dispatch and skips any element it does not recognise. Cells take style, type, value and formula
 * from attributes, and text runs, shapes, targets and annotations from child elements. Formula
 * text passes through ConvertFormula and its static helpers, which rewrite bracketed references
 * and argument separators.
 */
namespace Spreadsheet.Xml.Import
{
	using System;
	using System.Text;
	using System.Xml;
	using System.Collections;

	/// <summary>
	/// Carries cursor state between calls, so one instance reads one sheet-data element at a time
	/// and is not meant for concurrent use.
	/// </summary>
	internal class SpreadsheetXmlReader
	{
		private XmlTextReader reader;
		private Spreadsheet.Model.WorkbookData workbook;
		private cnm.GroupContext context;
		/// <summary>
		/// Depth of the enclosing column or row group elements; each group raises it on entry and
		/// lowers it on exit, so it is 0 outside any group.
		/// </summary>
		private int outlineLevel;
		/// <summary>
		/// Index of the last row consumed; starts at -1 so that the first non-empty row, which
		/// increments it, lands on 0.
		/// </summary>
		private int row;
		/// <summary>
		/// Index of the last column or cell consumed in the current row; ReadRow resets it to -1
		/// and ReadCell increments it before each cell.
		/// </summary>
		private int column;
		private Spreadsheet3.Sheet sheet;
		private Spreadsheet5.Worksheet2 worksheet;
		private aic.DrawingReader drawingReader;
		private bun.ShapeReader shapeReader;

		/// <summary>
		/// The drawing and shape helpers are built once here and share this instance's workbook for
		/// all later reads.
		/// </summary>
		internal SpreadsheetXmlReader(Spreadsheet.Model.WorkbookData workbook)
		{
			fs.Bootstrap.SLV0fFIsptsZtjvFft17();
			this.workbook = workbook;
			this.drawingReader = new aic.DrawingReader(workbook);
			this.shapeReader = new bun.ShapeReader(workbook);
		}

		/// <summary>
		/// Moves both cursors before the first position, so the first increment yields index 0, and
		/// clears the group depth.
		/// </summary>
		private void ResetPosition()
		{
			this.column = -1;
			this.row = -1;
			this.outlineLevel = 0;
		}

		/// <summary>
		/// Entry point: captures the reader and context in fields for the helper methods, then
		/// dispatches each child element by its lower-cased local name.
		/// </summary>
		internal void ReadSheetData(XmlTextReader xmlTextReader, cnm.GroupContext document)
		{
			if (Config2.FeatureFlags.atbg(23396))
			{
				return;
			}
			this.reader = xmlTextReader;
			this.context = document;
			this.sheet = document.Sheet;
			this.worksheet = document.Sheet.SheetData();
			this.ResetPosition();
			// An empty element has no children and no end tag; Skip moves past it, whereas Read
			// would step into the following sibling.
			if (xmlTextReader.IsEmptyElement)
			{
				xmlTextReader.Skip();
				return;
			}
			// Read moves from the start tag onto the first child, where the loop starts
			// dispatching.
			xmlTextReader.Read();
			while (XmlTools.XmlHelper.WrapReader(xmlTextReader))
			{
				string a;
				if ((a = xmlTextReader.LocalName.ToLower()) != null)
				{
					// The name table is built on first use and kept in a static field, so later
					// calls and other instances reuse it.
					if (cdo.LookupCache2.jbr == null)
					{
						cdo.LookupCache2.jbr = new System.Collections.Generic.Dictionary<string, int>(6)
						{
							{
								Config2.FeatureFlags.atbh(617284),
								0
							},
							{
								Config2.FeatureFlags.atbh(617312),
								1
							},
							{
								Config2.FeatureFlags.atbh(617334),
								2
							},
							{
								Config2.FeatureFlags.atbh(617372),
								3
							},
							{
								Config2.FeatureFlags.atbh(617416),
								4
							},
							{
								Config2.FeatureFlags.atbh(617456),
								5
							}
						};
					}
					int num;
					// Each handler consumes its whole element, so continue avoids the Skip below,
					// which would otherwise jump over the following sibling too.
					if (cdo.LookupCache2.jbr.TryGetValue(a, out num))
					{
                        switch (num)
                        {
                            case 0:
                                this.ReadColumn();
                                continue;
                            case 1:
                                this.ReadRow();
                                continue;
                            case 2:
                                this.ReadRows();
                                continue;
                            case 3:
                                this.ReadColumns();
                                continue;
                            case 4:
                                this.ReadColumnGroup();
                                continue;
                            case 5:
                                this.ReadRowGroup();
                                continue;
                            default:
                                break;
                        }
					}
				}
				// Names missing from the table reach this point; Skip passes the element and all
				// its descendants, keeping the loop at sibling level.
				xmlTextReader.Skip();
			}
		}

		/// <summary>
		/// Container for column definitions; it recurses into nested containers and groups but,
		/// unlike ReadColumnGroup, leaves outlineLevel unchanged.
		/// </summary>
		private void ReadColumns()
		{
			if (!Config2.FeatureFlags.atbg(23400))
			{
				return;
			}
			if (this.reader.IsEmptyElement)
			{
				this.reader.Skip();
				return;
			}
			this.reader.Read();
			while (XmlTools.XmlHelper.WrapReader(this.reader))
			{
				string a;
				if ((a = this.reader.LocalName.ToLower()) != null)
				{
					if (a == Config2.FeatureFlags.atbh(617490))
					{
						this.ReadColumn();
						continue;
					}
					if (a == Config2.FeatureFlags.atbh(617518))
					{
						this.ReadColumns();
						continue;
					}
					if (a == Config2.FeatureFlags.atbh(617562))
					{
						this.ReadColumnGroup();
						continue;
					}
				}
				this.reader.Skip();
			}
		}

		/// <summary>
		/// Wraps its children in one more outline level, so a group inside a group puts its columns
		/// at level 2.
		/// </summary>
		private void ReadColumnGroup()
		{
			if (!Config2.FeatureFlags.atbg(23404))
			{
				return;
			}
			// An empty group returns before the increment, so the matching decrement is never
			// needed and the level stays balanced.
			if (this.reader.IsEmptyElement)
			{
				this.reader.Skip();
				return;
			}
			this.outlineLevel++;
			this.reader.Read();
			while (XmlTools.XmlHelper.WrapReader(this.reader))
			{
				string a;
				if ((a = this.reader.LocalName.ToLower()) != null)
				{
					if (a == Config2.FeatureFlags.atbh(617602))
					{
						this.ReadColumn();
						continue;
					}
					if (a == Config2.FeatureFlags.atbh(617630))
					{
						this.ReadColumns();
						continue;
					}
					if (a == Config2.FeatureFlags.atbh(617674))
					{
						this.ReadColumnGroup();
						continue;
					}
				}
				this.reader.Skip();
			}
			this.outlineLevel--;
		}

		/// <summary>
		/// Converts a width d, scaled by the workbook's Ratio over 72 to a whole number, into
		/// character units using the sheet's character width, padding ratio and cell padding.
		/// </summary>
		private double ToColumnWidth(double d)
		{
			int num = 0;
			int num2 = 0;
			int num3 = 0;
			int num4 = 0;
			if (!Config2.FeatureFlags.atbg(23408))
			{
				// The int cast truncates: with Ratio 96 and d 64.8, 64.8 * 96 / 72 = 86.4 gives
				// 86.
				num = (int)(d * (double)this.workbook.Ratio / 72.0);
				afe.Workbook2 cut = this.workbook.Context.Worksheets();
				num2 = cut.GetCharWidth();
				num3 = cut.GetPaddingRatio();
				num4 = cut.CellPadding();
			}
			double result = 0.0;
			// Widths narrower than one character plus padding come out as a fraction, for example
			// 6 / (7 + 5) = 0.5 with char width 7 and padding 5.
			if (num < num2 + num4)
			{
				result = 1.0 * (double)num / (double)(num2 + num4);
			}
			else
			{
				// Otherwise subtract charWidth * paddingRatio / 256 rounded, divide by charWidth
				// and round to two decimals: with 86, width 7 and ratio 256, (86 - 7) * 100 / 7 +
				// 0.5 = 1129.07 truncates to 1129, giving 11.29.
				result = (int)(((double)(num - (int)((double)num2 * (double)num3 / 256.0 + 0.5))) * 100.0 / (double)num2 + 0.5) / 100.0;
			}
			return result;
		}

		/// <summary>
		/// Reads one column element's attributes, then writes an entry for each column it spans,
		/// but only where something differs from the defaults.
		/// </summary>
		private void ReadColumn()
		{
			if (Config2.FeatureFlags.atbg(23412))
			{
				return;
			}
			string text = null;
			int num = 1;
			bool flag = true;
			bool flag2 = false;
			if (this.reader.HasAttributes)
			{
				while (this.reader.MoveToNextAttribute())
				{
					string a;
					if ((a = this.reader.LocalName.ToLower()) != null)
					{
						// Attribute names are lower-cased before comparison, but the visibility
						// values below are compared as written, so they are case-sensitive.
						if (!(a == Config2.FeatureFlags.atbh(617714)))
						{
							if (!(a == Config2.FeatureFlags.atbh(617738)))
							{
 								if (!(a == Config2.FeatureFlags.atbh(617788)))
 								{
 									if (a == Config2.FeatureFlags.atbh(617838))
 									{
 										string a2;
 										if ((a2 = this.reader.Value) != null)
 										{
 											// Of the three recognised visibility values, one keeps
 											// the column visible, one hides and collapses it, and
 											// one hides it uncollapsed; any other value leaves the
 											// defaults visible and uncollapsed.
 											if (!(a2 == Config2.FeatureFlags.atbh(617862)))
 											{
 												if (!(a2 == Config2.FeatureFlags.atbh(617880)))
 												{
 													if (a2 == Config2.FeatureFlags.atbh(617900))
 													{
 														flag = false;
 														flag2 = false;
 													}
 												}
 												else
 												{
 													flag = false;
 													flag2 = true;
 												}
 											}
 											else
 											{
 												flag = true;
 											}
 										}
 									}
 									continue;
 								}
								else
								{
									continue;
								}
							}
							else
							{
								// int.Parse throws on a missing or non-numeric span, and nothing
								// here catches it.
								num = int.Parse(this.reader.Value);
								continue;
							}
						}
						else
						{
							// The style key is lower-cased before it is used as a key into
							// workbook.Formats.
							text = this.reader.Value.ToLower();
							continue;
						}
					}
				}
			}
			// Column elements are not descended into; Skip passes the element and anything inside
			// it.
			this.reader.Skip();
			// Default width used when there is no style key or the key is not in workbook.Formats.
			double num2 = 64.8;
			if (text != null)
			{
				Profile.ProfilePoint gld = (Profile.ProfilePoint)this.workbook.Formats[text];
				if (gld != null)
				{
					num2 = gld.Position();
				}
			}
			int num3 = 15;
			// The worksheet's GetRowOutlineMax value is raised to the current group depth, so it
			// ends as the deepest level met while reading columns.
			if (this.outlineLevel > this.worksheet.GetRowOutlineMax())
			{
				this.worksheet.SetRowOutlineMax((byte)this.outlineLevel);
			}
			// Column positions are this.column + i + 1: with column at -1 and a span of 3, entries
			// 0, 1 and 2 are considered and column ends at 2.
			for (int i = 0; i < num; i++)
			{
				aqy.CellSpan gks = this.context.FindColumnRun(this.column + i + 1);
				num3 = gks.aqvt;
				// An entry is created only for a hidden column, a column inside a group, a width
				// differing from the context default by more than 0.0001, or a style index other
				// than 15.
				if (!flag || this.outlineLevel != 0 || Math.Abs(num2 - this.context.defaultColumnWidth) > 0.0001 || num3 != 15)
				{
					buu.CellFormatBuilder dlx = this.worksheet.GetCellStore().GetOrCreate(this.column + i + 1);
					dlx.SetWidth(this.ToColumnWidth(num2));
					dlx.SetStyleIndex(num3);
					dlx.method_4((byte)this.outlineLevel);
					dlx.SetHidden(!flag);
					dlx.SetCollapsed(flag2);
				}
			}
			this.column += num;
		}

		/// <summary>
		/// Container for rows; like ReadColumns it recurses and leaves outlineLevel unchanged.
		/// </summary>
		private void ReadRows()
		{
			if (Config2.FeatureFlags.atbg(23416))
			{
				return;
			}
			if (this.reader.IsEmptyElement)
			{
				this.reader.Skip();
				return;
			}
			this.reader.Read();
			while (XmlTools.XmlHelper.WrapReader(this.reader))
			{
				string a;
				if ((a = this.reader.LocalName.ToLower()) != null)
				{
					if (a == Config2.FeatureFlags.atbh(617916))
					{
						this.ReadRow();
						continue;
					}
					if (a == Config2.FeatureFlags.atbh(617938))
					{
						this.ReadRows();
						continue;
					}
					if (a == Config2.FeatureFlags.atbh(617976))
					{
						this.ReadRowGroup();
						continue;
					}
				}
				this.reader.Skip();
			}
		}

		/// <summary>
		/// Row counterpart of ReadColumnGroup: its children are read one outline level deeper.
		/// </summary>
		private void ReadRowGroup()
		{
			if (!Config2.FeatureFlags.atbg(23420))
			{
				return;
			}
			if (this.reader.IsEmptyElement)
			{
				this.reader.Skip();
				return;
			}
			this.outlineLevel++;
			this.reader.Read();
			while (XmlTools.XmlHelper.WrapReader(this.reader))
			{
				string a;
				if ((a = this.reader.LocalName.ToLower()) != null)
				{
					if (a == Config2.FeatureFlags.atbh(618010))
					{
						this.ReadRow();
						continue;
					}
					if (a == Config2.FeatureFlags.atbh(618032))
					{
						this.ReadRows();
						continue;
					}
					if (a == Config2.FeatureFlags.atbh(618070))
					{
						this.ReadRowGroup();
						continue;
					}
				}
				this.reader.Skip();
			}
			this.outlineLevel--;
		}

		/// <summary>
		/// Reads one row element: attributes first, then its cells, advancing this.row by the row's
		/// span count in total.
		/// </summary>
		private void ReadRow()
		{
			if (Config2.FeatureFlags.atbg(23424))
			{
				return;
			}
			int cellCount = 1;
			int num = 15;
			// The attribute pass runs before this.row moves, so inside it this.row + 1 is the row
			// about to be read.
			this.ReadRowAttributes(out cellCount, out num);
			if (this.reader.IsEmptyElement)
			{
				this.reader.Skip();
				// An empty row has no cells; the cursor moves past all rows it spans without
				// resetting column.
				this.row += cellCount;
				return;
			}
			this.column = -1;
			// Cells of this row are placed at this.row; with row at 4 and a span of 3, cells go to
			// row 5 and row ends at 7.
			this.row++;
			this.reader.Read();
			while (XmlTools.XmlHelper.WrapReader(this.reader))
			{
				string a;
				if ((a = this.reader.LocalName.ToLower()) != null)
				{
					if (a == Config2.FeatureFlags.atbh(618104))
					{
						this.ReadCell(cellCount, num, false);
						continue;
					}
					if (a == Config2.FeatureFlags.atbh(618128))
					{
						// The second cell element name passes ignoreStyle true, so its style-only
						// form writes no cell styles.
						this.ReadCell(cellCount, num, true);
						continue;
					}
				}
				this.reader.Skip();
			}
			this.row += cellCount - 1;
		}

		[Markup2.FlagAttribute(true)]
		private void ReadRowAttributes(out int cellCount, out int styleIndex)
		{
			if (Config2.FeatureFlags.atbg(23428))
			{
				// The out parameters must be assigned on every return path, so this early return
				// sets both to 0.
				styleIndex = 0;
				cellCount = 0;
				return;
			}
			string text = null;
			styleIndex = 15;
			cellCount = 1;
			bool flag = true;
			bool flag2 = false;
			if (this.reader.HasAttributes)
			{
				while (this.reader.MoveToNextAttribute())
				{
					string a;
					if ((a = this.reader.LocalName.ToLower()) != null)
					{
						if (!(a == Config2.FeatureFlags.atbh(618168)))
						{
							if (!(a == Config2.FeatureFlags.atbh(618192)))
							{
								if (!(a == Config2.FeatureFlags.atbh(618236)))
								{
									continue;
								}
								string a2;
								if ((a2 = this.reader.Value) != null)
								{
									if (!(a2 == Config2.FeatureFlags.atbh(618260)))
									{
										if (!(a2 == Config2.FeatureFlags.atbh(618278)))
										{
											if (a2 == Config2.FeatureFlags.atbh(618298))
											{
												flag = false;
												flag2 = false;
											}
										}
										else
										{
											flag = false;
											flag2 = true;
										}
									}
									else
									{
										flag = true;
									}
								}
							}
							else
							{
								// Unlike the column reader, the row style key is used as written,
								// without lower-casing.
								text = this.reader.Value;
							}
						}
						else
						{
							cellCount = int.Parse(this.reader.Value);
						}
					}
				}
				// Returns the reader from the last attribute to the element, so ReadRow's
				// IsEmptyElement check and Read act on the row element itself.
				this.reader.MoveToElement();
			}
			// Default height used when there is no style key or workbook.Borders has no entry for
			// it.
			double num = 13.68;
			bool onlySystemFonts = true;
			if (text != null && text != "")
			{
				AxisModels.AxisGroup gli = (AxisModels.AxisGroup)this.workbook.Borders[text];
				if (gli != null)
				{
					num = gli.Size();
					onlySystemFonts = gli.IsLocked();
				}
			}
			// The row's style index comes from the context's run for the row about to be read,
			// mapped through workbook.Styles; missing runs or keys keep 15.
			fm.FormatRun gfh = this.context.FindRowRun(this.row + 1);
			if (gfh != null && gfh.aood != null)
			{
				object obj = this.workbook.Styles[gfh.aood];
				if (obj != null)
				{
					styleIndex = (int)obj;
				}
			}
			// The worksheet's GetColumnOutlineMax value is raised to the current group depth, so
			// it ends as the deepest level met while reading rows.
			if (this.outlineLevel > this.worksheet.GetColumnOutlineMax())
			{
				this.worksheet.SetColumnOutlineMax((byte)this.outlineLevel);
			}
			// Heights are compared in twentieths: 13.68 * 20 = 273.6, and a difference of more
			// than 1 from the worksheet's default twips forces records to be written.
			if (this.outlineLevel != 0 || Math.Abs(num * 20.0 - this.worksheet.DefaultRowHeightTwips()) > 1.0 || styleIndex != 15 || !flag)
			{
				for (int i = 0; i < cellCount; i++)
				{
					App.Sequencing.EventList ctf = this.worksheet.CellStore().FindOrInsertRun(this.row + i + 1, false, false);
					ctf.SetLayerIndex((byte)this.outlineLevel);
					ctf.Channel(styleIndex);
					// Stored as rounded twips: 13.68 * 20 + 0.5 = 274.1 gives 274.
					ctf.Duration((ushort)(num * 20.0 + 0.5));
					ctf.SetEnabled(onlySystemFonts);
					ctf.SetDisabled(!flag);
					ctf.IsSelected(flag2);
				}
			}
		}

		/// <summary>
		/// Reads one cell element: its attributes decide style, formula and value, and its children
		/// add text runs, shapes and annotations; cellCount is the row's span and cellCount2 the
		/// number of columns this element covers.
		/// </summary>
		private void ReadCell(int cellCount, int cellFormat, bool ignoreStyle)
		{
			if (Config2.FeatureFlags.atbg(23432))
			{
				return;
			}
			int cellCount2 = 1;
			string formula = null;
			string name = null;
			string value = null;
			string critNodeText = null;
			int colCount = 1;
			int rowCount = 1;
			int cellFormat2 = -1;
			int theme = -1;
			// The cell occupies the next column; earlier spanned cells have already moved column
			// past the columns they covered.
			this.column++;
			if (this.reader.HasAttributes)
			{
				while (this.reader.MoveToNextAttribute())
				{
					string text;
					if ((text = this.reader.LocalName.ToLower()) != null)
					{
						if (cdo.LookupCache2.jbs == null)
						{
							// Of the twelve attribute names, the first three and the two merge
							// extents must be integers, four different names all store into
							// critNodeText with the last one read winning, and the rest keep text
							// as read.
							cdo.LookupCache2.jbs = new System.Collections.Generic.Dictionary<string, int>(12)
							{
								{
									Config2.FeatureFlags.atbh(618314),
									0
								},
								{
									Config2.FeatureFlags.atbh(618376),
									1
								},
								{
									Config2.FeatureFlags.atbh(618432),
									2
								},
								{
									Config2.FeatureFlags.atbh(618482),
									3
								},
								{
									Config2.FeatureFlags.atbh(618506),
									4
								},
								{
									Config2.FeatureFlags.atbh(618530),
									5
								},
								{
									Config2.FeatureFlags.atbh(618554),
									6
								},
								{
									Config2.FeatureFlags.atbh(618568),
									7
								},
								{
									Config2.FeatureFlags.atbh(618592),
									8
								},
								{
									Config2.FeatureFlags.atbh(618622),
									9
								},
								{
									Config2.FeatureFlags.atbh(618670),
									10
								},
								{
									Config2.FeatureFlags.atbh(618712),
									11
								}
							};
						}
						int num;
						if (cdo.LookupCache2.jbs.TryGetValue(text, out num))
						{
							switch (num)
							{
							case 0:
								cellFormat2 = int.Parse(this.reader.Value);
								break;
							case 1:
								theme = int.Parse(this.reader.Value);
								break;
							case 2:
								cellCount2 = int.Parse(this.reader.Value);
								break;
							case 3:
								// An empty style key is ignored, so the cell falls back to the
								// row, column or default style below.
								if (this.reader.Value != null && this.reader.Value != "")
								{
									formula = this.reader.Value;
								}
								break;
							case 4:
								name = this.reader.Value;
								break;
							case 5:
							case 6:
							case 7:
							case 8:
								critNodeText = this.reader.Value;
								break;
							case 9:
								colCount = int.Parse(this.reader.Value);
								break;
							case 10:
								rowCount = int.Parse(this.reader.Value);
								break;
							case 11:
								value = this.reader.Value;
								break;
							}
						}
					}
				}
				this.reader.MoveToElement();
			}
			Evaluation2.Cell ctg = null;
			// Neither a type nor formula text: the element only carries style, which is stored
			// when it differs from the row or column style.
			if (name == null && value == null)
			{
				if (!ignoreStyle)
				{
					// The variable formula holds the style key, mapped through workbook.Styles; an
					// absent or unknown key gives 15.
					int num2 = (formula != null && this.workbook.Styles[formula] != null) ? ((int)this.workbook.Styles[formula]) : 15;
					int[] array = new int[cellCount2];
					bool flag = false;
					for (int i = 0; i < cellCount2; i++)
					{
						array[i] = -1;
						// Without a key a cell is styled only when the row has a non-default
						// style; with a key it is styled when it differs from the row style, or
						// from the column style when the row style is 15.
						if (formula == null)
						{
							if (cellFormat != 15)
							{
								array[i] = num2;
								flag = true;
							}
						}
						else if (cellFormat != 15)
						{
							if (cellFormat != num2)
							{
								array[i] = num2;
								flag = true;
							}
							else
							{
								array[i] = -1;
							}
						}
						else if (this.context.GetColumnStyle(this.column + i) != num2)
						{
							array[i] = num2;
							flag = true;
						}
						else
						{
							array[i] = -1;
						}
					}
					if (flag)
					{
						// Writes to every row of the row span and every marked column, for example
						// 2 rows by 3 columns gives up to 6 cells; the first written becomes ctg
						// for later steps.
						for (int j = 0; j < cellCount; j++)
						{
							for (int k = 0; k < cellCount2; k++)
							{
								if (array[k] != -1)
								{
									Evaluation2.Cell ctg2 = this.worksheet.ResolveCell(this.row + j, this.column + k, false);
									ctg2.SetStoredStyleIndex(num2);
									if (k == 0 && j == 0)
									{
										ctg = ctg2;
									}
								}
							}
						}
					}
				}
			}
			else
			{
				// A typed or formula cell always gets a cell: its style is the key's entry, or the
				// context default for this column when there is no key.
				int num3 = 15;
				if (formula == null)
				{
					num3 = this.context.GetDefaultCellStyle(this.column);
				}
				else
				{
					object obj = this.workbook.Styles[formula];
					if (obj != null)
					{
						num3 = (int)obj;
					}
				}
				ctg = this.worksheet.ResolveCell(this.row, this.column, false);
				ctg.SetStoredStyleIndex(num3);
				bool flag2 = false;
				try
				{
					// value holds the formula text; when both extra integer attributes are present
					// the converted text and those two numbers go to FillRangeFormula together.
					if (value != null)
					{
						if (cellFormat2 != -1 && theme != -1)
						{
							ctg.FillRangeFormula(SpreadsheetXmlReader.ConvertFormula(value, this.sheet.Name()), theme, cellFormat2);
						}
						else
						{
							string str = SpreadsheetXmlReader.ConvertFormula(value, this.sheet.Name());
							// A null result or a lone "=" from ConvertFormula is not stored, but
							// flag2 is still set because a formula attribute was present.
							if (str != null && str.Length > 1)
							{
								ctg.SetFormulaText(str);
							}
						}
						flag2 = true;
					}
					else
					{
						// Without formula text, flag2 reflects whether the cell already holds a
						// formula.
						flag2 = ctg.IsFormula();
					}
				}
				catch
				{
				}
				string text2;
				if ((text2 = name) != null)
				{
					if (cdo.LookupCache2.jbt == null)
					{
						cdo.LookupCache2.jbt = new System.Collections.Generic.Dictionary<string, int>(7)
						{
							{
								Config2.FeatureFlags.atbh(618730),
								0
							},
							{
								Config2.FeatureFlags.atbh(618748),
								1
							},
							{
								Config2.FeatureFlags.atbh(618760),
								2
							},
							{
								Config2.FeatureFlags.atbh(618772),
								3
							},
							{
								Config2.FeatureFlags.atbh(618792),
								4
							},
							{
								Config2.FeatureFlags.atbh(618816),
								5
							},
							{
								Config2.FeatureFlags.atbh(618830),
								6
							}
						};
					}
					int num4;
					if (cdo.LookupCache2.jbt.TryGetValue(text2, out num4))
					{
						// For each type, a formula cell gets the parsed value as its result
						// through SetValueKeepFormula, while other cells get a constant of that
						// type.
						switch (num4)
						{
						case 0:
							if (critNodeText != null)
							{
								if (flag2)
								{
									// The value is lower-cased before comparison, so the match is
									// case-insensitive and any other text yields false.
									ctg.SetValueKeepFormula(critNodeText.ToLower() == Config2.FeatureFlags.atbh(618846));
								}
								else
								{
									ctg.SetBoolValue(critNodeText.ToLower() == Config2.FeatureFlags.atbh(618858));
								}
							}
							break;
						case 1:
							try
							{
								if (flag2)
								{
									ctg.SetValueKeepFormula(DateTime.Parse(critNodeText));
								}
								else
								{
									// For constant dates a 'T' separator is replaced by a space
									// before parsing; a null or unparseable value ends in the
									// catch and the cell keeps no value.
									critNodeText = critNodeText.Replace('T', ' ');
									ctg.SetDateValue(DateTime.Parse(critNodeText));
								}
							}
							catch
							{
							}
							break;
						case 2:
							try
							{
								if (flag2)
								{
									ctg.SetValueKeepFormula(App.Conversion.ValueConverter.ParseTimeOfDayFraction(critNodeText));
								}
								else
								{
									ctg.SetDoubleValue(App.Conversion.ValueConverter.ParseTimeOfDayFraction(critNodeText));
								}
							}
							catch
							{
							}
							break;
						case 3:
						case 4:
						case 5:
							try
							{
								if (flag2)
								{
									ctg.SetValueKeepFormula(App.Conversion.ValueConverter.ParseInvariantDouble(critNodeText));
								}
								else
								{
									ctg.SetDoubleValue(App.Conversion.ValueConverter.ParseInvariantDouble(critNodeText));
								}
							}
							catch
							{
							}
							break;
						case 6:
							if (critNodeText != null)
							{
								if (flag2)
								{
									ctg.SetValueKeepFormula(critNodeText);
								}
								else
								{
									ctg.SetText(critNodeText);
								}
							}
							break;
						}
					}
				}
			}
			// flag3 marks a merged cell, which later suppresses copying the value across the
			// column span.
			bool flag3 = false;
			if (rowCount != 1 || colCount != 1)
			{
				flag3 = true;
				this.worksheet.ApplyStyle(this.row, this.column, rowCount, colCount);
				// When the top-left cell has a non-default style with borders, that style index is
				// copied to every other cell of the merged area, 5 cells for a 2 by 3 area, since
				// l + m is 0 only at the top-left.
				if (ctg != null && ctg.GetStoredStyleIndex() != -1 && ctg.GetStoredStyleIndex() != 15)
				{
					Formatting3.CellStyle dcc = ctg.GetStyle();
					if (dcc.HasBorders())
					{
						for (int l = 0; l < rowCount; l++)
						{
							for (int m = 0; m < colCount; m++)
							{
								if (l + m != 0)
								{
									this.worksheet.ResolveCell(this.row + l, this.column + m, false).SetStoredStyleIndex(ctg.GetStoredStyleIndex());
								}
							}
						}
					}
				}
			}
			if (this.reader.IsEmptyElement)
			{
				this.reader.Skip();
				// Moves past the extra columns of the span: column 4 with a span of 3 leaves
				// column at 6, so the next cell lands at 7.
				this.column += cellCount2 - 1;
				return;
			}
			// Collects the text segments of all rich-text runs and inline text children, which are
			// applied together after the loop.
			ArrayList arrayList = new ArrayList();
			this.reader.Read();
			while (XmlTools.XmlHelper.WrapReader(this.reader))
			{
				string a;
				if ((a = this.reader.LocalName.ToLower()) != null)
				{
					if (cdo.LookupCache2.jbu == null)
					{
						cdo.LookupCache2.jbu = new System.Collections.Generic.Dictionary<string, int>(7)
						{
							{
								Config2.FeatureFlags.atbh(618870),
								0
							},
							{
								Config2.FeatureFlags.atbh(618882),
								1
							},
							{
								Config2.FeatureFlags.atbh(618894),
								2
							},
							{
								Config2.FeatureFlags.atbh(618912),
								3
							},
							{
								Config2.FeatureFlags.atbh(618940),
								4
							},
							{
								Config2.FeatureFlags.atbh(618954),
								5
							},
							{
								Config2.FeatureFlags.atbh(618960),
								6
							}
						};
					}
					int num5;
					if (cdo.LookupCache2.jbu.TryGetValue(a, out num5))
					{
						switch (num5)
						{
						case 0:
							this.ReadRichTextRun(arrayList, null, ctg, rowCount, colCount);
							continue;
						case 1:
							// The three shape element names pass different fixed kind strings and
							// the fourth passes null; each call receives the reader and the
							// current cell position.
							this.shapeReader.ReadShape(this.sheet, Config2.FeatureFlags.atbh(618984), this.row, this.column, this.reader);
							continue;
						case 2:
							this.shapeReader.ReadShape(this.sheet, Config2.FeatureFlags.atbh(618996), this.row, this.column, this.reader);
							continue;
						case 3:
							this.shapeReader.ReadShape(this.sheet, Config2.FeatureFlags.atbh(619014), this.row, this.column, this.reader);
							continue;
						case 4:
							this.shapeReader.ReadShape(this.sheet, null, this.row, this.column, this.reader);
							continue;
						case 5:
							// Inline text is read only when the cell has no type or its type
							// equals one fixed name; otherwise the element is skipped.
							if (name != null && !(name == Config2.FeatureFlags.atbh(619042)))
							{
								this.reader.Skip();
								continue;
							}
							this.ReadInlineText(ctg, arrayList, cellCount, cellCount2);
							continue;
						case 6:
						{
							// Finds or creates the drawing at this cell and reads the annotation's
							// content into its text.
							int cellIndex = this.sheet.Drawings().FindOrAdd(this.row, this.column);
							this.drawingReader.ReadAnnotation(this.sheet.Drawings().Item(cellIndex).GetTextContent(), this.reader);
							continue;
						}
						default:
							break;
						}
					}
				}
				this.reader.Skip();
			}
			if (arrayList.Count != 0)
			{
				// A cell may not exist yet when it carried only style that matched its defaults,
				// so one is created for the text.
				if (ctg == null)
				{
					ctg = this.worksheet.ResolveCell(this.row, this.column, false);
				}
				this.ApplyRichText(ctg, arrayList);
			}
			else if (name == Config2.FeatureFlags.atbh(619058) && critNodeText == null)
			{
				// A string-typed cell without a value attribute and without runs gets an empty
				// result or empty text, so it is not left blank.
				if (ctg.IsFormula())
				{
					ctg.SetValueWithType("", 0);
				}
				else if (ctg.IsBlank())
				{
					ctg.SetText("");
				}
			}
			// For an unmerged span, the first cell's value is copied into each following column of
			// the same row.
			if (ctg != null && cellCount2 > 1 && !flag3)
			{
				Evaluation2.Cell source = ctg;
				for (int j = 1; j < cellCount2; j++)
				{
					ctg = this.worksheet.CellStore().GetOrCreateEntry(this.row, this.column + j, false, false, false);
					ctg.CopyValue(source);
				}
			}
			this.column += cellCount2 - 1;
		}

		/// <summary>
		/// Rewrites spreadsheet-XML formula text into this library's formula syntax: strips a known
		/// prefix, ensures a leading '=', turns ';' into ',', and rewrites each bracketed reference
		/// while leaving double-quoted strings untouched. Returns null when nothing follows the
		/// prefix.
		/// </summary>
		internal static string ConvertFormula(string formula, string sheetName)
		{
			StringBuilder stringBuilder = null;
			if (Config2.FeatureFlags.atbg(23436))
			{
				stringBuilder.Append(Config2.FeatureFlags.atbh(619142));
			}
			// One prefix makes the rest of the text come back unconverted; two others set how many
			// leading characters are skipped before conversion.
			if (formula.StartsWith(Config2.FeatureFlags.atbh(619074)))
			{
				return formula.Substring(Config2.FeatureFlags.atbh(619090).Length);
			}
			stringBuilder = new StringBuilder();
			int num = 0;
			if (formula.StartsWith(Config2.FeatureFlags.atbh(619106)))
			{
				num = 5;
			}
			else if (formula.StartsWith(Config2.FeatureFlags.atbh(619120)))
			{
				num = 3;
			}
			if (formula.Length <= num)
			{
				return null;
			}
			// Adds '=' only when the text after the prefix does not already start with one.
			if (formula[num] != '=')
			{
				stringBuilder.Append('=');
			}
			while (num < formula.Length)
			{
				char c = formula[num];
				if (c == ';')
				{
					stringBuilder.Append(',');
				}
				else if (c == '"')
				{
					stringBuilder.Append(c);
					num++;
					while (num < formula.Length)
					{
						c = formula[num];
						stringBuilder.Append(c);
						if (c == '"')
						{
							break;
						}
						num++;
					}
				}
				else if (c == '[')
				{
					// Looks for the closing bracket outside quotes; without one the '[' is copied
					// as a plain character and scanning goes on after it.
					int num2 = SpreadsheetXmlReader.IndexOfUnquoted(']', formula, num + 1);
					if (num2 == -1)
					{
						stringBuilder.Append(c);
					}
					else
					{
						string text = formula.Substring(num + 1, num2 - (num + 1));
						// A bracket containing one fixed marker text is replaced wholesale by a
						// fixed text instead of being parsed.
						if (text.IndexOf(Config2.FeatureFlags.atbh(619130)) != -1)
						{
							stringBuilder.Append(Config2.FeatureFlags.atbh(619142));
						}
						else
						{
							// For "=SUM([.A1:.B2];1)", when no prefix matches, the bracket holds
							// ".A1:.B2", which becomes "A1:B2", and the ';' becomes ',', giving
							// "=SUM(A1:B2,1)".
							int num3 = SpreadsheetXmlReader.IndexOfUnquoted(':', text, 0);
							if (num3 == -1)
							{
								SpreadsheetXmlReader.AppendCellReference(stringBuilder, text);
							}
							else
							{
								string critriaValueText = text.Substring(0, num3);
								string text2 = text.Substring(num3 + 1);
								SpreadsheetXmlReader.AppendAreaReference(stringBuilder, sheetName, critriaValueText, text2);
							}
						}
						// Jumps to the ']', which the num++ below then skips.
						num = num2;
					}
				}
				else
				{
					stringBuilder.Append(c);
				}
				num++;
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Splits value at the first occurrence of c that lies outside quotes: "Sheet1.A1" gives
		/// ["Sheet1", "A1"], ".A1" gives ["", "A1"], and no match returns value alone.
		/// </summary>
		private static string[] SplitAt(char c, string value)
		{
			int num = 0;
			if (!Config2.FeatureFlags.atbg(23440))
			{
				num = SpreadsheetXmlReader.IndexOfUnquoted(c, value, 0);
				if (num == -1)
				{
					return new string[]
					{
						value
					};
				}
				if (num != 0)
				{
					return new string[]
					{
						value.Substring(0, num),
						value.Substring(num + 1)
					};
				}
			}
			return new string[]
			{
				"",
				value.Substring(1)
			};
		}

		/// <summary>
		/// Returns the index of the first c at or after start that is outside single- or
		/// double-quoted stretches, or -1; for "'a:b'.C1:D2" and ':' it returns 8.
		/// </summary>
		private static int IndexOfUnquoted(char c, string value, int start)
		{
			if (Config2.FeatureFlags.atbg(23444))
			{
				while (start < value.Length && value[start] != '\'')
				{
					start++;
				}
				start++;
			}
			while (start < value.Length)
			{
				char c2 = value[start];
				if (c2 == '"')
				{
					start++;
					while (start < value.Length && value[start] != '"')
					{
						start++;
					}
				}
				else if (c2 == '\'')
				{
					start++;
					while (start < value.Length && value[start] != '\'')
					{
						start++;
					}
				}
				else if (c2 == c)
				{
					return start;
				}
				start++;
			}
			return -1;
		}

		/// <summary>
		/// Appends a two-ended range from the parts before and after ':', each optionally prefixed
		/// by a sheet name and '.', as sheets, '!' when any sheet is given, then the two cell
		/// parts.
		/// </summary>
		private static void AppendAreaReference(StringBuilder sb, string sheetName, string from, string to)
		{
			if (Config2.FeatureFlags.atbg(23448))
			{
				return;
			}
			string[] parts = SpreadsheetXmlReader.SplitAt('.', from);
			// A leading '.' gives an empty sheet part, which counts as no sheet.
			string fromSheet = parts.Length == 1 ? null : (parts[0] == "" ? null : parts[0]);
			bool quote = false;
			if (fromSheet != null)
			{
				if (fromSheet[0] == '$')
				{
					fromSheet = fromSheet.Substring(1);
				}
				// A name starting with a quote loses its first and last characters.
				if (fromSheet[0] == '\'')
				{
					fromSheet = fromSheet.Substring(1, fromSheet.Length - 2);
				}
				quote = App.Spreadsheet.WorkbookUtilities.HasSpecialReferenceChars(fromSheet);
			}
			string fromCell = parts.Length == 1 ? from : parts[1];
			// The end part is split with string.Split rather than SplitAt, so parts[1] is the text
			// between its first and second dots.
			parts = to.Split('.');
			string toSheet = parts.Length == 1 ? null : (parts[0] == "" ? null : parts[0]);
			if (toSheet != null)
			{
				if (toSheet[0] == '$')
				{
					toSheet = toSheet.Substring(1);
				}
				if (toSheet[0] == '\'')
				{
					toSheet = toSheet.Substring(1, toSheet.Length - 2);
				}
				if (!quote)
				{
					quote = App.Spreadsheet.WorkbookUtilities.HasSpecialReferenceChars(toSheet);
				}
			}
			string toCell = parts.Length == 1 ? to : parts[1];
			if (fromSheet != null || toSheet != null)
			{
				if (quote)
				{
					sb.Append('\'');
				}
				// Only the end has a sheet: "sheetName:toSheet" is written unless it equals the
				// current sheet; for "$Sheet1.A1" and "$Sheet3.B2" with plain names the output is
				// "Sheet1:Sheet3!A1:B2".
				if (fromSheet == null)
				{
					if (toSheet == sheetName)
					{
						sb.Append(toSheet);
					}
					else
					{
						sb.Append(sheetName);
						sb.Append(':');
						sb.Append(toSheet);
					}
				}
				else if (toSheet != null && !(fromSheet == toSheet))
				{
					sb.Append(fromSheet);
					sb.Append(':');
					sb.Append(toSheet);
				}
				else
				{
					sb.Append(fromSheet);
				}
				if (quote)
				{
					sb.Append('\'');
				}
				sb.Append('!');
			}
			sb.Append(fromCell);
			sb.Append(':');
			sb.Append(toCell);
		}

		/// <summary>
		/// Appends a single reference: bare text as is, a leading '.' dropped, and a sheet part
		/// rewritten and joined to the cell with '!'.
		/// </summary>
		private static void AppendCellReference(StringBuilder sb, string reference)
		{
			if (!Config2.FeatureFlags.atbg(23452))
			{
				return;
			}
			// A reference containing one fixed marker text is replaced wholesale by a fixed text.
			if (reference.IndexOf(Config2.FeatureFlags.atbh(619156)) != -1)
			{
				sb.Append(Config2.FeatureFlags.atbh(619168));
				return;
			}
			int index = SpreadsheetXmlReader.IndexOfUnquoted('.', reference, 0);
			if (index == -1)
			{
				sb.Append(reference);
				return;
			}
			if (index == 0)
			{
				sb.Append(reference.Substring(1));
				return;
			}
			string sheetPart = reference.Substring(0, index);
			string cellPart = reference.Substring(index + 1);
			if (sheetPart[0] == '$')
			{
				sheetPart = sheetPart.Substring(1);
			}
			// An unquoted sheet name is quoted only when HasSpecialReferenceChars reports
			// characters that need it.
			if (sheetPart[0] != '\'')
			{
				if (App.Spreadsheet.WorkbookUtilities.HasSpecialReferenceChars(sheetPart))
				{
					sb.Append('\'');
					sb.Append(sheetPart);
					sb.Append('\'');
				}
				else
				{
					sb.Append(sheetPart);
				}
			}
			else if (sheetPart[sheetPart.Length - 1] != '\'')
			{
				// A quoted part that does not end with a quote has its quoted portion wrapped in
				// brackets: "'file'#$Sheet1" gives "'[file]Sheet1'"; the text after the closing
				// quote is cut at one character when it starts with '$', otherwise at two.
				index = sheetPart.LastIndexOf('\'');
				if (index != -1)
				{
					sb.Append('\'');
					sb.Append('[');
					sb.Append(sheetPart.Substring(1, index - 1));
					sb.Append(']');
					if (sheetPart[index + 1] == '$')
					{
						sb.Append(sheetPart.Substring(index + 2));
					}
					else
					{
						sb.Append(sheetPart.Substring(index + 3));
					}
					sb.Append('\'');
				}
				else
				{
					sb.Append(sheetPart);
				}
			}
			else
			{
				sb.Append(sheetPart);
			}
			sb.Append('!');
			sb.Append(cellPart);
		}

		/// <summary>
		/// Puts collected text segments on the cell: one segment becomes plain text, several become
		/// one string plus per-segment format parts.
		/// </summary>
		private void ApplyRichText(Evaluation2.Cell cell, ArrayList runs)
		{
			if (!Config2.FeatureFlags.atbg(23456))
			{
				return;
			}
			if (runs.Count == 1)
			{
				// For a formula cell the text is stored as the result, keeping the formula.
				if (cell.IsFormula())
				{
					cell.SetValueKeepFormula(((uz.TextSegment)runs[0]).agoj);
					return;
				}
				cell.SetText(((uz.TextSegment)runs[0]).agoj);
				return;
			}
			StringBuilder text = new StringBuilder();
			ArrayList parts = new ArrayList();
			for (int i = 0; i < runs.Count; i++)
			{
				uz.TextSegment segment = (uz.TextSegment)runs[i];
				// Each part records its start offset and length in the joined text: segments "ab"
				// and "cde" give parts at 0 with length 2 and at 2 with length 3 over "abcde".
				Spreadsheet.Columns.ColumnInfo part = new Spreadsheet.Columns.ColumnInfo(text.Length, segment.agoj.Length, this.workbook.Context.Worksheets(), false);
				parts.Add(part);
				text.Append(segment.agoj);
				// Segments without their own format take a copy of the cell's current style
				// properties.
				if (segment.agok == null)
				{
					part.GetStyle().CopyFrom(cell.GetStyle().Properties());
				}
				else
				{
					part.GetStyle().CopyFrom(segment.agok);
				}
			}
			cell.SetRichTextParts(text.ToString(), parts);
		}

		[Markup2.FlagAttribute(true)]
		internal void ReadInlineText(Evaluation2.Cell cell, ArrayList runs, int rowCount, int columnCount)
		{
			if (!Config2.FeatureFlags.atbg(23460))
			{
				return;
			}
			if (this.reader.IsEmptyElement)
			{
				this.reader.Skip();
				return;
			}
			// When segments already exist, a fixed text is appended to the last one, which is then
			// stored back at the same index.
			if (runs.Count != 0)
			{
				uz.TextSegment last = (uz.TextSegment)runs[runs.Count - 1];
				last.agoj = last.agoj + Config2.FeatureFlags.atbh(619182);
				runs[runs.Count - 1] = last;
			}
			this.reader.Read();
			// Loops until this element's end tag, which ReadEndElement consumes afterwards.
			while (this.reader.NodeType != XmlNodeType.EndElement)
			{
				// A whitespace node is kept as a fixed-text segment rather than dropped.
				if (this.reader.NodeType == XmlNodeType.Whitespace)
				{
					uz.TextSegment space = new uz.TextSegment();
					space.agoj = Config2.FeatureFlags.atbh(619188);
					runs.Add(space);
					this.reader.Skip();
					continue;
				}
				// MoveToContent passes comments and processing instructions; non-element nodes
				// other than text are skipped.
				this.reader.MoveToContent();
				if (this.reader.NodeType != XmlNodeType.Element)
				{
					if (this.reader.NodeType == XmlNodeType.Text)
					{
						uz.TextSegment segment = new uz.TextSegment();
						segment.agoj = this.reader.Value;
						runs.Add(segment);
					}
					this.reader.Skip();
					continue;
				}
				string a;
				if ((a = this.reader.LocalName.ToLower()) != null)
				{
					if (a == Config2.FeatureFlags.atbh(619194))
					{
						this.ReadRichTextRun(runs, null, cell, rowCount, columnCount);
						continue;
					}
					if (a == Config2.FeatureFlags.atbh(619206))
					{
						this.ReadTextValue(cell, null, rowCount, columnCount);
						continue;
					}
				}
				this.reader.Skip();
			}
			this.reader.ReadEndElement();
		}

		[Markup2.FlagAttribute(true)]
		internal void ReadRichTextRun(ArrayList runs, App.Formatting2.CellFormat format, Evaluation2.Cell cell, int rowCount, int columnCount)
		{
			if (Config2.FeatureFlags.atbg(23464))
			{
				return;
			}
			uz.TextSegment segment = new uz.TextSegment();
			if (this.reader.HasAttributes)
			{
				while (this.reader.MoveToNextAttribute())
				{
					string attributeName = this.reader.LocalName;
					if (attributeName != null && attributeName == Config2.FeatureFlags.atbh(619212))
					{
						segment.agok = (App.Formatting2.CellFormat)this.workbook.Colors[this.reader.Value];
					}
				}
				this.reader.MoveToElement();
			}
			// An empty run adds no segment, though its format was already read.
			if (this.reader.IsEmptyElement)
			{
				this.reader.Skip();
				return;
			}
			this.reader.Read();
			while (this.reader.NodeType != XmlNodeType.EndElement)
			{
				if (this.reader.NodeType == XmlNodeType.Whitespace)
				{
					segment.agoj = Config2.FeatureFlags.atbh(619236);
					runs.Add(segment);
					this.reader.Skip();
					continue;
				}
				this.reader.MoveToContent();
				if (this.reader.NodeType != XmlNodeType.Element)
				{
					if (this.reader.NodeType == XmlNodeType.Text)
					{
						segment.agoj = this.reader.Value;
						runs.Add(segment);
					}
					this.reader.Skip();
					continue;
				}
				string a;
				if ((a = this.reader.LocalName.ToLower()) != null)
				{
					if (a == Config2.FeatureFlags.atbh(619242))
					{
						// Nested runs and target elements receive this run's format.
						this.ReadRichTextRun(runs, segment.agok, cell, rowCount, columnCount);
						continue;
					}
					if (a == Config2.FeatureFlags.atbh(619254))
					{
						this.ReadTextValue(cell, segment.agok, rowCount, columnCount);
						continue;
					}
				}
				this.reader.Skip();
			}
			this.reader.ReadEndElement();
		}

		[Markup2.FlagAttribute(true)]
		internal void ReadTextValue(Evaluation2.Cell cell, App.Formatting2.CellFormat format, int rowCount, int columnCount)
		{
			if (Config2.FeatureFlags.atbg(23468))
			{
				return;
			}
			string target = null;
			if (this.reader.HasAttributes)
			{
				while (this.reader.MoveToNextAttribute())
				{
					string attributeName = this.reader.LocalName;
					if (attributeName != null && attributeName == Config2.FeatureFlags.atbh(619260))
					{
						target = this.reader.Value;
					}
				}
				this.reader.MoveToElement();
			}
			// ReadElementString reads the content and moves the reader past the element's end tag.
			string text = this.reader.ReadElementString();
			if (target != null && target != "")
			{
				Spreadsheet9.RangeCollection ranges = this.context.Sheet.PageBreakSource();
				// A target starting with '#' points inside the workbook: a '.' becomes '!', and a
				// bare existing sheet name gets a fixed text and the sheet's ScenarioNameOrDefault
				// appended.
				if (target[0] == '#')
				{
					target = target.Substring(1);
					if (target.IndexOf('.') != -1)
					{
						target = target.Replace('.', '!');
					}
					else if (this.workbook.Context.Worksheets().FindSheet(target) != null)
					{
						target = target + Config2.FeatureFlags.atbh(619272) + this.workbook.Context.Worksheets().FindSheet(target).ScenarioNameOrDefault();
					}
				}
				// The range starts at the current cell and covers rowCount rows and columnCount
				// columns.
				int index = ranges.InsertRange(this.row, this.column, rowCount, columnCount, target);
				ranges.GetRangeAt(index).SetTextToDisplay(text);
			}
			cell.SetText(text);
			// A run format is applied to a clone of the cell's style, which is then set back, so
			// the style held before the clone is left unchanged.
			if (format != null)
			{
				Formatting3.CellStyle style = cell.CloneStyle();
				style.Properties().CopyFrom(format);
				cell.SetStyleIndex(style);
			}
		}
	}
}
