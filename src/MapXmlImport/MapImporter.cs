/*
 * Builds a chart-style window on a sheet from one layer element of a map XML stream, then fills it
 * from a companion XML entry in the workbook's package. ImportLayer reads the element's action
 * attribute, creates the window through CreateShape, opens "<action>.xml", lets LoadStyles refill
 * the shared styles table from its ImageData elements, and passes its Drawings elements to
 * ParseDrawings. From there control descends through Shape, Label, Legend and Name elements down
 * to Geometry, Arrowheads and Point elements, and each of these looks up its id attributes in
 * styles. Because styles is cleared for each layer, ids only resolve against the current layer's
 * file, so LoadStyles must run before the drawing parse.
 */
using System;

namespace MapXmlImport
{
	internal class MapImporter
	{
		/// <summary>
		/// Supplies the worksheet context used for unit conversions and the package archive
		/// (Layout) that OpenEntry reads companion files from.
		/// </summary>
		private Spreadsheet.Model.WorkbookData workbook;
		/// <summary>
		/// Maps each Image element's id attribute to its parsed StyleDefinition; LoadStyles clears
		/// and refills it for each layer. The Hashtable indexer yields null for an unknown id, so
		/// only the lookups that test for null tolerate a reference to a missing style.
		/// </summary>
		private System.Collections.Hashtable styles;

		/// <summary>
		/// The styles table starts empty and is filled only by LoadStyles, so no style lookup
		/// resolves before the first ImportLayer call.
		/// </summary>
		internal MapImporter(Spreadsheet.Model.WorkbookData data)
		{
			workbook = data;
			styles = new System.Collections.Hashtable();
		}

		/// <summary>
		/// Expects the reader on a layer element and hshArrows to hold source, top, bottom, left
		/// and right entries. An element without attributes is skipped and no window is created.
		/// Otherwise the window is created before the companion file is read, because the drawing
		/// parse writes into that window.
		/// </summary>
		internal void ImportLayer(Spreadsheet3.Sheet sheet, int width, int height, System.Collections.Hashtable hshArrows, System.Xml.XmlTextReader rdr)
		{
			if(rdr.HasAttributes == true)
			{
				biz.StyleDefinition style = new biz.StyleDefinition();
				while(rdr.MoveToNextAttribute () == true)
				{
					// Attribute names are matched case-insensitively. Only action is used; if it
					// appears more than once, the last value is kept in style.
					switch(rdr.LocalName.ToLower())
					{
						case "action":
							style.SetAction (App.Conversion.ValueConverter.StripLeadingPrefix(rdr.Value));
							break;
					}
				}
				// The loop leaves the reader on an attribute node. Moving back to the element
				// makes the final Skip step over the whole element rather than start from an
				// attribute.
				rdr.MoveToElement (); //return to element

				bpr.ChartModel2 shape = this.CreateShape(sheet, hshArrows, style, width, height);
				// Cleared here and set true only by a Legend element in ParseShapeChildren, so
				// after import the flag shows whether a Legend was seen.
				shape.SetUpdated (false);

				//process related xml
				System.IO.Stream strInfo = this.OpenEntry(style.GetAction () + ".xml");
				// The entry name is the action value plus ".xml". OpenEntry yields null when the
				// archive has no entry of that name, and that result is handed straight to the
				// loader.
				System.Xml.XmlDocument xmlinfo = App.Xml.XmlHelper.LoadXmlFromStream(strInfo);

				System.Xml.XmlNodeList nlstImageData = xmlinfo.GetElementsByTagName("ImageData");
				// Styles must be loaded before ParseDrawings, because shape, label, geometry and
				// arrowhead handling all look up ids in the table this fills.
				this.LoadStyles(nlstImageData);

				System.Xml.XmlNodeList nlstDrawings = xmlinfo.GetElementsByTagName("Drawings");
				this.ParseDrawings(nlstDrawings, shape);
				
			}
			// Runs whether or not the element had attributes, so the caller's read loop resumes at
			// the next sibling.
			rdr.Skip ();
		}

		/// <summary>
		/// Creates the window in one of two ways. Without a source entry, the window is placed by
		/// the four pixel edges. With one, the text after the last backslash is parsed as a cell
		/// address, and the window is added with width, height and that address. Both paths then
		/// make the same edges-or-size call and return the window at the new index.
		/// </summary>
		private bpr.ChartModel2 CreateShape(Spreadsheet3.Sheet sheet, System.Collections.Hashtable hshArrows, biz.StyleDefinition style, int width, int height)
		{
			int nLeft = -1;
			int nRight = -1;

			// A missing source key gives null here and selects the edge-based path; for example
			// "maps\C4" becomes "C4".
			string strSouperHref = this.GetFileName((string)hshArrows["source"]);
			
			// Each value goes through ToString, so the table may hold strings or numbers. A
			// missing key yields null, and ToString then throws. The pixel result is truncated by
			// the int cast.
			int nTop = (int)Spreadsheet.Xml.XmlImporter.ToPixels(hshArrows["top"].ToString());
			int nBottom = (int)Spreadsheet.Xml.XmlImporter.ToPixels(hshArrows["bottom"].ToString());
			int nLeft2 = (int)Spreadsheet.Xml.XmlImporter.ToPixels(hshArrows["left"].ToString());
			int nRight2 = (int)Spreadsheet.Xml.XmlImporter.ToPixels(hshArrows["right"].ToString());
			int nidx = -1;
			// nLeft and nRight stay -1 on this path; only ParseCellAddress below fills them.
			if(strSouperHref == null)
			{
				nidx = sheet.Windows ().AddWindow(style.GetKind (), nTop, nBottom, nLeft2, nRight2);
				bpr.ChartModel2 shape = sheet.Windows ().GetWindowAt(nidx);
				// Arguments go in the order width, bottom, height, top, right, left; keep this
				// order when editing either call.
				shape.GetChartObject ().SetEdgesOrSize(width,nBottom,height,nTop,nRight2,nLeft2);
				return shape;
			}
			
			// Parses the cell address text into the two out values that AddCustomWindow receives.
			App.Spreadsheet3.SpreadsheetUtils.ParseCellAddress(strSouperHref,out nLeft,out nRight);
			nidx = sheet.Windows ().AddCustomWindow(style.GetKind (), width, height,nLeft, nRight);
			bpr.ChartModel2 mcShape =sheet.Windows ().GetWindowAt(nidx);
			mcShape.GetChartObject ().SetEdgesOrSize(width,nBottom,height,nTop,nRight2,nLeft2);
			return mcShape;
		}


		/// <summary>
		/// Walks the direct children of each Drawings element and hands the child nodes of any
		/// DrawingElements element to ParseDrawingElements. Other element names are ignored.
		/// </summary>
		private void ParseDrawings( System.Xml.XmlNodeList nlstDrawings, bpr.ChartModel2 mcShape)
		{
			for(int i =0;i<nlstDrawings.Count;i++)
			{
				System.Xml.XmlElement xmlel = (System.Xml.XmlElement)nlstDrawings[i];
				System.Xml.XmlNodeList nlist = xmlel.ChildNodes;
				for(int j =0;j<nlist.Count;j++)
				{
					// Only XmlText nodes are skipped. Any other non-element child, such as a
					// comment, would fail the cast on the next line.
					if(nlist[j] is System.Xml.XmlText)continue;
					System.Xml.XmlElement son = (System.Xml.XmlElement)nlist[j];
					switch(son.LocalName)
					{
						case "DrawingElements":
							ParseDrawingElements(son.ChildNodes,mcShape);
							break;
					}
				}
			}
		}


		/// <summary>
		/// Applies each Shape element to the single window: chart type, left and top in points,
		/// fill color, then its children. A later Shape overwrites the type and position set by an
		/// earlier one.
		/// </summary>
		private void ParseDrawingElements( System.Xml.XmlNodeList nlstDrawings, bpr.ChartModel2 mcShape)
		{
			for(int i =0; i<nlstDrawings.Count;i++ )
			{
				if(nlstDrawings[i] is System.Xml.XmlText)continue;
				System.Xml.XmlElement xmlel = (System.Xml.XmlElement)nlstDrawings[i];
				switch(xmlel.LocalName)
				{
					case "Shape":
						string type = Converters2.EnumTextMapper.GetAttributeValue (xmlel,"Type");
						// A NameRef shape returns from the method instead of continuing, so no
						// Shape siblings after it are processed either.
						if(type == "NameRef")return;

						mcShape.SetChartType (ParseShapeType (type));//set the drawing shape

						// ParseLength strips a pt or em suffix and the cast truncates, so "12.7pt"
						// gives 12.
						mcShape.GetChartObject ().SetLeftInPoints ((int)ParseLength(Converters2.EnumTextMapper.GetAttributeValue (xmlel,"Left")));
						mcShape.GetChartObject ().SetTopInPoints ((int)ParseLength(Converters2.EnumTextMapper.GetAttributeValue (xmlel,"Top")));

						string strFill = Converters2.EnumTextMapper.GetAttributeValue (xmlel,"Fill");//fillcolor object
						if(IsBlank (strFill) == false)
						{
							// The Fill id must name a loaded style, because the result is used
							// without a null test. A style whose image color is empty gives a
							// white fill.
							biz.StyleDefinition res = (biz.StyleDefinition)this.styles[strFill];
							if(res.GetImageColor ().IsEmpty == false)//fillcolor
								mcShape.GetChartArea ().GetArea ().SetForegroundColor (res.GetImageColor ());
							else
								mcShape.GetChartArea ().GetArea ().SetForegroundColor (System.Drawing.Color.White);
						}
						// Children are parsed after type and position are set. The Name branch
						// reads GetChartType to remap it, and the label, legend and plot positions
						// are scaled against the chart object's size.
						this.ParseShapeChildren(xmlel.ChildNodes,mcShape);
						break;
				}	
			}
		}

