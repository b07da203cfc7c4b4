/*
 * Serializes a workbook's style data into one XML document on an XmlTextWriter. WriteDocument
 * builds a MemberIndex from the workbook, opens the root element, writes its attributes, then
 * calls the section writers in a fixed order and closes the document. Sections draw on the
 * Workbook2, on the lists prepared in the ExportBuilder, and on that MemberIndex, which the
 * section-header and attribute-style writers share. Shared static helpers write colors, font
 * properties and value elements, and WriteCell combines them for each differential style. Element
 * and attribute names come from FeatureFlags.atbh, and most writers first check a
 * FeatureFlags.atbg key.
 */
namespace Export11
{
  using System;
  using System.Collections;
  using System.Drawing;
  using System.Xml;
  using rm;
  using Metadata7;
  using Groups2;
  using Spreadsheet.Export;
  using Network.Text;
  using zp;
  using PlacementLists;
  using Indexing;
  using Markup2;
  using App.Formatting2;
  using Formatting3;
  using App.Options2;
  using TransferModels;
  using jg;
  using Placements;
  using Lighting;
  using Fills;
  using App.Frames;
  using AttributeValues;
  using ahc;
  using Snapshots;
  using Converters2;
  using Formatting2;
  using aui;
  using App.Channels;
  using Keys;
  using cph;
  using ata;
  using Config2;

	/// <summary>
	/// Instances keep the source workbook and the prepared builder lists; the MemberIndex field is
	/// filled only by WriteDocument, so the private section writers depend on running inside that
	/// call.
	/// </summary>
	class DocumentXmlWriter {
		
		/// <summary>
		/// Source workbook, read directly by the root-attribute, raw-text, document-style, palette,
		/// image and tag-style writers.
		/// </summary>
		Workbook2 _entity;
		/// <summary>
		/// Null until WriteDocument builds it from _entity; WriteDocumentSectionHeaders reads its
		/// Items and WriteSingleAttribStyle its KeyIndex, so both need it built first.
		/// </summary>
		MemberIndex _dataParadigm;
		/// <summary>
		/// Builder whose afar, afas, afat, afau and afav lists feed the class, charset, attribute,
		/// alternate attribute and item-reference sections.
		/// </summary>
		ExportBuilder _export;

		/// <summary>
		/// Only stores references; no XML is written and the MemberIndex is not built here.
		/// </summary>
		internal DocumentXmlWriter(Workbook2 entity, ExportBuilder layout)
		{
			_entity = entity;
			_export = layout; 
		}
    
		/// <summary>
		/// Writes the whole document only when FeatureFlags.atbg(23920) returns true; otherwise the
		/// writer receives nothing and is not flushed.
		/// </summary>
		internal void WriteDocument(XmlTextWriter xmlWriter) 
		{
			if (FeatureFlags.atbg(23920)) {
				// Built first because the section-header and attribute-style writers below read
				// it.
				_dataParadigm = MemberIndex.FromProgram(_entity);

				// The true argument marks the XML declaration as standalone.
				xmlWriter.WriteStartDocument(true);
				xmlWriter.WriteStartElement(FeatureFlags.atbh(651926));
			
				// Must run right after the root start tag: XmlWriter accepts attributes only
				// before any child content, so moving this after a section writer would throw
				// InvalidOperationException.
				WriteElementAttributes(xmlWriter);
				WriteImages(xmlWriter);
				WriteDocumentSectionHeaders(xmlWriter);
				WriteClassStyles(xmlWriter, _export);
				WriteCharsetStyles(xmlWriter, _export);
				WriteAttribStyles(xmlWriter, _export);
				WriteAlternateAttribStyles(xmlWriter, _export);
				WriteItemReferences(xmlWriter, _export);
				WriteTagStyles(xmlWriter);
				WriteDocumentStyles(xmlWriter);
				WriteColorPalette(xmlWriter);
				// Raw text goes last, after all structured sections, and is copied into the root
				// element unescaped.
				WriteRawMasterpage(xmlWriter);
        
				// Closes the root element before ending the document; Flush then pushes any
				// buffered output to the underlying stream.
				xmlWriter.WriteEndElement();
				xmlWriter.WriteEndDocument();
				xmlWriter.Flush();
			}
		}

		/// <summary>
		/// Writes the root element's attributes: one of two EnumTextMapper templates chosen by
		/// IsEnabled, then any name/value pairs stored under RootAttributes on _entity.kdy.mho.
		/// Returns without writing when FeatureFlags.atbg(23924) is true.
		/// </summary>
		[Flag(true)]
		private void WriteElementAttributes(XmlTextWriter xmlWriter) 
		{
			if (FeatureFlags.atbg(23924))
				return;

			if (EnumTextMapper.IsEnabled)
				xmlWriter.WriteAttributeString(FeatureFlags.atbh(651950), EnumTextMapper.HeaderTemplate);
			else 
				xmlWriter.WriteAttributeString(FeatureFlags.atbh(651964), EnumTextMapper.FooterTemplate);
        
			if (_entity.kdy != null) 
			{
				// A null kdy or a null stored value adds no attributes; a non-null value is cast
				// to ArrayList and each entry to XmlAttributeEntry, so any other stored type
				// throws InvalidCastException.
				object masterpage = _entity.kdy.mho.GetValue(AttributeKind.RootAttributes);
          
				if (masterpage != null) 
				{
					foreach (XmlAttributeEntry dimension in (ArrayList) masterpage)
						xmlWriter.WriteAttributeString(dimension.aedf, dimension.aedg);
				}
			}              
		}

		/// <summary>
		/// Copies the string stored under RawXml verbatim through WriteRaw, which does no escaping
		/// or well-formedness check, so the stored text must already be valid content for this
		/// position. Nothing is written when kdy or the value is null.
		/// </summary>
		[Flag(true)]
		private void WriteRawMasterpage(XmlTextWriter xmlWriter)
		{
			if (_entity.kdy == null)
				return;

			object pattern = _entity.kdy.mho.GetValue(AttributeKind.RawXml);
      
			if (pattern != null)
				xmlWriter.WriteRaw((string) pattern);
		}

