/*
 * Reads a workbook-level XML part with a forward-only XmlTextReader and writes what it finds into
 * the registry's host workbook: settings, window state, sheets, defined names, protection and
 * relationship-linked references. ReadRoot and ReadBindings are the entry points. Each one first
 * calls InitializeReader, which checks the root element and caches atomized namespace strings that
 * the element checks compare against by reference. ReadRoot hands each child element to one
 * handler, and a handler must leave the reader past its element for the loop to advance. Sheets
 * read by ReadSheets are registered in the registry, where ReadDefinedNames later looks them up,
 * and the sheet index captured by ReadWindowSettings is selected once the loop ends.
 */
using System;
using System.Globalization;
using System.Text;
using System.Xml;
using App.Data;
using App.Formulas3;
using App.Parsing;
using App.Protocol;
using App.Records2;
using Client.Session;
using Codes3;
using Config2;
using Converters2;
using Defaults;
using Display;
using FieldDefault = byf.FieldDefault;
using DocumentModel;
using Errors2;
using Markup2;
using ModelReferences;
using sq;
using Relations;
using Settings4;
using Spreadsheet3;

namespace XmlDeserialization
{
	internal class ModelXmlReader
	{
		/// <summary>
		/// Supplies the Host workbook being filled, plus the lookup tables (headers, registered
		/// sheet entries, Pending and Items) that the handlers read from and append to.
		/// </summary>
		private HeaderRegistry registry;

		/// <summary>
		/// Namespace of the root element, atomized in the reader's NameTable by InitializeReader so
		/// that handlers can compare reader.NamespaceURI to it by reference. It is null until an
		/// entry point has run.
		/// </summary>
		private string namespaceUri;

		/// <summary>
		/// Relationship namespace, atomized the same way. It is used to read the id attributes of
		/// sheets, table references and source tokens.
		/// </summary>
		private string relationshipNamespace;

		/// <summary>
		/// Sheet index taken from window settings. It stays 0 unless an attribute sets it, and
		/// SelectSheet applies it at the end of a full pass of either entry point.
		/// </summary>
		private int activeIndex;

		private PackageArchive archive;

		internal ModelXmlReader(HeaderRegistry headerRegistry, PackageArchive packageArchive)
		{
			registry = headerRegistry;
			archive = packageArchive;
		}

		internal void ReadRoot(XmlTextReader reader)
		{
			// When this flag check is true, nothing is read.
			if (FeatureFlags.atbg(21980))
			{
				return;
			}
			// Validates the root and sets the namespace fields, so it must come before every
			// namespace comparison below.
			InitializeReader(reader);
			// An empty root has no children, so no sheet is selected either.
			if (reader.IsEmptyElement)
			{
				return;
			}
			// Steps from the root start tag to its first child; the loop then runs until the
			// root's end tag is current.
			reader.Read();
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				// MoveToContent passes over comments and processing instructions; any other
				// non-element content, such as text, is skipped whole.
				reader.MoveToContent();
				if (reader.NodeType != XmlNodeType.Element)
				{
					reader.Skip();
					continue;
				}
				// Local names are matched by string value and namespaces by reference against the
				// atomized namespaceUri. An element with a known name in another namespace falls
				// through to the final Skip.
				if (reader.LocalName == FeatureFlags.atbh(556366) && reader.NamespaceURI == (object)namespaceUri)
				{
					ReadWindowSettings(reader);
				}
				else if (reader.LocalName == FeatureFlags.atbh(556388) && reader.NamespaceURI == (object)namespaceUri)
				{
					ReadSheets(reader);
				}
				else if (reader.LocalName == FeatureFlags.atbh(556404) && reader.NamespaceURI == (object)namespaceUri)
				{
					ReadTableReferences(reader);
				}
				else if (reader.LocalName == FeatureFlags.atbh(556444) && reader.NamespaceURI == (object)namespaceUri)
				{
					ReadDefinedNames(reader);
				}
				else if (reader.LocalName == FeatureFlags.atbh(556472) && reader.NamespaceURI == (object)namespaceUri)
				{
					ReadDocumentProperties(reader);
				}
				else if (reader.LocalName == FeatureFlags.atbh(556496) && reader.NamespaceURI == (object)namespaceUri)
				{
					ReadRelation(reader);
				}
				else if (reader.LocalName == FeatureFlags.atbh(556522) && reader.NamespaceURI == (object)namespaceUri)
				{
					ReadFileSharing(reader);
				}
				else if (reader.LocalName == FeatureFlags.atbh(556548) && reader.NamespaceURI == (object)namespaceUri)
				{
					ReadSourceTokens(reader);
				}
				else if (reader.LocalName == FeatureFlags.atbh(556574) && reader.NamespaceURI == (object)namespaceUri)
				{
					ReadProtection(reader);
				}
				else if (reader.LocalName == FeatureFlags.atbh(556614) && reader.NamespaceURI == (object)namespaceUri)
				{
					ReadOptions(reader);
				}
				else if (reader.LocalName == FeatureFlags.atbh(556630) && reader.NamespaceURI == (object)namespaceUri)
				{
					// The element is kept verbatim as outer XML; ReadOuterXml also moves the
					// reader past it.
					registry.Host.kdy.mhl.mik = reader.ReadOuterXml();
				}
				else if (reader.LocalName == FeatureFlags.atbh(556672))
				{
					// Unlike the branches above, this branch and the next two match the local name
					// in any namespace.
					registry.Host.kdy.mhl.mil = reader.ReadOuterXml();
				}
				else if (reader.LocalName == FeatureFlags.atbh(556688))
				{
					ReadDisplayOptions(reader);
				}
				else if (reader.LocalName == FeatureFlags.atbh(556712))
				{
					ReadPropertyConditions(reader);
				}
				else
				{
					reader.Skip();
				}
			}
			// Runs after all children, so the index from window settings is used whether that
			// element came before or after the sheets.
			registry.Host.Worksheets().SelectSheet(activeIndex);
		}

