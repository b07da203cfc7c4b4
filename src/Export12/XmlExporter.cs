/*
 * Serializes a ProjectDocument into one XML document through an XmlTextWriter that the caller
 * supplies. WriteDocument is the only entry point. It opens the root element, lets WriteProperties
 * put its attributes on that root, and then calls one private writer per section in a fixed order.
 * Each section reads a different part of the document and skips its element when that part is
 * empty or null. The header, item, printing and cell sections share helpers for option blocks,
 * access flags, child cells and extension elements. The only state is the document and path passed
 * to the constructor, and the writer is flushed but never closed here.
 */
using System;
using System.Xml;
using System.Collections;
using Cells;
using Spreadsheet3;
using Designer;
using Spreadsheet4;
using App.Sessions;
using Geometry3;
using Clipping;
using Rows;
using Sessions;
using Definitions;
using Grid.Collections;
using App.Control;
using App.Selection;
using Grouping2;
using App.Collections5;
using Converters2;
using Spreadsheet.Xml.Export;
using App.Options3;
using Config2;
using FieldKinds;
using Axes2;
using States;
using Flags3;
using Checks;
using Markup2;
using AccessLevel = cpu.AccessLevel;
using Alignment = xo.Alignment;
using Binding3 = abh.Binding3;
using OverloadKind = ck.OverloadKind;

namespace Export12 {

  /* Writes a document definition as XML */

  internal class XmlExporter {
    /// <summary>
    /// Source of every value written. Each section method reads it directly, so a section always
    /// reflects the document's state at the moment that section is written.
    /// </summary>
    private ProjectDocument document;
    /// <summary>
    /// Written verbatim as a root attribute by WriteProperties. Nothing here checks or normalizes
    /// it.
    /// </summary>
    private string path;
    /// <summary>
    /// Stores the document and path without reading them. All work happens later, in WriteDocument.
    /// </summary>
    internal XmlExporter (ProjectDocument document, string p) {
      this.document = document;
      this.path = p;
    }

    /// <summary>
    /// Emits the whole document in one pass. The XML declaration is marked standalone by passing
    /// true to WriteStartDocument. The section order defines the output layout, so a reader
    /// expecting this order breaks if calls are moved.
    /// </summary>
    internal void WriteDocument (XmlTextWriter writer) {
      writer.WriteStartDocument (true);
      writer.WriteStartElement (FeatureFlags.GetString (660214));
      // The first root attribute is written before any section method runs. Attributes must follow
      // the start tag directly, so this line and WriteProperties must stay ahead of WriteBounds,
      // which writes the first child element.
      writer.WriteAttributeString (FeatureFlags.GetString (660258), EnumTextMapper.HeaderTemplate);
      // Adds attributes, not elements, to the root. If it moved below any call that writes a child
      // element, XmlWriter would reject the attributes with an InvalidOperationException.
      WriteProperties (writer);
      WriteBounds (writer);
      WriteItems (writer);
      WriteColumns (writer);
      WriteSegments (writer);
      WriteRows (writer);
      WriteLinks (writer);
      WriteFooters (writer);
      WriteHeaders (writer);
      WriteCells (writer);
      WriteRawItems (writer);
      WritePrinting (writer);
      WriteSummary (writer);
      WriteEntries (writer);
      WriteExtension (writer);
      // Closes the root element; WriteEndDocument then closes anything still open. Flush pushes
      // buffered output to the underlying stream, but disposing the writer is left to the caller.
      writer.WriteEndElement ();
      writer.WriteEndDocument ();
      writer.Flush ();
    }

    /// <summary>
    /// Copies document.RawXml into the output unescaped, inside a wrapper element that carries the
    /// count. WriteRaw does not check well-formedness, so a malformed fragment produces malformed
    /// output instead of an exception.
    /// </summary>
    private void WriteRawItems (XmlTextWriter writer) {
      int count = document.RawCount;
      // A zero RawCount suppresses the element entirely, even if RawXml holds text.
      if (count == 0) return;
      writer.WriteStartElement (FeatureFlags.GetString (660272));
      writer.WriteAttributeString (FeatureFlags.GetString (660308), EnumTextMapper.FormatInt (count));
      writer.WriteRaw (document.RawXml);
      writer.WriteEndElement ();
    }

    /// <summary>
    /// Writes one element per header row, each describing its FieldDefinition: name, root item id,
    /// format, alignment, width, height and order. Alignment is handled two ways, depending on
    /// whether it is in the extended set computed below.
    /// </summary>
    [Flag (true)]
    private void WriteHeaders (XmlTextWriter writer) {
      RowCollection headers = document.Headers ();
      int count = headers.Count ();
      if (count == 0) return;
      writer.WriteStartElement (FeatureFlags.GetString (660322));
      writer.WriteAttributeString (FeatureFlags.GetString (660346), EnumTextMapper.FormatInt (count));
      for (int i = 0; i < count; i++) {
        TreeItem item = headers.GetItem (i);
        FieldDefinition def = item.Display;
        // The six alignments listed here are not written as a plain attribute. They go into the
        // nested extension block written by WriteItemExtension, which reads
        // item.Display.alignment, the same value as def.alignment here.
        bool extended = def.alignment == Alignment.Justified || def.alignment == Alignment.Distributed
          || def.alignment == Alignment.CenterAcross || def.alignment == Alignment.Filled
          || def.alignment == Alignment.Wrapped || def.alignment == Alignment.Indented;
        writer.WriteStartElement (FeatureFlags.GetString (660360));
        // The display name is optional. Width, height and the root item id are always written,
        // even when zero.
        if (def.DisplayName () != null) writer.WriteAttributeString (FeatureFlags.GetString (660382), def.DisplayName ());
        writer.WriteAttributeString (FeatureFlags.GetString (660394), EnumTextMapper.FormatInt (def.item.RootItemId ()));
        // A zero format and a zero alignment are omitted, so a reader must treat a missing
        // attribute as zero.
        if (def.format != 0) writer.WriteAttributeString (FeatureFlags.GetString (660404), EnumTextMapper.ToStateLabel (def.format));
        // Exactly one of this line and the WriteItemExtension call below applies to a nonzero
        // alignment. Example: Justified sets extended, so this is skipped and the extension block
        // carries the label; any other nonzero alignment is written here and no extension is
        // emitted.
        if (def.alignment != 0 && !extended) writer.WriteAttributeString (FeatureFlags.GetString (660424), EnumTextMapper.ToLevelLabel (def.alignment));
        writer.WriteAttributeString (FeatureFlags.GetString (660448), EnumTextMapper.FormatInt (def.width));
        writer.WriteAttributeString (FeatureFlags.GetString (660470), EnumTextMapper.FormatInt (def.height));
        // Only positive orders are written; zero and negative orders are omitted.
        if (def.order > 0) writer.WriteAttributeString (FeatureFlags.GetString (660490), EnumTextMapper.FormatShort (def.order));
        // Runs only for the extended alignments, and writes its block inside the header element
        // before that element is closed.
        if (extended) WriteItemExtension (writer, item);
        writer.WriteEndElement ();
      }
      writer.WriteEndElement ();
    }

    /// <summary>
    /// Writes one element per footer row from the item's Extra data: index, position, level, name
    /// and caption. The position, name and caption are optional, while index and level are always
    /// present.
    /// </summary>
    [Flag (true)]
    private void WriteFooters (XmlTextWriter writer) {
      RowCollection footers = document.Footers ();
      int count = footers.Count ();
      if (count == 0) return;
      writer.WriteStartElement (FeatureFlags.GetString (660510));
      writer.WriteAttributeString (FeatureFlags.GetString (660534), EnumTextMapper.FormatInt (count));
      for (int i = 0; i < count; i++) {
        TreeItem item = footers.GetItem (i);
        writer.WriteStartElement (FeatureFlags.GetString (660548));
        writer.WriteAttributeString (FeatureFlags.GetString (660570), EnumTextMapper.FormatInt (item.Index));
        // The position attribute is omitted when it equals 32765, so a reader must treat its
        // absence as that value.
        if (item.Extra.Position != 32765) writer.WriteAttributeString (FeatureFlags.GetString (660580), EnumTextMapper.FormatShort (item.Extra.Position));
        writer.WriteAttributeString (FeatureFlags.GetString (660592), EnumTextMapper.FormatInt (item.Extra.Level));
        if (item.Extra.Name != null) writer.WriteAttributeString (FeatureFlags.GetString (660604), item.Extra.Name);
        if (item.Extra.Caption != null) writer.WriteAttributeString (FeatureFlags.GetString (660616), item.Extra.Caption);
        writer.WriteEndElement ();
      }
      writer.WriteEndElement ();
    }

