/*
 * Turns one formula token node into a value by switching on the first byte of its data and reading
 * little-endian fields (indices, positions, literals) at fixed offsets after it. Reference tokens
 * resolve a book and sheet through Context.Worksheets().ExternalSheets(), then go to
 * EvaluateReference or EvaluateFunction for the current book or to RangeEvaluator for another
 * book. Several branches compare the parent node's name with FeatureFlags.atbh strings and then
 * return 1.0, a RangeReference or a per-sheet array instead. The helper methods evaluate their
 * first child with EvaluateNode and post-process the result.
 */
using hn = Codes3;
using bap = Errors2;
using Formulas5;

namespace Formulas5
{
    internal partial class FormulaEvaluator
    {
        /// <summary>
        /// Returns a value, an error value, a RangeReference, a one-row jagged array for expanded
        /// multi-sheet spans, the first child node itself, or null for token bytes with no case.
        /// </summary>
        private object EvaluateToken(App.Charting.Expressions.FormulaNode @as, Evaluation2.Cell bg)
        {
            int idx;
            px.SheetRange fr;
            int ss;
            int ee, clmn, rw;
            object[][] ii;
            int j;
            px.SheetRange fr_x;
            int clmn1, clmn2, rw1, rw2;
            object[][] ret;
            int ai;
            ushort ms;
            int ei;
            int srbb, endd, clmnD, rwD, clmn2S, rw2S;
            App.Records2.PokemonRecord srh;
            int[] extr;
            App.Charting.Expressions.FormulaNode cont;
            object m;
            object oXR1;
            int _p;
            byte[] _x21;
            int _bwriter, _ss;
            int[] ik;
            int o, _elm1, _el, _el2, _elm, _elm2;
            int tot;
            ask.RangeReference _mr3;

