/*
 * Walks an XML reader over a root element and fills the workbook with named page layouts and cell
 * styles. ReadRoot stores the reader in a shared field, hands each matching child to
 * ReadPageLayout or ReadStyle, and skips every other child; those methods descend into property
 * and header/footer readers. Each reader either loops over child elements with
 * XmlHelper.WrapReader or reads attributes and then calls Skip, so the caller's loop resumes at
 * the next sibling. Because every method uses the reader field, ReadRoot must run first. Layouts
 * and styles are added to the workbook before their children are read, so later steps change the
 * stored objects.
 */
using System;
using System.Xml;
using App.Conversion;
using App.Formatting2;
using App.Spreadsheet;
using Config2;
using Markup2;
using Spreadsheet.Model;
using XmlTools;
using eq;
using k;
using ki;
using cpu;


namespace Parsing4
{
	using PageLayout = eq.PageLayout;

	/// <summary> Reads  page  layouts  and  cell  styles  into  the  workbook.
	/// </summary>
	internal class DocumentReader2
	{
		/**************************************************************/
		//
		// Constructor
		//
		internal DocumentReader2(WorkbookData workbook)
		{
			// The workbook supplies the unit ratio, font-name links, default font and the layout
			// and style collections that the readers below use and fill.
			this.workbook = workbook;
		}

		/*******************************************************************/
		//
		// Read  root  element
		//
		[Flag(true)]internal void 
		ReadRoot(XmlTextReader tr)
		{
			//  Init reader
			this.tr = tr;

			// An empty root has no children, so Skip consumes it and the method returns without
			// entering the child loop.
			if (tr.IsEmptyElement)
			{
				tr.Skip();

				return;
			}

			//  Move to 1st element
			tr.Read();

			// Read has moved onto the first child. The loop runs while WrapReader returns true,
			// and every branch must advance past the current child.
			while (XmlHelper.WrapReader(tr)) 
			{
				// The name is lowercased, so matching ignores the case of the element name.
				string  name = tr.LocalName.ToLower();

				if (name == FeatureFlags.GetString(615920))
					ReadPageLayout();
				else if (name == FeatureFlags.GetString(615946))
					ReadStyle();
				else
					tr.Skip();
			}  //  while
		}


		/****************************************************************/
		/// <summary> Method: ReadPageLayout()
		/// <summary>   
		/// <remarks>   Read  page  layout  element
		/// </remarks>  
		//
		[Flag(true)]
		private void 
		ReadPageLayout()
		{
			// When the flag check is true, the method returns without consuming the element. The
			// layout is created before the empty check, so an empty element is discarded without
			// being stored.
			if (FeatureFlags.IsSet(23376)) return;PageLayout  layout  =  new  PageLayout();

			if (tr.IsEmptyElement)
			{
				tr.Skip();

				return;
			}

			//  read  attributes
			if (tr.HasAttributes)
			{
				// Only the name attribute is kept. Iterating leaves the reader on an attribute, so
				// MoveToElement afterwards is needed before Read or Skip can act on the element.
				while (tr.MoveToNextAttribute())
				{
					if (tr.LocalName == FeatureFlags.GetString(615960))
						layout.Name = tr.Value;
				}

				//  Move  back  to  node
				tr.MoveToElement();
			}

			//---------------------------------------------------------
			if (layout.Name == null)
			{
				// A layout without a name cannot be keyed, so the element and all its children are
				// skipped.
				tr.Skip();

				return;
			}

			//  store  as  page  layout
			workbook.Drawings.PageLayouts.Add(layout.Name, layout);

			//  Move to 1st element
			tr.Read();

			// The layout is already stored, so the child readers change the stored instance. The
			// two header/footer branches differ only in the isHeader flag they pass.
			while (XmlHelper.WrapReader(tr)) 
			{
				string  name = tr.LocalName.ToLower();

				if (name == FeatureFlags.GetString(615972))
					ReadPageLayoutProperties(layout);
				else if (name == FeatureFlags.GetString(616020))
					ReadHeaderFooterStyle(layout, true);
				else if (name == FeatureFlags.GetString(616048))
					ReadHeaderFooterStyle(layout, false);
				else
					tr.Skip();
			}  //  while
		}