    /// <summary>
    /// Writes only the index of each column. The cast to short keeps the low 16 bits, so an index
    /// above 32767 comes out negative; 32768, for example, is written as -32768.
    /// </summary>
    [Flag (true)]
    private void WriteColumns (XmlTextWriter writer) {
      RowCollection columns = document.Columns ();
      int count = columns.Count ();
      if (count == 0) return;
      writer.WriteStartElement (FeatureFlags.GetString (660626));
      writer.WriteAttributeString (FeatureFlags.GetString (660648), EnumTextMapper.FormatInt (count));
      for (int i = 0; i < count; i++) {
        TreeItem item = columns.GetItem (i);
        writer.WriteStartElement (FeatureFlags.GetString (660662));
        writer.WriteAttributeString (FeatureFlags.GetString (660676), EnumTextMapper.FormatShort ((short)item.Index));
        writer.WriteEndElement ();
      }
      writer.WriteEndElement ();
    }

    /// <summary>
    /// Same layout and cast as WriteColumns, applied to the document's row collection and using its
    /// own element and attribute names.
    /// </summary>
    [Flag (true)]
    private void WriteRows (XmlTextWriter writer) {
      RowCollection rows = document.Rows ();
      int count = rows.Count ();
      if (count == 0) return;
      writer.WriteStartElement (FeatureFlags.GetString (660682));
      writer.WriteAttributeString (FeatureFlags.GetString (660704), EnumTextMapper.FormatInt (count));
      for (int i = 0; i < count; i++) {
        TreeItem item = rows.GetItem (i);
        writer.WriteStartElement (FeatureFlags.GetString (660718));
        writer.WriteAttributeString (FeatureFlags.GetString (660732), EnumTextMapper.FormatShort ((short)item.Index));
        writer.WriteEndElement ();
      }
      writer.WriteEndElement ();
    }

    /// <summary>
    /// Each entry in document.Segments is an int array in the layout read by WriteSegment. Both a
    /// null list and an empty list suppress the element.
    /// </summary>
    [Flag (true)]
    private void WriteSegments (XmlTextWriter writer) {
      ArrayList segments = document.Segments;
      if (segments == null) return;
      int count = segments.Count;
      if (count == 0) return;
      writer.WriteStartElement (FeatureFlags.GetString (660738));
      writer.WriteAttributeString (FeatureFlags.GetString (660758), EnumTextMapper.FormatInt (count));
      for (int i = 0; i < count; i++) {
        // The cast throws InvalidCastException if an entry is not an int array. The list is
        // untyped, so nothing enforces the element type earlier.
        int[] values = (int[])segments [i];
        WriteSegment (writer, values);
      }
      writer.WriteEndElement ();
    }

    /// <summary>
    /// Reads a packed int array. Index 0 is a start position, index 1 is an ItemKind, index 2 is an
    /// end bound, index 3 carries a size in bits 1 to 8, and the per-position values start at index
    /// 4. Used for both segments and links.
    /// </summary>
    [Flag (true)]
    private void WriteSegment (XmlTextWriter writer, int[] values) {
      writer.WriteStartElement (FeatureFlags.GetString (660772));
      // A kind of zero is omitted; any other value is cast to ItemKind and turned into a label.
      if (values [1] != 0) writer.WriteAttributeString (FeatureFlags.GetString (660778), EnumTextMapper.GetModeLabel ((ItemKind)values [1]));
      // The mask 510 keeps bits 1 to 8, and the shift drops bit 0, giving a size from 0 to 255.
      // Example: values[3] = 10 gives (10 & 510) >> 1 = 5; values[3] = 1 gives 0, and the
      // attribute is omitted.
      int size = (values [3] & 510) >> 1;
      if (size != 0) writer.WriteAttributeString (FeatureFlags.GetString (660784), EnumTextMapper.FormatInt (size));
      if (values [0] != 0) writer.WriteAttributeString (FeatureFlags.GetString (660790), EnumTextMapper.FormatInt (values [0]));
      // Child elements cover positions values[0] up to values[2] minus one. The array must
      // therefore hold at least 4 + values[2] ints. If the end is not above the start, no children
      // are written, even when values[2] is positive.
      if (values [2] > 0) {
        for (int i = values [0]; i < values [2]; i++) {
          writer.WriteStartElement (FeatureFlags.GetString (660796));
          // Each child reads values[4 + i], so position i maps to array slot i + 4. Example: start
          // 2 and end 4 read slots 6 and 7, and zero values leave their child element without an
          // attribute.
          if (values [4 + i] != 0) writer.WriteAttributeString (FeatureFlags.GetString (660802), EnumTextMapper.FormatInt (values [4 + i]));
          writer.WriteEndElement ();
        }
      }
      writer.WriteEndElement ();
    }

    /// <summary>
    /// Link entries share the segment array layout, so they are passed to WriteSegment unchanged.
    /// Only the wrapper element and count attribute differ from WriteSegments.
    /// </summary>
    [Flag (true)]
    private void WriteLinks (XmlTextWriter writer) {
      ArrayList links = document.Links;
      if (links == null) return;
      int count = links.Count;
      if (count == 0) return;
      writer.WriteStartElement (FeatureFlags.GetString (660808));
      writer.WriteAttributeString (FeatureFlags.GetString (660828), EnumTextMapper.FormatInt (count));
      for (int i = 0; i < count; i++) {
        int[] values = (int[])links [i];
        WriteSegment (writer, values);
      }
      writer.WriteEndElement ();
    }

    /// <summary>
    /// Serializes each CellModel held in document.Tag. Ordinal, style name, order and cell
    /// coordinates are always written; tag, cached text, comment and offset are optional. The
    /// model's formula is then handed to SheetXmlWriter inside the same element.
    /// </summary>
    [Flag (true)]
    private void WriteEntries (XmlTextWriter writer) {
      EntryCollection entries = document.Tag;
      if (entries == null) return;
      int count = entries.Count;
      if (count == 0) return;
      writer.WriteStartElement (FeatureFlags.GetString (660842));
      writer.WriteAttributeString (FeatureFlags.GetString (660860), EnumTextMapper.FormatInt (count));
      for (int i = 0; i < count; i++) {
        CellModel model = entries.GetItem (i);
        writer.WriteStartElement (FeatureFlags.GetString (660874));
        writer.WriteAttributeString (FeatureFlags.GetString (660890), EnumTextMapper.FormatInt (model.ordinal));
        writer.WriteAttributeString (FeatureFlags.GetString (660900), AlignmentStyles.GetStyleName (model.style));
        writer.WriteAttributeString (FeatureFlags.GetString (660912), EnumTextMapper.FormatInt (model.order));
        writer.WriteAttributeString (FeatureFlags.GetString (660934), EnumTextMapper.FormatInt (model.columnIndex));
        writer.WriteAttributeString (FeatureFlags.GetString (660942), EnumTextMapper.FormatInt (model.rowIndex));
        if (model.tag != null) writer.WriteAttributeString (FeatureFlags.GetString (660968), model.tag);
        if (model.cachedText != null) writer.WriteAttributeString (FeatureFlags.GetString (660980), model.cachedText);
        if (model.comment != null) writer.WriteAttributeString (FeatureFlags.GetString (661008), model.comment);
        // An offset of -1 is omitted, so a missing attribute reads back as -1.
        if (model.offset != -1) writer.WriteAttributeString (FeatureFlags.GetString (661036), EnumTextMapper.FormatInt (model.offset));
        // Must come before WriteEndElement so that whatever SheetXmlWriter writes is nested inside
        // this entry.
        SheetXmlWriter.WritePivotTable (writer, model.formula);
        writer.WriteEndElement ();
      }
      writer.WriteEndElement ();
    }