            // Each group of cases differs only in bits 0x20 and 0x40 of this byte (0x3A, 0x5A and
            // 0x7A are handled alike). Only the 0x43 and 0x65 variants get behaviour of their own
            // below.
            switch (@as.GetData()[0])
            {
            case 0x3A:
            case 0x5A:
            case 0x7A:
                // The index is checked against ExternalSheets().Count before GetAt is called, so
                // an index past the table gives ajja rather than a lookup failure.
                idx = System.BitConverter.ToUInt16(@as.GetData(), 1);
                if (idx >= Context.Worksheets().ExternalSheets().Count)
                    return bcm.ErrorValue.ajja;

                fr = Context.Worksheets().ExternalSheets().GetAt(idx);
                ss = fr.aehh; 
                ee = fr.aehi;
                // Layout after the token byte: bytes 1-2 index, bytes 3-6 clmn as Int32, rw read
                // by ReadUInt14Value from byte 7.
                clmn = System.BitConverter.ToInt32(@as.GetData(), 3);
                rw = Debugging.DebugHelpers.ReadUInt14Value(@as.GetData(), 7);  
                // A range whose aehh differs from method_36() is resolved through RangeEvaluator.
                // Only the matching case reads sheets from Context.Worksheets() directly.
                if (ss != Context.Worksheets().GetBookIndex())
                    return Spreadsheet.Formulas.RangeEvaluator.GetCellValue(Context.Worksheets(), ss, ee, clmn, rw);
                else
                {
                    // An ee of -1 or one past the sheet count gives ajja.
                    if (ee != -1 && ee < Context.Worksheets().Count)
                    {
                        // The entry spans several sheets when aehi and aehj differ, but each sheet
                        // is evaluated only under a parent named by atbh(334778). For example,
                        // aehi 2 and aehj 4 give one row of three values from sheets 2, 3 and 4 at
                        // positions 0 to 2.
                        if (fr.aehi != fr.aehj && @as.GetParent() != null && @as.GetParent().GetName() == Config2.FeatureFlags.atbh(334778))
                        {
                            ii = new object[1][];
                            ii[0] = new object[fr.aehj - fr.aehi + 1];
                            for (j = fr.aehi; j <= fr.aehj; j++)
                                 ii[0][j - fr.aehi] = EvaluateReference(@as, Context.Worksheets().GetSheet(j), bg, clmn, rw);
                                 
                            return ii;
                        }
                        // Otherwise only the first sheet of the entry, ee, is read, even when the
                        // entry spans several sheets.
                        return EvaluateReference(@as, Context.Worksheets().GetSheet(ee), bg, clmn, rw);

                    }
                    else
                        return bcm.ErrorValue.ajja;
                }
            case 0x3B:
            case 0x5B:
            case 0x7B:
                idx = System.BitConverter.ToUInt16(@as.GetData(), 1);
                if (idx >= Context.Worksheets().ExternalSheets().Count)
                    return bcm.ErrorValue.ajja;
                fr_x = Context.Worksheets().ExternalSheets().GetAt(idx);
                ss = fr_x.aehh;
                ee = fr_x.aehi;
                // Two-position layout: clmn1 at byte 3 and clmn2 at byte 7 as Int32, rw1 at byte
                // 11 and rw2 at byte 13 via ReadUInt14Value.
                clmn1 = System.BitConverter.ToInt32(@as.GetData(), 3);
                clmn2 = System.BitConverter.ToInt32(@as.GetData(), 7);
                rw1 = Debugging.DebugHelpers.ReadUInt14Value(@as.GetData(), 11);
                rw2 = Debugging.DebugHelpers.ReadUInt14Value(@as.GetData(), 13);
                if (ss != Context.Worksheets().GetBookIndex())
                    return Spreadsheet.Formulas.RangeEvaluator.EvaluateBuiltinFunction(@as, ss, Context.Worksheets(), ee, clmn1, rw1, clmn2, rw2, cache, null);
                else
                {
                    if (ee >= 0 && ee < Context.Worksheets().Count)
                    {
                        if (fr_x.aehi != fr_x.aehj && @as.GetParent() != null && @as.GetParent().GetName() == Config2.FeatureFlags.atbh(334788))
                        {
                            ret = new object[1][];
                            ret[0] = new object[fr_x.aehj - fr_x.aehi + 1];
                            for (ai = fr_x.aehi; ai <= fr_x.aehj; ai++)
                                 ret[0][ai - fr_x.aehi] = EvaluateRangeFallback(@as.GetParent(), Context.Worksheets().GetSheet(ai), bg, clmn1, clmn2, rw1, rw2);   
                                 
                            return ret;
                        }
                        return EvaluateFunction(@as, Context.Worksheets().GetSheet(ee), bg, clmn1, clmn2, rw1, rw2, false);
                    }
                    else
                        return bcm.ErrorValue.ajja;

                
                }
            case 0x39:
            case 0x59:
            case 0x79:
                // The name token carries the external-sheet index at byte 1 and the name number at
                // byte 3.
                idx = System.BitConverter.ToUInt16(@as.GetData(), 1);
                // ei is one-based, so it is decremented before indexing GetNamedItems(). endd of -1 gives
                // ajja.
                ei = System.BitConverter.ToUInt16(@as.GetData(), 3);
                // srbb is the book index of the entry and endd its first sheet. They decide
                // between the RangeEvaluator path and local evaluation.
                srbb = Context.Worksheets().ExternalSheets().GetSheetAt(idx);
                endd = Context.Worksheets().ExternalSheets().GetFirstAt(idx);
                if (srbb != Context.Worksheets().GetBookIndex())
                    return Spreadsheet.Formulas.RangeEvaluator.EvaluateFunction(@as, Context.Worksheets(), srbb, endd, ei - 1, true, cache);
                else
                {
                    if (endd == -1)
                        return bcm.ErrorValue.ajja;
                    App.Records2.PokemonRecord srbba = Context.Worksheets().GetNamedItems().GetAt(ei - 1);

                    clmnD = 0;
                    rwD = 0;
                    clmn2S = 0;
                    rw2S = 0;
                    int[] act = null;
                    // GetLocationIndices is asked at the current cell's position, or at 0,0
                    // without a cell. A non-null result holds five entries: an external-sheet
                    // index, then clmn, rw, clmn and rw of the two corners.
                    if (bg != null)
                        act = srbba.GetLocationIndices(bg.GetRow(), bg.GetColumn(), false);
                    else
                        act = srbba.GetLocationIndices(0, 0, false);

                    if (act != null)
                    {
                        idx = act[0];
                        clmnD = act[1];
                        rwD = act[2];
                        clmn2S = act[3];
                        rw2S = act[4];
                        // act[0] is an external-sheet index, so it is mapped to a sheet again.
                        // Equal corners mean a single cell and use EvaluateReference.
                        endd = Context.Worksheets().ExternalSheets().GetFirstAt(idx);
                        if (clmnD == clmn2S && rwD == rw2S)
                            return EvaluateReference(@as, Context.Worksheets().GetSheet(endd), bg, clmnD, rwD);
                        return EvaluateFunction(@as, Context.Worksheets().GetSheet(endd), bg, clmnD, clmn2S, rwD, rw2S, false);
                    }

                    else if(srbba.GetDecodedText() != null && srbba.GetDecodedText()!="" && srbba.GetDecodedText()!=Config2.FeatureFlags.atbh(334798))
                    {
                        try
                        {
                            cont = Context.Worksheets().GetFormulaService().ResolveSharedFormula(srbba, bg);
                            object x = EvaluateNode(cont, bg);
                            m = x;
                            return m;
                        }
                        catch (System.Exception xxq)
                        {
                            // Failures are rethrown as FormulaException unless the parent node is
                            // named atbh(334804), in which case the name evaluates to ajiz.
                            if (@as.GetParent() == null || @as.GetParent().GetName() != Config2.FeatureFlags.atbh(334804))
                                throw (bap.FormulaException)xxq;
                            return bcm.ErrorValue.ajiz;
                        }
                    }
                    else
                    {
                        return bcm.ErrorValue.ajiz;
                    }
                }
            // Byte 1 holds a character count, and the text follows from byte 3 as UTF-16, so it
            // spans count × 2 bytes. A count of 3 reads bytes 3 to 8. A count of 0 returns the
            // empty string without decoding.
            case 0x17:
                idx = System.BitConverter.ToUInt16(@as.GetData(), 1);
                if (idx == 0)
                    return "";
                return System.Text.Encoding.Unicode.GetString(@as.GetData(), 3, idx * 2);
            case 0x18:
                // Byte 1 selects a subtype. Values other than 0x19 and 0x1D, and 0x1D without a
                // calculation source, end in ajja below.
                if (@as.GetData()[1] == 0x19)
                {
                    _p = 0;
                    _x21 = @as.GetData();
                    _bwriter = 0;
                    _ss = 0;
                    // With no cell, position 0,0 is passed to ResolveTableColumnReference. A null result from ResolveTableColumnReference means
                    // the position could not be resolved.
                    if (bg != null)
                    {
                        _bwriter = bg.GetRow();
                        _ss = bg.GetColumn();
                    }
                    // Position 0,0 stands for a missing cell, as described above. ik holds an
                    // external-sheet index followed by four coordinates.
                    ik = bjd.ArrayFormulaReader.ResolveTableColumnReference(Context.Worksheets(), _x21, _p, _bwriter, _ss);
                    if (ik == null)
                        return bcm.ErrorValue.ajja;

                    o = ik[0];
                    _elm1 = ik[1];
                    _el = ik[2];
                    _elm = ik[3];
                    _elm2 = ik[4];
                    ee = Context.Worksheets().ExternalSheets().GetFirstAt(o);
                    // Since _p is 0, this tests bit 0x08 of data byte 5. When the bit is set, _el
                    // is passed as both row-side bounds and the final flag is true.
                    if ((_x21[_p + 5] & 0x08) != 0)
                        return EvaluateFunction(@as, Context.Worksheets().GetSheet(ee), bg, _elm1, _elm, _el, _el, true);
                    else
                    {
                        // This path reads bg.GetRow(), so it relies on a cell being present.
                        if (App.Formulas3.FormulaHelpers.IsCellInSharedRange(@as))
                            return EvaluateReference(@as, Context.Worksheets().GetSheet(ee), bg, bg.GetRow(), _el);
                        return EvaluateFunction(@as, Context.Worksheets().GetSheet(ee), bg, _elm1, _elm, _el, _elm2, false);
                    }
                    

                }
                else if (@as.GetData()[1] == 0x1D)
                {
                    // The Int32 at byte 2 is handed to EvaluateMeasure on the calculation source,
                    // which is cast to BorderPainter.
                    _el2 = System.BitConverter.ToInt32(@as.GetData(), 2);
                    if(Context.Worksheets().GetCalculationSource()!=null)
                        return ((Spreadsheet.Borders.BorderPainter)Context.Worksheets().GetCalculationSource()).EvaluateMeasure(_el2);

                }
                return bcm.ErrorValue.ajja;
            case 0x1C:
                // Byte 1 is converted to an error code by EnumConverter.
                return Conversion.EnumConverter.ToErrorCode(@as.GetData()[1]);

            case 0x1D:
                // Byte 1 of zero gives false, and any other value gives true.
                if (@as.GetData()[1] == 0)
                {
                    return false;
                }
                return true;


            // A UInt16 literal at byte 1, returned as double. Under a parent named atbh(334822)
            // the literal is ignored and 1.0 is returned.
            case 0x1E:
                if (@as.GetParent() == null)
                    return (double)System.BitConverter.ToUInt16(@as.GetData(), 1);

                if (@as.GetParent().GetName() == Config2.FeatureFlags.atbh(334822))
                    return 1.0;

                return (double)System.BitConverter.ToUInt16(@as.GetData(), 1);
            // An 8-byte double at byte 1. Under a parent named atbh(334836) it is likewise
            // replaced by 1.0.
            case 0x1F:
                if (@as.GetParent() == null)
                    return System.BitConverter.ToDouble(@as.GetData(), 1);
                if (@as.GetParent().GetName() == Config2.FeatureFlags.atbh(334836))
                    return 1.0;
                return System.BitConverter.ToDouble(@as.GetData(), 1);
            case 0x20:
            case 0x40:
            case 0x60:
                // The first child node itself is returned, not its evaluated value. A token with
                // no children gives null.
                if (@as.GetChildren() != null && @as.GetChildren().Count != 0)
                    return @as.GetChildren()[0];
                else
                    return null;
            case 0x23:
            case 0x43:
            case 0x63:
                // With no entries in GetNamedItems(), this evaluates to null rather than an error.
                if (Context.Worksheets().GetNamedItems().Count == 0)
                    return null;
                // ms is one-based, so the name at ms - 1 is read.
                ms = System.BitConverter.ToUInt16(@as.GetData(), 1);
                srh = Context.Worksheets().GetNamedItems().GetAt(ms - 1);

                srbb = 0;
                clmnD = 0;
                rwD = 0;
                clmn2S = 0;
                rw2S = 0;
                extr = null;
                if (bg != null)
                    extr = srh.GetLocationIndices(bg.GetRow(), bg.GetColumn(), false);
                else
                    extr = srh.GetLocationIndices(0, 0, false);
                if (extr != null)
                {
                    srbb = extr[0];
                    clmnD = extr[1];
                    rwD = extr[2];
                    clmn2S = extr[3];
                    rw2S = extr[4];
                    // tot is the book index of the name's location and endd its first sheet. endd
                    // must lie in 0 to 65534, or the result is ajja.
                    tot = Context.Worksheets().ExternalSheets().GetSheetAt(srbb);
                    endd = Context.Worksheets().ExternalSheets().GetFirstAt(srbb);
                    if (endd >= 0 && endd < 65535)
                    {
                    // Local range: it is read through GetSheet(endd). Otherwise it is delegated to
                    // RangeEvaluator with tot.
                    if (tot == Context.Worksheets().GetBookIndex())
                    {

                        if (clmnD == clmn2S && rwD == rw2S)
                            return EvaluateReference(@as, Context.Worksheets().GetSheet(endd), bg, clmnD, rwD);
                        else if (@as.GetData()[0] == 0x43 && bg != null && !bg.IsArrayFormulaCell())
                        {
                            try
                            {
                                if (clmnD == clmn2S)
                                {
                                    if (bg.GetColumn() <= rw2S && bg.GetColumn() >= rwD)
                                    {
                                        oXR1 = EvaluateReference(@as, Context.Worksheets().GetSheet(endd), bg, clmnD, bg.GetColumn());
                                        return oXR1;
                                    }
                                }
                                else if (rwD == rw2S)
                                {
                                    if (bg.GetRow() <= clmn2S && bg.GetRow() >= clmnD)
                                    {
                                        return EvaluateReference(@as, Context.Worksheets().GetSheet(endd), bg, bg.GetRow(), rwD);

                                    }
                                }
                            }
                            catch (System.Exception xqq2)
                            {
                                // Any failure in this selection is wrapped in a FormulaException
                                // with code hdle and the original message.
                                throw new bap.FormulaException(hn.ErrorCode.hdle, xqq2.Message);
                            }
                        }
                        
                        return EvaluateFunction(@as, Context.Worksheets().GetSheet(endd), bg, clmnD, clmn2S, rwD, rw2S, false);
                    }
                    else
                    {
                        // For another book a single cell goes to GetCellValue and a larger range
                        // to EvaluateBuiltinFunction, with endd as the sheet.
                        if (clmnD == clmn2S && rwD == rw2S)
                            return Spreadsheet.Formulas.RangeEvaluator.GetCellValue(Context.Worksheets(), tot, endd, clmnD, rwD);
                        return Spreadsheet.Formulas.RangeEvaluator.EvaluateBuiltinFunction(@as, tot, Context.Worksheets(), endd, clmnD, rwD, clmn2S, rw2S, cache, null);
                    }

                    }
                    else
                        return bcm.ErrorValue.ajja;
                }
                else
                {
                    // With no stored location, the name's text is evaluated with no cell. A
                    // RangeReference result then goes through the same single-cell, single-line
                    // and full-range choices as above. Other results are returned unchanged, and
                    // empty or matching text gives ajjd.
                    if(srh.GetDecodedText()!=null && srh.GetDecodedText()!="" && srh.GetDecodedText()!=Config2.FeatureFlags.atbh(334850))
                    {
                        cont = Context.Worksheets().GetFormulaService().ResolveSharedFormula(srh, bg);
                       m = EvaluateNode(cont, null);
                        if (m is ask.RangeReference)
                        {
                            _mr3 = (ask.RangeReference)m;
                            // The corners map as hyi to clmnD, hyk to rwD, hyj to clmn2S and hyl
                            // to rw2S, and ahki is the sheet passed to GetSheet.
                            endd = _mr3.ahki;  clmnD = _mr3.ahkk.hyi;  rwD = _mr3.ahkk.hyk;  clmn2S = _mr3.ahkk.hyj;  rw2S = _mr3.ahkk.hyl;
                            if (clmnD == clmn2S && rwD == rw2S)
                                return EvaluateReference(@as, Context.Worksheets().GetSheet(endd), bg, clmnD, rwD);
                            else if (@as.GetData()[0] == 0x43 && bg != null && !bg.IsArrayFormulaCell())
                            {
                                if (clmnD == clmn2S)
                                {
                                    if (bg.GetColumn() <= rw2S && bg.GetColumn() >= rwD)
                                        return EvaluateReference(@as, Context.Worksheets().GetSheet(endd), bg, clmnD, bg.GetColumn());
                                }
                                else if (rwD == rw2S)
                                { 
                                    if (bg.GetRow() <= clmn2S && bg.GetRow() >= clmnD)
                                        return EvaluateReference(@as, Context.Worksheets().GetSheet(endd), bg, bg.GetRow(), rwD);
                                }
                            }

                            return EvaluateFunction(@as, Context.Worksheets().GetSheet(endd), bg, clmnD, clmn2S, rwD, rw2S, false);
                        }
                        return  m;
                    }
                    return bcm.ErrorValue.ajjd;
                }
                
            case 0x24:
            case 0x44:
            case 0x64:
                // clmn is the Int32 at byte 1, and rw is read by ReadUInt14Value from byte 5.
                clmn = System.BitConverter.ToInt32(@as.GetData(), 1);
                rw = Debugging.DebugHelpers.ReadUInt14Value(@as.GetData(), 5);
                
                
                if (@as.GetParent() != null)
                {
                    string parentName = @as.GetParent().GetName();
                    // Under parents named atbh(334886) or atbh(334898) the cell is not read at all
                    // and 1.0 is returned.
                    if (parentName == Config2.FeatureFlags.atbh(334886) || parentName == Config2.FeatureFlags.atbh(334898))
                    {
                        return 1.0;
                    }
                    else if (parentName == Config2.FeatureFlags.atbh(334878))
                    {
                        // Under atbh(334878) a RangeReference is returned only when the
                        // grandparent is named atbh(334916). Otherwise control reaches
                        // EvaluateReference below.
                        if (@as.GetParent() != null && @as.GetParent().GetParent() != null && @as.GetParent().GetParent().GetName() == Config2.FeatureFlags.atbh(334916))
                        {
                            ask.RangeReference ril4;
                            ril4 = default(ask.RangeReference);
                            ril4.ahkk.hyi = clmn;
                            ril4.ahkk.hyj = clmn;
                            ril4.ahkk.hyk = rw;
                            ril4.ahkk.hyl = rw;
                            ril4.ahki = bg.GetSheet().Sheet().Position();
                            return ril4;
                        }
                    }
                    else if (parentName == Config2.FeatureFlags.atbh(334856) || parentName == Config2.FeatureFlags.atbh(334872))
                    {
                        // Under these parents the reference itself is returned as a one-cell
                        // RangeReference on the current cell's sheet, which requires bg to be
                        // non-null.
                        ask.RangeReference ril3;
                        ril3 = default(ask.RangeReference);
                        ril3.ahkk.hyi = clmn;
                        ril3.ahkk.hyj = clmn;
                        ril3.ahkk.hyk = rw;
                        ril3.ahkk.hyl = rw;
                        ril3.ahki = bg.GetSheet().Sheet().Position();
                        return ril3;
                    }

                }
                // Every other case evaluates the cell on the sheet that contains the current cell.
                return EvaluateReference(@as, bg.GetSheet().Sheet(), bg, clmn, rw);

            case 0x25:
            case 0x45:
            case 0x65:
                // ReadHeader fills both corners from byte 1. Only 0x65 sets the final flag of
                // EvaluateFunction.
                ReadHeader(@as.GetData(), 1, out clmn, out rw, out clmn2S, out rw2S);
                
                return EvaluateFunction(@as, bg.GetSheet().Sheet(), bg, clmn, clmn2S, rw, rw2S, @as.GetData()[0] == 0x65);
            case 0x2A:
            case 0x2B:
            case 0x3C:
            case 0x3D:
            case 0x4A:
            case 0x4B:
            case 0x5C:
            case 0x5D:
            case 0x6A:
            case 0x6B:
            case 0x7C:
            case 0x7D:
                // These token bytes always evaluate to ajja.
                return bcm.ErrorValue.ajja;
            
            case 0x2C:
            case 0x4C:
            case 0x6C:
                // Both values are decoded relative to the current cell: clmn from byte 1 against
                // GetRow() and rw from byte 5 against GetColumn(), each given byte 6.
                clmn = Debugging.DebugHelpers.ReadRelativeOffset32(@as.GetData(), 1, bg.GetRow(), @as.GetData()[6]);
                rw = Debugging.DebugHelpers.ReadCompactOffset(@as.GetData(), 5, bg.GetColumn(), @as.GetData()[6]);
                return EvaluateReference(@as, bg.GetSheet().Sheet(), bg, clmn, rw);
            case 0x2D:
            case 0x4D:
            case 0x6D:
                // In the range form each corner has its own byte: byte 10 for the first corner and
                // byte 12 for the second.
                clmn = Debugging.DebugHelpers.ReadRelativeOffset32(@as.GetData(), 1, bg.GetRow(), @as.GetData()[10]);
                clmn2S = Debugging.DebugHelpers.ReadRelativeOffset32(@as.GetData(), 5, bg.GetRow(), @as.GetData()[12]);
                rw = Debugging.DebugHelpers.ReadCompactOffset(@as.GetData(), 9, bg.GetColumn(), @as.GetData()[10]);
                rw2S = Debugging.DebugHelpers.ReadCompactOffset(@as.GetData(), 11, bg.GetColumn(), @as.GetData()[12]);
                return EvaluateFunction(@as, bg.GetSheet().Sheet(), bg, clmn, clmn2S, rw, rw2S, false);


            default:
                // Token bytes without a case yield null rather than an error value.
                return null;

            }
        }