		/// <summary>
		/// Writes the worksheet attribute list as a container with its count, optional default
		/// table and pivot style names, and one child per group. Runs only when atbg(23928) is
		/// true; a null list writes nothing at all.
		/// </summary>
		[Flag(true)]
		private void WriteDocumentStyles(XmlTextWriter xmlWriter) 
		{
			if (FeatureFlags.atbg(23928)) {
				int colors, i;
        
				AttributeList colormods = _entity.Worksheets().GetAttributes();

				if (colormods == null)
					return;

				// The count attribute and the loop bound come from the same value, so the written
				// count always matches the number of children.
				colors = colormods.Count;
				xmlWriter.WriteStartElement(FeatureFlags.atbh(651978));
				xmlWriter.WriteAttributeString(FeatureFlags.atbh(652004), EnumTextMapper.FormatInt(colors));
      
				string rgbString = colormods.GetDefaultTableStyle();
      
				// Each default name is written only when non-null, so readers must treat both
				// attributes as optional.
				if (rgbString != null)
					xmlWriter.WriteAttributeString(FeatureFlags.atbh(652018), colormods.GetDefaultTableStyle());

				if (colormods.GetDefaultPivotStyle() != null)
					xmlWriter.WriteAttributeString(FeatureFlags.atbh(652056), colormods.GetDefaultPivotStyle());

				for (i=0; i < colors; i++)
				{
					Group modifier = colormods.GetGroup(i);
					WriteColorModifier(modifier, xmlWriter);
				}

				xmlWriter.WriteEndElement();
			}
		}

		/// <summary>
		/// Writes one group: its name, marker attributes when it is inactive or unlocked, and, when
		/// it has placements, a count plus one child per placement. Returns without output when
		/// atbg(23932) is true.
		/// </summary>
		[Flag(true)]
		private void WriteColorModifier(Group colormod, XmlTextWriter xmlWriter) 
		{
			if (FeatureFlags.atbg(23932))
				return;

			PlacementList modifiers;
			int count;
        
			xmlWriter.WriteStartElement(FeatureFlags.atbh(652094));
			xmlWriter.WriteAttributeString(FeatureFlags.atbh(652118), colormod.GetName());
            
			// Markers appear only for the inactive and unlocked states, so their absence means the
			// group is active and locked respectively.
			if (!colormod.GetIsActive())                      
				xmlWriter.WriteAttributeString(FeatureFlags.atbh(652130), FeatureFlags.atbh(652144));
           
			if (!colormod.GetIsLocked())                   
				xmlWriter.WriteAttributeString(FeatureFlags.atbh(652150), FeatureFlags.atbh(652164));
      
			// A null or empty placement list writes neither the count nor any children.
			if ((modifiers = colormod.GetPlacements()) != null && modifiers.Count != 0)
			{
				count = modifiers.Count;
				xmlWriter.WriteAttributeString(FeatureFlags.atbh(652170), EnumTextMapper.FormatInt(count));
				for (int i=0; i < count; i++)
				{                    
					Placement2 attr = modifiers.GetAt(i);
					BoneId attrType = attr.GetItem();  

					// When the group is active or unlocked, AutoBackgroundColor is exported as
					// BackgroundColor and AutoTextColor as TextColor; an inactive, locked group
					// keeps the automatic items. The else binds to the inner if, so both checks
					// sit under this condition.
					if (colormod.GetIsActive() || !colormod.GetIsLocked())
						if (attrType == BoneId.AutoBackgroundColor)
							attrType = BoneId.BackgroundColor;
						else if (attrType == BoneId.AutoTextColor)
							attrType = BoneId.TextColor;
                    
					xmlWriter.WriteStartElement(FeatureFlags.atbh(652184));
					xmlWriter.WriteAttributeString(FeatureFlags.atbh(652222), EnumTextMapper.FormatOpcodeName(attrType));
					// Quantity 1 and slot index -1 are omitted, so readers should assume those
					// values when the attributes are absent. Example: quantity 3 and slot 2 writes
					// both attributes; quantity 1 and slot -1 writes only the item name.
					if (attr.GetQuantity() != 1)
						xmlWriter.WriteAttributeString(FeatureFlags.atbh(652234), EnumTextMapper.FormatInt(attr.GetQuantity()));
					if (attr.slotIndex != -1)
						xmlWriter.WriteAttributeString(FeatureFlags.atbh(652246), EnumTextMapper.FormatInt(attr.slotIndex));
					xmlWriter.WriteEndElement();
				}
			}

			xmlWriter.WriteEndElement();
		}

		/// <summary>
		/// Writes two nested wrapper elements around palette entries for codes 0 to 63; unlike most
		/// sections it has no flag check and no count attribute.
		/// </summary>
		[Flag(true)] 
		private void WriteColorPalette(XmlTextWriter xmlWriter) 
		{
			xmlWriter.WriteStartElement(FeatureFlags.atbh(652260));
			xmlWriter.WriteStartElement(FeatureFlags.atbh(652276));
			// The end bound is exclusive, so this writes 64 entries.
			WriteColorTolerances(xmlWriter, 0, 64);        
			xmlWriter.WriteEndElement();
			xmlWriter.WriteEndElement();        
		}
    
		/// <summary>
		/// Writes one element per palette code in [start, end), each carrying a color string built
		/// from the palette color's ARGB value.
		/// </summary>
		[Flag(true)]
		private void WriteColorTolerances(XmlTextWriter xmlWriter, int start, int end) 
		{
			Color c;
			int a;
			string h;

			for (int i = start; i < end; i++)
			{
				c = _entity.Worksheets().GetPalette().GetColorByCode(i);
				a = c.ToArgb();
				// Substring(2) discards the first two characters of the formatted ARGB integer
				// before the fixed prefix is added; it throws ArgumentOutOfRangeException if the
				// formatted text is shorter than two characters.
				h = FeatureFlags.atbh(652306) + InvariantFormat.FormatIntAlt(a).Substring(2);
        
				xmlWriter.WriteStartElement(FeatureFlags.atbh(652314));
				xmlWriter.WriteAttributeString(FeatureFlags.atbh(652334), h);
				xmlWriter.WriteEndElement();				
			}
		}
    
		/// <summary>
		/// Writes the worksheet NumberFormats list, each entry a TextPacket with its Id and Text.
		/// Runs only when atbg(23936) is true; an empty list writes no container, unlike the class
		/// and attribute sections, which write a zero count.
		/// </summary>
		[Flag(true)]
		private void WriteImages(XmlTextWriter xmlWriter) 
		{
			if (FeatureFlags.atbg(23936)) {
				ArrayList images;
				int count;

				images = _entity.Worksheets().NumberFormats();
        
				count = images.Count;
				if (count == 0)
					return;

				xmlWriter.WriteStartElement(FeatureFlags.atbh(652344));
				xmlWriter.WriteAttributeString(FeatureFlags.atbh(652362), EnumTextMapper.FormatInt(count));
        
				// The foreach casts each ArrayList entry to TextPacket, so any other element type
				// throws InvalidCastException.
				foreach (TextPacket img in images)
				{
					xmlWriter.WriteStartElement(FeatureFlags.atbh(652376));
					xmlWriter.WriteAttributeString(FeatureFlags.atbh(652392), EnumTextMapper.FormatInt(img.Id()));
					xmlWriter.WriteAttributeString(FeatureFlags.atbh(652412), img.Text());
					xmlWriter.WriteEndElement();
				}
        
				xmlWriter.WriteEndElement();
			}
		}