		/// <summary>
		/// Handles three kinds of Shape children: Label (title font, rotation, position and tips),
		/// Legend (category and position) and Name (plot area geometry, chart type remap and the
		/// geometry subtree). Each position goes through ParseLength, CentimetersToInches and
		/// ScaleX or ScaleY, and is then truncated to int.
		/// </summary>
		private void ParseShapeChildren( System.Xml.XmlNodeList nlstDrawings, bpr.ChartModel2 mcShape)
		{
			for(int i =0; i<nlstDrawings.Count;i++)
			{
				if(nlstDrawings[i] is System.Xml.XmlText)continue;
				System.Xml.XmlElement xmlel = (System.Xml.XmlElement)nlstDrawings[i];
				
				switch(xmlel.LocalName)
				{
					case "Label":
						string strTextStyle = Converters2.EnumTextMapper.GetAttributeValue (xmlel,"StyleRef");
						if(IsBlank (strTextStyle) == false)
						{
							biz.StyleDefinition textStyle = (biz.StyleDefinition)this.styles[strTextStyle];
							// Font and rotation are taken only from a style that exists. The label
							// position attributes below are read only when a StyleRef is present.
							if(textStyle != null)
								mcShape.GetTitle ().Font.CopyFrom (textStyle.GetFont ());
							// NormalizeAngle folds the rotation, so 300 becomes 60.
							if((textStyle != null) && (IsBlank (textStyle.qxh ()) == false))
								mcShape.GetTitle ().SetRotationAngle (this.NormalizeAngle (textStyle.qxh ()));

							string textLeft = Converters2.EnumTextMapper.GetAttributeValue (xmlel,"Left");
							if(IsBlank (textLeft) == false)mcShape.GetTitle ().X = (int)this.ScaleX(mcShape,App.Conversion.ValueConverter.CentimetersToInches(this.ParseLength(textLeft)));

							string textTop = Converters2.EnumTextMapper.GetAttributeValue (xmlel,"Top");
							if(IsBlank (textTop) == false)mcShape.GetTitle ().Y = (int)this.ScaleY(mcShape,App.Conversion.ValueConverter.CentimetersToInches(this.ParseLength(textTop)));
						}
						// Tips are parsed whether or not the label had a StyleRef.
						this.ParseTips(xmlel.ChildNodes,mcShape);
						break;
					case "Legend":
						string strCategory = Converters2.EnumTextMapper.GetAttributeValue (xmlel,"Category");
						// ParseCategory maps unknown names to a fallback value, so any non-blank
						// category gets applied.
						if(IsBlank (strCategory) == false)mcShape.GetLegend ().scg (this.ParseCategory (strCategory));

						string legendLeft = Converters2.EnumTextMapper.GetAttributeValue (xmlel,"Left");
						if(IsBlank (legendLeft) == false)mcShape.GetLegend ().X = (int)this.ScaleX(mcShape,App.Conversion.ValueConverter.CentimetersToInches(this.ParseLength(legendLeft)));

						string legendTop = Converters2.EnumTextMapper.GetAttributeValue (xmlel,"Top");
						if(IsBlank (legendTop) == false)mcShape.GetLegend ().Y = (int)this.ScaleY(mcShape,App.Conversion.ValueConverter.CentimetersToInches(this.ParseLength(legendTop)));

						// Marks the window as updated; this is the only place in this class that
						// sets the flag true.
						mcShape.SetUpdated (true);
						break;
					case "Name":
						string arrow = Converters2.EnumTextMapper.GetAttributeValue (xmlel,"StyleRef");
						// UnrotatedLeft is converted with ConvertPath, but UnrotatedTop is kept
						// raw. Both travel to ParseGeometry, where they become the path and the
						// End/Start/Both mode for ExpandPoints.
						string strLeft = ConvertPath(Converters2.EnumTextMapper.GetAttributeValue (xmlel,"UnrotatedLeft"));
						string strTop = Converters2.EnumTextMapper.GetAttributeValue (xmlel,"UnrotatedTop");

						string left = Converters2.EnumTextMapper.GetAttributeValue (xmlel,"Left");
						if(IsBlank (left) == false)mcShape.GetPlotArea ().X = (int)this.ScaleX(mcShape,App.Conversion.ValueConverter.CentimetersToInches(this.ParseLength(left)));

						string top = Converters2.EnumTextMapper.GetAttributeValue (xmlel,"Top");
						if(IsBlank (top) == false)mcShape.GetPlotArea ().Y = (int)this.ScaleY(mcShape,App.Conversion.ValueConverter.CentimetersToInches(this.ParseLength(top)));
						
						string wide = Converters2.EnumTextMapper.GetAttributeValue (xmlel,"Right");
						// Width is Right minus Left before conversion, so both attributes must
						// parse here, even though Left alone is optional above. For example, Left
						// "1" and Right "4" give 3 before scaling. Height below works the same way
						// with Bottom and Top.
						mcShape.GetPlotArea (). Width = (int)this.ScaleX(mcShape,App.Conversion.ValueConverter.CentimetersToInches(this.ParseLength(wide)-this.ParseLength(left)));

						string height = Converters2.EnumTextMapper.GetAttributeValue (xmlel,"Bottom");
						mcShape.GetPlotArea (). Height = (int)this.ScaleY(mcShape,App.Conversion.ValueConverter.CentimetersToInches(this.ParseLength(height)-this.ParseLength(top)));

						string rotate = Converters2.EnumTextMapper.GetAttributeValue (xmlel,"Angle");
						// The Angle text is passed through unparsed.
						mcShape.GetPlotArea ().method_44(rotate);

						// Without a StyleRef, the chart type is left as is and the Geometry,
						// Arrowheads and ImageData children are not parsed at all.
						if(IsBlank (arrow) == false)
						{
							biz.StyleDefinition line = (biz.StyleDefinition)this.styles[arrow];
							if(line.IsLine () == true)
							{
								// A line style remaps only four base types. Type 0 becomes 3, and
								// type 14 becomes 9 or 18 depending on IsTextShape; every other
								// type stays unchanged.
								switch(mcShape.GetChartType ())
								{
									case (ckw.ActionCode)14:
										if(line.IsTextShape () == true)
											mcShape.SetChartType ((ckw.ActionCode)9);
										else
											mcShape.SetChartType ((ckw.ActionCode)18);
										break;
									case (ckw.ActionCode)0:
										mcShape.SetChartType ((ckw.ActionCode)3);
										break;
									case (ckw.ActionCode)44:
										mcShape.SetChartType ((ckw.ActionCode)45);
										break;
									case (ckw.ActionCode)37:
										mcShape.SetChartType ((ckw.ActionCode)43);
										break;
								}
							}
							// NotEditable comes from the StructurallyNoEditable option read in
							// ParseStyle.
							mcShape.SetRightAngleAxes (line.IsNotEditable ());
							// The remapped type matters downstream, because ResolveArrowType and
							// ApplyPointStyles both branch on GetChartType.
							this.ParseGeometry (xmlel.ChildNodes,mcShape,line,strLeft,strTop);
						}
						break;
				}
			}
		}

		/// <summary>
		/// Expresses a length as a share of the chart object's width in units of 1/4000; for
		/// example, 1.5 on a 300-point-wide object gives 20.
		/// </summary>
		private double ScaleX(bpr.ChartModel2 shape, double shpsize)
		{
			return shpsize*4000/shape.GetChartObject ().GetWidthInPoints ();
		}

		/// <summary>
		/// Works like ScaleX but against the height; for example, 2 on a 400-point-tall object
		/// gives 20.
		/// </summary>
		private double ScaleY(bpr.ChartModel2 shape, double shpsize)
		{
			return shpsize*4000/shape.GetChartObject ().GetHeightInPoints ();
		}

		/// <summary>
		/// Copies the text of each Tip child into the title; with several Tip elements, the last
		/// one's text remains.
		/// </summary>
		private void ParseTips( System.Xml.XmlNodeList nlstDrawings, bpr.ChartModel2 mcShape)
		{
					
			for(int i =0;i<nlstDrawings.Count;i++)
			{
				if(nlstDrawings[i] is System.Xml.XmlText)continue;
				System.Xml.XmlElement xmlel = (System.Xml.XmlElement)nlstDrawings[i];
				switch(xmlel.LocalName)
				{
					case "Tip":
						mcShape.GetTitle ().ruy = xmlel.InnerText;
						break;
				}
			}
		}