    /// <summary>
    /// Writes one option block from a CellOptions value, decoding packed bits into separate
    /// attributes and then listing its ControlState items. WritePrinting and WriteAppearance use
    /// it; WriteCells has its own inline variant, so a change here does not carry over to cell
    /// selections.
    /// </summary>
    [Flag (true)]
    private void WriteOptions (XmlTextWriter writer, CellOptions options) {
      writer.WriteStartElement (FeatureFlags.GetString (661050));
      // One of two attribute pairs is always written, chosen by ExtBit0. The level after it is
      // also always present.
      if (options.GetExtBit0 ()) writer.WriteAttributeString (FeatureFlags.GetString (661072), FeatureFlags.GetString (661090));
      else writer.WriteAttributeString (FeatureFlags.GetString (661096), FeatureFlags.GetString (661114));
      writer.WriteAttributeString (FeatureFlags.GetString (661120), EnumTextMapper.FormatByte (options.Level));
      // Only the low-nibble values 2, 4, 1 and 8 produce an attribute, each a different one. Any
      // other value, including 0 or a combination such as 3, writes nothing.
      if (options.GetLowNibble () == 2) writer.WriteAttributeString (FeatureFlags.GetString (661150), FeatureFlags.GetString (661162));
      else if (options.GetLowNibble () == 4) writer.WriteAttributeString (FeatureFlags.GetString (661180), FeatureFlags.GetString (661192));
      else if (options.GetLowNibble () == 1) writer.WriteAttributeString (FeatureFlags.GetString (661212), FeatureFlags.GetString (661224));
      else if (options.GetLowNibble () == 8) writer.WriteAttributeString (FeatureFlags.GetString (661242), FeatureFlags.GetString (661254));
      if (options.IsHidden) writer.WriteAttributeString (FeatureFlags.GetString (661278), FeatureFlags.GetString (661336));
      // This attribute is written when bit 9 is clear, the inverse of the bit checks that follow.
      if (!options.GetBit9 ()) writer.WriteAttributeString (FeatureFlags.GetString (661342), FeatureFlags.GetString (661362));
      // A priority of 255 writes nothing. A priority of 254 writes a fixed literal instead of a
      // number. Every other priority is written as its byte value, so 253 appears as 253.
      if (options.Priority != 255) {
        if (options.Priority == 254) writer.WriteAttributeString (FeatureFlags.GetString (661368), FeatureFlags.GetString (661382));
        else writer.WriteAttributeString (FeatureFlags.GetString (661390), EnumTextMapper.FormatByte (options.Priority));
      }
      if (options.GetBit12 ()) writer.WriteAttributeString (FeatureFlags.GetString (661404), FeatureFlags.GetString (661424));
      if (options.GetBit11 ()) writer.WriteAttributeString (FeatureFlags.GetString (661430), FeatureFlags.GetString (661450));
      if (options.GetBit10 ()) writer.WriteAttributeString (FeatureFlags.GetString (661456), FeatureFlags.GetString (661478));
      // When bit 8 is set, four option fields are reinterpreted as a range: Mode and Style become
      // the row start and end, and Weight and Pattern become the column start and end. The range
      // is then formatted as an A1 reference.
      if (options.GetBit8 ()) {
        Extent range = default (Extent);
        range.RowStart = options.Mode;
        range.RowEnd = options.Style;
        range.ColumnStart = options.Weight;
        range.ColumnEnd = options.Pattern;
        writer.WriteAttributeString (FeatureFlags.GetString (661484), EnumTextMapper.FormatRangeA1 (range));
      }
      // High-nibble values 0 to 6 each map to their own attribute pair. Values 7 to 15 fall
      // through the switch and write nothing.
      switch (options.GetHighNibble ()) {
        case 0:
          writer.WriteAttributeString (FeatureFlags.GetString (661500), FeatureFlags.GetString (661512));
          break;
        case 1:
          writer.WriteAttributeString (FeatureFlags.GetString (661524), FeatureFlags.GetString (661536));
          break;
        case 2:
          writer.WriteAttributeString (FeatureFlags.GetString (661552), FeatureFlags.GetString (661564));
          break;
        case 3:
          writer.WriteAttributeString (FeatureFlags.GetString (661576), FeatureFlags.GetString (661588));
          break;
        case 4:
          writer.WriteAttributeString (FeatureFlags.GetString (661598), FeatureFlags.GetString (661610));
          break;
        case 5:
          writer.WriteAttributeString (FeatureFlags.GetString (661626), FeatureFlags.GetString (661638));
          break;
        case 6:
          writer.WriteAttributeString (FeatureFlags.GetString (661654), FeatureFlags.GetString (661666));
          break;
      }
      // The state list element appears only when there is at least one ControlState. The loop then
      // re-reads options.Items.Count, so the count written must match the number of children
      // emitted.
      if (options.Items.Count > 0) {
        int stateCount = options.Items.Count;
        writer.WriteStartElement (FeatureFlags.GetString (661686));
        writer.WriteAttributeString (FeatureFlags.GetString (661710), EnumTextMapper.FormatInt (stateCount));
        for (int i = 0; i < options.Items.Count; i++) {
          ControlState state = (ControlState)options.Items [i];
          writer.WriteStartElement (FeatureFlags.GetString (661724));
          // The status code is narrowed to short and then widened to uint in an unchecked context,
          // which sign-extends it. Example: a code of 65535 becomes -1 as a short and is written
          // as 4294967295.
          writer.WriteAttributeString (FeatureFlags.GetString (661746), EnumTextMapper.FormatUInt ((uint)(short)state.GetStatusCode ()));
          if (state.Option5) writer.WriteAttributeString (FeatureFlags.GetString (661760), FeatureFlags.GetString (661786));
          if (state.Option4) writer.WriteAttributeString (FeatureFlags.GetString (661792), FeatureFlags.GetString (661824));
          if (state.Option9) writer.WriteAttributeString (FeatureFlags.GetString (661830), FeatureFlags.GetString (661860));
          if (state.Option2) writer.WriteAttributeString (FeatureFlags.GetString (661866), FeatureFlags.GetString (661900));
          if (state.Option6) writer.WriteAttributeString (FeatureFlags.GetString (661906), FeatureFlags.GetString (661932));
          if (state.Option7) writer.WriteAttributeString (FeatureFlags.GetString (661938), FeatureFlags.GetString (661964));
          if (state.Option8) writer.WriteAttributeString (FeatureFlags.GetString (661970), FeatureFlags.GetString (662004));
          if (state.Option11) writer.WriteAttributeString (FeatureFlags.GetString (662010), FeatureFlags.GetString (662044));
          if (state.Option10) writer.WriteAttributeString (FeatureFlags.GetString (662050), FeatureFlags.GetString (662082));
          if (state.Option3) writer.WriteAttributeString (FeatureFlags.GetString (662088), FeatureFlags.GetString (662114));
          if (state.Option13) writer.WriteAttributeString (FeatureFlags.GetString (662120), FeatureFlags.GetString (662148));
          if (state.Option12) writer.WriteAttributeString (FeatureFlags.GetString (662154), FeatureFlags.GetString (662180));
          // This attribute marks a state whose status flag is not set. WriteCells does not write
          // this attribute for its states.
          if (!state.IsStatusFlagSet ()) writer.WriteAttributeString (FeatureFlags.GetString (662186), FeatureFlags.GetString (662206));
          // The value count is written as an attribute on the state element before its value
          // children. Each value is unboxed to int, so a non-int entry throws
          // InvalidCastException.
          int valueCount = state.Items.Count;
          writer.WriteAttributeString (FeatureFlags.GetString (662212), EnumTextMapper.FormatInt (valueCount));
          for (int v = 0; v < valueCount; v++) {
            writer.WriteStartElement (FeatureFlags.GetString (662226));
            writer.WriteAttributeString (FeatureFlags.GetString (662232), EnumTextMapper.FormatInt ((int)state.Items [v]));
            writer.WriteEndElement ();
          }
          writer.WriteEndElement ();
        }
        writer.WriteEndElement ();
      }
      writer.WriteEndElement ();
    }