		/// <summary>
		/// Writes the font-related children of a CellFormat, used here for each MemberIndex item;
		/// being static and internal, it lets callers pass their own font-name tag. The size and
		/// GetPatternKind elements are always written; every other child depends on the format.
		/// Runs only when atbg(23940) is true.
		/// </summary>
		[Flag(true)]
		internal static void WriteStyleProperties(CellFormat atts, XmlTextWriter xmlwriter, string tagName) 
		{
			if (FeatureFlags.atbg(23940)) {
				// Bold and italic become empty elements, present only when true.
				if (atts.IsBold())
					xmlwriter.WriteElementString(FeatureFlags.atbh(652436), null);

				if (atts.IsItalic())
					xmlwriter.WriteElementString(FeatureFlags.atbh(652442), null);

				// A GetNumberFormat value of 0 is treated as none and omitted.
				if (atts.GetNumberFormat() != 0)
				{
					xmlwriter.WriteStartElement(FeatureFlags.atbh(652448));
					xmlwriter.WriteAttributeString(FeatureFlags.atbh(652454), EnumTextMapper.FormatExportMode(atts.GetNumberFormat()));
					xmlwriter.WriteEndElement();
				}
        
				if (atts.IsDefaultWrap())
					xmlwriter.WriteElementString(FeatureFlags.atbh(652464), null);

				// When both tints are reported, the positive one wins because it is assigned
				// second; example: both true writes the second tag string.
				if (atts.HasNegativeTint() || atts.HasPositiveTint())
				{
					string tag = null;
					if (atts.HasNegativeTint()) tag = FeatureFlags.atbh(652480);
					if (atts.HasPositiveTint()) tag = FeatureFlags.atbh(652502);
					xmlwriter.WriteStartElement(FeatureFlags.atbh(652528));
					xmlwriter.WriteAttributeString(FeatureFlags.atbh(652550), tag);
					xmlwriter.WriteEndElement();
				}

				xmlwriter.WriteStartElement(FeatureFlags.atbh(652560));
				xmlwriter.WriteAttributeString(FeatureFlags.atbh(652568), EnumTextMapper.FormatDouble(atts.GetFontSize()));
				xmlwriter.WriteEndElement();

				// Automatic appearance colors are skipped entirely; WriteColorValue is called only
				// for explicit ones.
				if (!atts.Appearance.IsAutomatic())
					WriteColorValue(xmlwriter, atts.Appearance, FeatureFlags.atbh(652578));

				if (atts.GetFontName() != null)
				{
					// The element name comes from the caller's tagName, and the font name passes
					// through EncodeName before being written.
					xmlwriter.WriteStartElement(tagName);
					xmlwriter.WriteAttributeString(FeatureFlags.atbh(652592), EnumTextMapper.EncodeName(atts.GetFontName()));
					xmlwriter.WriteEndElement();
				}

				xmlwriter.WriteStartElement(FeatureFlags.atbh(652602));
				xmlwriter.WriteAttributeString(FeatureFlags.atbh(652618), EnumTextMapper.FormatByte(atts.GetPatternKind()));
				xmlwriter.WriteEndElement();

				if (atts.GetUnderlineLabel() != null)
				{
					xmlwriter.WriteStartElement(FeatureFlags.atbh(652628));
					xmlwriter.WriteAttributeString(FeatureFlags.atbh(652644), atts.GetUnderlineLabel());
					xmlwriter.WriteEndElement();
				}
			}
		}

		/// <summary>
		/// Writes one child per MemberIndex item, each holding the output of WriteStyleProperties;
		/// the container and count are written even for an empty list. It has no flag check and
		/// needs _dataParadigm, so it must run after WriteDocument builds it.
		/// </summary>
		[Flag(true)]
		private void WriteDocumentSectionHeaders(XmlTextWriter xmlWriter) 
		{
			ArrayList secList = _dataParadigm.Items;      
			xmlWriter.WriteStartElement(FeatureFlags.atbh(652654));
			xmlWriter.WriteAttributeString(FeatureFlags.atbh(652668), EnumTextMapper.FormatInt(secList.Count));
      
			foreach (CellFormat secAttr in secList) 
			{
				xmlWriter.WriteStartElement(FeatureFlags.atbh(652682));
				WriteStyleProperties(secAttr, xmlWriter, FeatureFlags.atbh(652694));
				xmlWriter.WriteEndElement();        
			} 
      
			xmlWriter.WriteEndElement();
		}

		/// <summary>
		/// Writes the builder's afar list as TransferState entries; the container and count are
		/// written even when the list is empty.
		/// </summary>
		[Flag(true)]
		private void WriteClassStyles(XmlTextWriter xmlWriter, ExportBuilder builder) 
		{
			ArrayList classList = builder.afar;
      
			xmlWriter.WriteStartElement(FeatureFlags.atbh(652706));
			xmlWriter.WriteAttributeString(FeatureFlags.atbh(652720), EnumTextMapper.FormatInt(classList.Count));
      
			foreach (TransferState classAttr in classList)
				WriteSingleClassField(xmlWriter, classAttr);

			xmlWriter.WriteEndElement();
		}

		/// <summary>
		/// Writes one TransferState inside a wrapper element. When Lighting is set,
		/// WriteFragOfSingleClassField writes the lighting element in place of the pattern element
		/// and Placement is not read. Runs only when atbg(23944) is true.
		/// </summary>
		[Flag(true)]
		private void WriteSingleClassField(XmlTextWriter xmlWriter, TransferState classAttr)
		{
			if (FeatureFlags.atbg(23944)) {
				xmlWriter.WriteStartElement(FeatureFlags.atbh(652734));

				if (classAttr.Lighting != null)
					WriteFragOfSingleClassField(xmlWriter, classAttr);
				else 
				{                  
					xmlWriter.WriteStartElement(FeatureFlags.atbh(652746));                  
			
					string fragType = classAttr.Placement.akhy;
					// Three cases follow from akhy: equal to the first fixed string, the pattern
					// element stays empty; equal to the second, a fixed pattern value, the akhz
					// color and a fixed nested element are written; any other value is written
					// as-is with each non-automatic color. String != and == compare contents here,
					// not references.
					if (fragType != FeatureFlags.atbh(652772))
					{
						if (fragType == FeatureFlags.atbh(652784)) 
						{
							xmlWriter.WriteAttributeString(FeatureFlags.atbh(652798), FeatureFlags.atbh(652824));
							WriteColorValue(xmlWriter, classAttr.Placement.akhz, FeatureFlags.atbh(652838));

							xmlWriter.WriteStartElement(FeatureFlags.atbh(652856));
							xmlWriter.WriteAttributeString(FeatureFlags.atbh(652874), FeatureFlags.atbh(652892));
							xmlWriter.WriteEndElement();
						}
						else
						{
							xmlWriter.WriteAttributeString(FeatureFlags.atbh(652900), classAttr.Placement.akhy);

							if (!classAttr.Placement.akhz.IsAutomatic())
								WriteColorValue(xmlWriter, classAttr.Placement.akhz, FeatureFlags.atbh(652926));

							if (!classAttr.Placement.akia.IsAutomatic())
								WriteColorValue(xmlWriter, classAttr.Placement.akia, FeatureFlags.atbh(652944));
						}
					}

					xmlWriter.WriteEndElement();
				}
        
				xmlWriter.WriteEndElement();
			}
		}