		/// <summary>
		/// Walks a Name element's children. Geometry formats the axis chosen by geoType and records
		/// the first end-point string. Arrowheads adds one series entry per element and attaches it
		/// to a plot group. ImageData colors the plot area or the axis area. After the loop, a
		/// recorded end-point string that is not a color path becomes the series collection's plain
		/// value.
		/// </summary>
		private void ParseGeometry( System.Xml.XmlNodeList nlstDrawings, bpr.ChartModel2 mcShape, biz.StyleDefinition linestyle, string left, string top)
		{
			// Pre-incremented for each Arrowheads element, so the first gets 0; it numbers the new
			// entry and indexes arrPointStrs.
			int level = -1;

			bool iLine = linestyle.IsLine ();

			// lp keeps the first non-null end point across Geometry elements, while ep is reset by
			// each ParseGeometryChildren call.
			string lp = null;
			string ep = null;
			// Built on the first Arrowheads element that lacks a Tip2 path, then reused for later
			// ones.
			string[] arrPointStrs = null;

			for(int i =0; i<nlstDrawings.Count;i++)
			{
				if(nlstDrawings[i] is System.Xml.XmlText)continue;
				System.Xml.XmlElement xmlel = (System.Xml.XmlElement)nlstDrawings[i];
				
				switch(xmlel.LocalName)
				{
					case "Geometry":
						string geoType = Converters2.EnumTextMapper.GetAttributeValue (xmlel,"geoType");	
						string styleRef = Converters2.EnumTextMapper.GetAttributeValue (xmlel,"StyleRef");
						
						if(IsBlank (styleRef) == false)
						{
							biz.StyleDefinition lineSty =  (biz.StyleDefinition)this.styles[styleRef];
							if(lineSty != null)
							{
								// geoType selects the axis: Middle the category axis, Ends the
								// value axis, Start the secondary category axis, Both the
								// secondary value axis. Any other value formats nothing.
								switch(geoType)
								{
									case "Middle":
										mcShape.GetCategoryAxis ().GetGridlines ().SetForegroundColor (lineSty.GetLinkColor ());//fill_Stroke
										mcShape.GetCategoryAxis ().GetGridlines ().SetCapStyle (lineSty.GetCapStyle ());
										mcShape.GetCategoryAxis ().GetTickLabels ().GetTextFormatter ().SetFontSize (lineSty.GetFont ().GetFontSizeRounded ());
										mcShape.GetCategoryAxis ().SetReference (lineSty.GetTextGap ());
										// Rotation is applied only when qxh returns text;
										// NormalizeRotation folds 200, for example, into -20.
										if(lineSty.qxh ()!= null)
											mcShape.GetCategoryAxis ().GetTickLabels ().SetRotationAngle (NormalizeRotation(lineSty.qxh ()));
										break;
									case "Ends":
										mcShape.GetValueAxis ().GetGridlines ().SetForegroundColor (lineSty.GetLinkColor ());//fill_Stroke
										mcShape.GetValueAxis ().GetGridlines ().SetCapStyle (lineSty.GetCapStyle ());
										mcShape.GetValueAxis ().GetTickLabels ().GetTextFormatter ().SetFontSize (lineSty.GetFont ().GetFontSizeRounded ());
										mcShape.GetValueAxis ().SetReference (lineSty.GetTextGap ());
										if(lineSty.qxh ()!= null)
											mcShape.GetValueAxis ().GetTickLabels ().SetRotationAngle (NormalizeRotation(lineSty.qxh ()));
										break;
									case "Start":
										mcShape.GetSecondaryCategoryAxis ().GetGridlines ().SetForegroundColor (lineSty.GetLinkColor ());//fill_Stroke
										mcShape.GetSecondaryCategoryAxis ().GetGridlines ().SetCapStyle (lineSty.GetCapStyle ());
										mcShape.GetSecondaryCategoryAxis ().GetTickLabels ().GetTextFormatter ().SetFontSize (lineSty.GetFont ().GetFontSizeRounded ());
										mcShape.GetSecondaryCategoryAxis ().SetReference (lineSty.GetTextGap ());
										if(lineSty.qxh ()!= null)
											mcShape.GetSecondaryCategoryAxis ().GetTickLabels ().SetRotationAngle (NormalizeRotation(lineSty.qxh ()));
										break;
									case "Both":
										mcShape.GetSecondaryValueAxis ().GetGridlines ().SetForegroundColor (lineSty.GetLinkColor ());//fill_Stroke
										mcShape.GetSecondaryValueAxis ().GetGridlines ().SetCapStyle (lineSty.GetCapStyle ());
										mcShape.GetSecondaryValueAxis ().GetTickLabels ().GetTextFormatter ().SetFontSize (lineSty.GetFont ().GetFontSizeRounded ());
										mcShape.GetSecondaryValueAxis ().SetReference (lineSty.GetTextGap ());
										if(lineSty.qxh ()!= null)
											mcShape.GetSecondaryValueAxis ().GetTickLabels ().SetRotationAngle (NormalizeRotation(lineSty.qxh ()));
										break;
								}
							}
						}
						// Children are parsed even when StyleRef is blank or unknown; geoType is
						// passed on for gridline and title selection.
						this.ParseGeometryChildren (xmlel.ChildNodes,mcShape,geoType,out ep);
						if(lp == null)
							lp = ep;
						break;
					case "Arrowheads":
						// An id with no loaded style gives a null arrowStyle. The formatting block
						// below tests for that, but ApplyPointStyles reads the style for every
						// Point child, and some ResolveArrowType cases read it too.
						string strArrowStyle = Converters2.EnumTextMapper.GetAttributeValue (xmlel,"ArrowStyleID");
						biz.StyleDefinition arrowStyle = (biz.StyleDefinition)this.styles[strArrowStyle];
						string strEp = this.ConvertPath (Converters2.EnumTextMapper.GetAttributeValue (xmlel,"Tip2"));
						string strArrow = Converters2.EnumTextMapper.GetAttributeValue (xmlel,"Type2");
						string strVisible = Converters2.EnumTextMapper.GetAttributeValue (xmlel,"Visible");

						// One new entry is created per Arrowheads element, numbered by level in
						// document order.
						ae.Cell u = new ae.Cell(workbook.Context.Worksheets(), mcShape.GetSeriesCollection (), ++level);

						ckw.ActionCode uType =  mcShape.GetChartType ();

						string strUpDown = Converters2.EnumTextMapper.GetAttributeValue (xmlel,"UpDownRightLeft");
						if(IsBlank (strUpDown) == false)u.SetName (@"\up"+App.Conversion.ValueConverter.CollapseDuplicatePair(strUpDown));
						
						// Type 36 is kept as is; any other window type is resolved from Type2 and
						// the two styles.
						if( mcShape.GetChartType () != (ckw.ActionCode)36)
							uType =  ResolveArrowType (mcShape,strArrow,linestyle,arrowStyle, iLine);

						bool visible = strVisible == "true";
						// Reuses a plot group with the same type and visibility. The loop does not
						// stop at a match, so the last matching group wins.
						for(int i2 = 0;i2<mcShape.GetPlotGroups ().Count ; i2++)
						{
							if( (mcShape.GetPlotGroups ().GetAt (i2).Kind == uType)
								&& (visible == mcShape.GetPlotGroups ().GetAt (i2).Visible))
								u.SetGroup (mcShape.GetPlotGroups ().GetAt (i2));
						}
						// With no match, a group with that type and visibility is created,
						// inserted through AddSorted and attached to the entry.
						if(u.GetGroup () == null)
						{
							App.Shapes3.ShapeModel nh = new App.Shapes3.ShapeModel(mcShape.GetPlotGroups (),uType, visible);
							mcShape.GetPlotGroups ().AddSorted (nh);
							u.SetGroup (nh);

						}
						u.SetActionCode (uType);

						// uploadTime is treated as an angle: p1 = 90 - angle, wrapped by 360 once
						// when negative, so 120 gives 330 and 45 gives 45. Text that int.Parse
						// rejects is swallowed by the empty catch and leaves the slice angle
						// unset.
						if((linestyle.GetUploadTime () != null)&&("".Equals (linestyle.GetUploadTime ()) == false) )
						{
							try
							{
								int angle = int.Parse (linestyle.GetUploadTime ());
								int p1 = 90 - angle;
								if(p1<0) p1 = 360 + p1;
								u.SetFirstSliceAngle ((short)p1);

							}
							catch {}
						}						

						// Tip2 is set first. Only when it is null does an ExpandPoints entry for
						// this level replace it, and only if a converted UnrotatedLeft exists.
						u.SetValuesFormula (strEp);
						if(strEp == null)
						{
							if(left != null)
							{
								if(arrPointStrs == null)
									arrPointStrs = this.ExpandPoints (left, top);
								// Indexed by level, so the expansion must have an entry for every
								// Arrowheads element reached; for a blank path ExpandPoints
								// returns null.
								u.SetValuesFormula (arrPointStrs[level]);
							}
						}
						// The entry joins the collection before its formatting is set.
						mcShape.GetSeriesCollection ().AddCell (u);

						// Each property is copied only when it differs from its unset value: an
						// empty color, cap style 6 (the ParseCapStyle fallback), size 0 or
						// distance kind 8.
						if(arrowStyle != null)
						{
							if(arrowStyle.GetImageColor ().IsEmpty == false)
								u.GetArea ().SetForegroundColor (arrowStyle.GetImageColor ());
							if(arrowStyle.GetLinkColor ().IsEmpty == false)
								u.GetLine ().SetForegroundColor (arrowStyle.GetLinkColor ());
							if(arrowStyle.GetCapStyle () != (ls.CapStyle)6)
								u.GetLine ().SetCapStyle (arrowStyle.GetCapStyle ());
							if(arrowStyle.GetSize () != 0)
								u.GetLine ().SetWeightInPoints (arrowStyle.GetSize ());
							if(arrowStyle.GetDistanceFromPath () != (bdb.DataKind)8)
								u.GetDataLabels ().SetPosition (arrowStyle.GetDistanceFromPath ());
							u.GetDataLabels ().SetSeparator (arrowStyle.GetLegend ());
							if(arrowStyle.IsRotatable ())
								u.GetDataLabels ().SetWriteAllFlags (true);
							if(arrowStyle.IsLinePath ())
								u.GetDataLabels ().SetContent ((beh.LabelContentCode)5, true);
							// NameRef Both enables label contents 1 and 2, Start only 1 and Ends
							// only 2; the comparisons are exact and case-sensitive.
							if(arrowStyle.GetNameRef () == "Both")
							{
								u.GetDataLabels ().SetContent ((beh.LabelContentCode)1, true);
								u.GetDataLabels ().SetContent ((beh.LabelContentCode)2, true);
							}
							else if(arrowStyle.GetNameRef () == "Start")
								u.GetDataLabels ().SetContent ((beh.LabelContentCode)1, true);
							else if(arrowStyle.GetNameRef () == "Ends")
								u.GetDataLabels ().SetContent ((beh.LabelContentCode)2, true);
						}
						// Point children then style individual points and the marker, with
						// arrowStyle as the base style.
						this.ApplyPointStyles (xmlel.ChildNodes,mcShape,u,arrowStyle);
						break;
					case "ImageData":

						// The nameRef id must name a loaded style. Its image color fills the
						// Y-axis area for windows with depth and the plot area otherwise. If the
						// color is empty or ImageX is "No", that area is filled white.
						string image = Converters2.EnumTextMapper.GetAttributeValue (xmlel,"nameRef");
						if(IsBlank (image) == false)
						{
							biz.StyleDefinition imageinfo = (biz.StyleDefinition)this.styles[image];
							if((imageinfo.GetImageColor ().IsEmpty == false) && (imageinfo.GetImageX () != "No"))
							{
								if(mcShape.HasDepth () == true)
									mcShape.PeekYAxisArea ().SetForegroundColor (imageinfo.GetImageColor ());
								else
									mcShape.GetPlotArea ().GetArea ().SetForegroundColor (imageinfo.GetImageColor ());
							}
							else
							{
								if(mcShape.HasDepth () == true)
									mcShape.PeekYAxisArea ().SetForegroundColor (System.Drawing.Color.White);
								else
									mcShape.GetPlotArea ().GetArea ().SetForegroundColor (System.Drawing.Color.White);
							}
							// The area's line color is set only when the style has a link color.
							if(imageinfo.GetLinkColor ().IsEmpty == false)
							{
								if(mcShape.HasDepth () == true)
									mcShape.PeekYAxisArea ().GetLine ().SetForegroundColor (imageinfo.GetLinkColor ());
								else
									mcShape.GetPlotArea ().GetLine ().SetForegroundColor (imageinfo.GetLinkColor ());
							}
						}
						break;
				
				}
			}

			// lp is the raw EndPoint text; IsColorPath screens out rgb values before the text is
			// converted.
			if((IsBlank (lp)==false) && (IsColorPath (lp) == false))mcShape.GetSeriesCollection ().SetPlainValue (this.ConvertPath (lp));
				// Runs unconditionally; despite its indentation, the preceding if does not govern
				// it.
				mcShape.SetPlotVisibleOnly (false);
		}