		/****************************************************************/
		/// <summary> Method: ReadPageLayoutProperties()
		/// <summary>   
		/// <remarks>   Read  page  layout  properties
		/// </remarks>  
		//
		[Flag(true)]
		private  void 
		ReadPageLayoutProperties(PageLayout  layout)
		{
			// All work is guarded by this flag check. When it is false, the method returns without
			// moving the reader.
			if (FeatureFlags.IsSet(23380))
			{
				bool  sizeChanged = false;

				if (tr.HasAttributes)  //read  attribute
				{
					while (tr.MoveToNextAttribute()) 
					{
						string  name = tr.LocalName;

						if (name == FeatureFlags.GetString(616076))
						{
							sizeChanged = true;
							// Width and height set sizeChanged. Lengths are divided by 72, so a
							// parse result of 144 is stored as 2.
							layout.Width = ValueConverter.ParseLengthToPoints(workbook.Ratio, tr.Value) / 72d;
						}
						else if (name == FeatureFlags.GetString(616100))
						{
							sizeChanged = true;
							layout.Height = ValueConverter.ParseLengthToPoints(workbook.Ratio, tr.Value) / 72d;
						}
						else if (name == FeatureFlags.GetString(616126))
							layout.PaperSize = int.Parse(tr.Value);
						else if (name == FeatureFlags.GetString(616150))
							layout.PrintColorMode = tr.Value.ToLower() == FeatureFlags.GetString(616514) ? ColorMode.Grayscale : ColorMode.Color;
						else if (name == FeatureFlags.GetString(616188))
							layout.TopMargin = ValueConverter.ParseLengthToPoints(workbook.Ratio, tr.Value) / 72d;
						else if (name == FeatureFlags.GetString(616212))
							layout.LeftMargin = ValueConverter.ParseLengthToPoints(workbook.Ratio, tr.Value) / 72d;
						else if (name == FeatureFlags.GetString(616242))
							layout.BottomMargin = ValueConverter.ParseLengthToPoints(workbook.Ratio, tr.Value) / 72d;
						else if (name == FeatureFlags.GetString(616268))
							layout.RightMargin = ValueConverter.ParseLengthToPoints(workbook.Ratio, tr.Value) / 72d;
						else if (name == FeatureFlags.GetString(616296))
						{
							// A numeric value sets an explicit first page number and stops
							// continued numbering. Any other value keeps continued numbering.
							if (WorkbookUtilities.IsLocalizedNumber(tr.Value))
							{
								layout.FirstPageNumber = int.Parse(tr.Value);
								layout.ContinuePageNumbering = false;
							}
							else
								layout.ContinuePageNumbering = true;
						}
						else if (name == FeatureFlags.GetString(616334))
						{
							// Percent scaling and the fit-to-pages attributes switch
							// ScaleByPercent in opposite directions, so whichever appears last in
							// attribute order decides it.
							layout.ScaleByPercent = true;

							string  scale = tr.Value;

							// When the value ends with the checked suffix, exactly one trailing
							// character is removed before the value is parsed as an invariant
							// double.
							if (scale.EndsWith(FeatureFlags.GetString(616534)))
								scale = scale.Substring(0, scale.Length - 1);

							layout.ScalePercent = ValueConverter.ParseInvariantDouble(scale);
						}
						else if (name == FeatureFlags.GetString(616354))
						{
							layout.ScaleByPercent = false;
							layout.FitToPagesWide = int.Parse(tr.Value);
						}
						else if (name == FeatureFlags.GetString(616378))
						{
							layout.ScaleByPercent = false;
							layout.FitToPagesTall = int.Parse(tr.Value);
						}
						else if (name == FeatureFlags.GetString(616402))
						{
							string  centering = tr.Value;

							// One value sets both centering flags and two others set one flag
							// each. Any other value leaves both flags unchanged.
							if (centering == FeatureFlags.GetString(616540))
							{
								layout.CenterHorizontally = true;
								layout.CenterVertically = true;
							}
							else if (centering == FeatureFlags.GetString(616552))
								layout.CenterHorizontally = true;
							else if (centering == FeatureFlags.GetString(616576))
								layout.CenterVertically = true;
						}
						else if (name == FeatureFlags.GetString(616464))
						{
							// Options are split on single spaces. Any of three tokens clears
							// DraftQuality, and tokens that match nothing are ignored.
							foreach (string option in tr.Value.Split(' '))
							{
								if (option == FeatureFlags.GetString(616596))
									layout.PrintHeadings = true;
								else if (option == FeatureFlags.GetString(616622)
									|| option == FeatureFlags.GetString(616638)
									|| option == FeatureFlags.GetString(616658))
									layout.DraftQuality = false;
								else if (option == FeatureFlags.GetString(616676))
									layout.PrintGridlines = true;
								else if (option == FeatureFlags.GetString(616694))
									layout.PrintComments = true;
							}
						}
						else if (name == FeatureFlags.GetString(616478))
							layout.PageOrder = tr.Value == FeatureFlags.GetString(616706) ? AccessLevel.Restricted : AccessLevel.Default;
					}

					//  Move  back  to  node
					tr.MoveToElement();
				}

				// UpdatePaperSize runs once after all attributes are read, so it sees both width
				// and height, and only when one of them appeared.
				if (sizeChanged)
					layout.UpdatePaperSize();

				// Skip consumes the element and any children, leaving the reader on the next
				// sibling for ReadPageLayout's loop.
				tr.Skip();
			}
		}