		/// <summary>
		/// Writes the Lighting settings of a TransferState as one element; zero numbers and a null
		/// ModelKind are omitted, so zero reads the same as absent. Shared by WriteSingleClassField
		/// and WriteFill; returns without output when atbg(23948) is true, leaving the caller's
		/// wrapper empty.
		/// </summary>
		[Flag(true)]
		private void WriteFragOfSingleClassField(XmlTextWriter xmlWriter, TransferState classAttr) 
		{
			if (FeatureFlags.atbg(23948))
				return;
			
			LightSettings fragAttr = classAttr.Lighting;
			xmlWriter.WriteStartElement(FeatureFlags.atbh(652962));

			if (fragAttr.AngleDegrees != 0)
				xmlWriter.WriteAttributeString(FeatureFlags.atbh(652990), EnumTextMapper.FormatInt(fragAttr.AngleDegrees));

			if (fragAttr.ModelKind != null)
				xmlWriter.WriteAttributeString(FeatureFlags.atbh(653006), fragAttr.ModelKind);
        
			if (fragAttr.Ambient != 0.0)				
				xmlWriter.WriteAttributeString(FeatureFlags.atbh(653018), EnumTextMapper.FormatDouble(fragAttr.Ambient));
        
			if (fragAttr.Diffuse != 0.0)				
				xmlWriter.WriteAttributeString(FeatureFlags.atbh(653030), EnumTextMapper.FormatDouble(fragAttr.Diffuse));
            
			if (fragAttr.Intensity != 0.0)				
				xmlWriter.WriteAttributeString(FeatureFlags.atbh(653044), EnumTextMapper.FormatDouble(fragAttr.Intensity));

			if (fragAttr.Specular != 0.0)				
				xmlWriter.WriteAttributeString(FeatureFlags.atbh(653054), EnumTextMapper.FormatDouble(fragAttr.Specular));
        
			// Weights and Endpoints are read in parallel by index, so Endpoints must hold at least
			// as many entries as Weights. Example: two weights write two children, each with its
			// weight and the matching Endpoints color.
			if (fragAttr.Weights != null)
			{
				int len = fragAttr.Weights.Length;

				for (int i = 0; i < len; i++)
				{
					xmlWriter.WriteStartElement(FeatureFlags.atbh(653070));
					xmlWriter.WriteAttributeString(FeatureFlags.atbh(653082), EnumTextMapper.FormatDouble(fragAttr.Weights[i]));
					WriteColorValue(xmlWriter, fragAttr.Endpoints[i], FeatureFlags.atbh(653102));
					xmlWriter.WriteEndElement();
				}
			}

			xmlWriter.WriteEndElement();
		}       

		/// <summary>
		/// Writes each Snapshot in afas with its two flag markers and up to five AttributeValue
		/// children. Runs only when atbg(23952) is true.
		/// </summary>
		[Flag(true)]
		private void WriteCharsetStyles(XmlTextWriter xmlWriter, ExportBuilder builder) 
		{
			if (FeatureFlags.atbg(23952)) {
				ArrayList charList = builder.afas;
      
				xmlWriter.WriteStartElement(FeatureFlags.atbh(653116));
				xmlWriter.WriteAttributeString(FeatureFlags.atbh(653134), EnumTextMapper.FormatInt(charList.Count));

				foreach (Snapshot charAttr in charList)
				{				
					xmlWriter.WriteStartElement(FeatureFlags.atbh(653148));
					if (charAttr.hasSecondaryFlag) xmlWriter.WriteAttributeString(FeatureFlags.atbh(653164), FeatureFlags.atbh(653188));
					if (charAttr.hasPrimaryFlag)  xmlWriter.WriteAttributeString(FeatureFlags.atbh(653194), FeatureFlags.atbh(653222));            
					// The children keep this fixed order, but any may be missing because
					// WriteCharsetField writes nothing for a null value.
					WriteCharsetField(xmlWriter, charAttr.rightValue, FeatureFlags.atbh(653228));
					WriteCharsetField(xmlWriter, charAttr.bottomValue, FeatureFlags.atbh(653240));
					WriteCharsetField(xmlWriter, charAttr.topValue, FeatureFlags.atbh(653254));
					WriteCharsetField(xmlWriter, charAttr.leftValue, FeatureFlags.atbh(653264));
					WriteCharsetField(xmlWriter, charAttr.extraValue, FeatureFlags.atbh(653280));
					xmlWriter.WriteEndElement();
				}

				xmlWriter.WriteEndElement();
			}
		}

		/// <summary>
		/// Writes each ItemRef's Key and ItemId; returns without output when atbg(23956) is true,
		/// and otherwise writes the container and count even for an empty list.
		/// </summary>
		[Flag(true)]
		private void WriteItemReferences(XmlTextWriter xmlWriter, ExportBuilder builder) 
		{
			if (FeatureFlags.atbg(23956))
				return;

			ArrayList refList = builder.afav;

			xmlWriter.WriteStartElement(FeatureFlags.atbh(653300));
			xmlWriter.WriteAttributeString(FeatureFlags.atbh(653324), EnumTextMapper.FormatInt(refList.Count));

			foreach (ItemRef item in refList)
			{
				xmlWriter.WriteStartElement(FeatureFlags.atbh(653338));
				xmlWriter.WriteAttributeString(FeatureFlags.atbh(653360), item.Key);
				xmlWriter.WriteAttributeString(FeatureFlags.atbh(653372), EnumTextMapper.FormatInt(item.ItemId));
				xmlWriter.WriteEndElement();
			}

			xmlWriter.WriteEndElement();
		}