		[Flag(true)]
		private void ReadDisplayOptions(XmlTextReader reader)
		{
			if (FeatureFlags.atbg(21984))
			{
				return;
			}
			// Only two attributes are used. One selects the view mode from three fixed tokens, and
			// the other turns on a window option when it equals a fixed token; unrecognised values
			// change nothing.
			if (reader.HasAttributes)
			{
				Metadata7.Workbook2 workbook = registry.Host;
				while (reader.MoveToNextAttribute())
				{
					string localName = reader.LocalName;
					if (localName != null)
					{
						if (!(localName == FeatureFlags.atbh(556742)))
						{
							if (localName == FeatureFlags.atbh(556756))
							{
								string value = reader.Value;
								if (value != null)
								{
									if (!(value == FeatureFlags.atbh(556768)))
									{
										if (!(value == FeatureFlags.atbh(556778)))
										{
											if (value == FeatureFlags.atbh(556790))
											{
												workbook.GetSettings().GetWindow().SetViewMode(DisplayMode.PageBreakPreview);
											}
										}
										else
										{
											workbook.GetSettings().GetWindow().SetViewMode(DisplayMode.PageLayout);
										}
									}
									else
									{
										workbook.GetSettings().GetWindow().SetViewMode(DisplayMode.Normal);
									}
								}
							}
						}
						else if (reader.Value == FeatureFlags.atbh(556816))
						{
							workbook.GetSettings().GetWindow().anlx(b: true);
						}
					}
				}
				// Returns from the last attribute to the element so that the following Skip moves
				// past the whole element, children included.
				reader.MoveToElement();
			}
			reader.Skip();
		}

		[Flag(true)]
		private void ReadPropertyConditions(XmlTextReader reader)
		{
			// Work happens only when this flag check is true.
			if (FeatureFlags.atbg(21988))
			{
				// An empty element has no end tag, so the child loop and ReadEndElement would
				// misread it; Skip moves past it instead.
				if (reader.IsEmptyElement)
				{
					reader.Skip();
					return;
				}
				reader.Read();
				while (reader.NodeType != XmlNodeType.EndElement)
				{
					reader.MoveToContent();
					if (reader.NodeType == XmlNodeType.Element && reader.NamespaceURI == (object)namespaceUri)
					{
						if (reader.LocalName == FeatureFlags.atbh(556822) && reader.HasAttributes)
						{
							// Attributes are gathered first because their order in the tag is not
							// fixed; each matching child contributes at most one pair.
							string propertyName = null;
							string propertyValue = null;
							string comparison = null;
							while (reader.MoveToNextAttribute())
							{
								string localName = reader.LocalName;
								if (localName != null)
								{
									if (!(localName == FeatureFlags.atbh(556850)))
									{
										if (!(localName == FeatureFlags.atbh(556878)))
										{
											if (localName == FeatureFlags.atbh(556890))
											{
												comparison = reader.Value;
											}
										}
										else
										{
											propertyValue = reader.Value;
										}
									}
									else
									{
										propertyName = reader.Value;
									}
								}
							}
							reader.MoveToElement();
							// Name and value are required, while the comparison is passed on even
							// when absent (null). Children missing either one are skipped without
							// error.
							if (propertyName != null && propertyValue != null)
							{
								registry.Host.Worksheets().GetNamePairs().AddPair(propertyName, propertyValue, comparison);
							}
						}
						reader.Skip();
					}
					else
					{
						reader.Skip();
					}
				}
				// Consumes the container's end tag, which is where the loop above stopped.
				reader.ReadEndElement();
			}
		}