		/// <summary>
		/// Scans a Geometry element's children. Polyline colors the major gridlines of the axis
		/// chosen by geo. Line passes its Point children to ParsePoints. EndPoint stores its Points
		/// attribute in ep; with several EndPoint elements, the last one wins.
		/// </summary>
		private void ParseGeometryChildren( System.Xml.XmlNodeList nlstfather, bpr.ChartModel2 mcShape, string geo, out string ep)
		{
			ep = null;
			for(int k =0;k<nlstfather.Count;k++)
			{
				if(nlstfather[k] is System.Xml.XmlText)continue;
				System.Xml.XmlElement item2 = (System.Xml.XmlElement)nlstfather[k];
				switch(item2.LocalName)
				{
					case "Polyline":
						string lineend = Converters2.EnumTextMapper.GetAttributeValue (item2,"end");
						if(IsBlank (lineend) == false)
						{
							// The end id must name a loaded style, because its link color is read
							// without a null test. A geo value outside the four names changes
							// nothing.
							biz.StyleDefinition lineSty =  (biz.StyleDefinition)this.styles[lineend];
							switch(geo)
							{
								case "Middle":
									mcShape.GetCategoryAxis ().GetMajorGridlines ().SetForegroundColor (lineSty.GetLinkColor ());//fill_Stroke
									break;
								case "Ends":
									mcShape.GetValueAxis ().GetMajorGridlines ().SetForegroundColor (lineSty.GetLinkColor ());//fill_Stroke
									break;
								case "Start":
									mcShape.GetSecondaryCategoryAxis ().GetMajorGridlines ().SetForegroundColor (lineSty.GetLinkColor ());//fill_Stroke
									break;
								case "Both":
									mcShape.GetSecondaryValueAxis ().GetMajorGridlines ().SetForegroundColor (lineSty.GetLinkColor ());//fill_Stroke
									break;
							}
						}
						break;
					case "Line":
						string type = Converters2.EnumTextMapper.GetAttributeValue (item2,"Type");
						// The Line element's Type attribute is a style id, which ParsePoints uses
						// for title rotation.
						this.ParsePoints (item2.ChildNodes,mcShape,geo,type);
						break;
					case "EndPoint":
						ep = Converters2.EnumTextMapper.GetAttributeValue (item2,"Points");
						break;
				}
			}
		}

		/// <summary>
		/// Sets axis title text from Point elements when geo is Tip, Tip2, Tip3 or Tip4, targeting
		/// the category, value, secondary category and secondary value axes in that order. With
		/// several Points the last text stays; other geo values leave the titles untouched.
		/// </summary>
		private void ParsePoints( System.Xml.XmlNodeList nlstDrawings, bpr.ChartModel2 mcShape,string geo,string type)
		{
			for(int i =0;i<nlstDrawings.Count;i++)
			{
				if(nlstDrawings[i] is System.Xml.XmlText)continue;
				System.Xml.XmlElement geop = (System.Xml.XmlElement)nlstDrawings[i];
				switch(geop.LocalName)
				{
					case "Point":
						// The style is optional here; rotation is applied only when it exists and
						// has qxh text, folded by NormalizeAngle.
						biz.StyleDefinition defSty = (biz.StyleDefinition)this.styles[type];
						switch(geo)
						{
							case "Tip":
								mcShape.GetCategoryAxis ().GetTitle ().ruy = geop.InnerText;
								if ((defSty != null) && (IsBlank (defSty.qxh ())== false)) mcShape.GetCategoryAxis ().GetTitle ().SetRotationAngle (NormalizeAngle(defSty.qxh ()));
								break;
							case "Tip2":
								mcShape.GetValueAxis ().GetTitle ().ruy = geop.InnerText;
								if ((defSty != null) && (IsBlank (defSty.qxh ())== false)) mcShape.GetValueAxis ().GetTitle ().SetRotationAngle (NormalizeAngle(defSty.qxh ()));
								break;
							case "Tip3":
								mcShape.GetSecondaryCategoryAxis ().GetTitle ().ruy = geop.InnerText;
								if ((defSty != null) && (IsBlank (defSty.qxh ())== false)) mcShape.GetSecondaryCategoryAxis ().GetTitle ().SetRotationAngle (NormalizeAngle(defSty.qxh ()));
								break;
							case "Tip4":
								mcShape.GetSecondaryValueAxis ().GetTitle ().ruy = geop.InnerText;
								if (defSty != null && (IsBlank (defSty.qxh ())== false)) mcShape.GetSecondaryValueAxis ().GetTitle ().SetRotationAngle (NormalizeAngle(defSty.qxh ()));
								break;
						}
						break;
				}
			}
		}
		