		/// <summary>
		/// Writes afat through WriteSingleAttribStyle; WriteAlternateAttribStyles does the same for
		/// afau under different element names, so both lists share one entry format.
		/// </summary>
		[Flag(true)]
		private void WriteAttribStyles(XmlTextWriter xmlWriter, ExportBuilder builder) 
		{
			ArrayList attribList = builder.afat;
      
			xmlWriter.WriteStartElement(FeatureFlags.atbh(653384));
			xmlWriter.WriteAttributeString(FeatureFlags.atbh(653412), EnumTextMapper.FormatInt(attribList.Count));
      
			foreach (FrameDescriptor attribAttr in attribList)
				WriteSingleAttribStyle(xmlWriter, attribAttr);

			xmlWriter.WriteEndElement();
		}

		[Flag(true)]
		private void WriteAlternateAttribStyles(XmlTextWriter xmlWriter, ExportBuilder builder) 
		{
			ArrayList attribList = builder.afau;
      
			xmlWriter.WriteStartElement(FeatureFlags.atbh(653426));
			xmlWriter.WriteAttributeString(FeatureFlags.atbh(653444), EnumTextMapper.FormatInt(attribList.Count));
      
			foreach (FrameDescriptor attribAttr in attribList)
				WriteSingleAttribStyle(xmlWriter, attribAttr);

			xmlWriter.WriteEndElement();
		}

		/// <summary>
		/// Passes writeAutomatic false, so an automatic color whose kind is not Automatic produces
		/// no element at all; callers needing an explicit automatic marker use WriteColorValueCore
		/// with true.
		/// </summary>
		internal static void WriteColorValue(XmlTextWriter xmlWriter, ColorChoice color, string tag)
		{
			WriteColorValueCore(xmlWriter, color, tag, false);
		}

		/// <summary>
		/// Writes one color element named tag with a single attribute chosen by ColorKind plus an
		/// optional transparency. Returns without output when atbg(23960) is true.
		/// </summary>
		[Flag(true)]
		private static void WriteColorValueCore(XmlTextWriter xmlWriter, ColorChoice color, string tag, bool writeAutomatic)
		{
			if (FeatureFlags.atbg(23960))
				return;

			// Only a color that reports IsAutomatic while its kind is not Automatic takes this
			// path; a color whose kind is Automatic falls through and is written with its number,
			// like an indexed color.
			if (color.IsAutomatic() && color.ColorKind() != ValueKind.Automatic)
			{
				if (writeAutomatic)
				{
					xmlWriter.WriteStartElement(tag);
					xmlWriter.WriteAttributeString(FeatureFlags.atbh(653458), FeatureFlags.atbh(653470));
					xmlWriter.WriteEndElement();
				}
				return;
			}

			string attrName = null;
			string attrValue = null;
			switch (color.ColorKind())
			{
				// Rgb builds a hex string from RgbValue through Color.FromArgb; Automatic and
				// Indexed share one number attribute and Theme writes the number under its own.
				// Example: an Indexed color with RgbValue 8 writes the text of FormatInt(8).
				case ValueKind.Rgb:
					attrName = FeatureFlags.atbh(653476);
					attrValue = FeatureFlags.atbh(653486) + EnumTextMapper.FormatHexColor(Color.FromArgb(color.RgbValue()));
					break;
				case ValueKind.Automatic:
				case ValueKind.Indexed:
					attrName = FeatureFlags.atbh(653494);
					attrValue = EnumTextMapper.FormatInt(color.RgbValue());
					break;
				case ValueKind.Theme:
					attrName = FeatureFlags.atbh(653512);
					attrValue = EnumTextMapper.FormatInt(color.RgbValue());
					break;
			}

			xmlWriter.WriteStartElement(tag);
			xmlWriter.WriteAttributeString(attrName, attrValue);
			// Transparency 0.0 is omitted, so an absent attribute reads as zero.
			if (color.Transparency() != 0.0)
				xmlWriter.WriteAttributeString(FeatureFlags.atbh(653526), EnumTextMapper.FormatDouble(color.Transparency()));
			xmlWriter.WriteEndElement();
		}

		/// <summary>
		/// Writes one AttributeValue as an element named tag. A null value writes nothing; akds is
		/// skipped when null or equal to a fixed string, and an automatic bitSet color is skipped,
		/// so the element can be empty.
		/// </summary>
		[Flag(true)]
		private void WriteCharsetField(XmlTextWriter xmlWriter, AttributeValue attr, string tag) 
		{
			if (attr == null)
				return;

			xmlWriter.WriteStartElement(tag);
			if (attr.akds != null && attr.akds != FeatureFlags.atbh(653538)) 
				xmlWriter.WriteAttributeString(FeatureFlags.atbh(653550), attr.akds);
			if (!attr.bitSet.IsAutomatic())
				WriteColorValue(xmlWriter, attr.bitSet, FeatureFlags.atbh(653564));
			xmlWriter.WriteEndElement();
		}