    /// <summary>
    /// Counts the items in every chart region of the active sheet plus the Printing entries of
    /// every validation document. The running total starts at 1 and one is subtracted on the normal
    /// exit paths.
    /// </summary>
    private int CountRegions () {
      int total = 1;
      Sheet sheet = document.Host.ActiveSheet;
      // With no active sheet the result is 1. With a sheet that has no charts and no validation
      // list, the result is 0.
      if (sheet == null) return total;
      // EnsureCharts is called again for every bound check and every item fetch, so the loop
      // assumes it returns the same collection each time.
      for (int i = 0; i < sheet.EnsureCharts ().Count; i++) {
        ClipRegion region = sheet.EnsureCharts ().GetItem (i);
        // Adds one per item, which is the same as adding ItemCount() per region.
        for (int j = 0; j < region.ItemCount (); j++) total++;
      }
      // Without a validation list, only the chart items are counted. Example: regions holding 3
      // and 1 items give 1 + 4 - 1 = 4.
      if (sheet.validation == null) return total - 1;
      for (int i = 0; i < sheet.validation.Count; i++) {
        ProjectDocument other = sheet.validation.GetItem (i);
        // Documents with a null Printing add nothing. Example: regions holding 3 and 1 items, plus
        // validation documents with Printing counts 2 and null, give 1 + 4 + 2 - 1 = 6.
        if (other.Printing != null) {
          for (int j = 0; j < other.Printing.Count; j++) total++;
        }
      }
      total--;
      return total;
    }

    /// <summary>
    /// Writes one element per SessionHost in document.Printing, each containing a counted list of
    /// option blocks. The region count is computed once, before the loop, and shared by every host
    /// whose counter is zero.
    /// </summary>
    [Flag (true)]
    private void WritePrinting (XmlTextWriter writer) {
      Binding3 printing = document.Printing;
      if (printing == null || printing.Count == 0) return;
      int regionCount = CountRegions ();
      int count = printing.Count;
      writer.WriteStartElement (FeatureFlags.GetString (662238));
      writer.WriteAttributeString (FeatureFlags.GetString (662278), EnumTextMapper.FormatInt (count));
      for (int i = 0; i < count; i++) {
        SessionHost host = printing.GetItem (i);
        writer.WriteStartElement (FeatureFlags.GetString (662292));
        // A zero counter is replaced by the computed region count and written under a different
        // attribute name. A reader can therefore tell the computed value from an explicit counter.
        if (host.counter == 0) writer.WriteAttributeString (FeatureFlags.GetString (662330), EnumTextMapper.FormatInt (regionCount));
        else writer.WriteAttributeString (FeatureFlags.GetString (662350), EnumTextMapper.FormatInt (host.counter));
        // The mode is written only when it differs from OverloadKind.Standard.
        if (host.mode != OverloadKind.Standard) writer.WriteAttributeString (FeatureFlags.GetString (662370), AlignmentStyles.GetModeName (host.mode));
        int optionCount = host.items.Count;
        writer.WriteStartElement (FeatureFlags.GetString (662384));
        writer.WriteAttributeString (FeatureFlags.GetString (662408), EnumTextMapper.FormatInt (optionCount));
        for (int j = 0; j < optionCount; j++) {
          // Each host item is cast to CellOptions, so an item of another type throws
          // InvalidCastException.
          CellOptions options = (CellOptions)host.items [j];
          WriteOptions (writer, options);
        }
        // The first call closes the option list and the second closes the host element, matching
        // the two start elements written above.
        writer.WriteEndElement ();
        writer.WriteEndElement ();
      }
      writer.WriteEndElement ();
    }

    /// <summary>
    /// Writes each SelectionItem with its own option block inline. The block mirrors WriteOptions
    /// but differs in three ways: high nibbles 0 to 2 write nothing here, the unset-status-flag
    /// attribute is absent, and the state value 32767 is rewritten.
    /// </summary>
    [Flag (true)]
    private void WriteCells (XmlTextWriter writer) {
      ItemList selections = document.Cells;
      int count = selections.Count;
      if (count == 0) return;
      writer.WriteStartElement (FeatureFlags.GetString (662422));
      writer.WriteAttributeString (FeatureFlags.GetString (662440), EnumTextMapper.FormatInt (count));
      for (int i = 0; i < selections.Count; i++) {
        SelectionItem selection = selections.GetItem (i);
        writer.WriteStartElement (FeatureFlags.GetString (662454));
        // A selection mode of 0 adds a fixed attribute. The selected index is omitted when it is
        // -1.
        if (selection.mode == 0) writer.WriteAttributeString (FeatureFlags.GetString (662470), FeatureFlags.GetString (662486));
        if (selection.selectedIndex != -1) writer.WriteAttributeString (FeatureFlags.GetString (662500), EnumTextMapper.FormatInt (selection.selectedIndex));
        // Reads selection.items without a null check, unlike the optional sections elsewhere.
        CellOptions options = selection.items;
        writer.WriteStartElement (FeatureFlags.GetString (662514));
        if (options.GetExtBit0 ()) writer.WriteAttributeString (FeatureFlags.GetString (662536), FeatureFlags.GetString (662554));
        else writer.WriteAttributeString (FeatureFlags.GetString (662560), FeatureFlags.GetString (662578));
        writer.WriteAttributeString (FeatureFlags.GetString (662584), EnumTextMapper.FormatByte (options.Level));
        if (options.GetLowNibble () == 2) writer.WriteAttributeString (FeatureFlags.GetString (662614), FeatureFlags.GetString (662626));
        else if (options.GetLowNibble () == 4) writer.WriteAttributeString (FeatureFlags.GetString (662644), FeatureFlags.GetString (662656));
        else if (options.GetLowNibble () == 1) writer.WriteAttributeString (FeatureFlags.GetString (662676), FeatureFlags.GetString (662688));
        else if (options.GetLowNibble () == 8) writer.WriteAttributeString (FeatureFlags.GetString (662706), FeatureFlags.GetString (662718));
        if (options.IsHidden) writer.WriteAttributeString (FeatureFlags.GetString (662742), FeatureFlags.GetString (662800));
        if (!options.GetBit9 ()) writer.WriteAttributeString (FeatureFlags.GetString (662806), FeatureFlags.GetString (662826));
        if (options.Priority != 255) {
          if (options.Priority == 254) writer.WriteAttributeString (FeatureFlags.GetString (662832), FeatureFlags.GetString (662846));
          else writer.WriteAttributeString (FeatureFlags.GetString (662854), EnumTextMapper.FormatByte (options.Priority));
        }
        if (options.GetBit12 ()) writer.WriteAttributeString (FeatureFlags.GetString (662868), FeatureFlags.GetString (662888));
        if (options.GetBit11 ()) writer.WriteAttributeString (FeatureFlags.GetString (662894), FeatureFlags.GetString (662914));
        if (options.GetBit10 ()) writer.WriteAttributeString (FeatureFlags.GetString (662920), FeatureFlags.GetString (662942));
        if (options.GetBit8 ()) {
          Extent range = default (Extent);
          range.RowStart = options.Mode;
          range.RowEnd = options.Style;
          range.ColumnStart = options.Weight;
          range.ColumnEnd = options.Pattern;
          writer.WriteAttributeString (FeatureFlags.GetString (662948), EnumTextMapper.FormatRangeA1 (range));
        }
        // Only high nibbles 3 to 6 are mapped here. Values 0 to 2, which WriteOptions does write,
        // produce no attribute for a cell selection.
        switch (options.GetHighNibble ()) {
          case 3:
            writer.WriteAttributeString (FeatureFlags.GetString (662964), FeatureFlags.GetString (662976));
            break;
          case 4:
            writer.WriteAttributeString (FeatureFlags.GetString (662986), FeatureFlags.GetString (662998));
            break;
          case 5:
            writer.WriteAttributeString (FeatureFlags.GetString (663014), FeatureFlags.GetString (663026));
            break;
          case 6:
            writer.WriteAttributeString (FeatureFlags.GetString (663042), FeatureFlags.GetString (663054));
            break;
        }
        if (options.Items.Count > 0) {
          int stateCount = options.Items.Count;
          writer.WriteStartElement (FeatureFlags.GetString (663074));
          writer.WriteAttributeString (FeatureFlags.GetString (663098), EnumTextMapper.FormatInt (stateCount));
          for (int k = 0; k < options.Items.Count; k++) {
            ControlState state = (ControlState)options.Items [k];
            writer.WriteStartElement (FeatureFlags.GetString (663112));
            writer.WriteAttributeString (FeatureFlags.GetString (663134), EnumTextMapper.FormatUInt ((uint)(short)state.GetStatusCode ()));
            if (state.Option5) writer.WriteAttributeString (FeatureFlags.GetString (663148), FeatureFlags.GetString (663174));
            if (state.Option4) writer.WriteAttributeString (FeatureFlags.GetString (663180), FeatureFlags.GetString (663212));
            if (state.Option9) writer.WriteAttributeString (FeatureFlags.GetString (663218), FeatureFlags.GetString (663248));
            if (state.Option2) writer.WriteAttributeString (FeatureFlags.GetString (663254), FeatureFlags.GetString (663288));
            if (state.Option6) writer.WriteAttributeString (FeatureFlags.GetString (663294), FeatureFlags.GetString (663320));
            if (state.Option7) writer.WriteAttributeString (FeatureFlags.GetString (663326), FeatureFlags.GetString (663352));
            if (state.Option8) writer.WriteAttributeString (FeatureFlags.GetString (663358), FeatureFlags.GetString (663392));
            if (state.Option11) writer.WriteAttributeString (FeatureFlags.GetString (663398), FeatureFlags.GetString (663432));
            if (state.Option10) writer.WriteAttributeString (FeatureFlags.GetString (663438), FeatureFlags.GetString (663470));
            if (state.Option3) writer.WriteAttributeString (FeatureFlags.GetString (663476), FeatureFlags.GetString (663502));
            if (state.Option13) writer.WriteAttributeString (FeatureFlags.GetString (663508), FeatureFlags.GetString (663536));
            if (state.Option12) writer.WriteAttributeString (FeatureFlags.GetString (663542), FeatureFlags.GetString (663568));
            int valueCount = state.Items.Count;
            writer.WriteAttributeString (FeatureFlags.GetString (663574), EnumTextMapper.FormatInt (valueCount));
            for (int v = 0; v < valueCount; v++) {
              writer.WriteStartElement (FeatureFlags.GetString (663588));
              int value = (int)state.Items [v];
              // A stored value of 32767 is written as 1048832 instead. Every other value is
              // written unchanged, so the output never contains 32767 from this loop.
              if (value == 32767) writer.WriteAttributeString (FeatureFlags.GetString (663594), EnumTextMapper.FormatInt (1048832));
              else writer.WriteAttributeString (FeatureFlags.GetString (663600), EnumTextMapper.FormatInt (value));
              writer.WriteEndElement ();
            }
            writer.WriteEndElement ();
          }
          writer.WriteEndElement ();
        }
        // The first call closes the options element and the second closes the selection element
        // opened at the top of the loop.
        writer.WriteEndElement ();
        writer.WriteEndElement ();
      }
      writer.WriteEndElement ();
    }