		/****************************************************************/
		/// <summary> Method: ReadHeaderFooterStyle()
		/// <summary>   
		/// <remarks>   Read  header  or  footer  style  element
		/// </remarks>  
		//
		[Flag(true)]
		private  void 
		ReadHeaderFooterStyle(PageLayout  layout, bool  isHeader)
		{
			// An empty header or footer element has no properties, so it is consumed and nothing
			// changes.
			if (tr.IsEmptyElement)
			{
				tr.Skip();

				return;
			}

			//  Move to 1st element
			tr.Read();

			while (XmlHelper.WrapReader(tr)) 
			{
				// Unlike the child names in ReadPageLayout, this name is not lowercased, so the
				// match is case-sensitive.
				if (tr.LocalName == FeatureFlags.GetString(616716))
					ReadHeaderFooterProperties(layout, isHeader);
				else
					tr.Skip();
			}
		}


		/****************************************************************/
		/// <summary> Method: ReadHeaderFooterProperties()
		/// <summary>   
		/// <remarks>   Read  header  or  footer  properties
		/// </remarks>  
		//
		[Flag(true)]
		private  void 
		ReadHeaderFooterProperties(PageLayout  layout, bool  isHeader)
		{
			if (FeatureFlags.IsSet(23384)) return;

			if (tr.HasAttributes)  //  read  attribute
			{
				while (tr.MoveToNextAttribute()) 
				{
					string  name = tr.LocalName;

					if (name == FeatureFlags.GetString(616768))
					{
						// isHeader chooses which height is set. Each margin attribute applies only
						// to its matching side and is ignored on the other.
						if (isHeader)
							layout.HeaderHeight = ValueConverter.ParseLengthToPoints(workbook.Ratio, tr.Value) / 72d;
						else
							layout.FooterHeight = ValueConverter.ParseLengthToPoints(workbook.Ratio, tr.Value) / 72d;
					}
					else if (name == FeatureFlags.GetString(616792))
					{
						if (isHeader)
							layout.HeaderMargin = ValueConverter.ParseLengthToPoints(workbook.Ratio, tr.Value) / 72d;
					}
					else if (name == FeatureFlags.GetString(616822) && !isHeader)
						layout.FooterMargin = ValueConverter.ParseLengthToPoints(workbook.Ratio, tr.Value) / 72d;
				}

				//  Move  back  to  node
				tr.MoveToElement();
			}

			// Skip moves past this element, so the WrapReader loop in ReadHeaderFooterStyle
			// continues with the next sibling.
			tr.Skip();
		}