		/// <summary>
		/// Writes one FrameDescriptor as an element whose attributes carry its address, index
		/// lookup, sequence, timestamp and which parts of its Payload CellStyle apply, followed by
		/// optional channel and status children. Runs only when atbg(23964) is true.
		/// </summary>
		[Flag(true)]
		private void WriteSingleAttribStyle(XmlTextWriter xmlWriter, FrameDescriptor attribAttr) 
		{
			if (FeatureFlags.atbg(23964)) {
				xmlWriter.WriteStartElement(FeatureFlags.atbh(653578));
                    
				// Address1 of -1 is written as a fixed string instead of a number; example: 5
				// writes the text of FormatInt(5), while -1 writes the replacement.
				string value = EnumTextMapper.FormatInt(attribAttr.Address1);
				if (attribAttr.Address1 == -1)
					value = FeatureFlags.atbh(653586);

				xmlWriter.WriteAttributeString(FeatureFlags.atbh(653592), value);
					
				// Hop is looked up in the MemberIndex built by WriteDocument; a missing key omits
				// the attribute rather than failing. The stored value is unboxed as int, so the
				// index must hold ints.
				if (_dataParadigm.KeyIndex.ContainsKey(attribAttr.Hop))
				{
					int attrColor = (int) _dataParadigm.KeyIndex[attribAttr.Hop];
					xmlWriter.WriteAttributeString(FeatureFlags.atbh(653612), EnumTextMapper.FormatInt(attrColor));
				}				

				// -1 marks an absent sequence or timestamp and writes nothing.
				if (attribAttr.Sequence != -1)
					xmlWriter.WriteAttributeString(FeatureFlags.atbh(653628), EnumTextMapper.FormatInt(attribAttr.Sequence));
					
				if (attribAttr.Timestamp != -1)
					xmlWriter.WriteAttributeString(FeatureFlags.atbh(653644), EnumTextMapper.FormatInt(attribAttr.Timestamp));
					
				if (attribAttr.IsIdentified)
					xmlWriter.WriteAttributeString(FeatureFlags.atbh(653664), EnumTextMapper.FormatInt(attribAttr.Address0));

				// The flag sense is inverted between branches: identified entries list the parts
				// that are set, the others list the parts that are not set. Example: with only
				// fill set, an identified entry writes just the fill marker, an unidentified one
				// the other five markers.
				if (attribAttr.IsIdentified)
				{
					CellStyle sDef = attribAttr.Payload;
                        
					if (sDef.IsNumberFormatSet()) xmlWriter.WriteAttributeString(FeatureFlags.atbh(653676), FeatureFlags.atbh(653714));
					if (sDef.IsPropertiesSet()) xmlWriter.WriteAttributeString(FeatureFlags.atbh(653720), FeatureFlags.atbh(653742));                        
					if (sDef.IsFillSet()) xmlWriter.WriteAttributeString(FeatureFlags.atbh(653748), FeatureFlags.atbh(653770));
					if (sDef.IsBordersSet()) xmlWriter.WriteAttributeString(FeatureFlags.atbh(653776), FeatureFlags.atbh(653802));                        
					if (sDef.IsAlignmentSet()) xmlWriter.WriteAttributeString(FeatureFlags.atbh(653808), FeatureFlags.atbh(653840));                        
					if (sDef.IsProtectionSet()) xmlWriter.WriteAttributeString(FeatureFlags.atbh(653846), FeatureFlags.atbh(653880));
				}
				else 
				{
					CellStyle sDef = attribAttr.Payload;
					if (!sDef.IsNumberFormatSet()) xmlWriter.WriteAttributeString(FeatureFlags.atbh(653886), FeatureFlags.atbh(653924)); 
					if (!sDef.IsPropertiesSet())  xmlWriter.WriteAttributeString(FeatureFlags.atbh(653930), FeatureFlags.atbh(653952));
					if (!sDef.IsFillSet()) xmlWriter.WriteAttributeString(FeatureFlags.atbh(653958), FeatureFlags.atbh(653980));
					if (!sDef.IsBordersSet()) xmlWriter.WriteAttributeString(FeatureFlags.atbh(653986), FeatureFlags.atbh(654012));
					if (!sDef.IsAlignmentSet()) xmlWriter.WriteAttributeString(FeatureFlags.atbh(654018), FeatureFlags.atbh(654050));                        
					if (!sDef.IsProtectionSet()) xmlWriter.WriteAttributeString(FeatureFlags.atbh(654056), FeatureFlags.atbh(654090));
				}
				if (attribAttr.Payload.IsOverflowAllowed()) xmlWriter.WriteAttributeString(FeatureFlags.atbh(654096), FeatureFlags.atbh(654122));
					
				// Both children are written with writeAll false, so only non-default channel and
				// status values appear.
				if (attribAttr.IsSecure)
					WriteChannel(xmlWriter, attribAttr.Extension, false);
				if (attribAttr.IsAck)
					WriteStatusFlags(xmlWriter, attribAttr.AuxFlags, false);
          
				xmlWriter.WriteEndElement();
			}				
		}

		/// <summary>
		/// Writes the alignment ChannelInfo for WriteCell, emitting each attribute when its
		/// FormatFlag is set on the style, whatever the value, while the two strings also need to
		/// be non-null; WriteChannel filters by value instead. Returns without output when
		/// atbg(23968) is true.
		/// </summary>
		private void WriteFilteredChannel(XmlTextWriter xmlWriter, ChannelInfo channel, CellStyle style) 
		{
			if (FeatureFlags.atbg(23968))
				return;

			xmlWriter.WriteStartElement(FeatureFlags.atbh(654128));
			if (channel.akke != null && style.IsAttributeSet(FormatFlag.HorizontalAlignment))
				xmlWriter.WriteAttributeString(FeatureFlags.atbh(654150), channel.akke);
			if (channel.Label != null && style.IsAttributeSet(FormatFlag.VerticalAlignment))
				xmlWriter.WriteAttributeString(FeatureFlags.atbh(654174), channel.Label);
			if (style.IsAttributeSet(FormatFlag.Rotation))
				xmlWriter.WriteAttributeString(FeatureFlags.atbh(654194), EnumTextMapper.FormatInt(channel.Elevation));
			if (style.IsAttributeSet(FormatFlag.WrapText))
				xmlWriter.WriteAttributeString(FeatureFlags.atbh(654222), FeatureFlags.atbh(654242));
			if (style.IsAttributeSet(FormatFlag.Indent))
				xmlWriter.WriteAttributeString(FeatureFlags.atbh(654248), EnumTextMapper.FormatInt(channel.Offset));
			if (style.IsAttributeSet(FormatFlag.ShrinkToFit))
				xmlWriter.WriteAttributeString(FeatureFlags.atbh(654264), FeatureFlags.atbh(654290));
			if (style.IsAttributeSet(FormatFlag.ReadingOrder))
				xmlWriter.WriteAttributeString(FeatureFlags.atbh(654296), EnumTextMapper.FormatLineRule(channel.Mode));
			xmlWriter.WriteEndElement();
		}

		/// <summary>
		/// Writes a ChannelInfo, filtering by value unless writeAll: strings are skipped when null
		/// or equal to their fixed default text, Elevation and Offset when not positive, Mode when
		/// zero, booleans when false. With writeAll true every attribute except a null string is
		/// written. Returns without output when atbg(23972) is true.
		/// </summary>
		private void WriteChannel(XmlTextWriter xmlWriter, ChannelInfo channel, bool writeAll) 
		{
			if (FeatureFlags.atbg(23972))
				return;

			xmlWriter.WriteStartElement(FeatureFlags.atbh(654324));
			if (channel.akke != null)
				if (writeAll || channel.akke != FeatureFlags.atbh(654346))
					xmlWriter.WriteAttributeString(FeatureFlags.atbh(654364), channel.akke);
			if (channel.Label != null)
				if (writeAll || channel.Label != FeatureFlags.atbh(654388))
					xmlWriter.WriteAttributeString(FeatureFlags.atbh(654404), channel.Label);
			if (writeAll || channel.Elevation > 0)
				xmlWriter.WriteAttributeString(FeatureFlags.atbh(654424), EnumTextMapper.FormatInt(channel.Elevation));
			if (writeAll || channel.Flipped)
				xmlWriter.WriteAttributeString(FeatureFlags.atbh(654452), FeatureFlags.atbh(654472));
			if (writeAll || channel.Offset > 0)
				xmlWriter.WriteAttributeString(FeatureFlags.atbh(654478), EnumTextMapper.FormatInt(channel.Offset));
			if (writeAll || channel.Reversed)
				xmlWriter.WriteAttributeString(FeatureFlags.atbh(654494), FeatureFlags.atbh(654520));
			if (writeAll || channel.Mode != 0)
				xmlWriter.WriteAttributeString(FeatureFlags.atbh(654526), EnumTextMapper.FormatLineRule(channel.Mode));
			xmlWriter.WriteEndElement();
		}