		[Flag(true)]
		private void ReadOptions(XmlTextReader reader)
		{
			if (FeatureFlags.atbg(21992))
			{
				return;
			}
			if (reader.HasAttributes)
			{
				// Each recognised attribute is converted by EnumTextMapper and written at once.
				// Unlisted attributes are ignored, and settings absent from the tag keep their
				// prior values.
				Runtime2.Workbook2 workbook = registry.Host.Worksheets();
				while (reader.MoveToNextAttribute())
				{
					if (reader.LocalName == FeatureFlags.atbh(556900))
					{
						registry.Host.GetSettings().SetCalculationMode(EnumTextMapper.ParseOrderKind(reader.Value));
					}
					else if (reader.LocalName == FeatureFlags.atbh(556920))
					{
						// The stored flag is the negation of the token test, so a value for which
						// IsFlagToken is true turns precision-as-displayed off.
						workbook.GetWorkbook().GetSettings().SetPrecisionAsDisplayed(!EnumTextMapper.IsFlagToken(reader.Value));
					}
					else if (reader.LocalName == FeatureFlags.atbh(556950))
					{
						registry.Host.GetSettings().SetCalculatedOnLoad(EnumTextMapper.IsFlagToken(reader.Value));
					}
					else if (reader.LocalName == FeatureFlags.atbh(556974))
					{
						registry.Host.GetSettings().SetIterationEnabled(EnumTextMapper.IsFlagToken(reader.Value));
					}
					else if (reader.LocalName == FeatureFlags.atbh(557006))
					{
						registry.Host.GetSettings().SetRecalcBeforeSave(EnumTextMapper.IsFlagToken(reader.Value));
					}
					else if (reader.LocalName == FeatureFlags.atbh(557024))
					{
						registry.Host.GetSettings().SetMaxIterations(EnumTextMapper.ParseInt(reader.Value));
					}
					else if (reader.LocalName == FeatureFlags.atbh(557052))
					{
						registry.Host.GetSettings().SetMaxChange(EnumTextMapper.ParseDouble(reader.Value));
					}
					else if (reader.LocalName == FeatureFlags.atbh(557080))
					{
						// R1C1 mode is on only for an exact match with one fixed token; any other
						// value turns it off.
						registry.Host.GetSettings().SetR1C1(reader.Value == FeatureFlags.atbh(557098));
					}
					else if (reader.LocalName == FeatureFlags.atbh(557110))
					{
						// The calculation id is stored as raw text without parsing.
						registry.Host.GetSettings().SetCalcId(reader.Value);
					}
				}
				reader.MoveToElement();
			}
			reader.Skip();
		}

		private void ReadProtection(XmlTextReader reader)
		{
			if (FeatureFlags.atbg(21996))
			{
				if (reader.HasAttributes)
				{
					Runtime2.Workbook2 workbook = registry.Host.Worksheets();
					while (reader.MoveToNextAttribute())
					{
						if (reader.LocalName == FeatureFlags.atbh(557126))
						{
							// The hash is hexadecimal text parsed with invariant culture into 16
							// bits; for example, "CC1A" gives 52250. Non-hex text throws
							// FormatException, and values above FFFF throw OverflowException.
							workbook.SetPasswordHash(ushort.Parse(reader.Value, NumberStyles.HexNumber, CultureInfo.InvariantCulture));
						}
						else if (reader.LocalName == FeatureFlags.atbh(557162))
						{
							// Protection flags are only ever switched on here; an absent attribute
							// or any other value leaves the current state.
							if (reader.Value == FeatureFlags.atbh(557192))
							{
								workbook.SetStructureProtected(b: true);
							}
						}
						else if (reader.LocalName == FeatureFlags.atbh(557198) && reader.Value == FeatureFlags.atbh(557224))
						{
							workbook.SetWindowsProtected(b: true);
						}
					}
					reader.MoveToElement();
				}
				reader.Skip();
			}
		}

		[Flag(true)]
		internal void ReadBindings(XmlTextReader reader)
		{
			if (FeatureFlags.atbg(22000))
			{
				return;
			}
			// A second entry point, for a part whose only handled children are table-reference
			// containers. The same root checks apply.
			InitializeReader(reader);
			if (reader.IsEmptyElement)
			{
				return;
			}
			reader.Read();
			// The loop ends when MoveToContent lands on the root's end tag, which falls through to
			// the sheet selection and break.
			while (true)
			{
				if (reader.NodeType != XmlNodeType.EndElement)
				{
					reader.MoveToContent();
					if (reader.NodeType == XmlNodeType.Element)
					{
						if (reader.LocalName == FeatureFlags.atbh(557230) && reader.NamespaceURI == (object)namespaceUri)
						{
							ReadTableReferences(reader);
						}
						else
						{
							reader.Skip();
						}
						continue;
					}
					if (reader.NodeType != XmlNodeType.EndElement)
					{
						reader.Skip();
						continue;
					}
				}
				// This path never sets activeIndex, so it holds whatever an earlier ReadRoot on
				// this instance left, or 0.
				registry.Host.Worksheets().SelectSheet(activeIndex);
				break;
			}
		}