		/// <summary>
		/// Walks an Arrowheads element's children, with re as the running point index within entry
		/// u. Point elements use Y as a repeat count and X as a point style id. A elements leave re
		/// unchanged, and any other element advances it by one. Chart types 60, 37, 38 and 39 are
		/// styled through the entry's marker, and every other type through per-point label colors.
		/// </summary>
		private void ApplyPointStyles( System.Xml.XmlNodeList nlstDrawings, bpr.ChartModel2 mcShape, ae.Cell u, biz.StyleDefinition res)
		{
			int re = 0;
			for(int i =0;i<nlstDrawings.Count;i++)
			{
				if(nlstDrawings[i] is System.Xml.XmlText)continue;
				System.Xml.XmlElement loc = (System.Xml.XmlElement)nlstDrawings[i];
				switch(loc.LocalName)
				{
					case "A":
						break;
					case "Point":
						string left = Converters2.EnumTextMapper.GetAttributeValue (loc,"X");
						string top = Converters2.EnumTextMapper.GetAttributeValue (loc,"Y");
						// res must be non-null for every Point. When its ImageY is "Left", the
						// area format of the point at the current re is hidden before any branch
						// runs, which affects only the first point of a counted run.
						string side = res.GetImageY ();
						if(side == "Left")
							u.GetPoints ().GetItem (re).GetAreaFormat ().SetVisible (false);
						// Neither X nor Y: style exactly one point, then advance re.
						if((IsBlank (top) == true) && (IsBlank (left) == true))
						{
							if((mcShape.GetChartType () != (ckw.ActionCode)60) 
								&& (mcShape.GetChartType () != (ckw.ActionCode)37) 
								&& (mcShape.GetChartType () != (ckw.ActionCode)38)
								&& (mcShape.GetChartType () != (ckw.ActionCode)39))
							{
								if(res.GetImageColor ().IsEmpty == false)
									u.GetPoints ().GetItem (re).GetLabelStyle ().SetForegroundColor (res.GetImageColor ());
							}
							else
							{
								
								// The marker calls take no point index, so they style the whole
								// entry. The create time is rounded to pixels for the font size,
								// and a path length of 0.25 gives transparency 0.75.
								if(res.GetLinkColor ().IsEmpty == false)
									u.GetMarker ().SetTextColor (res.GetLinkColor ());
								if(res.GetImageColor ().IsEmpty == false)
									u.GetMarker ().SetFillColor (res.GetImageColor ());
								if(res.GetBorderStyle () != (fr.BorderStyle2)5)
									u.GetMarker ().SetStyleKind (res.GetBorderStyle ());
								if(res.GetCreateTime () != 0.0)
									u.GetMarker ().SetFontSize ((int)App.Conversion.ValueConverter.RoundToPixels (workbook.Context.Worksheets (),res.GetCreateTime ()));
								if(res.GetPathLength () != 0.0)
									u.GetMarker ().GetFillFormat ().SetTransparency (1.0 - res.GetPathLength ());
							}
							re++;
							continue;
						};
						// Y only: repeat the single-point styling Y times, so Y "3" at re 2 covers
						// points 2, 3 and 4 and leaves re at 5. A Y of zero or less changes
						// nothing, and a non-numeric Y makes int.Parse throw.
						if((IsBlank (top) == false) && (IsBlank (left) == true))
						{
							if((mcShape.GetChartType () != (ckw.ActionCode)60) 
								&& (mcShape.GetChartType () != (ckw.ActionCode)37) 
								&& (mcShape.GetChartType () != (ckw.ActionCode)38)
								&& (mcShape.GetChartType () != (ckw.ActionCode)39))
							{
								for(int i1 = 0;i1<int.Parse (top);i1++)
								{
									if(res != null)
									{
										if(res.GetImageColor ().IsEmpty == false)
											u.GetPoints ().GetItem (re).GetLabelStyle ().SetForegroundColor (res.GetImageColor ());
									}
									re++;
								}
							}
							else
							{
								int i2 = 0;
								// Marker values are identical on every pass; the loop matters only
								// for advancing re.
								for(i2 = 0;i2<int.Parse (top);i2++)
								{
									if(res.GetLinkColor ().IsEmpty == false)
										u.GetMarker ().SetTextColor (res.GetLinkColor ());
									if(res.GetImageColor ().IsEmpty == false)
										u.GetMarker ().SetFillColor (res.GetImageColor ());
									if(res.GetBorderStyle () != (fr.BorderStyle2)5)
										u.GetMarker ().SetStyleKind (res.GetBorderStyle ());
									if(res.GetCreateTime () != 0.0)
										u.GetMarker ().SetFontSize ((int)App.Conversion.ValueConverter.RoundToPixels (workbook.Context.Worksheets (),res.GetCreateTime ()));
									if(res.GetPathLength () != 0.0)
										u.GetMarker ().GetFillFormat ().SetTransparency (1.0 - res.GetPathLength ());
									re++;
								}
							}
							continue;
						};
						// X only: one point, colored with the point style's image color when it
						// has one and with res's otherwise, but only if res has an image color.
						// The X id must name a loaded style.
						if((IsBlank (top)==true)&&(IsBlank (left)==false))
						{
							biz.StyleDefinition pointStyle = (biz.StyleDefinition)this.styles[left];
							if((mcShape.GetChartType () != (ckw.ActionCode)60) 
								&& (mcShape.GetChartType () != (ckw.ActionCode)37) 
								&& (mcShape.GetChartType () != (ckw.ActionCode)38)
								&& (mcShape.GetChartType () != (ckw.ActionCode)39))
							{
								if(res.GetImageColor ().IsEmpty == false)
								{
									if(pointStyle.GetImageColor ().IsEmpty == true)
										u.GetPoints ().GetItem (re).GetLabelStyle ().SetForegroundColor (res.GetImageColor ());
									else
										u.GetPoints ().GetItem (re).GetLabelStyle ().SetForegroundColor (pointStyle.GetImageColor ());
								}
							}
							else
							{
								if(res.GetLinkColor ().IsEmpty == false)
									u.GetMarker ().SetTextColor (res.GetLinkColor ());
								if(res.GetImageColor ().IsEmpty == false)
									u.GetMarker ().SetFillColor (res.GetImageColor ());
								if(res.GetBorderStyle () != (fr.BorderStyle2)5)
									u.GetMarker ().SetStyleKind (res.GetBorderStyle ());
								if(res.GetCreateTime () != 0.0)
									u.GetMarker ().SetFontSize ((int)App.Conversion.ValueConverter.RoundToPixels (workbook.Context.Worksheets (),res.GetCreateTime ()));
								if(res.GetPathLength () != 0.0)
									u.GetMarker ().GetFillFormat ().SetTransparency (1.0 - res.GetPathLength ());
							}
							// ImageKey, when present, must be an integer; it sets the explosion of
							// the point just styled.
							if(IsBlank (pointStyle.GetImageKey ()) == false)
								u.GetPoints ().GetItem (re).SetExplosion (int.Parse (pointStyle.GetImageKey ()));
							re++;
							continue;
						}
						// X and Y: each of the Y points gets the point style's image color
						// whenever res has an image color, even if the point style's own color is
						// empty.
						if((IsBlank (top)==false)&&(IsBlank (left)==false))
						{
							biz.StyleDefinition pointStyle = (biz.StyleDefinition)this.styles[left];
						
							if((mcShape.GetChartType () != (ckw.ActionCode)60) 
								&& (mcShape.GetChartType () != (ckw.ActionCode)37) 
								&& (mcShape.GetChartType () != (ckw.ActionCode)38)
								&& (mcShape.GetChartType () != (ckw.ActionCode)39))
								
							{
								for(int j =0;j<int.Parse (top);j++)
								{
									if(res.GetImageColor ().IsEmpty == false)
										u.GetPoints ().GetItem (re).GetLabelStyle ().SetForegroundColor (pointStyle.GetImageColor ());
									re++;
								}
							}
							else
							{
								int k = 0;
								for(k = 0;k<int.Parse (top);k++)
								{
									if(res.GetLinkColor ().IsEmpty == false)
										u.GetMarker ().SetTextColor (res.GetLinkColor ());
									if(res.GetImageColor ().IsEmpty == false)
										u.GetMarker ().SetFillColor (res.GetImageColor ());
									if(res.GetBorderStyle () != (fr.BorderStyle2)5)
										u.GetMarker ().SetStyleKind (res.GetBorderStyle ());
									if(res.GetCreateTime () != 0.0)
										u.GetMarker ().SetFontSize ((int)App.Conversion.ValueConverter.RoundToPixels (workbook.Context.Worksheets (),res.GetCreateTime ()));
									if(res.GetPathLength () != 0.0)
										u.GetMarker ().GetFillFormat ().SetTransparency (1.0 - res.GetPathLength ());
									re++;
								}
							}
							// The explosion is applied after the loop, so it lands on the point at
							// the advanced re, one past the last point the loop colored.
							if(IsBlank (pointStyle.GetImageKey ()) == false)
								u.GetPoints ().GetItem (re).SetExplosion (int.Parse (pointStyle.GetImageKey ()));
						}
						break;
					// Unknown element names still consume one point index.
					default:
						re++;
						break;
				}
			}	
		}

		/// <summary>
		/// Rebuilds the styles table from the Image children of the given ImageData elements.
		/// GetElementsByTagName matches ImageData elements at any depth, so Image children of
		/// nested ImageData elements are registered too. Hashtable.Add throws on a duplicate id, so
		/// ids must be unique within the file.
		/// </summary>
		private void LoadStyles( System.Xml.XmlNodeList nlstImageData)
		{
			// Clearing first keeps ids from an earlier layer's file from resolving in this one.
			this.styles.Clear ();
			for(int i=0;i<nlstImageData.Count;i++)
			{
				System.Xml.XmlElement root = (System.Xml.XmlElement)nlstImageData[i];
				System.Xml.XmlNodeList children =root.ChildNodes;
				for(int j=0;j<children.Count;j++)
				{
					if(children[j] is System.Xml.XmlText)continue;
					System.Xml.XmlElement detail = (System.Xml.XmlElement)children[j];

					switch(detail.LocalName)
					{
						case "Image":
							string outid = Converters2.EnumTextMapper.GetAttributeValue (detail,"id");
							biz.StyleDefinition res = this.ParseStyle (detail.ChildNodes );
							this.styles.Add (outid,res);
							break;
							
					}
				}
			}
		}