        /// <summary>
        /// Evaluates the first child and hands whatever comes back, including error values or null,
        /// to ModeCalculator.Mode without checks.
        /// </summary>
        private object EvaluateAsFlatValue(App.Charting.Expressions.FormulaNode @as, Evaluation2.Cell bg)
        {
            object obja = EvaluateNode((App.Charting.Expressions.FormulaNode)@as.GetChildren()[(0)], bg);
            
            return Statistics2.ModeCalculator.Mode(obja);
        }

        /// <summary>
        /// Returns the UTF-16 code of the first character of the value's string form, so "Apple"
        /// gives 65.0. Null or an empty string gives ajjc, and error values pass through unchanged.
        /// </summary>
        private object EvaluateCharCode(App.Charting.Expressions.FormulaNode @as, Evaluation2.Cell bg)
        {
            object obja = EvaluateNode((App.Charting.Expressions.FormulaNode)@as.GetChildren()[(0)], bg);
            if (obja == null)
                return bcm.ErrorValue.ajjc;
            if (obja is bcm.ErrorValue)
                return obja;
            string swa = obja.ToString();
            if (swa.Length == 0)
                return bcm.ErrorValue.ajjc;
            return (double)swa[0];
        }

        /// <summary>
        /// The first child's value goes to TextSanitizer.CleanText with no null or error handling
        /// here.
        /// </summary>
        private object EvaluateToNumber(App.Charting.Expressions.FormulaNode @as, Evaluation2.Cell bg)
        {
            object obja = EvaluateNode((App.Charting.Expressions.FormulaNode)@as.GetChildren()[(0)], bg);
      return TextFunctions.TextSanitizer.CleanText(obja);
        }