		[Flag(true)]
		private void ReadFileSharing(XmlTextReader reader)
		{
			if (FeatureFlags.atbg(22004))
			{
				if (reader.HasAttributes)
				{
					while (reader.MoveToNextAttribute())
					{
						if (reader.LocalName == FeatureFlags.atbh(557270))
						{
							// Write protection is only switched on, and only for one exact token.
							if (reader.Value == FeatureFlags.atbh(557312))
							{
								registry.Host.GetSettings().SetWriteProtected(b: true);
							}
						}
						else if (reader.LocalName == FeatureFlags.atbh(557318) && reader.Value != FeatureFlags.atbh(557360))
						{
							// A value equal to one fixed token is ignored. Anything else is read
							// as base-16 text, so "1A2B" becomes 6699; non-hex text or a value
							// above FFFF throws.
							registry.Host.GetSettings().SetReservationHash(Convert.ToUInt16(reader.Value, 16));
						}
					}
					reader.MoveToElement();
				}
				reader.Skip();
			}
		}

		[Flag(true)]
		private void ReadRelation(XmlTextReader reader)
		{
			if (FeatureFlags.atbg(22008))
			{
				return;
			}
			if (reader.HasAttributes)
			{
				// One RelationModel is built per element. Up to five attributes are copied as raw
				// strings, and any that are absent keep the constructor's defaults.
				RelationModel relation = new RelationModel(b: false);
				while (reader.MoveToNextAttribute())
				{
					if (reader.LocalName == FeatureFlags.atbh(557366))
					{
						relation.arox = reader.Value;
					}
					else if (reader.LocalName == FeatureFlags.atbh(557384))
					{
						relation.aroy = reader.Value;
					}
					else if (reader.LocalName == FeatureFlags.atbh(557408))
					{
						relation.aroz = reader.Value;
					}
					else if (reader.LocalName == FeatureFlags.atbh(557436))
					{
						relation.arpa = reader.Value;
					}
					else if (reader.LocalName == FeatureFlags.atbh(557456))
					{
						relation.arpb = reader.Value;
					}
				}
				reader.MoveToElement();
				// The relation is stored only when the element has attributes; an element without
				// attributes changes nothing.
				registry.Host.GetSettings().SetRelation(relation);
			}
			reader.Skip();
		}

		[Flag(true)]
		private void ReadTableReferences(XmlTextReader reader)
		{
			if (FeatureFlags.atbg(22012))
			{
				if (reader.IsEmptyElement)
				{
					reader.Skip();
					return;
				}
				reader.Read();
				while (reader.NodeType != XmlNodeType.EndElement)
				{
					reader.MoveToContent();
					if (reader.NodeType == XmlNodeType.Element && reader.NamespaceURI == (object)namespaceUri)
					{
						if (reader.LocalName == FeatureFlags.atbh(557476))
						{
							// Each matching child is resolved at once through its relationship id.
							// The id must be a key of the registry headers, and that entry is cast
							// to ConnectionSettings to take its Location.
							TableReference reference = new TableReference();
							string attribute = reader.GetAttribute(FeatureFlags.atbh(557514), relationshipNamespace);
							if (registry.GetHeaders().ContainsKey(attribute))
							{
								reference.Target = ((ConnectionSettings)registry.GetHeaders()[attribute]).Location;
								// The resolved reference is appended to registry.Pending. The
								// continue bypasses the Skip below because Skip has just moved
								// past the element.
								registry.Pending.Add(reference);
								reader.Skip();
								continue;
							}
							// An id with no header entry stops the whole read with
							// InvalidFileFormat, and the message embeds the id.
							throw new FormulaException(ErrorCode.InvalidFileFormat, FeatureFlags.atbh(557522) + attribute + FeatureFlags.atbh(557570));
						}
					}
					// Children with other names or namespaces are passed over.
					reader.Skip();
				}
				reader.ReadEndElement();
			}
		}

		[Flag(true)]
		private void ReadSourceTokens(XmlTextReader reader)
		{
			if (FeatureFlags.atbg(22016))
			{
				if (reader.IsEmptyElement)
				{
					reader.Skip();
					return;
				}
				reader.Read();
				while (reader.NodeType != XmlNodeType.EndElement)
				{
					reader.MoveToContent();
					if (reader.NodeType == XmlNodeType.Element && reader.NamespaceURI == (object)namespaceUri)
					{
						if (reader.LocalName == FeatureFlags.atbh(557638))
						{
							// Unlike a table reference, the token keeps the relationship id itself
							// as Suffix, checked against FetchHeaders rather than GetHeaders. Text
							// comes from an attribute without a namespace.
							SourceToken token = new SourceToken();
							token.Text = reader.GetAttribute(FeatureFlags.atbh(557662));
							string attribute = reader.GetAttribute(FeatureFlags.atbh(557680), relationshipNamespace);
							if (registry.FetchHeaders().ContainsKey(attribute))
							{
								token.Suffix = attribute;
								registry.Items.Add(token);
								reader.Skip();
								continue;
							}
							// Same failure rule as for table references: an unknown id stops the
							// read with InvalidFileFormat.
							throw new FormulaException(ErrorCode.InvalidFileFormat, FeatureFlags.atbh(557688) + attribute + FeatureFlags.atbh(557722));
						}
					}
					reader.Skip();
				}
				reader.ReadEndElement();
			}
		}