    /// <summary>
    /// Writes a single summary element. The text attribute is optional, while the five boolean
    /// attributes are always present, each holding one of two literal values depending on its
    /// document flag.
    /// </summary>
    [Flag (true)]
    private void WriteSummary (XmlTextWriter writer) {
      writer.WriteStartElement (FeatureFlags.GetString (663606));
      // Both null and empty text omit the attribute.
      if (document.GetText () != null && document.GetText ().Length != 0) writer.WriteAttributeString (FeatureFlags.GetString (663648), document.GetText ());
      writer.WriteAttributeString (FeatureFlags.GetString (663660), document.IsPinned () ? FeatureFlags.GetString (663698) : FeatureFlags.GetString (663692));
      writer.WriteAttributeString (FeatureFlags.GetString (663704), document.IsFrozen () ? FeatureFlags.GetString (663742) : FeatureFlags.GetString (663736));
      writer.WriteAttributeString (FeatureFlags.GetString (663748), document.IsGrouped () ? FeatureFlags.GetString (663786) : FeatureFlags.GetString (663780));
      writer.WriteAttributeString (FeatureFlags.GetString (663792), document.IsFiltered () ? FeatureFlags.GetString (663830) : FeatureFlags.GetString (663824));
      writer.WriteAttributeString (FeatureFlags.GetString (663836), document.IsSorted () ? FeatureFlags.GetString (663874) : FeatureFlags.GetString (663868));
      writer.WriteEndElement ();
    }

    /// <summary>
    /// Predicts how many entries WriteChildItems will emit for an item, so the count attribute can
    /// be written before the children. The result is the cell count plus the trailing flag entries
    /// written after the cells.
    /// </summary>
    private int CountChildEntries (TreeItem item) {
      int count = item.ChildItems.CellCount ();
      // A checked item adds exactly one entry. Otherwise, unless the Default access flag is set,
      // one entry is added per set bit from bit 1 to bit 13.
      if (item.IsChecked ()) count++;
      else if (!item.HasFlag (AccessFlag.Default)) {
        ushort bits = item.BasicFlags.Value;
        // Bit 0 and bits 14 and 15 are ignored. Example: bits = 0x16 has bits 1, 2 and 4 set, so
        // three is added; bits = 0x4001 adds nothing.
        for (int bit = 1; bit < 14; bit++) if ((bits >> bit & 1) != 0) count++;
      }
      return count;
    }

    /// <summary>
    /// Writes one attribute for each of twelve access flags that is set on the item. Flags are
    /// tested in the order shown, so Bit3 to Bit6 follow Bit11 in the output.
    /// </summary>
    [Flag (true)]
    private void WriteAccessFlags (XmlTextWriter writer, TreeItem item) {
      if (item.HasFlag (AccessFlag.Default)) writer.WriteAttributeString (FeatureFlags.GetString (663880), FeatureFlags.GetString (663914));
      if (item.HasFlag (AccessFlag.Bit1)) writer.WriteAttributeString (FeatureFlags.GetString (663920), FeatureFlags.GetString (663946));
      if (item.HasFlag (AccessFlag.Bit2)) writer.WriteAttributeString (FeatureFlags.GetString (663952), FeatureFlags.GetString (663982));
      if (item.HasFlag (AccessFlag.Bit7)) writer.WriteAttributeString (FeatureFlags.GetString (663988), FeatureFlags.GetString (664020));
      if (item.HasFlag (AccessFlag.Bit8)) writer.WriteAttributeString (FeatureFlags.GetString (664026), FeatureFlags.GetString (664058));
      if (item.HasFlag (AccessFlag.Bit9)) writer.WriteAttributeString (FeatureFlags.GetString (664064), FeatureFlags.GetString (664098));
      if (item.HasFlag (AccessFlag.Bit10)) writer.WriteAttributeString (FeatureFlags.GetString (664104), FeatureFlags.GetString (664130));
      if (item.HasFlag (AccessFlag.Bit11)) writer.WriteAttributeString (FeatureFlags.GetString (664136), FeatureFlags.GetString (664164));
      if (item.HasFlag (AccessFlag.Bit3)) writer.WriteAttributeString (FeatureFlags.GetString (664170), FeatureFlags.GetString (664196));
      if (item.HasFlag (AccessFlag.Bit4)) writer.WriteAttributeString (FeatureFlags.GetString (664202), FeatureFlags.GetString (664228));
      if (item.HasFlag (AccessFlag.Bit5)) writer.WriteAttributeString (FeatureFlags.GetString (664234), FeatureFlags.GetString (664260));
      if (item.HasFlag (AccessFlag.Bit6)) writer.WriteAttributeString (FeatureFlags.GetString (664266), FeatureFlags.GetString (664300));
    }

    /// <summary>
    /// True only for the six AssemblyKind values listed. WriteItemAttributes uses it, and only for
    /// the first item.
    /// </summary>
    private bool IsSpecialBorderStyle () {
      AssemblyKind style = document.GetBorderStyle ();
      return style == AssemblyKind.Compact || style == AssemblyKind.Outline || style == AssemblyKind.Tabular
        || style == AssemblyKind.Classic || style == AssemblyKind.Modern || style == AssemblyKind.Custom;
    }