		/// <summary>
		/// Builds one StyleDefinition from an Image element's Options, FillStyle and Image
		/// children. An attribute is applied only when it is non-blank, so absent attributes keep
		/// the StyleDefinition's defaults. A later child of the same kind overwrites values set by
		/// an earlier one.
		/// </summary>
		private biz.StyleDefinition ParseStyle(System.Xml.XmlNodeList nlstdetail)
		{
			biz.StyleDefinition res = new biz.StyleDefinition();
			
			for(int j=0;j<nlstdetail.Count;j++)
			{
				if(nlstdetail[j] is System.Xml.XmlText) continue;
				System.Xml.XmlElement attri = (System.Xml.XmlElement)nlstdetail[j];

				switch(attri.LocalName)
				{
					case "Options":

						string iline = Converters2.EnumTextMapper.GetAttributeValue (attri,"isLine");
						// bool.Parse accepts true or false in any letter case and throws on other
						// text, unlike the exact "true" tests used for IsRotatable and IsLinePath
						// below.
						if(IsBlank (iline) == false)res.SetIsLine (bool.Parse (iline));

						string inLineStyle = Converters2.EnumTextMapper.GetAttributeValue(attri,"isLineStyle");
						if(IsBlank (inLineStyle) == false)res.SetIsLineStyle (bool.Parse (inLineStyle));

						string inFillStyle = Converters2.EnumTextMapper.GetAttributeValue(attri,"isFillStyle");
						if(IsBlank (inFillStyle) == false)res.SetIsFillStyle (bool.Parse (inFillStyle));

						string noFill = Converters2.EnumTextMapper.GetAttributeValue(attri,"isNoFill");
						if(IsBlank (noFill) == false)res.SetNoFill (bool.Parse (noFill));

						string imgKey = Converters2.EnumTextMapper.GetAttributeValue(attri,"imgKey");
						if(IsBlank (imgKey) == false)res.SetImageKey (imgKey);

						string borderCode = Converters2.EnumTextMapper.GetAttributeValue (attri,"RLNetMD5");
						if(IsBlank (borderCode) == false)res.SetBorderStyle (this.ParseBorderStyle(borderCode));

						string createTimems = Converters2.EnumTextMapper.GetAttributeValue (attri,"createTime");
						// createTime is taken only with an ms suffix, so "250ms" gives 250 and
						// other values are ignored. ApplyPointStyles rounds it to pixels for the
						// marker font size.
						if((IsBlank (createTimems) == false)&&(createTimems.EndsWith ("ms")))
						{
							createTimems = createTimems.Substring (0,createTimems.Length-2);
							res.SetCreateTime (Converters2.EnumTextMapper.ParseDouble (createTimems));
						}

						string licenseType = Converters2.EnumTextMapper.GetAttributeValue (attri,"licenseType");
						if(IsBlank (licenseType) == false)res.qxi (licenseType);

						string strUploadTime = Converters2.EnumTextMapper.GetAttributeValue (attri,"uploadTime");
						// Kept as text; ParseGeometry parses it as an angle when setting the first
						// slice angle.
						if(IsBlank (strUploadTime) == false)res.SetUploadTime (strUploadTime);

						string strsk7Text = Converters2.EnumTextMapper.GetAttributeValue (attri,"isSK7TextShape");
						if(IsBlank (strsk7Text) == false)res.SetIsTextShape (bool.Parse (strsk7Text));

						string strEditable = Converters2.EnumTextMapper.GetAttributeValue (attri,"StructurallyNoEditable");
						if(IsBlank (strEditable) == false)res.SetNotEditable (bool.Parse (strEditable));

						string strLayout = Converters2.EnumTextMapper.GetAttributeValue (attri,"LayoutAlignment");
						// ParseLayoutAlignment yields one of the four codes that ResolveZigzagType
						// distinguishes.
						if(IsBlank (strLayout) == false)res.SetLayoutAlignment (this.ParseLayoutAlignment (strLayout));

						string strDistance = Converters2.EnumTextMapper.GetAttributeValue (attri,"DistanceFromPath");
						if(IsBlank (strDistance) == false)res.SetDistanceFromPath (App.Conversion.ValueConverter.ParseDmeKind (strDistance));

						string strGap = Converters2.EnumTextMapper.GetAttributeValue (attri,"TextGap");
						if(IsBlank (strGap) == false)res.SetTextGap (App.Conversion.ValueConverter.ParseDmgKind (strGap));

						string objname = Converters2.EnumTextMapper.GetAttributeValue (attri, "NameRef");
						if(IsBlank (objname) == false)res.SetNameRef (objname);
						string strRotatable = Converters2.EnumTextMapper.GetAttributeValue(attri, "IsRotatable");
						if(IsBlank (strRotatable) == false)res.SetRotatable (strRotatable == "true");
						string strLinePath = Converters2.EnumTextMapper.GetAttributeValue(attri, "IsLinePath");
						if(IsBlank (strLinePath) == false)res.SetLinePath (strLinePath == "true");

						// A Legend value is read only when Options has exactly one child node, and
						// that node must be a Legend element with text.
						if(attri.ChildNodes.Count == 1)
						{
							System.Xml.XmlNode legend = attri.ChildNodes[0];
							if((legend != null)
								&& (legend.LocalName == "Legend")
								&& (IsBlank (legend.InnerText) == false))
								res.SetLegend (Converters2.EnumTextMapper.DetectToolKind (legend.InnerText));
						}

						break;
					case "FillStyle":
						// The font must exist before the attributes below write into it.
						res.CreateFont (this.workbook.Context.Worksheets ());
						string fofillColor = Converters2.EnumTextMapper.GetAttributeValue (attri,"color");
						// The color attribute is parsed as a length and truncated into the font
						// size, so "10.5pt" gives 10.
						if(IsBlank (fofillColor) == false)res.GetFont ().SetFontSize ((int)this.ParseLength (fofillColor));

						string fofillImageLink = Converters2.EnumTextMapper.GetAttributeValue (attri,"imageLink");
						if(IsBlank (fofillImageLink) == false)res.GetFont ().SetColor (Styling2.CssValues.ParseColor (fofillImageLink));

						string fofillImageMappingMode = Converters2.EnumTextMapper.GetAttributeValue (attri,"imageMappingMode");
						if(IsBlank (fofillImageMappingMode) == false)res.GetFont ().SetFontName (fofillImageMappingMode);

						string fotranslucent = Converters2.EnumTextMapper.GetAttributeValue (attri,"translucent");
						// Compared case-insensitively, so "TRUE" and "true" both make the font
						// bold.
						if(IsBlank (fotranslucent) == false)res.GetFont ().SetBold(fotranslucent.ToLower () == "true");

						break;
					case "Image":
						string im_cx = Converters2.EnumTextMapper.GetAttributeValue (attri,"x");
						// ImageX is compared with "No" when ImageData colors the plot area, and
						// ImageY is compared with "Left" in ApplyPointStyles.
						if(IsBlank (im_cx) == false)res.SetImageX (im_cx);

						string im_name = Converters2.EnumTextMapper.GetAttributeValue (attri,"name");
						if(IsBlank (im_name) == false)res.SetImageColor (Styling2.CssValues.ParseColor (im_name));

						string im_cy = Converters2.EnumTextMapper.GetAttributeValue (attri,"y");
						if(IsBlank (im_cy) == false)res.SetImageY (im_cy);

						string im_encoding = Converters2.EnumTextMapper.GetAttributeValue (attri,"hexCode");
						// Unlisted codes map to cap style 6, which the Arrowheads handling treats
						// as unset.
						if(IsBlank (im_encoding) == false)res.SetCapStyle (this.ParseCapStyle (im_encoding));

						string strHref = Converters2.EnumTextMapper.GetAttributeValue (attri,"href");
						if(IsBlank (strHref) == false)res.SetLinkColor (Styling2.CssValues.ParseColor (strHref));

						string strSize = Converters2.EnumTextMapper.GetAttributeValue (attri,"size");
						if(IsBlank (strSize) == false)
						{
							// The last two characters are dropped as a unit suffix, so "0.5cm"
							// gives 0.5 before conversion to points. A value shorter than two
							// characters makes Substring throw.
							double dSize = double.Parse (strSize.Substring (0,strSize.Length-2));
							res.SetSize ((int)App.Conversion.ValueConverter.ConvertCentimetersToPoints (workbook.Context.Worksheets (),dSize));
						}

						string strWidth = Converters2.EnumTextMapper.GetAttributeValue (attri,"PathLength");
						// Only a percent value is used, stored as a fraction: "40%" gives 0.4,
						// which ApplyPointStyles turns into transparency 0.6.
						if((IsBlank (strWidth) == false)&&(strWidth.EndsWith ("%")))
							res.SetPathLength (Converters2.EnumTextMapper.ParseDouble (strWidth.Substring (0,strWidth.Length-1))/100);

						break;
				}
			}
			return res;
		}