		[Flag(true)]
		private void ReadDocumentProperties(XmlTextReader reader)
		{
			if (FeatureFlags.atbg(22020))
			{
				return;
			}
			if (reader.HasAttributes)
			{
				// Some attributes go straight into fields of the document info object and others
				// into workbook setters. The boolean-style ones act only on one exact token, and
				// only ever switch a feature on.
				DocumentInfo documentInfo = registry.Host.kdy.mhl;
				while (reader.MoveToNextAttribute())
				{
					if (reader.LocalName == FeatureFlags.atbh(557790))
					{
						registry.Host.Worksheets().SetLastAuthor(reader.Value);
					}
					else if (reader.LocalName == FeatureFlags.atbh(557810))
					{
						documentInfo.mib = reader.Value;
					}
					else if (reader.LocalName == FeatureFlags.atbh(557852))
					{
						documentInfo.mic = reader.Value;
					}
					else if (reader.LocalName == FeatureFlags.atbh(557882) && reader.Value == FeatureFlags.atbh(557922))
					{
						registry.Host.Worksheets().SetBackupOnSave(b: true);
					}
					else if (reader.LocalName == FeatureFlags.atbh(557928))
					{
						if (reader.Value == FeatureFlags.atbh(557974))
						{
							registry.Host.Worksheets().SetPivotFieldListHidden(b: true);
						}
					}
					else if (reader.LocalName == FeatureFlags.atbh(557980))
					{
						documentInfo.mie = reader.Value;
					}
					else if (reader.LocalName == FeatureFlags.atbh(558006))
					{
						documentInfo.mif = reader.Value;
					}
					else if (reader.LocalName == FeatureFlags.atbh(558034) && reader.Value == FeatureFlags.atbh(558054))
					{
						registry.Host.GetSettings().SetDate1904(b: true);
					}
				}
				reader.MoveToElement();
			}
			reader.Skip();
		}

		[Flag(true)]
		private void ReadWindowSettings(XmlTextReader reader)
		{
			if (FeatureFlags.atbg(22024))
			{
				if (reader.IsEmptyElement)
				{
					reader.Skip();
					return;
				}
				reader.Read();
				while (reader.NodeType != XmlNodeType.EndElement)
				{
					reader.MoveToContent();
					if (reader.NodeType != XmlNodeType.Element)
					{
						// MoveToContent can land on the container's end tag. Breaking here leaves
						// that tag for ReadEndElement instead of letting Skip move past it.
						if (reader.NodeType == XmlNodeType.EndElement)
						{
							break;
						}
						reader.Skip();
					}
					else if (reader.LocalName == FeatureFlags.atbh(558060) && reader.NamespaceURI == (object)namespaceUri)
					{
						// Every matching child is processed, so when several are present the last
						// one's values win.
						if (reader.HasAttributes)
						{
							while (reader.MoveToNextAttribute())
							{
								// Only attributes with no namespace are considered; namespaced
								// attributes are ignored.
								if (!(reader.NamespaceURI != ""))
								{
									if (reader.LocalName == FeatureFlags.atbh(558088))
									{
										// The index is stored rather than applied here;
										// SelectSheet runs once all root children have been read.
										activeIndex = EnumTextMapper.ParseInt(reader.Value);
									}
									else if (reader.LocalName == FeatureFlags.atbh(558110))
									{
										registry.Host.Worksheets().SetFirstVisibleIndex(EnumTextMapper.ParseInt(reader.Value));
									}
									else if (reader.LocalName == FeatureFlags.atbh(558134))
									{
										if (reader.Value == FeatureFlags.atbh(558178))
										{
											// Two different attributes both call qrk(false), each
											// only for its own fixed token.
											registry.Host.GetSettings().qrk(b: false);
										}
									}
									else if (reader.LocalName == FeatureFlags.atbh(558184))
									{
										if (reader.Value == FeatureFlags.atbh(558224))
										{
											registry.Host.GetSettings().qrk(b: false);
										}
									}
									else if (reader.LocalName == FeatureFlags.atbh(558230))
									{
										if (reader.Value == FeatureFlags.atbh(558260))
										{
											registry.Host.GetSettings().qre(b: false);
										}
									}
									else if (reader.LocalName == FeatureFlags.atbh(558266))
									{
										if (reader.Value == FeatureFlags.atbh(558288))
										{
											registry.Host.GetSettings().SetWindowIconic(b: true);
										}
									}
									else if (reader.LocalName == FeatureFlags.atbh(558294))
									{
										// Either of two tokens hides the window; any other value
										// leaves it as it was.
										if (reader.Value == FeatureFlags.atbh(558318))
										{
											registry.Host.GetSettings().SetWindowHidden(b: true);
										}
										else if (reader.Value == FeatureFlags.atbh(558334))
										{
											registry.Host.GetSettings().SetWindowHidden(b: true);
										}
									}
									else if (reader.LocalName == FeatureFlags.atbh(558358))
									{
										// Tab ratio and window geometry are parsed as integers and
										// applied directly, with no range check here.
										registry.Host.GetSettings().SetTabRatio(EnumTextMapper.ParseInt(reader.Value));
									}
									else if (reader.LocalName == FeatureFlags.atbh(558378))
									{
										registry.Host.GetSettings().SetWindowHeight(EnumTextMapper.ParseInt(reader.Value));
									}
									else if (reader.LocalName == FeatureFlags.atbh(558406))
									{
										registry.Host.GetSettings().SetWindowWidth(EnumTextMapper.ParseInt(reader.Value));
									}
									else if (reader.LocalName == FeatureFlags.atbh(558432))
									{
										registry.Host.GetSettings().SetWindowLeft(EnumTextMapper.ParseInt(reader.Value));
									}
									else if (reader.LocalName == FeatureFlags.atbh(558450))
									{
										registry.Host.GetSettings().SetWindowTop(EnumTextMapper.ParseInt(reader.Value));
									}
								}
							}
							reader.MoveToElement();
						}
						reader.Skip();
					}
					else
					{
						reader.Skip();
					}
				}
				reader.ReadEndElement();
			}
		}