		/// <summary>
		/// Null flags write nothing. With writeAll false only an active flag and a disabled flag
		/// produce markers; with writeAll true, as WriteCell passes, both markers are written
		/// regardless of state.
		/// </summary>
		[Flag(true)]
		private void WriteStatusFlags(XmlTextWriter xmlWriter, StatusFlags flags, bool writeAll) 
		{
			if (flags == null)
				return;

			xmlWriter.WriteStartElement(FeatureFlags.atbh(654554));
			if (writeAll || flags.IsActive)
				xmlWriter.WriteAttributeString(FeatureFlags.atbh(654578), FeatureFlags.atbh(654594));
			if (writeAll || !flags.IsEnabled)
				xmlWriter.WriteAttributeString(FeatureFlags.atbh(654600), FeatureFlags.atbh(654616));
			xmlWriter.WriteEndElement();
		}

		/// <summary>
		/// Writes the worksheet differential formats through WriteCell with no prefix; an empty
		/// list writes nothing, and WriteCell applies its own flag check.
		/// </summary>
		private void WriteTagStyles(XmlTextWriter xmlWriter) 
		{
			CellFormatList tagList = _entity.Worksheets().GetDifferentialFormats();
			int count = tagList.Count;
			if (count == 0)
				return;
      
			xmlWriter.WriteStartElement(FeatureFlags.atbh(654622));
			xmlWriter.WriteAttributeString(FeatureFlags.atbh(654634), EnumTextMapper.FormatInt(count));

			for (int i=0; i < tagList.Count; i++)
			{
				CellStyle tagAttr = tagList.GetStyle(i);
				WriteCell(xmlWriter, tagAttr, null);
			}

			xmlWriter.WriteEndElement();
		}

		/// <summary>
		/// Writes only the font properties whose FormatFlag is set on style, taking values from
		/// format. Unlike WriteStyleProperties, a set flag with a false value still writes an
		/// element with an explicit value, so off differs from unspecified. Runs only when
		/// atbg(23976) is true.
		/// </summary>
		[Flag(true)]
		internal static void WriteCellStyleProperties(CellStyle style, CellFormat format, XmlTextWriter xmlWriter, string tag) 
		{
			if (FeatureFlags.atbg(23976)) {
				if (style.IsAttributeSet(FormatFlag.FontBold))
				{
					if (format.IsBold())
						xmlWriter.WriteElementString(FeatureFlags.atbh(654648), null);
					else
						WriteValueElement(xmlWriter, FeatureFlags.atbh(654654), FeatureFlags.atbh(654660));
				}

				if (style.IsAttributeSet(FormatFlag.FontItalic))
				{
					if (format.IsItalic())
						xmlWriter.WriteElementString(FeatureFlags.atbh(654666), null);
					else
						WriteValueElement(xmlWriter, FeatureFlags.atbh(654672), FeatureFlags.atbh(654678));
				}

				// The FontUnderline flag writes the format's GetNumberFormat value through
				// FormatExportMode, the same source WriteStyleProperties uses.
				if (style.IsAttributeSet(FormatFlag.FontUnderline))
					WriteValueElement(xmlWriter, FeatureFlags.atbh(654684), EnumTextMapper.FormatExportMode(format.GetNumberFormat()));

				if (style.IsAttributeSet(FormatFlag.FontStrikeout))
				{
					if (format.IsDefaultWrap())
						xmlWriter.WriteElementString(FeatureFlags.atbh(654690), null);
					else
						WriteValueElement(xmlWriter, FeatureFlags.atbh(654706), FeatureFlags.atbh(654722));
				}

				// With FontScript set but neither tint reported nothing is written; with both, the
				// positive tag wins as in WriteStyleProperties.
				if (style.IsAttributeSet(FormatFlag.FontScript))
				{
					if (format.HasNegativeTint() || format.HasPositiveTint())
					{
						string script = null;
						if (format.HasNegativeTint()) script = FeatureFlags.atbh(654728);
						if (format.HasPositiveTint()) script = FeatureFlags.atbh(654750);
						xmlWriter.WriteStartElement(FeatureFlags.atbh(654776));
						xmlWriter.WriteAttributeString(FeatureFlags.atbh(654798), script);
						xmlWriter.WriteEndElement();
					}
				}

				// The size is written as a rounded integer here, whereas WriteStyleProperties
				// writes the double.
				if (style.IsAttributeSet(FormatFlag.FontSize))
					WriteValueElement(xmlWriter, FeatureFlags.atbh(654808), EnumTextMapper.FormatInt(format.GetFontSizeRounded()));

				// A set FontName flag with a null name writes nothing.
				if (style.IsAttributeSet(FormatFlag.FontName) && format.GetFontName() != null)
					WriteValueElement(xmlWriter, tag, EnumTextMapper.EncodeName(format.GetFontName()));

				if (style.IsAttributeSet(FormatFlag.FontFamily))
					WriteValueElement(xmlWriter, FeatureFlags.atbh(654816), EnumTextMapper.FormatByte(format.GetPatternKind()));

				// writeAutomatic true makes an automatic font color still produce an element
				// carrying the automatic marker.
				if (style.IsAttributeSet(FormatFlag.FontColor))
					WriteColorValueCore(xmlWriter, format.Appearance, FeatureFlags.atbh(654832), true);
			}
		}

		/// <summary>
		/// Writes tagName as an empty element with one attribute holding attrValue; the attribute
		/// name is the same fixed string for every call.
		/// </summary>
		[Flag(true)]
		private static void WriteValueElement(XmlTextWriter xmlWriter, string tagName, string attrValue) 
		{
			xmlWriter.WriteStartElement(tagName);
			xmlWriter.WriteAttributeString(FeatureFlags.atbh(654846), attrValue);
			xmlWriter.WriteEndElement();
		}

		/// <summary>
		/// Writes a fill wrapper for a differential style: the lighting settings when fill.Lighting
		/// is set, otherwise a pattern element whose pattern and two colors each appear only when
		/// their FormatFlag is set on style. Runs only when atbg(23980) is true.
		/// </summary>
		[Flag(true)]
		private void WriteFill(CellStyle style, XmlTextWriter xmlWriter, TransferState fill) 
		{
			if (FeatureFlags.atbg(23980)) {
				xmlWriter.WriteStartElement(FeatureFlags.atbh(654856));

				if (fill.Lighting != null)
					WriteFragOfSingleClassField(xmlWriter, fill);
				else
				{
					xmlWriter.WriteStartElement(FeatureFlags.atbh(654868));
					if (style.IsAttributeSet(FormatFlag.FillPattern))
						xmlWriter.WriteAttributeString(FeatureFlags.atbh(654894), fill.Placement.akhy);
					// These go through WriteColorValue, so a flagged automatic color is still
					// dropped unless its kind is Automatic.
					if (style.IsAttributeSet(FormatFlag.FillForeground))
						WriteColorValue(xmlWriter, fill.Placement.akhz, FeatureFlags.atbh(654920));
					if (style.IsAttributeSet(FormatFlag.FillBackground))
						WriteColorValue(xmlWriter, fill.Placement.akia, FeatureFlags.atbh(654938));
					xmlWriter.WriteEndElement();
				}

				xmlWriter.WriteEndElement();
			}
		}