		/// <summary>
		/// Maps three alignment names to codes 3, 1 and 4; anything else, including null, gives 0,
		/// which ResolveZigzagType handles as its first case.
		/// </summary>
		private cfu.CfuKind ParseLayoutAlignment(string strLayout)
		{
			switch(strLayout)
			{
				case "TextAligningLap":
					return (cfu.CfuKind)3;
				case "TextAligningAgin":
					return (cfu.CfuKind)1;
				case "TextAligningCentry":
					return (cfu.CfuKind)4;
			}
			return (cfu.CfuKind)0;
		}


		/// <summary>
		/// Maps the Shape Type text to a chart type; unknown or null text falls back to 14, the
		/// same value as "Geometry".
		/// </summary>
		private ckw.ActionCode ParseShapeType(string type)
		{
			switch(type)
			{
				case "Polyline":
					return (ckw.ActionCode)0;
				case "Polygon":
					return (ckw.ActionCode)37;
				case "Geometry":
					return (ckw.ActionCode)14;
				case "UpArrow":
					return (ckw.ActionCode)44;
				case "Ellipse":
					return (ckw.ActionCode)35;
				case "NameRef":
					return (ckw.ActionCode)60;
				case "Image":
					return (ckw.ActionCode)57;
				case "TextShape":
					return (ckw.ActionCode)65;
			}
			return (ckw.ActionCode)14;
		}


		/// <summary>
		/// Picks the entry type from the Type2 name, matched case-insensitively. A blank Type2
		/// keeps the window's current type, but an unrecognized name gives 14. Within a case, later
		/// style checks override earlier ones, so a style that is both line-styled and fill-styled
		/// takes the fill value.
		/// </summary>
		private ckw.ActionCode ResolveArrowType(bpr.ChartModel2 shape, string arrowType, biz.StyleDefinition lineStyle, biz.StyleDefinition arrowStyle, bool isLine)
		{
			if((arrowType == null)||(arrowType == ""))return shape.GetChartType ();

			ckw.ActionCode result = shape.GetChartType ();
			switch(arrowType.ToLower ())
			{
				case "pentagon":
				{
					// For example, pentagon with isLine true and a fill-styled line style gives 5,
					// and the same style without isLine gives 2.
					if(isLine == true)
					{
						result = (ckw.ActionCode)3;
						if(lineStyle.IsLineStyle () == true)result = (ckw.ActionCode)4;
						if(lineStyle.IsFillStyle () == true)result = (ckw.ActionCode)5;
					}
					else
					{
						result = (ckw.ActionCode)0;
						if(lineStyle.IsLineStyle () == true)result = (ckw.ActionCode)1;
						if(lineStyle.IsFillStyle () == true)result = (ckw.ActionCode)2;
					}
					break;
				}
				case "triangle":
				{
					// Priority runs line style, then fill style, then isLine, then 37; a style
					// with neither flag and isLine false gives 37.
					if(lineStyle.IsLineStyle () == true)result= (ckw.ActionCode)38;
					else if(lineStyle.IsFillStyle () == true)result = (ckw.ActionCode)39;
					else if(isLine == true)result = (ckw.ActionCode)43;
					else result = (ckw.ActionCode)37;
					break;
				}
				case "zigzag":
				{
					if(isLine == true)
					{
						// For lines, the arrow style's layout alignment decides the type through
						// ResolveZigzagType, starting from the current window type.
						result = this.ResolveZigzagType(lineStyle,arrowStyle,shape.GetChartType ());
						break;
					}
					else if(lineStyle.IsTextShape () == true)
					{
						result = (ckw.ActionCode)6;
						if(lineStyle.IsLineStyle () == true)result = (ckw.ActionCode)7;
						if(lineStyle.IsFillStyle () == true)result = (ckw.ActionCode)8;
					}
					else
					{
						result = (ckw.ActionCode)14;
						if(lineStyle.IsLineStyle () == true)result = (ckw.ActionCode)15;
						if(lineStyle.IsFillStyle () == true)result = (ckw.ActionCode)16;
					}
					break;
				}
				case "rightarrow":
				{
					// Ellipse windows get 35 or 36, lines get 45 or 48, and other shapes get 44 or
					// 47. In each pair the second value is chosen when the arrow style has an
					// ImageKey, so arrowStyle must be non-null here.
					if(shape.GetChartType () == ckw.ActionCode.Ellipse)
					{
						result = (ckw.ActionCode)35;
						if(IsBlank (arrowStyle.GetImageKey ()) == false)result =(ckw.ActionCode)36;
						break;
					}
					else if(isLine == true)
					{
						result = (ckw.ActionCode)45;
						if(IsBlank (arrowStyle.GetImageKey ()) == false)result =(ckw.ActionCode)48;
						break;
					}
					result = (ckw.ActionCode)44;
					if(IsBlank (arrowStyle.GetImageKey ()) == false)result = (ckw.ActionCode)47;
					break;
				}
				case "star":
				{
					result = (ckw.ActionCode)35;
					if(IsBlank (arrowStyle.GetImageKey ()) == false)result = (ckw.ActionCode)36;
					break;
				}
				case "cloudcallout":
				{
					result = (ckw.ActionCode)60;
					break;
				}
				case "roundrectcallout":
				{
					result = (ckw.ActionCode)57;
					break;
				}
				case "banner":
				{
					result = (ckw.ActionCode)65;
					break;
				}
				case "logicdec":
				{
					// logicdec distinguishes only lines (13) from other shapes (12).
					if(isLine == true)result = (ckw.ActionCode)13;
					else result = (ckw.ActionCode)12;
					break;
				}
				default:
				{
					result = (ckw.ActionCode)14;
					break;
				}
			}
			return result;
		}


		/// <summary>
		/// Chooses a zigzag type from the arrow style's layout alignment. Each of the four codes
		/// has a text-shape family of three values and a non-text family of four. Checks run
		/// NoFill, then LineStyle, then FillStyle, so the last true flag wins. For example,
		/// alignment 3, not a text shape, with NoFill and FillStyle set gives 34, then 30. Other
		/// alignment codes return current unchanged.
		/// </summary>
		private ckw.ActionCode ResolveZigzagType(biz.StyleDefinition lineStyle, biz.StyleDefinition style, ckw.ActionCode current)
		{
			ckw.ActionCode result = current;
			switch(style.GetLayoutAlignment ())
			{
				case (cfu.CfuKind)0:
				{
					if(style.IsTextShape () == true)
					{
						result = (ckw.ActionCode)9;
						if(style.IsLineStyle () == true)result = (ckw.ActionCode)10;
						if(style.IsFillStyle () == true)result = (ckw.ActionCode)11;
					}
					else
					{
						result = (ckw.ActionCode)18;
						if(style.IsNoFill () == true)result = (ckw.ActionCode)17;
						if(style.IsLineStyle () == true)result = (ckw.ActionCode)19;
						if(style.IsFillStyle () == true)result = (ckw.ActionCode)20;
					}
					break;
				}
				case (cfu.CfuKind)3://Lap
				{
					// The text-shape families ignore NoFill.
					if(style.IsTextShape () == true)
					{
						result = (ckw.ActionCode)31;
						if(style.IsLineStyle () == true)result = (ckw.ActionCode)32;
						if(style.IsFillStyle () == true)result = (ckw.ActionCode)33;
					}
					else 
					{
						result = (ckw.ActionCode)28;
						if(style.IsNoFill () == true)result = (ckw.ActionCode)34;
						if(style.IsLineStyle () == true)result = (ckw.ActionCode)29;
						if(style.IsFillStyle () == true)result = (ckw.ActionCode)30;
					}
					break;
				}
				case (cfu.CfuKind)1://Again
				{
					if(style.IsTextShape () == true)
					{
						result = (ckw.ActionCode)53;
						if(style.IsLineStyle () == true)result = (ckw.ActionCode)54;
						if(style.IsFillStyle () == true)result = (ckw.ActionCode)55;
					}
					else
					{
						result = (ckw.ActionCode)50;
						if(style.IsNoFill () == true)result = (ckw.ActionCode)56;
						if(style.IsLineStyle () == true)result = (ckw.ActionCode)51;
						if(style.IsFillStyle () == true)result = (ckw.ActionCode)52;
					}
					break;
				}
				case (cfu.CfuKind)4://Center
				{
					if(style.IsTextShape () == true)
					{
						result = (ckw.ActionCode)24;
						if(style.IsLineStyle () == true)result = (ckw.ActionCode)25;
						if(style.IsFillStyle () == true)result = (ckw.ActionCode)26;
					}
					else
					{
						result = (ckw.ActionCode)21;
						if(style.IsNoFill () == true)result = (ckw.ActionCode)27;
						if(style.IsLineStyle () == true)result = (ckw.ActionCode)22;
						if(style.IsFillStyle () == true)result = (ckw.ActionCode)23;
					}
					break;
				}
			}
			return result;
		}


		/// <summary>
		/// Blank means null or empty; whitespace-only text counts as a value.
		/// </summary>
		private bool IsBlank(string str)
		{
			if((str == null) || (str == "")) return true;
			return false;
		}