        /// <summary>
        /// Child 0 supplies a value used as text, child 1 must evaluate to a RangeReference, and
        /// children from index 2 on are arguments. Five children give three arguments.
        /// </summary>
        private object EvaluateUserFunction(App.Charting.Expressions.FormulaNode @as, Evaluation2.Cell bg)
        {
            object obja;
            object obje;
            object[] o;
            int i;
            object _ = null;
            obja = EvaluateNode((App.Charting.Expressions.FormulaNode)@as.GetChildren()[(0)], bg);
            if (obja == null)
                return bcm.ErrorValue.ajjc;

            obje = EvaluateNode((App.Charting.Expressions.FormulaNode)@as.GetChildren()[(1)], bg);
            if (!(obje is ask.RangeReference))
                return bcm.ErrorValue.ajjc;

            o = new object[@as.GetChildren().Count - 2];
            
            for (i = 2; i < @as.GetChildren().Count ; i++)
            {
                // Arguments are evaluated in order. The first null gives ajjc and the first error
                // value is returned at once, so later arguments are not evaluated.
                _ = EvaluateNode((App.Charting.Expressions.FormulaNode)@as.GetChildren()[(i)], bg);
                if (_ == null)
                    return bcm.ErrorValue.ajjc;
                if (_ is bcm.ErrorValue)
                    return _;
                else
                    o[i - 2] = _;
            }
            ask.RangeReference fr = (ask.RangeReference)obje;
            // The callable from the reference's ahkj is invoked with the reference's hyi and hyk
            // corner, the text of child 0 and the argument array.
            return fr.ahkj.EnsureValidation().Invoke(fr.ahkk.hyi, fr.ahkk.hyk, obja.ToString(), o);
        }
    }
}