    /// <summary>
    /// Writes an item's attributes onto its element, which the caller has already opened. It must
    /// run before any child element is written, because attributes cannot follow child content. It
    /// finishes with the access-flag attributes.
    /// </summary>
    [Flag (true)]
    private void WriteItemAttributes (XmlTextWriter writer, TreeItem item, int index) {
      // A zero kind is omitted; any other kind is written as a label.
      if (item.Kind != 0) writer.WriteAttributeString (FeatureFlags.GetString (664306), EnumTextMapper.ToFlagLabel (item.Kind));
      if (item.IsLocked ()) writer.WriteAttributeString (FeatureFlags.GetString (664318), FeatureFlags.GetString (664340));
      // Non-bold items always get the attribute on the unconditional line in the else branch. Both
      // branches write the Refreshing and Strikethrough attributes only when those are false, each
      // branch using its own attribute pair.
      if (item.Bold ()) {
        if (!item.Refreshing ()) writer.WriteAttributeString (FeatureFlags.GetString (664346), FeatureFlags.GetString (664364));
        if (!item.Strikethrough ()) writer.WriteAttributeString (FeatureFlags.GetString (664370), FeatureFlags.GetString (664396));
      } else {
        if (!item.Refreshing ()) writer.WriteAttributeString (FeatureFlags.GetString (664402), FeatureFlags.GetString (664420));
        writer.WriteAttributeString (FeatureFlags.GetString (664426), FeatureFlags.GetString (664444));
        if (!item.Strikethrough ()) writer.WriteAttributeString (FeatureFlags.GetString (664450), FeatureFlags.GetString (664476));
      }
      if (item.Loaded) writer.WriteAttributeString (FeatureFlags.GetString (664482), FeatureFlags.GetString (664506));
      if (!item.Required ()) writer.WriteAttributeString (FeatureFlags.GetString (664512), FeatureFlags.GetString (664530));
      // The droppable check and the spacing attribute further down both apply only to draggable
      // items.
      if (item.Draggable ()) {
        writer.WriteAttributeString (FeatureFlags.GetString (664536), FeatureFlags.GetString (664556));
        if (!item.Droppable ()) writer.WriteAttributeString (FeatureFlags.GetString (664562), FeatureFlags.GetString (664588));
      }
      // Index 0 is the first item in WriteItems. It gets the border-style attribute when
      // IsSpecialBorderStyle is true. Every later item is checked for Underlined instead, so the
      // first item never gets that attribute.
      if (index == 0) {
        if (IsSpecialBorderStyle ()) writer.WriteAttributeString (FeatureFlags.GetString (664594), FeatureFlags.GetString (664626));
      } else if (item.Underlined ()) writer.WriteAttributeString (FeatureFlags.GetString (664632), FeatureFlags.GetString (664664));
      if (item.Hovered ()) writer.WriteAttributeString (FeatureFlags.GetString (664670), FeatureFlags.GetString (664720));
      if (item.Draggable ()) {
        short spacing = (short)item.Spacing ();
        // A spacing of 10 is omitted, so readers must treat a missing attribute as 10. The value
        // is narrowed to short before formatting.
        if (spacing != 10) writer.WriteAttributeString (FeatureFlags.GetString (664726), EnumTextMapper.FormatShort (spacing));
      }
      if (item.SelectedState) writer.WriteAttributeString (FeatureFlags.GetString (664756), FeatureFlags.GetString (664816));
      // A collapsible item always gets this attribute, holding one of two values depending on
      // Movable.
      if (item.Collapsible ()) {
        string movable = item.Movable () ? FeatureFlags.GetString (664846) : FeatureFlags.GetString (664822);
        writer.WriteAttributeString (FeatureFlags.GetString (664868), movable);
      }
      // Zero padding is written; only negative padding is omitted.
      if (item.Padding () >= 0) writer.WriteAttributeString (FeatureFlags.GetString (664888), EnumTextMapper.FormatInt (item.Padding ()));
      if (item.ExtendedFlags.Depth > 0) writer.WriteAttributeString (FeatureFlags.GetString (664904), EnumTextMapper.FormatShort (item.ExtendedFlags.Depth));
      if (item.Text () != null) writer.WriteAttributeString (FeatureFlags.GetString (664924), item.Text ());
      if (item.Hidden ()) writer.WriteAttributeString (FeatureFlags.GetString (664936), FeatureFlags.GetString (664970));
      // From here on, Editable, Visible, Sortable, Enabled and Focusable write an attribute only
      // when they are false, so a reader must treat a missing attribute as true.
      if (!item.Editable ()) writer.WriteAttributeString (FeatureFlags.GetString (664976), FeatureFlags.GetString (664998));
      if (!item.Visible ()) writer.WriteAttributeString (FeatureFlags.GetString (665004), FeatureFlags.GetString (665026));
      if (!item.Sortable ()) writer.WriteAttributeString (FeatureFlags.GetString (665032), FeatureFlags.GetString (665056));
      if (!item.Enabled ()) writer.WriteAttributeString (FeatureFlags.GetString (665062), FeatureFlags.GetString (665086));
      if (!item.Focusable ()) writer.WriteAttributeString (FeatureFlags.GetString (665092), FeatureFlags.GetString (665110));
      if (item.Temporary) writer.WriteAttributeString (FeatureFlags.GetString (665116), FeatureFlags.GetString (665148));
      WriteAccessFlags (writer, item);
    }

    /// <summary>
    /// Wraps the item's Appearance option block in one more element. WriteItems calls this only
    /// when Appearance is not null, because WriteOptions reads it without a null check.
    /// </summary>
    [Flag (true)]
    private void WriteAppearance (XmlTextWriter writer, TreeItem item) {
      writer.WriteStartElement (FeatureFlags.GetString (665154));
      WriteOptions (writer, item.Appearance);
      writer.WriteEndElement ();
    }

    /// <summary>
    /// Writes the item's child cells followed by trailing flag entries, under a count taken from
    /// CountChildEntries. Returns without writing anything when there is no cell group or it holds
    /// no cells.
    /// </summary>
    [Flag (true)]
    private void WriteChildItems (XmlTextWriter writer, TreeItem item) {
      CellGroup cells = item.ChildItems;
      if (cells == null || cells.CellCount () == 0) return;
      writer.WriteStartElement (FeatureFlags.GetString (665184));
      int count = CountChildEntries (item);
      writer.WriteAttributeString (FeatureFlags.GetString (665198), EnumTextMapper.FormatInt (count));
      // For a checked item the count includes one trailing entry, so one is subtracted. For an
      // unchecked item the Min below trims off the flag entries. Example: 3 cells with two flag
      // bits give a count of 5, and the loop limit becomes 3.
      int limit = item.IsChecked () ? count - 1 : count;
      limit = Math.Min (limit, cells.CellCount ());
      for (int i = 0; i < limit; i++) {
        Cell cell = cells.GetCell (i);
        // Cells with Index -1 are skipped, and no element is written for them.
        if (cell.Index () == -1) continue;
        writer.WriteStartElement (FeatureFlags.GetString (665212));
        if (cell.cachedText != null && cell.cachedText.Length > 0) writer.WriteAttributeString (FeatureFlags.GetString (665224), cell.cachedText);
        if (cell.Checked ()) writer.WriteAttributeString (FeatureFlags.GetString (665230), FeatureFlags.GetString (665236));
        if (cell.Enabled ()) writer.WriteAttributeString (FeatureFlags.GetString (665242), FeatureFlags.GetString (665250));
        if (cell.Visible ()) writer.WriteAttributeString (FeatureFlags.GetString (665256), FeatureFlags.GetString (665262));
        if (cell.Locked ()) writer.WriteAttributeString (FeatureFlags.GetString (665268), FeatureFlags.GetString (665274));
        if (cell.isMerged) writer.WriteAttributeString (FeatureFlags.GetString (665280), FeatureFlags.GetString (665286));
        if (cell.isDirty) writer.WriteAttributeString (FeatureFlags.GetString (665292), FeatureFlags.GetString (665298));
        // Index is the only attribute always written for a cell. Text and each flag attribute are
        // optional.
        writer.WriteAttributeString (FeatureFlags.GetString (665304), EnumTextMapper.FormatInt (cell.Index ()));
        if (cell.isFormatted) writer.WriteAttributeString (FeatureFlags.GetString (665310), FeatureFlags.GetString (665316));
        writer.WriteEndElement ();
      }
      // These trailing entries are exactly the extra ones counted by CountChildEntries: one
      // element for a checked item, or one per set bit from 1 to 13.
      if (item.IsChecked ()) WriteSingleAttributeElement (writer, FeatureFlags.GetString (665322), FeatureFlags.GetString (665328));
      else if (!item.HasFlag (AccessFlag.Default)) {
        ushort bits = item.BasicFlags.Value;
        for (int bit = 1; bit < 14; bit++) {
          if ((bits >> bit & 1) == 0) continue;
          // Turns the bit position back into its flag value before labeling it. Example: bit 3
          // becomes AccessFlag value 8.
          AccessFlag flag = (AccessFlag)(1 << bit);
          string label = EnumTextMapper.ToModeLabel (flag);
          WriteSingleAttributeElement (writer, FeatureFlags.GetString (665346), label);
        }
      }
      writer.WriteEndElement ();
    }