		/// <summary>
		/// Rewrites a path string; null or empty input is returned unchanged. Text without "m" has
		/// each "e" replaced by "z", then gets an "m" and the second "!"-separated segment
		/// appended, so "a!b" becomes "a!bmb". Such text needs a "!", or the [1] index throws.
		/// Other text is split into points, each converted by ConvertPoint, rejoined with commas,
		/// and stripped of every "u00".
		/// </summary>
		private string ConvertPath(string ptds)
		{
			if((ptds != null) && (ptds != ""))
			{
				
				if(ptds.IndexOf ("m")<0)
				{
					ptds = ptds.Replace ("e","z");
					return ptds+"m"+ptds.Split('!')[1];
				}


				string[] arrPoints = null;
				// Commas take precedence. A space split needs at least two spaces, because IndexOf
				// and LastIndexOf differ only then; with one space or none, the whole text is a
				// single point.
				if(ptds.IndexOf (",")>-1)arrPoints = System.Text.RegularExpressions.Regex.Split(ptds, @"\,");
				else  if((ptds.IndexOf (" ")!= ptds.LastIndexOf (" ")))arrPoints = ptds.Split (' ');
				else
				{
					string[] str2= new string[1];
					str2[0] = ptds;
					arrPoints = str2;
				}

				System.Text.StringBuilder sb = new System.Text.StringBuilder();
				string link = "";
				for(int i =0;i<arrPoints.Length;i++)
				{
					sb.Append (link);
					sb.Append (this.ConvertPoint (arrPoints[i]));
					link = ",";
				}

				// The "u00" removal runs on the joined result, after ConvertPoint.
				return sb.Replace ("u00","").ToString ();
			}
			return ptds;

		}

		/// <summary>
		/// Converts one "x:y" point; text without ":" makes parts[1] throw. If the first "u" sits
		/// at different positions in x and y, y loses its first character; otherwise y keeps what
		/// follows its last "u", or all of it when neither has one. Then x has "1" turned into "-"
		/// and "0" removed, y loses every "2", and the two are joined as x,y. For example, "10:32"
		/// gives "-,3".
		/// </summary>
		private string ConvertPoint(string str)
		{
			string[] parts = str.Split (':');
			string xData = parts[0];
			string yData = parts[1];
			int m = xData.IndexOf ("u");
			if(m != yData.IndexOf ("u"))
				yData = yData.Substring (1);
			else
			{
				
				yData = yData.Substring (yData.LastIndexOf ("u")+1);
			}

			System.Text.StringBuilder sb = new System.Text.StringBuilder(xData.Replace ("1","-").Replace ("0",""));
			sb.Append (",");
			sb.Append (yData.Replace ("2",""));
			return sb.ToString ();
		}

		/// <summary>
		/// Returns the text after the last backslash, or the whole text when there is none, because
		/// LastIndexOf then gives -1 and the substring starts at 0; null stays null.
		/// </summary>
		private string GetFileName(string path)
		{
			if(path == null)return null;
			return path.Substring (path.LastIndexOf (@"\")+1);
		}


		/// <summary>
		/// True only when the path contains "rgb" and no worksheet name contains "NameRef"; any
		/// sheet named with NameRef makes every path count as not a color path. The path must be
		/// non-null, which the caller's blank test ensures.
		/// </summary>
		private bool IsColorPath(string path)
		{
			bool iCon = false;
			for(int i =0;i<workbook.Context.Worksheets () .Count ;i++)
			{
				if(workbook.Context.Worksheets ().GetSheet (i).Name ().IndexOf ("NameRef")>-1)
				{
					iCon = true;
					break;
				}
			}
			if(path.IndexOf ("rgb")>-1)return !iCon;
			return false;
		}


		/// <summary>
		/// Expands a path of the form prefix "m" address "l" address into one path per step. Posx
		/// keeps the text up to and including the first "m", and the text before and after the
		/// first "l" is parsed as two cell addresses. sendWay Both raises both start values by one,
		/// Start only endy, End only beginy; other values change neither. The count is nbeginx -
		/// beginy + 1, so beginy 2 and nbeginx 5 with End give entries for 3, 4 and 5. Blank input
		/// returns null.
		/// </summary>
		private string[] ExpandPoints(string strArr, string sendWay)
		{
			string endx = null;
			string[] points =null;
			if(IsBlank (strArr) == false)
			{
				int x = strArr.IndexOf ("m");
				// The "l" must follow the "m"; otherwise a Substring length turns negative and
				// throws.
				int y = strArr.IndexOf ("l");
				string Posx = strArr.Substring (0,x+1);
				string Posy =strArr.Substring (x+1,y-x-1);
				endx = strArr.Substring (y+1);
				int beginy = -1;
				int endy = -1;
				int nbeginx = -1;
				int nendx = -1;
				App.Spreadsheet3.SpreadsheetUtils.ParseCellAddress(Posy,out beginy, out endy);
				App.Spreadsheet3.SpreadsheetUtils.ParseCellAddress(endx,out nbeginx, out nendx);
				switch(sendWay)
				{
					case "Both":
						beginy = beginy +1;
						endy = endy +1;		
						break;
					case "Start":
						endy = endy +1;
						break;
					case "End":
						beginy = beginy +1;
						break;
				}
				// A start beyond the end plus one gives a negative count, and the array allocation
				// throws.
				points = new string[nbeginx-beginy +1];
				for(int i =0;i<nbeginx-beginy+1;i++)
					points[i] = Posx + App.Spreadsheet3.SpreadsheetUtils.FormatCellAddress(beginy + i, endy) +"l" + App.Spreadsheet3.SpreadsheetUtils.FormatCellAddress(beginy + i, nendx); 
			}
		
			return points;
		}

		/// <summary>
		/// Maps border names to style codes. The Rev and plain forms of Rights share one code, as
		/// do those of Z, and unknown text gives 0.
		/// </summary>
		private fr.BorderStyle2 ParseBorderStyle(string strcode)
		{
			switch(strcode)
			{
				case "Bottoms":
					return (fr.BorderStyle2)7;
				case "Lefty":
					return (fr.BorderStyle2)1;
				case "Plane":
					return (fr.BorderStyle2)3;
				case "RevBottoms":
					return (fr.BorderStyle2)9;
				case "RevLefty":
					return (fr.BorderStyle2)4;
				case "RevPlane":
					return (fr.BorderStyle2)2;
				case "RevRights":
				case "Rights":
					return (fr.BorderStyle2)6;
				case "RevTops":
					return (fr.BorderStyle2)8;
				case "RevZ":
				case "Z":
					return (fr.BorderStyle2)10;
				default:
					return (fr.BorderStyle2)0;
			}
		}

		/// <summary>
		/// Looks the entry up in the workbook's package archive and opens it; a missing entry gives
		/// null instead of a stream.
		/// </summary>
		private System.IO.Stream OpenEntry(string filePath)
		{
			Settings4.PackageArchive archive = workbook.Layout;
			ld.ArchiveEntry entry = archive.GetEntry(filePath);
			if(entry == null) return null;
			return archive.OpenEntry(entry);
		}

		/// <summary>
		/// Folds a title angle. Values above 90 and below 270 give 180 minus the angle (120 to 60,
		/// 200 to -20). Values of 270 or more give 360 minus it (300 to 60). Values of 90 or less
		/// are unchanged. int.Parse throws on non-integer text.
		/// </summary>
		private int NormalizeAngle(string value)
		{
			int value01 = int.Parse(value);

			if(value01 > 90 && value01 <270)
				return 180 - value01;
			else if (value01 >=270)
				return 360 - value01;
			else return value01;
		}


		/// <summary>
		/// Does the same folding as NormalizeAngle, but through ParseInt and with 270 in the middle
		/// range, so 270 gives -90 here and 90 there.
		/// </summary>
		private int NormalizeRotation(string value)
		{
			int value1 = Converters2.EnumTextMapper.ParseInt(value);
			if(value1 > 90 && value1 <=270)
				return 180 - value1;
			else if (value1 >270)
				return 360 - value1;
			else return value1;
		}


		
		/// <summary>
		/// Maps the five listed codes to cap styles 0 to 4; any other code gives 6, which the
		/// Arrowheads formatting skips as unset.
		/// </summary>
		private ls.CapStyle ParseCapStyle(string code)
		{
			switch(code)
			{
				case "133":
					return (ls.CapStyle)1;
				case "83":
					return (ls.CapStyle)0;
				case "E3":
					return (ls.CapStyle)2;
				case "233":
					return ((ls.CapStyle)3);
				case "ffffc0":
					return (ls.CapStyle)4;
			}
			return (ls.CapStyle)6;
		}


		/// <summary>
		/// Strips a two-letter pt or em suffix before double.Parse and parses other text whole. So
		/// "3.5em" gives 3.5, any other suffix throws FormatException, and null throws on EndsWith.
		/// double.Parse uses the current culture.
		/// </summary>
		private double ParseLength(string st)
		{
			if((st.EndsWith ("pt")==true) || (st.EndsWith ("em")==true))
				return double.Parse (st.Substring (0,st.Length-2));
			return double.Parse (st);
		}

		/// <summary>
		/// Maps four legend category names to values; any other text gives 3.
		/// </summary>
		private cft.Category ParseCategory(string name)
		{
			switch(name)
			{
				case "generalharrow":
					return (cft.Category)1;
				case "labeline":
					return (cft.Category)4;
				case "none":
					return (cft.Category)0;
				case "scanline":
					return (cft.Category)2;
			}
			return (cft.Category)3;
		}
	}
}