		/****************************************************************/
		/// <summary> Method: ReadStyle()
		/// <summary>   
		/// <remarks>   Read  style  element
		/// </remarks>  
		//
		[Flag(true)]
		private void 
		ReadStyle()
		{
			if (FeatureFlags.IsSet(23388))
			{
				string  family = null;
				string  styleName = null;

				//  read  attributes
				if (tr.HasAttributes)
				{
					while (tr.MoveToNextAttribute()) 
					{
						string  name = tr.LocalName;

						if (name == FeatureFlags.GetString(616846))
							styleName = tr.Value;
						else if (name == FeatureFlags.GetString(616858))
							family = tr.Value;
					}

					//  Move  back  to  node
					tr.MoveToElement();
				}

				// Only non-empty styles whose family matches become cell styles. Every other style
				// element is skipped whole.
				if (family != null && family == FeatureFlags.GetString(616874) && !tr.IsEmptyElement)
				{
					// The format starts from the workbook's default font and is stored before the
					// text properties override its values.
					CellFormat  format = new CellFormat(workbook.Context.GetDefaultFont(), null, false);

					//  store  as  cell  style
					workbook.Drawings.CellStyles.Add(styleName, format);

					//  Move to 1st element
					tr.Read();

					while (XmlHelper.WrapReader(tr)) 
					{
						if (tr.LocalName == FeatureFlags.GetString(616886))
							ReadTextProperties(format);
						else
							tr.Skip();
					}
				}
				else
					tr.Skip();
			}
		}


		/****************************************************************/
		/// <summary> Method: ReadTextProperties()
		/// <summary>   
		/// <remarks>   Read  cell  style  properties
		/// </remarks>  
		//
		[Flag(true)]
		private  void 
		ReadTextProperties(CellFormat  format)
		{
			if (FeatureFlags.IsSet(23392))
			{
				if (tr.HasAttributes)  //  read  attribute
				{
					string  underline = null;

					while (tr.MoveToNextAttribute()) 
					{
						string  name = tr.LocalName.ToLower();

						if (name == FeatureFlags.GetString(616920))
						{
							// Links maps a font-name value to another string. When an entry
							// exists, the mapped name is applied instead of the raw value.
							if (workbook.Links[tr.Value] != null)
								format.ApplyFontName((string)workbook.Links[tr.Value]);
							else
								format.ApplyFontName(tr.Value);
						}
						else if (name == FeatureFlags.GetString(616942))
							format.SetBold(tr.Value.ToLower() == FeatureFlags.GetString(617194));
						else if (name == FeatureFlags.GetString(616968))
							format.SetItalic(tr.Value.ToLower() == FeatureFlags.GetString(617206));
						else if (name == FeatureFlags.GetString(616992))
							format.SetDefaultWrap(tr.Value.ToLower() == FeatureFlags.GetString(617222));
						else if (name == FeatureFlags.GetString(617042))
							format.SetFontSize(ValueConverter.ParseLengthToPoints(workbook.Ratio, tr.Value));
						else if (name == FeatureFlags.GetString(617064))
							format.SetColor(ValueConverter.ParseHexColor(tr.Value));
						else if (name == FeatureFlags.GetString(617078))
							underline = tr.Value;
						else if (name == FeatureFlags.GetString(617164))
						{
							// A value that contains a space and is not the excluded string is
							// split on spaces. A leading minus on the first part selects a
							// negative tint, otherwise a positive one; for example "-5 a" gives
							// negative and "5 a" gives positive.
							if (tr.Value.IndexOf(' ') != -1 && !tr.Value.Equals(FeatureFlags.GetString(617236)))
							{
								string[]  parts = tr.Value.Split(' ');

								if (parts.Length >= 2)
								{
									if (parts[0][0] == '-')
										format.SetNegativeTint(true);
									else
										format.SetPositiveTint(true);
								}
							}
						}

						// This check runs after every attribute, so once an underline value is
						// seen, each later attribute applies it again. A value that matches
						// neither style applies nothing.
						if (underline != null)
						{
							if (underline == FeatureFlags.GetString(617254))
								format.SetNumberFormat(UnderlineStyle.Single);
							else if (underline == FeatureFlags.GetString(617268))
								format.SetNumberFormat(UnderlineStyle.Double);
						}
					}

					//  Move  back  to  node
					tr.MoveToElement();
				}

				// Skip consumes the properties element, returning the reader to ReadStyle's loop.
				tr.Skip();
			}
		}


		/**************************************************************/
		//
		// Workbook  receiving  the  styles
		//
		private  WorkbookData workbook;
		//
		// Local  pointer  to  just  opened  document
		//
		private  XmlTextReader tr;
	}  //  class
}  //  namespace