		private void ReadSheets(XmlTextReader reader)
		{
			// Sheets are read only when this flag check is true.
			if (!FeatureFlags.atbg(22028))
			{
				return;
			}
			// Existing sheets are reset before the empty-element check, so even an empty container
			// clears them.
			registry.Host.Worksheets().ResetSheets();
			if (reader.IsEmptyElement)
			{
				reader.Skip();
				return;
			}
			// Reports one progress step per container, not one per sheet.
			ProgressTracker.Step();
			// Counts sheet elements that have attributes, in document order, including those whose
			// kind is not loaded. For example, with three such children where the second has
			// another kind, the registered sheets get positions 0 and 2.
			int position = 0;
			reader.Read();
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				reader.MoveToContent();
				if (reader.NodeType != XmlNodeType.Element)
				{
					reader.Skip();
				}
				else if (reader.LocalName == FeatureFlags.atbh(558468) && reader.NamespaceURI == (object)namespaceUri)
				{
					if (reader.HasAttributes)
					{
						string name = null;
						string entryId = null;
						string relationId = null;
						string kind = null;
						string visibility = null;
						while (reader.MoveToNextAttribute())
						{
							if (reader.LocalName == FeatureFlags.atbh(558482) && reader.NamespaceURI == "")
							{
								name = reader.Value;
							}
							else if (reader.LocalName == FeatureFlags.atbh(558494) && reader.NamespaceURI == "")
							{
								EnumTextMapper.ParseInt(reader.Value);
								// The raw text, not the parsed number, is what entryId keeps.
								entryId = reader.Value;
							}
							else if (reader.LocalName == FeatureFlags.atbh(558512) && relationshipNamespace == reader.NamespaceURI)
							{
								relationId = reader.Value;
							}
							else if (reader.LocalName == FeatureFlags.atbh(558520) && reader.NamespaceURI == "")
							{
								kind = reader.Value;
							}
							else if (reader.LocalName == FeatureFlags.atbh(558532))
							{
								visibility = reader.Value;
							}
						}
						// A missing kind, or one fixed token, marks a sheet to load; other kinds
						// still advance position but are not registered.
						if (kind == null || kind == FeatureFlags.atbh(558546))
						{
							// A loaded sheet needs a non-empty name and an id; otherwise the read
							// stops with InvalidFileFormat.
							if (name == null || name.Length == 0 || entryId == null)
							{
								throw new FormulaException(ErrorCode.InvalidFileFormat, FeatureFlags.atbh(558610));
							}
							// The Sheet object comes from the workbook's current active index. It
							// is renamed and given a new ClientSession that carries the entry id.
							Sheet sheet = registry.Host.Worksheets().GetSheet(registry.Host.Worksheets().GetActiveSheetIndex());
							sheet.SetNameRaw(name);
							sheet.tables = new ClientSession(sheet);
							sheet.tables.ModuleName = entryId;
							// Two fixed tokens select the two visibility modes; any other value,
							// or none, keeps the sheet's current mode.
							if (visibility != null)
							{
								if (visibility == FeatureFlags.atbh(558570))
								{
									sheet.SetVisibilityMode(false, false);
								}
								else if (visibility == FeatureFlags.atbh(558586))
								{
									sheet.SetVisibilityMode(false, true);
								}
							}
							// Registration records the position and both ids, so ReadDefinedNames
							// can later find the sheet by an integer index.
							registry.RegisterEntry(sheet, position, entryId, relationId);
						}
						reader.MoveToElement();
						position++;
					}
					reader.Skip();
				}
				else
				{
					reader.Skip();
				}
			}
			// After all sheets are read, the key for the book index is moved to the front of the
			// external-sheet list.
			registry.Host.Worksheets().ExternalSheets().MoveKeyToFront(registry.Host.Worksheets().GetBookIndex());
			reader.ReadEndElement();
		}

		private string StripSheetPrefixes(string reference)
		{
			int index = 0;
			// Each comma-separated part loses everything up to and including its last '!', and a
			// part without '!' is kept whole because LastIndexOf gives -1. For example,
			// "S!$A$1:$B$2,S!$D$4" becomes "$A$1:$B$2,$D$4".
			if (reference.IndexOf(',') != -1)
			{
				string[] parts = FormulaHelpers.SplitCommaList(reference);
				// If SplitCommaList returns null, the whole string is handled below as a single
				// part.
				if (parts != null)
				{
					StringBuilder stringBuilder = new StringBuilder();
					int i = 0;
					while (i < parts.Length)
					{
						index = parts[i].LastIndexOf('!');
						stringBuilder.Append(parts[i].Substring(index + 1));
						if (i != parts.Length - 1)
						{
							stringBuilder.Append(',');
						}
						i++;
					}
					return stringBuilder.ToString();
				}
			}
			// Using the last '!' means a sheet name that itself contains '!' does not leak into
			// the result; "S!$A$1:$C$9" becomes "$A$1:$C$9".
			index = reference.LastIndexOf('!');
			return reference.Substring(index + 1);
		}

		private void ReadDefinedNames(XmlTextReader reader)
		{
			if (FeatureFlags.atbg(22036))
			{
				if (reader.IsEmptyElement)
				{
					reader.Skip();
					return;
				}
				reader.Read();
				Runtime2.Workbook2 workbook = registry.Host.Worksheets();
				while (reader.NodeType != XmlNodeType.EndElement)
				{
					reader.MoveToContent();
					if (reader.NodeType != XmlNodeType.Element)
					{
						reader.Skip();
					}
					else if (reader.LocalName == FeatureFlags.atbh(558672) && reader.NamespaceURI == (object)namespaceUri)
					{
						// An entryIndex of -1 means no sheet scope (workbook level). marked stays
						// false unless one attribute equals a fixed token.
						int entryIndex = -1;
						bool marked = false;
						string name = null;
						string content = null;
						string sourceValue = null;
						string targetValue = null;
						string ownerName = null;
						if (reader.HasAttributes)
						{
							while (reader.MoveToNextAttribute())
							{
								if (reader.LocalName == FeatureFlags.atbh(558698) && reader.NamespaceURI == "")
								{
									name = reader.Value;
								}
								else if (reader.LocalName == FeatureFlags.atbh(558710) && reader.NamespaceURI == "")
								{
									entryIndex = EnumTextMapper.ParseInt(reader.Value);
								}
								else if (reader.LocalName == FeatureFlags.atbh(558738) && reader.NamespaceURI == "")
								{
									marked = reader.Value == FeatureFlags.atbh(558754);
								}
								else if (reader.LocalName == FeatureFlags.atbh(558760))
								{
									sourceValue = reader.Value;
								}
								else if (reader.LocalName == FeatureFlags.atbh(558794))
								{
									targetValue = reader.Value;
								}
								else if (reader.LocalName == FeatureFlags.atbh(558832))
								{
									ownerName = reader.Value;
								}
							}
							reader.MoveToElement();
						}
						// ReadElementString returns the element's text and moves past the element,
						// so none of the paths below needs a Skip.
						content = reader.ReadElementString();
						// Both a name attribute and element text are required; otherwise the read
						// stops with InvalidFileFormat.
						if (name == null || content == null)
						{
							throw new FormulaException(ErrorCode.InvalidFileFormat, FeatureFlags.atbh(558972));
						}
						// First special name, compared case-insensitively. When its sheet is
						// registered, the print area is set with sheet prefixes stripped, unless
						// the text contains a fixed token, and the name is never added to the
						// named items. When the sheet is not registered, the name falls through
						// and is stored as an ordinary name.
						if (name.ToUpper().Equals(FeatureFlags.atbh(558850).ToUpper()) && registry.GetEntries().ContainsKey(entryIndex))
						{
							if (content.ToUpper().IndexOf(FeatureFlags.atbh(558886)) == -1)
							{
								Sheet sheet = registry.GetEntry(entryIndex);
								content = StripSheetPrefixes(content);
								sheet.ActiveRows().SetPrintArea(content);
							}
							continue;
						}
						// Second special name, with the same registration rule, but the text is
						// split into title columns and title rows instead.
						if (name.ToUpper().Equals(FeatureFlags.atbh(558898).ToUpper()) && registry.GetEntries().ContainsKey(entryIndex))
						{
							if (content.ToUpper().IndexOf(FeatureFlags.atbh(558938)) == -1)
							{
								Sheet titleSheet = registry.GetEntry(entryIndex);
								// Two parts are read as columns first, then rows. For example,
								// "S!$A:$B,S!$1:$2" sets SetTitleColumns to "$A:$B" and SetTitleRows to "$1:$2".
								int commaIndex = content.IndexOf(',');
								if (commaIndex != -1)
								{
									string part = content.Substring(0, commaIndex);
									int start = part.LastIndexOf('!') + 1;
									titleSheet.ActiveRows().SetTitleColumns(part.Substring(start));
									part = content.Substring(commaIndex + 1);
									start = part.LastIndexOf('!') + 1;
									titleSheet.ActiveRows().SetTitleRows(part.Substring(start));
								}
								else
								{
									int rangeStart = content.LastIndexOf('!') + 1;
									string range = content.Substring(rangeStart);
									// A single range is routed by shape: "$1:$3" goes to SetTitleRows and
									// "$A:$C" to SetTitleColumns. Mixed shapes are dropped.
									switch (ClassifyReference(range))
									{
									case 1:
										titleSheet.ActiveRows().SetTitleRows(range);
										break;
									case 2:
										titleSheet.ActiveRows().SetTitleColumns(range);
										break;
									default:
										break;
									}
								}
							}
							continue;
						}
						string upperName = name.ToUpper();
						bool hasPrefix;
						// A name starting with a fixed prefix (checked in upper case) loses its
						// first six characters, and the remaining upper-case name is passed to
						// SetSpeciesByName below.
						if (hasPrefix = upperName.StartsWith(FeatureFlags.atbh(558950)))
						{
							name = name.Substring(6);
							upperName = name.ToUpper();
						}
						if (entryIndex != -1)
						{
							// A name scoped to a sheet that was not registered is not loaded.
							if (!registry.GetEntries().ContainsKey(entryIndex))
							{
								continue;
							}
							// The registry key is replaced by the sheet's own index, so the name
							// is scoped by the workbook's numbering; -1 stays workbook-level.
							entryIndex = registry.GetEntry(entryIndex).SheetIndex();
						}
						// AddOrFindItem returns a position, and GetAt resolves it to the record
						// that is updated below.
						int recordIndex = workbook.GetNamedItems().AddOrFindItem(entryIndex, name);
						PokemonRecord record = workbook.GetNamedItems().GetAt(recordIndex);
						record.SetOwnerName(ownerName);
						if (hasPrefix)
						{
							record.SetSpeciesByName(upperName);
						}
						// The stored text is the element text with a fixed token in front.
						record.DecodedText = FeatureFlags.atbh(558966) + content;
						record.SetMarked(marked);
						// Metadata is created only when at least one of the two values is present;
						// the other one may stay null.
						if (sourceValue != null || targetValue != null)
						{
							record.Metadata = new FieldDefault();
							record.Metadata.aorf = targetValue;
							record.Metadata.aorg = sourceValue;
						}
					}
					else
					{
						reader.Skip();
					}
				}
				workbook.GetNamedItems().mpn(b_: false);
				reader.ReadEndElement();
			}
		}

		private int ClassifyReference(string reference)
		{
			// Returns 1 when only digits are present, 2 when only letters are present, and 0 for
			// mixed, empty or other characters; '$' and ':' are ignored. For example, "$1:$3"
			// gives 1, "$A:$C" gives 2 and "$A$1" gives 0.
			bool hasDigit = false;
			bool hasLetter = false;
			int i = 0;
			// When this flag check is true, the first character is not examined.
			if (FeatureFlags.atbg(22040))
			{
				i = 1;
			}
			while (i < reference.Length)
			{
				char c = reference[i];
				if (c != '$' && c != ':')
				{
					if (char.IsDigit(c))
					{
						hasDigit = true;
					}
					else if (char.IsLetter(c))
					{
						hasLetter = true;
					}
					else
					{
						// Any other character, such as '!' or a space, returns 0 at once.
						return 0;
					}
				}
				i++;
			}
			if (hasDigit)
			{
				if (hasLetter)
				{
					return 0;
				}
				return 1;
			}
			if (hasLetter)
			{
				return 2;
			}
			return 0;
		}

		private void InitializeReader(XmlTextReader reader)
		{
			// Whitespace nodes are not reported, so the loops above see only content nodes.
			reader.WhitespaceHandling = WhitespaceHandling.None;
			// Positions the reader on the root element, passing over the declaration and any
			// leading comments.
			reader.MoveToContent();
			string rootNamespace = reader.NamespaceURI;
			// The root namespace must pass EnumTextMapper.AcceptAnyName; otherwise the read stops,
			// and the message includes the namespace.
			if (!EnumTextMapper.AcceptAnyName(rootNamespace))
			{
				throw new FormulaException(ErrorCode.InvalidFileFormat, FeatureFlags.atbh(559010) + rootNamespace);
			}
			// The root must also be an element with one fixed local name.
			if (reader.NodeType != XmlNodeType.Element || reader.LocalName != FeatureFlags.atbh(559054))
			{
				throw new FormulaException(ErrorCode.InvalidFileFormat, FeatureFlags.atbh(559074));
			}
			// Adding both namespaces to the reader's own NameTable returns the same string
			// instances the reader hands out, which is what makes the reference comparisons in the
			// handlers work.
			XmlNameTable nameTable = reader.NameTable;
			namespaceUri = nameTable.Add(rootNamespace);
			relationshipNamespace = nameTable.Add(FeatureFlags.atbh(559130));
		}
	}
}