		/// <summary>
		/// Writes one CellStyle as an element whose children cover font, number format, fill,
		/// alignment, borders and protection, each gated by the style's flags. A non-null startTag
		/// is joined with a fixed suffix to form the element name; null uses a fixed name. Runs
		/// only when atbg(23984) is true.
		/// </summary>
		internal void WriteCell(XmlTextWriter xmlWriter, CellStyle tagAttr, string startTag) 
		{
			if (FeatureFlags.atbg(23984)) {
				if (startTag != null)
					xmlWriter.WriteStartElement(startTag + FeatureFlags.atbh(654956));
				else 
					xmlWriter.WriteStartElement(FeatureFlags.atbh(654968));
            
				// Both the raw properties and the Font flag are needed; if either is missing the
				// font child is skipped.
				if (tagAttr.GetPropertiesRaw() != null && tagAttr.IsAttributeSet(FormatFlag.Font))
				{
					xmlWriter.WriteStartElement(FeatureFlags.atbh(654978));
					WriteCellStyleProperties(tagAttr, tagAttr.Properties(), xmlWriter, FeatureFlags.atbh(654990));
					xmlWriter.WriteEndElement();
				}

				if (tagAttr.IsAttributeSet(FormatFlag.NumberFormat))
				{
					int formatId = tagAttr.NumberFormatId();
					// Ids -1 and 0 write no number-format element.
					if (formatId != -1 && formatId != 0)
					{
						xmlWriter.WriteStartElement(FeatureFlags.atbh(655002));
						xmlWriter.WriteAttributeString(FeatureFlags.atbh(655018), EnumTextMapper.FormatInt(formatId));
						string formatCode = tagAttr.NumberFormat();
						// A null or empty code is filled from FormatStatusCode for ids below 59
						// and left empty otherwise. Example: id 14 with no code writes the
						// looked-up text; id 164 with no code writes an empty code attribute.
						if (formatCode == null || formatCode.Length == 0)
						{
							if (formatId < 59)
								formatCode = EnumTextMapper.FormatStatusCode(formatId);
							else
								formatCode = "";
						}
						xmlWriter.WriteAttributeString(FeatureFlags.atbh(655038), formatCode);
						xmlWriter.WriteEndElement();
					}
				}

				// UsesThemeColors alone triggers a fill; with no fill flag set, WriteFill then
				// writes an empty pattern element unless Lighting is set.
				if (tagAttr.IsAttributeSet(FormatFlag.FillPattern) || tagAttr.IsAttributeSet(FormatFlag.FillForeground) || tagAttr.IsAttributeSet(FormatFlag.FillBackground) || tagAttr.UsesThemeColors())
				{
					TransferState fill = TransferState.FromActor(tagAttr);
					WriteFill(tagAttr, xmlWriter, fill);
				}

				if (tagAttr.IsAttributeSet(FormatFlag.Alignment))
				{
					// A null ChannelInfo skips the alignment child.
					ChannelInfo alignment = ChannelInfo.Read(tagAttr);
					if (alignment != null)
						WriteFilteredChannel(xmlWriter, alignment, tagAttr);
				}

				// The borders element is written whenever borders exist, even without the Borders
				// flag; the inner and outer values below are written regardless of that flag.
				if (tagAttr.GetBordersIfPresent() != null)
				{
					Snapshot borders = Snapshot.Capture(tagAttr);
					xmlWriter.WriteStartElement(FeatureFlags.atbh(655062));
					if (tagAttr.IsAttributeSet(FormatFlag.Borders))
					{
						// Diagonal without DiagonalUp writes the first marker and Diagonal without
						// DiagonalDown the second, so Diagonal with neither direction flag writes
						// both markers and with both flags writes neither.
						if (tagAttr.IsAttributeSet(FormatFlag.Diagonal) && !tagAttr.IsAttributeSet(FormatFlag.DiagonalUp))
							xmlWriter.WriteAttributeString(FeatureFlags.atbh(655078), FeatureFlags.atbh(655102));
						if (tagAttr.IsAttributeSet(FormatFlag.Diagonal) && !tagAttr.IsAttributeSet(FormatFlag.DiagonalDown))
							xmlWriter.WriteAttributeString(FeatureFlags.atbh(655108), FeatureFlags.atbh(655136));
						if (tagAttr.IsAttributeSet(FormatFlag.RightBorder))
							WriteCharsetField(xmlWriter, borders.rightValue, FeatureFlags.atbh(655142));
						if (tagAttr.IsAttributeSet(FormatFlag.BottomBorder))
							WriteCharsetField(xmlWriter, borders.bottomValue, FeatureFlags.atbh(655154));
						if (tagAttr.IsAttributeSet(FormatFlag.TopBorder))
							WriteCharsetField(xmlWriter, borders.topValue, FeatureFlags.atbh(655168));
						if (tagAttr.IsAttributeSet(FormatFlag.LeftBorder))
							WriteCharsetField(xmlWriter, borders.leftValue, FeatureFlags.atbh(655178));
						// The extra value is written when any of the three diagonal flags is set.
						if (tagAttr.IsAttributeSet(FormatFlag.Diagonal) || tagAttr.IsAttributeSet(FormatFlag.DiagonalDown) || tagAttr.IsAttributeSet(FormatFlag.DiagonalUp))
							WriteCharsetField(xmlWriter, borders.extraValue, FeatureFlags.atbh(655194));
					}
					if (borders.innerValue != null)
						WriteCharsetField(xmlWriter, borders.innerValue, FeatureFlags.atbh(655214));
					if (borders.outerValue != null)
						WriteCharsetField(xmlWriter, borders.outerValue, FeatureFlags.atbh(655234));
					xmlWriter.WriteEndElement();
				}

				// Protection uses writeAll true, so both status markers appear once the Protection
				// flag is set and StatusFlags.Read returns non-null.
				if (tagAttr.IsAttributeSet(FormatFlag.Protection))
				{
					StatusFlags protection = StatusFlags.Read(tagAttr);
					WriteStatusFlags(xmlWriter, protection, true);
				}

				xmlWriter.WriteEndElement();
			}
		}
	}
}
