/*
 * Keeps the record parts of one drawing shape and writes them into a byte buffer: a shape record
 * (CellFormat), an anchor block (PanelState), a primary and a secondary property table, and raw
 * extra records. ParsePaths turns the point and segment entries of the primary table into sub-path
 * lists. WritePaths rebuilds those entries from the drawing object's path pages and then writes
 * the fill through WriteFill. ComputeSize adds up the part sizes, and WriteRecord puts that sum in
 * the container header before writing the group, shape and property parts in that order. Calling
 * GetPrimaryBlock or EnsureSecondaryBlock creates that table, which is then sized and written (the
 * secondary only when it has entries).
 */
namespace Graphics.Records
{
    internal class GraphicsObject
    {
        /// <summary>
        /// The shape being described; it is asked for parent, group, shape type, fill and path
        /// pages while sizing and writing.
        /// </summary>
        private bwf.DrawingObject drawingObject;
        /// <summary>
        /// Only stored here and returned by GetOutputTarget; nothing in this class writes through
        /// it.
        /// </summary>
        private Records2.ObjectBlock outputTarget;
        /// <summary>
        /// The shape record; it is created in the constructor and never reassigned in this class.
        /// </summary>
        private CellFormatting.CellFormat pageLayout;
        /// <summary>
        /// Created lazily by GetPrimaryBlock. It holds the entries that ParsePaths reads and that
        /// WritePaths and WriteFill set, and WriteRecord writes it before the secondary table.
        /// </summary>
        private PropertyBags.PropertyTable primaryBlock;
        /// <summary>
        /// Anchor block, created on demand by GetExtents or replaced through SetExtents;
        /// ComputeSize counts it only for shapes without a parent.
        /// </summary>
        private Layout6.PanelState extents;
        /// <summary>
        /// Created only by EnsureSecondaryBlock and dropped by ClearSecondaryBlock; it is sized and
        /// written only when it holds at least one entry.
        /// </summary>
        private PropertyBags.PropertyTable secondaryBlock;
        /// <summary>
        /// Raw byte arrays that WriteRecord appends unchanged after the tables; ComputeSize counts
        /// each at its full length with no added header.
        /// </summary>
        private System.Collections.ArrayList extraRecords;