    /// <summary>
    /// Writes one element per item. Inside it come the attributes, then child cells, then an
    /// optional appearance block, then an optional extension block, in that order, because
    /// attributes must precede child elements.
    /// </summary>
    [Flag (true)]
    private void WriteItems (XmlTextWriter writer) {
      RowCollection items = document.Items ();
      int count = items.Count ();
      if (count == 0) return;
      writer.WriteStartElement (FeatureFlags.GetString (665352));
      writer.WriteAttributeString (FeatureFlags.GetString (665378), EnumTextMapper.FormatInt (count));
      for (int i = 0; i < count; i++) {
        TreeItem item = items.GetItem (i);
        writer.WriteStartElement (FeatureFlags.GetString (665392));
        // The loop index is passed in so that only the first item gets the border-style check.
        WriteItemAttributes (writer, item, i);
        WriteChildItems (writer, item);
        // Appearance is written only for a collapsible item with a non-negative indent level and a
        // non-null Appearance.
        if (item.Collapsible () && item.IndentLevel () >= 0 && item.Appearance != null) WriteAppearance (writer, item);
        if (item.Expanded ()) WriteItemExtension (writer, item);
        writer.WriteEndElement ();
      }
      writer.WriteEndElement ();
    }

    /// <summary>
    /// Writes the document-level extension block only when at least one of its four sources is set.
    /// Its innermost element then carries only the sources that are set.
    /// </summary>
    [Flag (true)]
    private void WriteExtension (XmlTextWriter writer) {
      if (document.ExtensionEnabled || document.GetFlagV () || document.ExtensionValueA != null || document.ExtensionValueB != null) {
        writer.WriteStartElement (FeatureFlags.GetString (665416));
        writer.WriteStartElement (FeatureFlags.GetString (665432));
        // The outer pair of elements carries the extension id and the default namespace text.
        writer.WriteAttributeString (FeatureFlags.GetString (665442), document.ExtensionId);
        writer.WriteAttributeString (FeatureFlags.GetString (665452), EnumTextMapper.DefaultNamespace);
        writer.WriteStartElement (FeatureFlags.GetString (665474));
        if (document.ExtensionEnabled) writer.WriteAttributeString (FeatureFlags.GetString (665526), FeatureFlags.GetString (665556));
        if (document.GetFlagV ()) writer.WriteAttributeString (FeatureFlags.GetString (665562), FeatureFlags.GetString (665586));
        if (document.ExtensionValueA != null) writer.WriteAttributeString (FeatureFlags.GetString (665592), document.ExtensionValueA);
        if (document.ExtensionValueB != null) writer.WriteAttributeString (FeatureFlags.GetString (665610), document.ExtensionValueB);
        writer.WriteEndElement ();
        writer.WriteEndElement ();
        writer.WriteEndElement ();
      }
    }

    /// <summary>
    /// Writes an item-level extension block, identified by the item's DefaultText and the default
    /// namespace. ExpandedState takes precedence: when it is set, a fixed attribute is written and
    /// the alignment is ignored.
    /// </summary>
    [Flag (true)]
    private void WriteItemExtension (XmlTextWriter writer, TreeItem item) {
      writer.WriteStartElement (FeatureFlags.GetString (665642));
      writer.WriteStartElement (FeatureFlags.GetString (665658));
      writer.WriteAttributeString (FeatureFlags.GetString (665668), item.DefaultText);
      writer.WriteAttributeString (FeatureFlags.GetString (665678), EnumTextMapper.DefaultNamespace);
      if (item.ExpandedState) {
        writer.WriteStartElement (FeatureFlags.GetString (665700));
        writer.WriteAttributeString (FeatureFlags.GetString (665732), FeatureFlags.GetString (665764));
      } else if (item.Display.alignment != 0) {
        writer.WriteStartElement (FeatureFlags.GetString (665770));
        writer.WriteAttributeString (FeatureFlags.GetString (665800), EnumTextMapper.ToLevelLabel (item.Display.alignment));
      }
      writer.WriteEndElement ();
      writer.WriteEndElement ();
      writer.WriteEndElement ();
    }

    /// <summary>
    /// Writes a leaf element with a fixed element name and one caller-chosen attribute. Used for
    /// the trailing flag entries in WriteChildItems.
    /// </summary>
    [Flag (true)]
    private void WriteSingleAttributeElement (XmlTextWriter writer, string name, string value) {
      writer.WriteStartElement (FeatureFlags.GetString (665826));
      writer.WriteAttributeString (name, value);
      writer.WriteEndElement ();
    }

    /// <summary>
    /// Writes the document bounds as an A1 range, followed by three offsets measured from the
    /// document origin.
    /// </summary>
    private void WriteBounds (XmlTextWriter writer) {
      writer.WriteStartElement (FeatureFlags.GetString (665838));
      writer.WriteAttributeString (FeatureFlags.GetString (665858), EnumTextMapper.FormatRangeA1 (document.Bounds ()));
      // The header and base offsets are measured from OriginX and floored at 0. Example:
      // HeaderStart 3 with OriginX 5 gives 0, and 7 with 5 gives 2.
      int headerOffset = document.HeaderStart - document.OriginX > 0 ? document.HeaderStart - document.OriginX : 0;
      int baseOffset = document.BaseIndex - document.OriginX > 0 ? document.BaseIndex - document.OriginX : 0;
      // The data offset is measured from OriginY but falls back to 1, not 0, when the difference
      // is not positive. Example: DataStart 5 with OriginY 2 gives 3, while 2 with 2 gives 1.
      int dataOffset = document.DataStart - document.OriginY > 0 ? document.DataStart - document.OriginY : 1;
      writer.WriteAttributeString (FeatureFlags.GetString (665868), EnumTextMapper.FormatInt (headerOffset));
      writer.WriteAttributeString (FeatureFlags.GetString (665900), EnumTextMapper.FormatInt (baseOffset));
      writer.WriteAttributeString (FeatureFlags.GetString (665928), EnumTextMapper.FormatInt (dataOffset));
      // When footers exist, their count and a fixed literal are added here as well as in the
      // separate WriteFooters section.
      if (document.Footers ().Count () > 0) {
        writer.WriteAttributeString (FeatureFlags.GetString (665956), EnumTextMapper.FormatInt (document.Footers ().Count ()));
        writer.WriteAttributeString (FeatureFlags.GetString (665984), FeatureFlags.GetString (666012));
      }
      writer.WriteEndElement ();
    }

    /// <summary>
    /// Writes the current item's axis marker and image index as attributes on the root element. It
    /// is called from WriteProperties, so it must run before any child element is written.
    /// </summary>
    [Flag (true)]
    private void WriteItemSelection (XmlTextWriter writer) {
      bool onFirstAxis = true;
      int index = -1;
      // The item is examined only when the table has more than one entry. Otherwise the axis
      // marker is written and the index is omitted.
      if (document.Tables.Entries.Count () > 1) {
        TreeItem item = document.Item ();
        if (item != null) {
          index = item.ImageIndex ();
          switch (item.Kind) {
            case AxisKind.Column:
              // An index that points at the last column is dropped. Example: with 4 columns, index
              // 3 becomes -1 and is not written, while index 2 is written.
              if (index == document.Columns ().Count () - 1) index = -1;
              break;
            case AxisKind.Row:
              // Only a row item clears the axis marker. It also drops an index that points at the
              // last row.
              onFirstAxis = false;
              if (index == document.Rows ().Count () - 1) index = -1;
              break;
          }
        }
      }
      if (onFirstAxis) writer.WriteAttributeString (FeatureFlags.GetString (666018), FeatureFlags.GetString (666042));
      if (index != -1) writer.WriteAttributeString (FeatureFlags.GetString (666048), EnumTextMapper.FormatInt (index));
    }