        internal GraphicsObject(bwf.DrawingObject drawing, Records2.ObjectBlock target)
        {
            drawingObject = drawing;
            outputTarget = target;
            // The shape record starts from the drawing's kind plus the two fixed constructor
            // values.
            pageLayout = new CellFormatting.CellFormat(drawing.GetKind(), 0x401, 0xa00);
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal bwf.DrawingObject GetContext()
        {
            return drawingObject;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal System.Collections.ArrayList GetExtraRecords()
        {
            // Creates the list on the first call, so even a read leaves a non-null empty list
            // behind; ComputeSize and WriteRecord treat an empty list as zero bytes.
            if (extraRecords == null) extraRecords = new System.Collections.ArrayList();
            return extraRecords;
        }

        internal void CopyFrom(GraphicsObject source)
        {
            // Each part is copied only when the source has it, and the matching part here is
            // created on demand. Parts the source lacks keep this object's current contents.
            if (source.primaryBlock != null) GetPrimaryBlock().CopyFrom(source.GetPrimaryBlock());
            if (source.secondaryBlock != null) EnsureSecondaryBlock().CopyFrom(source.secondaryBlock);
            if (source.extents != null) GetExtents().CopyFrom(source.GetExtents());
            if (source.pageLayout != null) GetPageLayout().CopyStyleFrom(source.pageLayout);
            // Every byte array is cloned, so later edits to one object's extra records do not
            // reach the other. An empty or missing source list leaves this object's list as it was
            // instead of clearing it.
            if (source.extraRecords != null && source.extraRecords.Count != 0)
            {
                extraRecords = new System.Collections.ArrayList();
                foreach (byte[] item in source.extraRecords)
                {
                    byte[] item2 = new byte[item.Length];
                    System.Array.Copy(item, 0, item2, 0, item2.Length);
                    extraRecords.Add(item2);
                }
            }
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal PropertyBags.PropertyTable GetPrimaryBlock()
        {
            if (primaryBlock == null) primaryBlock = new PropertyBags.PropertyTable(this);
            return primaryBlock;
        }

        /// <summary>
        /// The shape's property table, under the names the shape wrappers read it by.
        /// </summary>
        internal PropertyBags.PropertyTable ComplexData
        {
            get { return GetPrimaryBlock(); }
        }

        /// <summary>
        /// The shape record (the group constructor sets its flags through it).
        /// </summary>
        internal CellFormatting.CellFormat get_Palette()
        {
            return GetPageLayout();
        }

        /// <summary>
        /// The shape's property table, and copying another table into it, under the names the
        /// shape importer uses.
        /// </summary>
        internal PropertyBags.PropertyTable GetProperties()
        {
            return GetPrimaryBlock();
        }

        internal void SetProperties(PropertyBags.PropertyTable source)
        {
            GetPrimaryBlock().CopyFrom(source);
        }

        /// <summary>
        /// The shape record, under the name the shape importer uses for its picture settings.
        /// </summary>
        internal CellFormatting.CellFormat GetImageSettings()
        {
            return GetPageLayout();
        }

        /// <summary>
        /// Unlike the lazy getters, this returns null until EnsureSecondaryBlock has been called.
        /// </summary>
        internal PropertyBags.PropertyTable GetSecondaryBlock()
        {
            return secondaryBlock;
        }

        internal void ClearSecondaryBlock()
        {
            secondaryBlock = null;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal PropertyBags.PropertyTable EnsureSecondaryBlock()
        {
            if (secondaryBlock == null) secondaryBlock = new PropertyBags.PropertyTable(this);
            return secondaryBlock;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal Records2.ObjectBlock GetOutputTarget()
        {
            return outputTarget;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal Layout6.PanelState GetExtents()
        {
            if (extents == null) extents = new Layout6.PanelState(this);
            return extents;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal Layout6.PanelState GetAnchor()
        {
            return GetExtents();
        }

        // Names the shape wrappers use for the same parts: the anchor block (PanelState), the
        // shape record with the flip bits (CellFormat), the parsed paths and a full copy.
        internal Layout6.PanelState GetScale() { return GetExtents(); }
        internal Layout6.PanelState GetPanelState() { return GetExtents(); }
        internal Layout6.PanelState GetBounds() { return GetExtents(); }
        internal CellFormatting.CellFormat GetFlip() { return GetPageLayout(); }
        internal CellFormatting.CellFormat GetFlags() { return GetPageLayout(); }
        internal System.Collections.ArrayList ReadSheets() { return ParsePaths(); }

        /// <summary>
        /// Replaces the anchor block outright; passing null makes the next GetExtents call create a
        /// fresh one.
        /// </summary>
        internal void SetExtents(Layout6.PanelState value)
        {
            extents = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal CellFormatting.CellFormat GetPageLayout()
        {
            return pageLayout;
        }

        /// <summary>
        /// Each present part adds its body size plus an 8-byte header, a group adds a fixed 24
        /// bytes, and extra records add their raw lengths. Example: a top-level group with a
        /// primary table of body size 40 and no object record adds GetDefaultStyleId() + 8,
        /// ComputeAvailableWidth() + 8, 48 and 24.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal int ComputeSize()
        {
            int num = 0;
            if (pageLayout != null) num += GetPageLayout().GetDefaultStyleId() + 8;
            // Shapes without a parent also count the anchor block, and calling GetExtents here
            // creates the block if it did not exist yet.
            if (!drawingObject.HasParent()) num += GetExtents().ComputeAvailableWidth() + 8;
            if (primaryBlock != null) num += GetPrimaryBlock().ComputeSize() + 8;
            // An empty secondary table is left out, matching the same test in WriteRecord.
            if (secondaryBlock != null && secondaryBlock.get_Count() > 0) num += secondaryBlock.ComputeSize() + 8;
            if (drawingObject.IsGroup()) num += 24;
            if (drawingObject.HasObjectRecord()) num += 8;
            if (extraRecords != null)
            {
                foreach (byte[] item in extraRecords) num += item.Length;
            }
            return num;
        }

        /// <summary>
        /// Rebuilds sub-paths from entry 49477, which holds the points, and entry 49478, which
        /// holds the segment commands. Each command takes points from one shared point list in
        /// order, and each End command closes the current Sheet into the returned list. Returns
        /// null when 49478 is absent. A missing 49477 is tolerated but leaves no points, so any
        /// command that needs a point clears the result.
        /// </summary>
        internal System.Collections.ArrayList ParsePaths()
        {
            axz.PackedEntry nPolygonData = GetPrimaryBlock().GetEntry(49477);
            axz.PackedEntry polygonInfo = GetPrimaryBlock().GetEntry(49478);

            if (polygonInfo == null)
            {
                return null;
            }
            System.Collections.ArrayList returnArray = new System.Collections.ArrayList();
            System.Collections.ArrayList pointList = new System.Collections.ArrayList();

            // nPolygonData is an array of (x, y) point data.
            if (nPolygonData != null)
            {
                byte[] nPolygonDataBytes = (byte[])nPolygonData.GetRawValue();
                // Point header: a 16-bit count at bytes 0 and 1, with the points starting at byte
                // 6; an array shorter than 6 bytes is read as having no points.
                int numPoints = nPolygonDataBytes.Length >= 6 ? System.BitConverter.ToUInt16(nPolygonDataBytes, 0) : 0;

                bool isAltPolyForm = false;
                // Bytes 4 and 5 equal to 0xF0 and 0xFF select the short form, which stores two
                // 16-bit signed coordinates (4 bytes) per point; otherwise each point is two
                // 32-bit coordinates (8 bytes). Example: a 14-byte array with count 2 and that
                // marker gives points read at offsets 6 and 10.
                if (numPoints > 0 && (nPolygonDataBytes[4] == 240) && nPolygonDataBytes[5] == 255) isAltPolyForm = true;
                int offset = 6;
                for (int i = 0; i < numPoints; i++)
                {
                    // Stops early when the array is shorter than the count claims and keeps the
                    // points read so far.
                    if (offset + (isAltPolyForm ? 4 : 8) > nPolygonDataBytes.Length) break;
                    if (isAltPolyForm)
                    {
                        pointList.Add(new System.Drawing.Point(System.BitConverter.ToInt16(nPolygonDataBytes, offset), System.BitConverter.ToInt16(nPolygonDataBytes, offset + 2)));
                        offset += 4;
                    }
                    else
                    {
                        pointList.Add(new System.Drawing.Point(System.BitConverter.ToInt32(nPolygonDataBytes, offset), System.BitConverter.ToInt32(nPolygonDataBytes, offset + 4)));
                        offset += 8;
                    }
                }
            }

            byte[] BuildPathBlock = (byte[])polygonInfo.GetRawValue();

            // Segment header: a 16-bit count at bytes 0 and 1, then one 2-byte entry per segment
            // from byte 6. The loop also stops when the next entry would run past the end of the
            // array.
            int numSegments = BuildPathBlock.Length >= 2 ? System.BitConverter.ToUInt16(BuildPathBlock, 0) : 0;
            int BuildPathBlockIndex = 6;

            int pointListIndex = 0;

            PageLayouts.Sheet SubPath = new PageLayouts.Sheet();

            int lIndex = 0;
            while (lIndex < numSegments && BuildPathBlockIndex + 1 < BuildPathBlock.Length)
            {
                // The segment command is held in the upper 3 bits.
                jm.SegmentKind SBCommand = Conversion.EnumConverter.ToVerticalAlign((BuildPathBlock[BuildPathBlockIndex + 1] & 0xE0) >> 5);

                // Commands the converter cannot map are skipped; they use up their 2 bytes but no
                // points.
                if (SBCommand == jm.SegmentKind.Unknown)
                {
                    BuildPathBlockIndex += 2;
                    lIndex++;
                    continue;
                }

                // The remaining 13 bits hold the segment count.
                int size = ((BuildPathBlock[BuildPathBlockIndex + 1] & 0x1F) << 8) + (BuildPathBlock[BuildPathBlockIndex + 0]);
                // Worked example: entry bytes 0x03 and 0x20 give a high byte of 0x20, so the
                // command bits are (0x20 & 0xE0) >> 5 = 1 and the count is ((0x20 & 0x1F) << 8) +
                // 0x03 = 3.
                switch (SBCommand)
                {
                    case jm.SegmentKind.LineTo:
                        // Lines are chained: each one uses the current point and the next, and the
                        // index moves on by one, so a count of 3 uses points k to k + 3.
                        for (int j = 0; j < size; j++)
                        {
                            // When fewer points remain than a line needs, every sub-path collected
                            // so far is discarded and this command's remaining lines are skipped.
                            // Parsing then continues with the next entry, so later End commands
                            // can still add sub-paths.
                            if (pointListIndex + 1 > pointList.Count - 1)
                            {
                                returnArray.Clear();
                                break;
                            }
                            PointSets.PointPath Line = new PointSets.PointPath(jm.SegmentKind.LineTo);
                            Line.Points.Add(pointList[pointListIndex++]);
                            Line.Points.Add(pointList[pointListIndex]);
                            SubPath.AddPath(Line);
                        }
                        break;
                    case jm.SegmentKind.CurveTo:
                        for (int j = 0; j < size; j++)
                        {
                            // A curve needs four points but the index moves on by only three, so
                            // the curve's end point is also the start of the next segment.
                            if (pointListIndex + 3 > pointList.Count - 1)
                            {
                                returnArray.Clear();
                                break;
                            }
                            PointSets.PointPath ArcLine = new PointSets.PointPath(jm.SegmentKind.CurveTo);
                            ArcLine.Points.Add(pointList[pointListIndex++]);
                            ArcLine.Points.Add(pointList[pointListIndex++]);
                            ArcLine.Points.Add(pointList[pointListIndex++]);
                            ArcLine.Points.Add(pointList[pointListIndex]);
                            SubPath.AddPath(ArcLine);
                        }
                        break;
                    case jm.SegmentKind.MoveTo:
                        // MoveTo reads the current point without advancing, so the next segment
                        // starts from the same point; if no point is left, the collected sub-paths
                        // are discarded.
                        if (pointListIndex > pointList.Count - 1)
                        {
                            returnArray.Clear();
                            break;
                        }
                        PointSets.PointPath MoveTo = new PointSets.PointPath(jm.SegmentKind.MoveTo);
                        MoveTo.Points.Add(pointList[pointListIndex]);
                        SubPath.AddPath(MoveTo);
                        break;
                    // Close uses no point.
                    case jm.SegmentKind.Close:
                        PointSets.PointPath Close = new PointSets.PointPath(jm.SegmentKind.Close);
                        SubPath.AddPath(Close);
                        break;
                    case jm.SegmentKind.End:
                        PointSets.PointPath End = new PointSets.PointPath(jm.SegmentKind.End);
                        SubPath.AddPath(End);
                        // Steps past the last end point so that the next sub-path's MoveTo reads a
                        // fresh point. A sub-path that never reaches an End command is not added
                        // to the result.
                        pointListIndex++;

                        returnArray.Add(SubPath);

                        SubPath = new PageLayouts.Sheet();
                        break;
                    case jm.SegmentKind.Escape:
                        // The escape code is the low 5 bits of the high byte. WritePaths writes
                        // high bytes 0xAA and 0xAB, whose low five bits are the two codes handled
                        // here; any other code changes nothing.
                        int Path16A = (BuildPathBlock[BuildPathBlockIndex + 1] & 0x1F);
                        if (Path16A == 0x0A)
                        {
                            SubPath.adlr = false;
                            SubPath.adls = cgf.CapStyle.None;
                        }
                        else if (Path16A == 0x0B)
                        {
                            SubPath.adlr = false;
                            SubPath.adlt = false;
                        }
                        break;
                }
                BuildPathBlockIndex += 2;
                lIndex++;
            }
            return returnArray;
        }

        /// <summary>
        /// Writes geometry only when GetShapeType() is 0; the fill is written in every case.
        /// </summary>
        internal void WritePaths()
        {
            // Geometry is rebuilt only for shape type 0 with at least one path page; other shapes
            // keep whatever path entries the table already has.
            if (drawingObject.GetShapeType() == 0)
            {
                DocumentPages.PageSet nAutoShape = drawingObject.GetPageLayout();
                System.Collections.ArrayList shapePathList = nAutoShape.RawPages();
                if (shapePathList != null && shapePathList.Count > 0)
                {
                    // Bounds must be recalculated before maxX and maxY are read for the entries
                    // below.
                    nAutoShape.RecalculateBounds();

                    // Entries 320 to 323 get 0, 0, maxX and maxY (cast to int), and entry 324 gets
                    // 4.
                    GetPrimaryBlock().SetEntry(320, azs.PropertyType.Simple, 0);
                    GetPrimaryBlock().SetEntry(321, azs.PropertyType.Simple, 0);
                    GetPrimaryBlock().SetEntry(322, azs.PropertyType.Simple, (int)nAutoShape.maxX);
                    GetPrimaryBlock().SetEntry(323, azs.PropertyType.Simple, (int)nAutoShape.maxY);
                    GetPrimaryBlock().SetEntry(324, azs.PropertyType.Simple, 4);

                    System.Collections.ArrayList pointPack = new System.Collections.ArrayList();

                    int i;
                    PageLayouts.Sheet anyPath;
                    int lInternalIndex;
                    PointSets.PointPath act;

                    for (i = 0; i < shapePathList.Count; i++)
                    {
                        anyPath = (PageLayouts.Sheet)shapePathList[i];

                        // Each shared point is collected once, because each segment starts where
                        // the previous one ended. A MoveTo adds its point only as the first item
                        // of its sheet, and a LineTo adds only its end point, Points[1]. A CurveTo
                        // adds its three points after the start. Close and End add nothing.
                        // ParsePaths shares points between segments the same way when it reads
                        // them back.
                        for (lInternalIndex = 0; lInternalIndex < anyPath.Points.Count; lInternalIndex++)
                        {
                            act = (PointSets.PointPath)anyPath.Points[lInternalIndex];
                            switch (act.Source)
                            {
                                case jm.SegmentKind.LineTo:
                                    pointPack.Add((System.Drawing.Point)act.Points[1]);
                                    continue;
                                case jm.SegmentKind.CurveTo:
                                    for (int j = 1; j < 4; j++) pointPack.Add((System.Drawing.Point)act.Points[j]);
                                    continue;
                                case jm.SegmentKind.MoveTo:
                                    if (lInternalIndex == 0) pointPack.Add((System.Drawing.Point)act.Points[0]);
                                    continue;
                            }
                        }
                    }

                    byte[] PointValueBinary;
                    if (pointPack.Count > 0)
                    {
                        // Buffer size is a 6-byte header plus 4 bytes per point in the short form
                        // (admi) or 8 bytes per point in the long form; for example, three
                        // long-form points need 8 * 3 + 6 = 30 bytes.
                        if (nAutoShape.admi) PointValueBinary = new byte[4 * pointPack.Count + 6];
                        else PointValueBinary = new byte[8 * pointPack.Count + 6];

                        // Segments Count
                        System.Array.Copy(System.BitConverter.GetBytes(pointPack.Count), 0, PointValueBinary, 0, 2);

                        // NumAllocated == NumSegments
                        System.Array.Copy(System.BitConverter.GetBytes(pointPack.Count), 0, PointValueBinary, 2, 2);

                        // Set alt-polyform or long-form flags
                        if (nAutoShape.admi)
                        {
                            PointValueBinary[4] = 0xF0;
                            PointValueBinary[5] = 0xFF;
                        }
                        else
                            System.Array.Copy(System.BitConverter.GetBytes(8), 0, PointValueBinary, 4, 2);

                        int index = 6;
                        int j;
                        System.Drawing.Point Act;

                        for (j = 0; j < pointPack.Count; j++)
                        {
                            Act = (System.Drawing.Point)pointPack[j];

                            if (nAutoShape.admi)
                            {
                                // The short form keeps only two of the four bytes of each int
                                // coordinate, so coordinates must fit in 16 bits to be read back
                                // unchanged.
                                System.Array.Copy(System.BitConverter.GetBytes(Act.X), 0, PointValueBinary, index, 2);
                                System.Array.Copy(System.BitConverter.GetBytes(Act.Y), 0, PointValueBinary, index + 2, 2);
                                index += 4;
                            }
                            else
                            {
                                System.Array.Copy(System.BitConverter.GetBytes(Act.X), 0, PointValueBinary, index, 4);
                                System.Array.Copy(System.BitConverter.GetBytes(Act.Y), 0, PointValueBinary, index + 4, 4);
                                index += 8;
                            }
                        }

                        // Written only when at least one point was collected; with no points, an
                        // earlier 49477 entry stays as it was.
                        GetPrimaryBlock().SetEntry(49477, azs.PropertyType.Complex, PointValueBinary);
                    }

                    // Segments Count, NumAllocated == NumSegments, element size (always 2).
                    PointValueBinary = new byte[nAutoShape.TotalSize() + 6];
                    // TotalSize() must cover 2 bytes per segment plus 2 bytes for each escape pair
                    // written after a MoveTo, because the loop below fills a buffer of exactly
                    // TotalSize() + 6 bytes. The entry count is that size halved.
                    int numPart = nAutoShape.TotalSize() / 2;

                    System.Array.Copy(System.BitConverter.GetBytes(numPart), 0, PointValueBinary, 0, 2);
                    System.Array.Copy(System.BitConverter.GetBytes(numPart), 0, PointValueBinary, 2, 2);
                    System.Array.Copy(System.BitConverter.GetBytes(2), 0, PointValueBinary, 4, 2);
                    int index1 = 6;

                    for (i = 0; i < shapePathList.Count; i++)
                    {
                        anyPath = (PageLayouts.Sheet)shapePathList[i];
                        for (int j = 0; j < anyPath.Points.Count; j++)
                        {
                            act = (PointSets.PointPath)anyPath.Points[j];
                            // The 2-byte value puts tIndex into the top three bits and a count
                            // into the low 13, which is the layout ParsePaths reads. LineTo,
                            // CurveTo and Close get a count of 1; MoveTo and End get 0. Example: a
                            // tIndex of 1 with a count of 1 gives (1 << 13) + 1 = 0x2001.
                            int type = 0;
                            int tIndex = Conversion.EnumConverter.FromVerticalAlign(act.Source);

                            switch (act.Source)
                            {
                                case jm.SegmentKind.LineTo:
                                    type = 1;
                                    break;
                                case jm.SegmentKind.CurveTo:
                                    type = 1;
                                    break;
                                case jm.SegmentKind.Close:
                                    type = 1;
                                    break;
                            }

                            // Write (type && Segment)
                            System.Array.Copy(System.BitConverter.GetBytes((tIndex << 13) + type), 0, PointValueBinary, index1, 2);
                            index1 += 2;

                            if (act.Source == jm.SegmentKind.MoveTo)
                            {
                                // Escape pairs follow the MoveTo. High bytes 0xAA and 0xAB have
                                // low five bits 0x0A and 0x0B, the codes ParsePaths checks,
                                // matching the adls and adlt changes ParsePaths makes for those
                                // codes.
                                if (anyPath.adls == cgf.CapStyle.None)
                                {
                                    PointValueBinary[index1++] = 0x00;
                                    PointValueBinary[index1++] = 0xAA;
                                }

                                if (!anyPath.adlt)
                                {
                                    PointValueBinary[index1++] = 0x00;
                                    PointValueBinary[index1++] = 0xAB;
                                }
                            }
                        }
                    }

                    GetPrimaryBlock().SetEntry(49478, azs.PropertyType.Complex, PointValueBinary);
                }
            }

            // The fill is written for every shape type, after any geometry.
            WriteFill();
        }

        private void ResetFillProperties()
        {
            // Clears the whole fill range 384 to 447 and then re-seeds entry 385, so values from
            // an earlier fill never mix with the new one.
            GetPrimaryBlock().RemoveRange(384, 447);
            GetPrimaryBlock().SetEntry(385, azs.PropertyType.Simple, 134217793);
        }

        private void WriteFill()
        {
            // With no fill object, the reset below is skipped and the table's fill entries stay
            // exactly as they were.
            cae.CellValue Fill = drawingObject.GetFill();
            if (Fill == null) return;

            ResetFillProperties();

            bel.EmbeddedData SimplifiedBuilder = drawingObject.GetFillWriter();
            // For a solid fill, the color comes from the outline settings' adzo value resolved
            // against the workbook, not from the fill object. Without those settings, only the
            // reset defaults remain.
            if (Fill.GetFillKind() == cox.FillKind.Solid)
            {
                if (drawingObject.GetOutlineSettings() == null || drawingObject.GetOutlineSettings().adzo == null)
                {
                    return;
                }
                SimplifiedBuilder.SetFillKind(bpj.FillKind.Solid);
                SimplifiedBuilder.SetFillColor(drawingObject.GetOutlineSettings().adzo.adzt.ToColor(drawingObject.GetWorkbook().GetWorkbook()));
                return;
            }
            if (Fill.GetFillKind() == cox.FillKind.NoFill)
            {
                // No fill writes only entry 447, on top of the reset defaults.
                GetPrimaryBlock().SetEntry(447, azs.PropertyType.Simple, 1048576);
                return;
            }
            if (Fill.GetFillKind() == cox.FillKind.Automatic)
            {
                SimplifiedBuilder.SetFillKind(bpj.FillKind.Solid);
                SimplifiedBuilder.SetFillColor(Fill.GetSolidFill().GetColor());
                SimplifiedBuilder.wvc(Fill.GetSolidFill().GetSecondaryColor());
                return;
            }
            if (Fill.GetFillKind() == cox.FillKind.Pattern)
            {
                // A pattern that yields no picture returns after the reset, so only the defaults
                // remain.
                byte[] pattern = bel.EmbeddedData.GetPatternPicture(Fill.GetPatternFill().FormatInfo());
                if (pattern == null) return;
                SimplifiedBuilder.SetFillKind(bpj.FillKind.Pattern);
                SimplifiedBuilder.SetFillPicture(pattern);
                SimplifiedBuilder.SetFillColor(Fill.GetPatternFill().ForegroundColor());
                SimplifiedBuilder.wvc(Fill.GetPatternFill().BackgroundColor());
                SimplifiedBuilder.wve(Fill.GetPatternFill().BackgroundTransparency());
                // Opacity is one minus the foreground transparency: a transparency of 0.25 gives
                // 0.75.
                SimplifiedBuilder.SetFillOpacity(1.0 - Fill.GetPatternFill().ForegroundTransparency());
                return;
            }
            if (Fill.GetFillKind() == cox.FillKind.Picture)
            {
                Pictures2.PictureItem picture = Fill.GetPictureIfPresent();
                // Stretch pictures become a picture fill and every other format becomes a texture;
                // the picture bytes are set only when an image exists.
                if (picture.Format == cdv.DataFormat.Stretch) SimplifiedBuilder.SetFillKind(bpj.FillKind.Picture);
                else SimplifiedBuilder.SetFillKind(bpj.FillKind.Texture);
                if (picture.Image != null) SimplifiedBuilder.SetFillPicture(picture.Image.GetExportBytes());
                SimplifiedBuilder.wvc(picture.Quality);
                return;
            }
            if (Fill.GetFillKind() == cox.FillKind.Gradient)
            {
                Charting4.Series2 gradient = Fill.GetGradientFill();
                byte[] colorStops = null;
                // Color stops are built only for preset gradients. A custom preset writes its own
                // stop table, and other presets take a ready-made table for their group kind.
                if (gradient.GetFillMode() == aao.FillMode2.Preset)
                {
                    if (gradient.GetGroupKind() == ey.ColorModel2.Custom)
                    {
                        Graphing.ChartSeriesList stops = gradient.GetPoints();
                        // Stop table layout: a 16-bit count at bytes 0 and 2 and an element size
                        // of 8 at byte 4, then 8 bytes per stop. Each stop holds R, G and B, a
                        // zero byte, and the stop value divided by 100 as 16.16 fixed point, with
                        // the fraction at bytes 4 and 5 and the integer part at bytes 6 and 7.
                        colorStops = new byte[stops.Count * 8 + 6];
                        System.Array.Copy(System.BitConverter.GetBytes((ushort)stops.Count), 0, colorStops, 0, 2);
                        System.Array.Copy(System.BitConverter.GetBytes((ushort)stops.Count), 0, colorStops, 2, 2);
                        colorStops[4] = 8;
                        int index = 6;
                        for (int i = 0; i < stops.Count; i++)
                        {
                            ChartData.DataPoint stop = stops.GetItem(i);
                            System.Drawing.Color color = stop.acli.ToColor(drawingObject.GetWorkbook().GetWorkbook());
                            colorStops[index] = color.R;
                            colorStops[index + 1] = color.G;
                            colorStops[index + 2] = color.B;
                            // Example: a stop value of 50 gives 0.5, so the position is 0 and the
                            // fraction is 0.5 * 65536 = 32768; a value of 100 gives position 1 and
                            // fraction 0.
                            int position = (int)(stop.GetValue() / 100.0);
                            System.Array.Copy(System.BitConverter.GetBytes((ushort)((stop.GetValue() / 100.0 - position) * 65536.0)), 0, colorStops, index + 4, 2);
                            System.Array.Copy(System.BitConverter.GetBytes((ushort)position), 0, colorStops, index + 6, 2);
                            index += 8;
                        }
                    }
                    else
                    {
                        colorStops = bel.EmbeddedData.GetGradientColorTable(gradient.GetGroupKind());
                    }
                }
                if (colorStops != null) SimplifiedBuilder.SetGradientStops(colorStops);

                // The default label comes first, but C# still matches the explicit FromCenter and
                // FromCorner cases, so only the other kinds become ShadeScale.
                switch (gradient.GetGradientKind())
                {
                    default:
                        SimplifiedBuilder.SetFillKind(bpj.FillKind.ShadeScale);
                        break;
                    case kp.GradientKind.FromCenter:
                        SimplifiedBuilder.SetFillKind(bpj.FillKind.ShadeShape);
                        break;
                    case kp.GradientKind.FromCorner:
                        SimplifiedBuilder.SetFillKind(bpj.FillKind.ShadeCenter);
                        break;
                }

                // The start color applies only to one-color and two-color gradients; presets take
                // their colors from the stop table.
                switch (gradient.GetFillMode())
                {
                    case aao.FillMode2.OneColor:
                    case aao.FillMode2.TwoColors:
                        SimplifiedBuilder.SetFillColor(gradient.GetStartColor());
                        break;
                }

                switch (gradient.GetFillMode())
                {
                    case aao.FillMode2.OneColor:
                        byte[] ColorBlock = GetLuminanceBytes(gradient.GetAmount());
                        // Example: an amount of 0.25 gives luminance bytes [1, 128], so the value
                        // is 0x10000000 + (128 << 16) + (1 << 8) + 0xF0 = 0x108001F0.
                        int FillType = 0x10000000 + (ColorBlock[1] << 16) + (ColorBlock[0] << 8) + 0xF0;
                        SimplifiedBuilder.SetRawBackColor(FillType);
                        break;
                    case aao.FillMode2.TwoColors:
                        SimplifiedBuilder.wve(gradient.GetEndColor());
                        break;
                }

                // Kinds without a case here, such as Horizontal, FromCenter and FromCorner, set no
                // angle.
                switch (gradient.GetGradientKind())
                {
                    case kp.GradientKind.DiagonalUp:
                        SimplifiedBuilder.SetGradientAngle(-45f);
                        break;
                    case kp.GradientKind.DiagonalDown:
                        SimplifiedBuilder.SetGradientAngle(-135f);
                        break;
                    case kp.GradientKind.Vertical:
                        SimplifiedBuilder.SetGradientAngle(90f);
                        break;
                }

                // As in the shade-kind switch, the leading default applies only to kinds without
                // their own case, here every kind other than DiagonalUp, FromCorner and
                // Horizontal.
                switch (gradient.GetGradientKind())
                {
                    case kp.GradientKind.DiagonalUp:
                        switch (gradient.GetVariant())
                        {
                            case 2:
                                SimplifiedBuilder.SetGradientFocus(1f);
                                break;
                            case 3:
                                SimplifiedBuilder.SetGradientFocus(4.294967E+07f);
                                break;
                            case 4:
                                SimplifiedBuilder.SetGradientFocus(0.5f);
                                break;
                        }
                        break;
                    default:
                        switch (gradient.GetVariant())
                        {
                            case 1:
                                SimplifiedBuilder.SetGradientFocus(1f);
                                break;
                            case 3:
                                SimplifiedBuilder.SetGradientFocus(4.294967E+07f);
                                break;
                            case 4:
                                SimplifiedBuilder.SetGradientFocus(0.5f);
                                break;
                        }
                        break;
                    case kp.GradientKind.FromCorner:
                        SimplifiedBuilder.SetGradientFocus(1f);
                        break;
                    case kp.GradientKind.Horizontal:
                        // Under Preset, the focus values for variants 3 and 4 are swapped compared
                        // with the non-preset branch below.
                        if (gradient.GetFillMode() == aao.FillMode2.Preset)
                        {
                            switch (gradient.GetVariant())
                            {
                                case 1:
                                    SimplifiedBuilder.SetGradientFocus(1f);
                                    break;
                                case 3:
                                    SimplifiedBuilder.SetGradientFocus(0.5f);
                                    break;
                                case 4:
                                    SimplifiedBuilder.SetGradientFocus(4.294967E+07f);
                                    break;
                            }
                        }
                        else
                        {
                            switch (gradient.GetVariant())
                            {
                                case 1:
                                    SimplifiedBuilder.SetGradientFocus(1f);
                                    break;
                                case 3:
                                    SimplifiedBuilder.SetGradientFocus(4.294967E+07f);
                                    break;
                                case 4:
                                    SimplifiedBuilder.SetGradientFocus(0.5f);
                                    break;
                            }
                        }
                        break;
                }

                // FromCenter sets all four of SetFocusLeft–SetFocusBottom to 32768, half of the 65536 that FromCorner
                // uses. For FromCorner, variants 2 and 4 set SetFocusLeft and SetFocusRight, and variants 3 and 4 set
                // SetFocusTop and SetFocusBottom, so variant 4 sets all four and variant 1 sets none.
                if (gradient.GetGradientKind() == kp.GradientKind.FromCenter) SimplifiedBuilder.SetFocusLeft(32768);
                else if (gradient.GetGradientKind() == kp.GradientKind.FromCorner)
                {
                    if (gradient.GetVariant() == 2 || gradient.GetVariant() == 4) SimplifiedBuilder.SetFocusLeft(65536);
                }
                if (gradient.GetGradientKind() == kp.GradientKind.FromCenter) SimplifiedBuilder.SetFocusTop(32768);
                else if (gradient.GetGradientKind() == kp.GradientKind.FromCorner)
                {
                    if (gradient.GetVariant() == 3 || gradient.GetVariant() == 4) SimplifiedBuilder.SetFocusTop(65536);
                }
                if (gradient.GetGradientKind() == kp.GradientKind.FromCenter) SimplifiedBuilder.SetFocusRight(32768);
                else if (gradient.GetGradientKind() == kp.GradientKind.FromCorner)
                {
                    if (gradient.GetVariant() == 2 || gradient.GetVariant() == 4) SimplifiedBuilder.SetFocusRight(65536);
                }
                if (gradient.GetGradientKind() == kp.GradientKind.FromCenter) SimplifiedBuilder.SetFocusBottom(32768);
                else if (gradient.GetGradientKind() == kp.GradientKind.FromCorner)
                {
                    if (gradient.GetVariant() == 3 || gradient.GetVariant() == 4) SimplifiedBuilder.SetFocusBottom(65536);
                }

                // Each of the three fill modes listed writes its own shade type; any other mode
                // writes none.
                switch (gradient.GetFillMode())
                {
                    case aao.FillMode2.OneColor:
                        SimplifiedBuilder.SetShadeType(1073741835);
                        break;
                    case aao.FillMode2.Preset:
                        SimplifiedBuilder.SetShadeType(0);
                        break;
                    case aao.FillMode2.TwoColors:
                        SimplifiedBuilder.SetShadeType(1073741827);
                        break;
                }
            }
        }

        /// <summary>
        /// Maps an amount to a pair of bytes. Below 0.5 the pair is [1, amount * 512], and above
        /// 0.5 it is [2, (1 - amount) * 512], so both halves scale up to about 255 toward the
        /// midpoint. Example: 0.75 gives [2, 128] and 0.1 gives [1, 51].
        /// </summary>
        private byte[] GetLuminanceBytes(double amount)
        {
            byte[] result = new byte[2];
            if (amount < 0.5)
            {
                result[0] = 1;
                result[1] = (byte)(amount * 512.0);
            }
            else if (amount == 0.5)
            {
                // Exactly 0.5 is handled on its own because 0.5 * 512 = 256 does not fit in a
                // byte, so 255 is used instead.
                result[0] = 1;
                result[1] = 255;
            }
            else
            {
                result[0] = 2;
                result[1] = (byte)((1.0 - amount) * 512.0);
            }
            return result;
        }

        /// <summary>
        /// Writes, starting at offset, the container header, then the group part, the shape part,
        /// the primary table, a non-empty secondary table and the extra records. Returns the offset
        /// just past the last byte written. Bytes it never sets, such as offset + 1, keep whatever
        /// the buffer already held.
        /// </summary>
        internal int WriteRecord(byte[] MemStream, int offset, Margins.Margins2 Tmp)
        {
            MemStream[offset] = 0xF;
            MemStream[offset + 2] = 4;
            MemStream[offset + 3] = 0xF0;

            // The length field takes ComputeSize(), so any part created before this call is
            // already counted.
            System.Array.Copy(System.BitConverter.GetBytes(ComputeSize()), 0, MemStream, offset + 4, 4); // Length of fields
            offset += 8;

            ushort mask = 0;
            // Group shapes get an extra 8-byte header with length byte 0x10, followed by four
            // 4-byte values from Tmp, 24 bytes in all as ComputeSize assumes.
            if (drawingObject.IsGroup())
            {
                MemStream[offset] = 1;
                MemStream[offset + 2] = 9;
                MemStream[offset + 3] = 0xF0;
                MemStream[offset + 4] = 0x10;

                offset += 8;
                System.Array.Copy(System.BitConverter.GetBytes(Tmp.Left), 0, MemStream, offset, 4);
                System.Array.Copy(System.BitConverter.GetBytes(Tmp.Right), 0, MemStream, offset + 4, 4);
                System.Array.Copy(System.BitConverter.GetBytes((Tmp.Top + Tmp.Left)), 0, MemStream, offset + 8, 4);
                System.Array.Copy(System.BitConverter.GetBytes((Tmp.Bottom + Tmp.Right)), 0, MemStream, offset + 12, 4);
                offset += 16;
            }

            if (pageLayout != null)
            {
                mask = 0x0002;
                // The border flags are shifted above the low four bits and combined with 0x0002 in
                // the header's first 16-bit field; for example, flags 0x0A give 0x00A2. Bits
                // pushed past 16 are cut off by the ushort cast.
                mask = (ushort)(0x0002 | (pageLayout.GetBorderFlags() << 4));
                System.Array.Copy(System.BitConverter.GetBytes(mask), 0, MemStream, offset, 2);
                MemStream[offset + 2] = 10;
                MemStream[offset + 3] = 0xF0;
                MemStream[offset + 4] = 8;

                offset += 8;
                // The shape part body is 8 bytes: the font index, then the style flags, 4 bytes
                // each.
                System.Array.Copy(System.BitConverter.GetBytes(pageLayout.GetFontIndex()), 0, MemStream, offset, 4);
                System.Array.Copy(System.BitConverter.GetBytes(pageLayout.GetStyleFlags()), 0, MemStream, offset + 4, 4);
                offset += 8;
            }

            // Each table's WriteTo returns the number of bytes it wrote; the last argument is
            // false for the primary table and true for the secondary one.
            if (primaryBlock != null) offset += GetPrimaryBlock().WriteTo(drawingObject, MemStream, offset, false);
            if (secondaryBlock != null && secondaryBlock.get_Count() > 0) offset += secondaryBlock.WriteTo(drawingObject, MemStream, offset, true);

            if (extraRecords != null)
            {
                foreach (byte[] b in extraRecords)
                {
                    // Extra records are copied unchanged, with no header of their own.
                    System.Array.Copy(b, 0, MemStream, offset, b.Length);
                    offset += b.Length;
                }
            }

            return offset;
        }
    }
}