    /// <summary>
    /// Writes all root-element attributes: description, path, selection, border style and a long
    /// run of document flags. Each flag is written only when true, only when false, or as one of
    /// two literals for GetFlagC, GetFlagF and GetFlagQ.
    /// </summary>
    [Flag (true)]
    private void WriteProperties (XmlTextWriter writer) {
      writer.WriteAttributeString (FeatureFlags.GetString (666076), document.Description ());
      writer.WriteAttributeString (FeatureFlags.GetString (666088), this.path);
      WriteItemSelection (writer);
      // The default style literal is replaced by another one when the border style is not
      // Standard. In that case a numeric code for the border style is also written.
      string styleValue = FeatureFlags.GetString (666106);
      if (document.GetBorderStyle () != AssemblyKind.Standard) {
        int code = EnumTextMapper.ToBcbCode (document.GetBorderStyle ());
        writer.WriteAttributeString (FeatureFlags.GetString (666112), EnumTextMapper.FormatInt (code));
        styleValue = FeatureFlags.GetString (666140);
      }
      // The same style value goes into five separate attributes, so all five always agree.
      writer.WriteAttributeString (FeatureFlags.GetString (666146), styleValue);
      writer.WriteAttributeString (FeatureFlags.GetString (666186), styleValue);
      writer.WriteAttributeString (FeatureFlags.GetString (666226), styleValue);
      writer.WriteAttributeString (FeatureFlags.GetString (666262), styleValue);
      writer.WriteAttributeString (FeatureFlags.GetString (666304), styleValue);
      writer.WriteAttributeString (FeatureFlags.GetString (666350), FeatureFlags.GetString (666400));
      writer.WriteAttributeString (FeatureFlags.GetString (666406), document.Tables.Name);
      // An empty subtitle is omitted. The comparison is by string value, so only a subtitle equal
      // to "" is skipped.
      if (document.Subtitle () != "") writer.WriteAttributeString (FeatureFlags.GetString (666432), document.Subtitle ());
      // The format name is written only when both Properties and its Source are non-null.
      if (document.Properties != null && document.Properties.Source != null) writer.WriteAttributeString (FeatureFlags.GetString (666460), document.FormatName ());
      if (document.GetFlagB ()) writer.WriteAttributeString (FeatureFlags.GetString (666498), FeatureFlags.GetString (666520));
      if (document.Title () != "") writer.WriteAttributeString (FeatureFlags.GetString (666526), document.Title ());
      if (document.GetFlagC ()) writer.WriteAttributeString (FeatureFlags.GetString (666558), FeatureFlags.GetString (666584));
      else writer.WriteAttributeString (FeatureFlags.GetString (666590), FeatureFlags.GetString (666616));
      if (!document.GetUseStyle ()) writer.WriteAttributeString (FeatureFlags.GetString (666622), FeatureFlags.GetString (666644));
      if (!document.OptionA) writer.WriteAttributeString (FeatureFlags.GetString (666650), FeatureFlags.GetString (666676));
      if (!document.OptionB) writer.WriteAttributeString (FeatureFlags.GetString (666682), FeatureFlags.GetString (666714));
      if (!document.GetFlagD ()) writer.WriteAttributeString (FeatureFlags.GetString (666720), FeatureFlags.GetString (666746));
      if (!document.GetFlagE ()) writer.WriteAttributeString (FeatureFlags.GetString (666752), FeatureFlags.GetString (666774));
      if (document.GetFlagF ()) writer.WriteAttributeString (FeatureFlags.GetString (666780), FeatureFlags.GetString (666820));
      else writer.WriteAttributeString (FeatureFlags.GetString (666826), FeatureFlags.GetString (666866));
      if (document.GetFlagG ()) writer.WriteAttributeString (FeatureFlags.GetString (666872), FeatureFlags.GetString (666910));
      // Only a positive indent is written. The first and second indents below depend on their own
      // Use flags instead of their values.
      if (document.GetIndent () > 0) writer.WriteAttributeString (FeatureFlags.GetString (666916), EnumTextMapper.FormatInt (document.GetIndent ()));
      if (document.GetAlignment () == AccessLevel.Restricted) writer.WriteAttributeString (FeatureFlags.GetString (666936), FeatureFlags.GetString (666972));
      if (document.GetFlagH ()) writer.WriteAttributeString (FeatureFlags.GetString (666978), FeatureFlags.GetString (667020));
      if (!document.IsReadOnly ()) writer.WriteAttributeString (FeatureFlags.GetString (667026), FeatureFlags.GetString (667058));
      if (!document.GetFlagI ()) writer.WriteAttributeString (FeatureFlags.GetString (667064), FeatureFlags.GetString (667096));
      if (!document.GetFlagJ ()) writer.WriteAttributeString (FeatureFlags.GetString (667102), FeatureFlags.GetString (667138));
      if (!document.GetFlagK ()) writer.WriteAttributeString (FeatureFlags.GetString (667144), FeatureFlags.GetString (667172));
      if (!document.GetFlagL ()) writer.WriteAttributeString (FeatureFlags.GetString (667178), FeatureFlags.GetString (667224));
      if (document.GetFlagM ()) writer.WriteAttributeString (FeatureFlags.GetString (667230), FeatureFlags.GetString (667266));
      if (document.GetFlagA ()) writer.WriteAttributeString (FeatureFlags.GetString (667272), FeatureFlags.GetString (667306));
      if (document.OptionC) writer.WriteAttributeString (FeatureFlags.GetString (667312), FeatureFlags.GetString (667330));
      if (document.OptionD) writer.WriteAttributeString (FeatureFlags.GetString (667336), FeatureFlags.GetString (667362));
      if (document.GetFlagN ()) writer.WriteAttributeString (FeatureFlags.GetString (667368), FeatureFlags.GetString (667390));
      if (document.UseFirstIndent) writer.WriteAttributeString (FeatureFlags.GetString (667396), EnumTextMapper.FormatInt (document.FirstIndent));
      if (document.UseSecondIndent) writer.WriteAttributeString (FeatureFlags.GetString (667428), EnumTextMapper.FormatInt (document.SecondIndent));
      // A precision of -1 is omitted, so a reader must treat a missing attribute as -1.
      if (document.Precision != -1) writer.WriteAttributeString (FeatureFlags.GetString (667460), EnumTextMapper.FormatInt (document.Precision));
      if (document.OptionE) writer.WriteAttributeString (FeatureFlags.GetString (667476), FeatureFlags.GetString (667506));
      if (document.GetCaption () != null) writer.WriteAttributeString (FeatureFlags.GetString (667512), document.GetCaption ());
      if (document.Label () != null) writer.WriteAttributeString (FeatureFlags.GetString (667548), document.Label ());
      if (document.GetComment () != null) writer.WriteAttributeString (FeatureFlags.GetString (667584), document.GetComment ());
      if (!document.GetFlagO ()) writer.WriteAttributeString (FeatureFlags.GetString (667594), FeatureFlags.GetString (667638));
      if (!document.GetFlagP ()) writer.WriteAttributeString (FeatureFlags.GetString (667644), FeatureFlags.GetString (667672));
      if (document.GetFlagQ ()) writer.WriteAttributeString (FeatureFlags.GetString (667678), FeatureFlags.GetString (667726));
      else writer.WriteAttributeString (FeatureFlags.GetString (667732), FeatureFlags.GetString (667780));
      if (document.GetFlagR ()) writer.WriteAttributeString (FeatureFlags.GetString (667786), FeatureFlags.GetString (667816));
      if (document.GetFlagS ()) writer.WriteAttributeString (FeatureFlags.GetString (667822), FeatureFlags.GetString (667852));
      if (document.GetFlagT ()) writer.WriteAttributeString (FeatureFlags.GetString (667858), FeatureFlags.GetString (667908));
      if (document.GetFlagU ()) writer.WriteAttributeString (FeatureFlags.GetString (667914), FeatureFlags.GetString (667940));
      // GetFlagV is written here on the root and also triggers the separate block in
      // WriteExtension, so one flag can appear in two places.
      if (document.GetFlagV ()) writer.WriteAttributeString (FeatureFlags.GetString (667946), FeatureFlags.GetString (667968));
    }

  } //end class
} //end namespace
