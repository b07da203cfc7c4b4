/*
 * Static helpers for the spreadsheet engine. They convert column widths between stored units and
 * pixels, match inch sizes to paper sizes, and work out an input stream's format from its first
 * eight bytes and its file extension. They also test strings as numbers or cell references, parse
 * A1-style text into extents, copy cell styles under option flags, and range-check row and column
 * indexes. Both format detectors read an 8-byte header, seek back, and hand streams without a
 * known signature to DetectTextFormat, which rewinds to offset 0. Three static dictionaries are
 * built lazily as extension caches. ResolveReference sits on ParseRangeReference and
 * ParseReferencePart, and the HasSpecial* checks end in IsCellReference.
 */
using System;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;
using System.Globalization;
using System.IO;

namespace App.Spreadsheet {
  /// <summary>小道工具集</summary>
  internal class WorkbookUtilities {

    /// <summary>
    /// Extension cache for the ZIP branch of DetectStreamFormat. It maps a lower-cased extension,
    /// including the leading dot that Path.GetExtension returns, to a case number 0–6. It is built
    /// on first use from seven DecodeString values and then reused for the life of the process.
    /// </summary>
    private static System.Collections.Generic.Dictionary<string, int> packageExtensionKeys;
    /// <summary>
    /// Extension cache for DetectStreamType when the stream is shorter than 8 bytes. Its 14 entries
    /// map to case numbers 0–13, and each case number picks the format returned without reading any
    /// bytes.
    /// </summary>
    private static System.Collections.Generic.Dictionary<string, int> shortFileExtensionKeys;
    /// <summary>
    /// Extension cache for the ZIP branch of DetectStreamType. Cases 0–3 give Xlsx, 4 gives
    /// OpenDocument, and 5–6 give OtherPackage.
    /// </summary>
    private static System.Collections.Generic.Dictionary<string, int> packageTypeExtensionKeys;

   #region aac/aad

    /// <summary>
    /// Converts a pixel width back to the width unit that GetSpanCount takes. Widths narrower than
    /// one character plus the extra spacing become a plain fraction. Wider ones subtract the
    /// padding pixels, divide by the character width, and truncate to two decimals.
    /// </summary>
    internal static double RoundToGrid(double decRateV, Runtime2.Workbook2 workbook)
    {
        int defWidth, defPadding, spaceB;
        defWidth = workbook.GetDefaultCharWidth();
        defPadding = workbook.GetPaddingFactor();
        spaceB = workbook.GetExtraSpacing();
        double dec = decRateV;
        // Fractional branch, e.g. defWidth 7, spaceB 5, dec 10: 10 / 12 = 0.833…, with no
        // truncation.
        if (dec < defWidth + spaceB)
            return 1.0 * dec / (defWidth + spaceB);
        // Padding pixels are defWidth*defPadding/256 rounded. E.g. defWidth 7, defPadding 256, dec
        // 64: padding 7, 64-7 = 57, 57*100/7 = 814.28, +0.5 gives 814.78, cast to 814, result
        // 8.14. The inner (int) casts drop fractions before scaling, so the result never has more
        // than two decimals.
        return (int)((int)(dec - (int)(defWidth * defPadding / 256.0 + 0.5)) * 100.0 / defWidth + 0.5) / 100.0;
    }

    /// <summary>
    /// Turns a width unit into pixels, as the reverse of RoundToGrid's wide branch. Above 1.0 it
    /// rounds width*charWidth and adds the rounded padding pixels. At or below 1.0 it scales one
    /// full character-plus-padding cell by the fraction.
    /// </summary>
    internal static int GetSpanCount(double decRateV, Runtime2.Workbook2 workbook)
    {
        int defWidth, wexWidth;
        if (decRateV > 1.0)
        {
            // E.g. 8.14 with char width 7: 8.14*7 = 56.98, +0.5 gives 57.48, cast to 57 pixels
            // before padding is added.
            defWidth = (int)(decRateV * workbook.GetDefaultCharWidth() + 0.5);
            wexWidth = (int)(workbook.GetDefaultCharWidth() * workbook.GetPaddingFactor() / 256.0 + 0.5);
            // With padding factor 256 the padding is 7, giving 57 + 7 = 64, which RoundToGrid maps
            // back to 8.14.
            return defWidth + wexWidth; //基本宽度加上边距宽度
        }
        // Fractional widths scale the whole cell. E.g. 0.5 with char width 7 and padding 7: 0.5*14
        // + 0.5 = 7.5, cast to 7.
        defWidth = (int)(decRateV * ( workbook.GetDefaultCharWidth() + (int)(workbook.GetDefaultCharWidth()* workbook.GetPaddingFactor() / 256.0 + 0.5) )+0.5);
        return defWidth;
    }

    /// <summary>
    /// Picks a paper size from a width in inches by checking ascending thresholds; the first bound
    /// the width is under wins. The height only matters in the few bands that hold two or more
    /// sizes. E.g. 8.27 falls in [7.9, 8.36) and gives A4, and 8.5 × 11 falls in [8.48, 8.58) with
    /// height under 11.5 and gives Letter. Widths of 16 inches or more also give A4. Negative or
    /// NaN input: a negative width takes the first branch, and NaN fails every comparison and
    /// reaches the final A4.
    /// </summary>
    internal static cja.PaperSize LookupSizeCode(double hRateInch, double vRateInch)
    {
        // Bands are half-open: a width exactly equal to a bound goes to the next band.
        if (hRateInch < 3.8)
            return cja.PaperSize.PersonalEnvelope;
        else if (hRateInch < 3.9)
        {
            // The height splits this band at 8 inches: e.g. 3.875 × 7.5 gives MonarchEnvelope and
            // 3.875 × 8.875 gives Number9Envelope.
            if (vRateInch < 8)//小于 3.9 × 8 英寸
                return cja.PaperSize.MonarchEnvelope;
            else
                return cja.PaperSize.Number9Envelope;
        }
        else if (hRateInch < 4.0)
            return cja.PaperSize.JapanesePostcard;
        else if (hRateInch < 4.3)
            return cja.PaperSize.Number10Envelope;
        else if (hRateInch < 4.45)
        {
            // Height 8.9 splits the band between DLEnvelope and ItalyEnvelope.
            if (vRateInch < 8.9)
                return cja.PaperSize.DLEnvelope;
            else
                return cja.PaperSize.ItalyEnvelope;
        }
        else if (hRateInch < 4.49)
        {
            // Height 7.5 splits the band between C6Envelope and C65Envelope.
            if (vRateInch<7.5)
                return  cja.PaperSize.C6Envelope;
            return cja.PaperSize.C65Envelope;
        }
        else if (hRateInch < 4.65)
            return cja.PaperSize.Number11Envelope;
        else if (hRateInch < 4.9)
            return cja.PaperSize.Number12Envelope;
        else if (hRateInch < 5.25)
            return cja.PaperSize.Number14Envelope;
        else if (hRateInch < 5.7)
            return cja.PaperSize.Statement;
        else if (hRateInch < 6.0)
            return cja.PaperSize.A5;
        else if (hRateInch < 6.8)
            return cja.PaperSize.C5Envelope;
        else if (hRateInch < 7.3)
            return cja.PaperSize.B5;
        else if (hRateInch < 7.9)
            return cja.PaperSize.Executive;
        else if (hRateInch < 8.36)
            return cja.PaperSize.A4;
        else if (hRateInch < 8.48)
            return cja.PaperSize.Quarto;
        else if (hRateInch < 8.58)
        {
            // Within the 8.48–8.58 band the height picks among four sizes, at thresholds 11.5,
            // 12.5 and 13.5. E.g. a height of 14 gives Legal and 13 gives Folio.
            if (vRateInch < 11.5)
                return cja.PaperSize.Letter;
            else if (vRateInch < 12.5)
                return cja.PaperSize.GermanStandardFanfold;
            else if (vRateInch < 13.5)
                return cja.PaperSize.Folio;
            else
                return cja.PaperSize.Legal;
        }
        else if (hRateInch < 8.85)
            return cja.PaperSize.InviteEnvelope;
        else if (hRateInch < 9.01)
            return cja.PaperSize.Standard9x11;
        else if (hRateInch < 9.4)
            return cja.PaperSize.C4Envelope;
        else if (hRateInch < 9.9)
            return cja.PaperSize.B4;
        else if (hRateInch < 10.5)
        {
            // Height 12.5 splits the band between the 10×11 and 10×14 sizes.
            if (vRateInch < 12.5)
                return cja.PaperSize.Standard10x11;
            else
                return cja.PaperSize.Standard10x14;
        }
        else if (hRateInch < 11.4)
            return cja.PaperSize.Standard11x17;
        else if (hRateInch < 12.2)
            return cja.PaperSize.A3;
        else if (hRateInch < 13.7)
            return cja.PaperSize.C3Envelope;
        else if (hRateInch < 14.9)
            return cja.PaperSize.USStandardFanfold;
        else if (hRateInch < 16.0)
            return cja.PaperSize.Standard15x11;
        else
            return cja.PaperSize.A4;
    }

    /// <summary>
    /// Gives a page's width and height in inches, rounded to two decimals, for the paper size that
    /// pageSetup reports. Each case writes both outputs. The values for A3, A4 and other metric
    /// sizes are millimetre sizes divided by 25.4.
    /// </summary>
    internal static void GetSheetDimensions(App.Printing.PageSetup pageSetup, out double width, out double height)
    {
        // Both outputs start at 0, and the CSheet, DSheet and ESheet cases return that 0 × 0
        // instead of falling through to the default.
        width=0;
        height=0;
        switch (pageSetup.GetPaperSize())
        {
            case cja.PaperSize.Letter:
            case cja.PaperSize.LetterSmall:
            case cja.PaperSize.Note:
                // Math.Round(x, 2) is applied to every literal, so e.g. 8.267716535433072 becomes
                // 8.27 and 11.692913385826772 becomes 11.69.
                width = Math.Round(8.5, 2);
                height = Math.Round(11.0, 2);
                break;
            case cja.PaperSize.Tabloid:
            case cja.PaperSize.Standard11x17:
                width = Math.Round(11.0, 2);
                height = Math.Round(17.0, 2);
                break;
            case cja.PaperSize.Ledger:
                width = Math.Round(17.0, 2);
                height = Math.Round(11.0, 2);
                break;
            case cja.PaperSize.Legal:
                width = Math.Round(8.5, 2);
                height = Math.Round(14.0, 2);
                break;
            case cja.PaperSize.Statement:
                width = Math.Round(5.5, 2);
                height = Math.Round(8.5, 2);
                break;
            case cja.PaperSize.Executive:
                width = Math.Round(7.5, 2);
                height = Math.Round(10.5, 2);
                break;
            case cja.PaperSize.A3:
                width = Math.Round(11.692913385826772, 2);
                height = Math.Round(16.535433070866144, 2);
                break;
            case cja.PaperSize.A4:
            case cja.PaperSize.A4Small:
                width = Math.Round(8.267716535433072, 2);
                height = Math.Round(11.692913385826772, 2);
                break;
            case cja.PaperSize.A5:
                width = Math.Round(5.826771653543307, 2);
                height = Math.Round(8.267716535433072, 2);
                break;
            case cja.PaperSize.B4:
                width = Math.Round(9.84251968503937, 2);
                height = Math.Round(13.937007874015748, 2);
                break;
            case cja.PaperSize.B5:
                width = Math.Round(7.165354330708662, 2);
                height = Math.Round(10.118110236220472, 2);
                break;
            case cja.PaperSize.Folio:
            case cja.PaperSize.GermanLegalFanfold:
                width = Math.Round(8.5, 2);
                height = Math.Round(13.0, 2);
                break;
            case cja.PaperSize.Quarto:
                width = Math.Round(8.46456692913386, 2);
                height = Math.Round(10.826771653543307, 2);
                break;
            case cja.PaperSize.Standard10x14:
                width = Math.Round(10.0, 2);
                height = Math.Round(14.0, 2);
                break;
            case cja.PaperSize.Number9Envelope:
                width = Math.Round(3.875, 2);
                height = Math.Round(8.875, 2);
                break;
            case cja.PaperSize.Number10Envelope:
                width = Math.Round(4.125, 2);
                height = Math.Round(9.5, 2);
                break;
            case cja.PaperSize.Number11Envelope:
                width = Math.Round(4.5, 2);
                height = Math.Round(10.375, 2);
                break;
            case cja.PaperSize.Number12Envelope:
                width = Math.Round(4.75, 2);
                height = Math.Round(11d, 2);
                break;
            case cja.PaperSize.Number14Envelope:
                width = Math.Round(5d, 2);
                height = Math.Round(11.5, 2);
                break;
            // These three sizes break without assigning anything, so their width and height stay
            // 0. Callers that divide by them must handle zero.
            case cja.PaperSize.CSheet:
            case cja.PaperSize.DSheet:
            case cja.PaperSize.ESheet:
                break;
            case cja.PaperSize.DLEnvelope:
                width = Math.Round(4.330708661417323, 2);
                height = Math.Round(8.661417322834646, 2);
                break;
            case cja.PaperSize.C5Envelope:
                width = Math.Round(6.377952755905512, 2);
                height = Math.Round(9.015748031496063, 2);
                break;
            case cja.PaperSize.C3Envelope:
                width = Math.Round(12.755905511811024, 2);
                height = Math.Round(18.031496062992126, 2);
                break;
            case cja.PaperSize.C4Envelope:
                width = Math.Round(9.015748031496063, 2);
                height = Math.Round(12.755905511811024, 2);
                break;
            case cja.PaperSize.C6Envelope:
                width = Math.Round(4.488188976377953, 2);
                height = Math.Round(6.377952755905512, 2);
                break;
            case cja.PaperSize.C65Envelope:
                width = Math.Round(4.488188976377953, 2);
                height = Math.Round(9.015748031496063, 2);
                break;
            case cja.PaperSize.B4Envelope:
                width = Math.Round(9.84251968503937, 2);
                height = Math.Round(13.89763779527559, 2);
                break;
            case cja.PaperSize.B5Envelope:
                width = Math.Round(6.929133858267717, 2);
                height = Math.Round(9.84251968503937, 2);
                break;
            case cja.PaperSize.B6Envelope:
                width = Math.Round(6.929133858267717, 2);
                height = Math.Round(4.921259842519685, 2);
                break;
            case cja.PaperSize.ItalyEnvelope:
                width = Math.Round(4.330708661417323, 2);
                height = Math.Round(9.05511811023622, 2);
                break;
            case cja.PaperSize.MonarchEnvelope:
                width = Math.Round(3.875, 2);
                height = Math.Round(7.5, 2);
                break;
            case cja.PaperSize.PersonalEnvelope:
                width = Math.Round(3.625, 2);
                height = Math.Round(6.5, 2);
                break;
            case cja.PaperSize.USStandardFanfold:
                width = Math.Round(14.875, 2);
                height = Math.Round(11.0, 2);
                break;
            case cja.PaperSize.GermanStandardFanfold:
                width = Math.Round(8.5, 2);
                height = Math.Round(12.0, 2);
                break;

            // Any size not listed, including values such as JapanesePostcard or InviteEnvelope
            // that LookupSizeCode can return, gets the A4 dimensions 8.27 × 11.69.
            default:
                width = Math.Round(8.267716535433072, 2);
                height = Math.Round(11.692913385826772, 2);
                break;
        }
        // When GetColorMode returns 0 the width and height are swapped after the switch, so e.g.
        // A4 comes back as 11.69 × 8.27.
        if (pageSetup.GetColorMode() == 0) {
            double temp = width;
            width = height;
            height = temp;
        }
    }


    /// <summary>
    /// Writes Value into the cell and can attach a number format. A null Value changes nothing, not
    /// even the style. When DataFormat is set, a string value goes to SetFormulaValue with true,
    /// and any other value goes to SetValue.
    /// </summary>
    internal static void SetCellValue(Evaluation2.Cell cell, object Value, bool valueIsnum,string strFormat,bool DataFormat)
    {
        // Returning here also skips the style change, so a null value with a format string leaves
        // the cell's style as it was.
        if(Value==null)
            return;
        if(DataFormat)
        {
			// Only string values take the SetFormulaValue path; numbers and dates passed with
			// DataFormat still use SetValue.
			if(Value is string)
				cell.SetFormulaValue((string)Value,true);
			else
				cell.SetValue(Value);
		}
        else 
            cell.SetValue(Value);
        // The format applies only when the caller flags the value as numeric and strFormat is
        // non-empty; an empty string is treated the same as null.
        if(valueIsnum&&strFormat!=null&&strFormat!="")
        {
            // The style is cloned, edited, then set back, so the number format is changed on the
            // clone that SetStyleIndex receives.
            Formatting3.CellStyle style=cell.CloneStyle();
            style.SetNumberFormat(strFormat);
            cell.SetStyleIndex(style);
        }

    }

    #endregion aac/aad

   #region cck/ccf


    /// <summary>
    /// 把内存中数据流写到文件中
    /// </summary>
    /// <param name="inputMem"></param>
    /// <param name="outputFile"></param>
    internal static void CopyStream(Stream inputMem, Stream outputFile)
    {
        // The input position is saved so the caller's read position survives the copy. The copy
        // itself starts at the current position, not at offset 0.
        long pos = inputMem.Position;
        byte[] data = new byte[4096];
        int n;
        // Copies in 4096-byte chunks until Read returns 0, so a partly read input copies only its
        // remaining bytes. The output is written from its own current position.
        while((n=inputMem.Read(data,0,data.Length))>0)
            outputFile.Write(data,0,n);
        // Both streams must support Seek. The output is left at offset 0 so it can be read
        // straight away, and the input goes back to where it was before the copy.
        outputFile.Seek(0,SeekOrigin.Begin);
        inputMem.Seek(pos,SeekOrigin.Begin);
    }

    /// <summary>
    /// 判断流是否以ZIP文件头开始
    /// </summary>
    /// <param name="inputMem"></param>
    /// <returns></returns>
    internal static bool IsZipStream(Stream inputMem)
    {
        // Peeks at four bytes without consuming them. BinaryReader reads little-endian, so bytes
        // 50 4B 03 04 give 0x04034B50. Fewer than four remaining bytes makes ReadInt32 throw
        // EndOfStreamException before the seek back.
        BinaryReader reader=new BinaryReader(inputMem);
        int dwMax=reader.ReadInt32();
        // Moves back over the four bytes just read so the caller sees the stream at its original
        // position. This needs a seekable stream.
        inputMem.Seek(-4,System.IO.SeekOrigin.Current);
        return dwMax==0x04034B50?true:false;

    }

    /// <summary>
    /// 判断导入文件类型
    /// </summary>
    /// <param name="inputMem"></param>
    /// <param name="isRightFormat">判断是否能合法识别的可支持文件类型，如非映射文件</param>
    /// <returns></returns>
    internal static cnu.AlgorithmKind DetectStreamFormat(string file_name, Stream inputMem, out bool isRightFormat, out int sizeOfFirstBlock)
    {
        // Result when no rule matches: Xlsx with isRightFormat false, so callers must check the
        // out flag rather than the returned kind alone.
        cnu.AlgorithmKind ret_file_type = cnu.AlgorithmKind.Xlsx;

        isRightFormat = false;
        BinaryReader _reader = new BinaryReader(inputMem);
        // Reads the first eight bytes as one little-endian Int64, so byte 0 is the low byte. A
        // stream with fewer than eight bytes left throws here; DetectStreamType handles that case
        // itself.
        Int64 lFrist = _reader.ReadInt64();
        // The low 16 bits are the first two bytes of the file as a little-endian value. They are
        // reported whatever format is found.
        sizeOfFirstBlock = (Int32)(lFrist & 0xFFFF);    // first block size for estimate file format
        // Moves back over the eight header bytes so later readers start at the same place.
        inputMem.Seek(-8, System.IO.SeekOrigin.Current);
        // An exact match of all eight bytes with this constant is taken as a compound document,
        // and no extension check is made.
        if(lFrist == -2226271756974174256)
        {
            isRightFormat = true;
            ret_file_type = cnu.AlgorithmKind.CompoundDocument;
        }
        else if((lFrist & 0xFFFFFFFF) == 0x04034B50)//映射文件
        {
            // Any stream starting with the four-byte ZIP header is accepted as Xlsx. The extension
            // can only refine the kind, not reject it.
            isRightFormat = true;
            ret_file_type = cnu.AlgorithmKind.Xlsx;

            #region 映射文件格式需要扩充
        
            // Path.GetExtension returns the dot plus the suffix, or an empty string if there is
            // none, and null for a null name. Both cases skip the table and keep Xlsx.
            String fileExt = Path.GetExtension(file_name);
            if (fileExt != null && fileExt!="")
            {
                string dest = fileExt.ToLower();
                // First caller builds the table; later callers reuse it. The table keys are
                // compared with the lower-cased extension, so matching ignores case.
                if (packageExtensionKeys==null)
                {
                    System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(7);
                    dictionary.Add(Config2.FeatureFlags.DecodeString(96492), 0);
                    dictionary.Add(Config2.FeatureFlags.DecodeString(96506), 1);
                    dictionary.Add(Config2.FeatureFlags.DecodeString(96520), 2);
                    dictionary.Add(Config2.FeatureFlags.DecodeString(96534), 3);
                    dictionary.Add(Config2.FeatureFlags.DecodeString(96548), 4);
                    dictionary.Add(Config2.FeatureFlags.DecodeString(96562), 5);
                    dictionary.Add(Config2.FeatureFlags.DecodeString(96574), 6);
                    packageExtensionKeys= dictionary;
                }
                // An extension not in the table leaves the kind as Xlsx.
                if (packageExtensionKeys.TryGetValue(dest,out int key))
                {
                    switch (key)
                    {
                        case 0:
                            ret_file_type = cnu.AlgorithmKind.Xlsx;
                            break;

                        case 1:
                            ret_file_type = cnu.AlgorithmKind.Xlsm;
                            break;

                        case 2:
                            ret_file_type = cnu.AlgorithmKind.Xltx;
                            break;

                        case 3:
                            ret_file_type = cnu.AlgorithmKind.Xltm;
                            break;
                        case 4:
                            ret_file_type = cnu.AlgorithmKind.OpenDocument;
                            break;

                        // Cases 5 and 6 both give OtherPackage: two extensions share one kind.
                        case 5:
                            ret_file_type = cnu.AlgorithmKind.OtherPackage;
                            break;

                        case 6:
                            ret_file_type = cnu.AlgorithmKind.OtherPackage;
                            break;
                    }
                }
            }
           
            #endregion 映射文件格式需要扩充
        }
        else
        {
            // Streams with neither signature are tested as text. Here only result 1 is mapped, to
            // Html. Results 2 and 3, which DetectStreamType maps, are not mapped in this method.
            // DetectTextFormat leaves the stream at offset 0 rather than at the caller's starting
            // position.
            int formatRec = DetectTextFormat(inputMem, _reader, lFrist);
            if (formatRec == 1)
            {
                isRightFormat = true;
                ret_file_type = cnu.AlgorithmKind.Html;
            }
        }

        
        // case here, lFrist is another file format
        if (!isRightFormat && (file_name != null && file_name != ""))
        {
            // Fallback by extension only, used when no signature or text marker matched. Only
            // ".txt" and ".xml" are mapped here; anything else returns Xlsx with isRightFormat
            // false.
            string ext = Path.GetExtension(file_name);
            if (ext != null)
            {
                switch (ext.ToLower())
                {
                    case ".txt":	// txt document
                        isRightFormat = true;
                        return cnu.AlgorithmKind.TextDocument;
                    case ".xml":	// xml document
                        isRightFormat = true;
                        return cnu.AlgorithmKind.XmlDocument;
                }
            }
        }

        return ret_file_type;
    }



    /// <summary>
    /// Works like DetectStreamFormat but returns qk.CsvFormat, also handles streams under eight
    /// bytes, and maps more text kinds. The checks run in order: short streams by extension alone,
    /// the eight-byte compound signature, the ZIP header plus extension, the text markers from
    /// DetectTextFormat, then an extension fallback. Unrecognised input returns Xlsx with
    /// isRightFormat false.
    /// </summary>
    internal static qk.CsvFormat DetectStreamType(string file_name, Stream inputMem, out bool isRightFormat, out int sizeOfFirstBlock)
    {
        qk.CsvFormat ret_file_type = qk.CsvFormat.Xlsx;

        isRightFormat = false;

        // Length is the stream's total size, not the bytes left after Position, and reading it
        // needs a seekable stream. Streams of 0–7 bytes are classified only by extension, because
        // the ReadInt64 below would throw.
        if(inputMem.Length<8)
        {
            sizeOfFirstBlock = 0;
            // A null or extension-less name skips the table and returns Xlsx with isRightFormat
            // false and sizeOfFirstBlock 0.
            string fileExt = Path.GetExtension(file_name);
            if (fileExt != null && fileExt != "")
            {
                string lidString = fileExt.ToLower();
                // The 14-entry table is built once; case numbers 1–4 share Xlsx, 10–11 share
                // SpreadsheetXml and 12–13 share Mhtml.
                if (shortFileExtensionKeys==null)
                {
                    System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(14);
                    dictionary.Add(Config2.FeatureFlags.DecodeString(96610), 0);
                    dictionary.Add(Config2.FeatureFlags.DecodeString(96622), 1);
                    dictionary.Add(Config2.FeatureFlags.DecodeString(96636), 2);
                    dictionary.Add(Config2.FeatureFlags.DecodeString(96650), 3);
                    dictionary.Add(Config2.FeatureFlags.DecodeString(96664), 4);
                    dictionary.Add(Config2.FeatureFlags.DecodeString(96678), 5);
                    dictionary.Add(Config2.FeatureFlags.DecodeString(96690), 6);
                    dictionary.Add(Config2.FeatureFlags.DecodeString(96704), 7);
                    dictionary.Add(Config2.FeatureFlags.DecodeString(96716), 8);
                    dictionary.Add(Config2.FeatureFlags.DecodeString(96728), 9);
                    dictionary.Add(Config2.FeatureFlags.DecodeString(96740), 10);
                    dictionary.Add(Config2.FeatureFlags.DecodeString(96752), 11);
                    dictionary.Add(Config2.FeatureFlags.DecodeString(96766), 12);
                    dictionary.Add(Config2.FeatureFlags.DecodeString(96778), 13);
                    shortFileExtensionKeys=dictionary;
                }
                // Every key in the table returns at once with isRightFormat true, so for short
                // streams a known extension is taken as the format.
                if (shortFileExtensionKeys.TryGetValue(lidString,out int key))
                {
                    switch (key)
                    {
                        case 0:
                            {
                                isRightFormat = true;
                                return qk.CsvFormat.CompoundDocument;
                            }
                        case 1:
                        case 2:
                        case 3:
                        case 4:
                            {
                                isRightFormat = true;
                                return qk.CsvFormat.Xlsx;
                            }
                        case 5:
                            {
                                isRightFormat = true;
                                return qk.CsvFormat.Html;
                            }
                        case 6:
                            {
                                isRightFormat = true;
                                return qk.CsvFormat.OpenDocument;
                            }
                        case 7:
                            {
                                isRightFormat = true;
                                return qk.CsvFormat.XmlDocument;
                            }
                        case 8:
                            {
                                isRightFormat = true;
                                return qk.CsvFormat.TextDocument;
                            }
                        case 9:
                            {
                                isRightFormat = true;
                                return qk.CsvFormat.OtherPackage;
                            }
                        case 10:
                        case 11:
                            {
                                isRightFormat = true;
                                return qk.CsvFormat.SpreadsheetXml;
                            }
                        case 12:
                        case 13:
                            {
                                isRightFormat = true;
                                return qk.CsvFormat.Mhtml;
                            }
                    }
                }
            }
                    
            // Unknown extension on a short stream: Xlsx, isRightFormat false, sizeOfFirstBlock 0.
            return ret_file_type;
        }

        BinaryReader _reader=new BinaryReader(inputMem);
        // From here the stream has at least eight bytes in total. If Position is past the start,
        // fewer may remain and ReadInt64 can still throw.
        Int64 lFrist=_reader.ReadInt64();
        
        
        // Low 16 bits of the header, i.e. the first two bytes read as a little-endian value.
        sizeOfFirstBlock = (Int32)(lFrist & 0xFFFF);	// first block size for estimate file format
        inputMem.Seek(-8, System.IO.SeekOrigin.Current);
        // The same eight-byte compound-document constant as DetectStreamFormat; a match skips
        // every other test.
        if(lFrist==-2226271756974174256)
        {
            isRightFormat=true;
            ret_file_type=qk.CsvFormat.CompoundDocument;
        }
        else if((lFrist & 0xFFFFFFFF) == 0x04034B50)
        {
            //zip文件
            isRightFormat=true;
            // As in DetectStreamFormat, the ZIP header alone makes the stream valid. The extension
            // only chooses among Xlsx, OpenDocument and OtherPackage.
            ret_file_type=qk.CsvFormat.Xlsx;
            string packageExt = Path.GetExtension(file_name);
            if (packageExt != null && packageExt != "")
            {
                string packageName = packageExt.ToLower();
                // A separate cache from packageExtensionKeys, filled from its own DecodeString
                // values.
                if (packageTypeExtensionKeys==null)
                {
                    System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(7);
                    dictionary.Add(Config2.FeatureFlags.DecodeString(96794), 0);
                    dictionary.Add(Config2.FeatureFlags.DecodeString(96808), 1);
                    dictionary.Add(Config2.FeatureFlags.DecodeString(96822), 2);
                    dictionary.Add(Config2.FeatureFlags.DecodeString(96836), 3);
                    dictionary.Add(Config2.FeatureFlags.DecodeString(96850), 4);
                    dictionary.Add(Config2.FeatureFlags.DecodeString(96864), 5);
                    dictionary.Add(Config2.FeatureFlags.DecodeString(96876), 6);
                    packageTypeExtensionKeys=dictionary;
                }
                // Unknown extensions keep Xlsx.
                if (packageTypeExtensionKeys.TryGetValue(packageName,out int packageKey))
                {
                    switch (packageKey)
                    {
                        case 0:
                        case 1:
                        case 2:
                        case 3:
                            ret_file_type=qk.CsvFormat.Xlsx;
                            break;
                        case 4:
                            ret_file_type=qk.CsvFormat.OpenDocument;
                            break;
                        case 5:
                        case 6:
                            ret_file_type=qk.CsvFormat.OtherPackage;
                            break;
                    }
                }
            }
        }
        else
        {
            // Results 1, 2 and 3 map to Html, SpreadsheetXml and Mhtml; -1 or any other value
            // leaves the stream unrecognised for the extension fallback. DetectTextFormat rewinds
            // the stream to 0.
            switch (DetectTextFormat(inputMem, _reader, lFrist))
            {
                case 1:
                    isRightFormat=true;
                    ret_file_type=qk.CsvFormat.Html;
                    break;
                case 2:
                    isRightFormat=true;
                    ret_file_type=qk.CsvFormat.SpreadsheetXml;
                    break;
                case 3:
                    isRightFormat=true;
                    ret_file_type=qk.CsvFormat.Mhtml;
                    break;
            }
        }

        // Reached only when no signature or text marker matched. Each extension comparison returns
        // at once with isRightFormat true.
        if(!isRightFormat &&null!=file_name&&""!=file_name)
        {
            String fileExt=Path.GetExtension(file_name);
            if(null!=fileExt)
			{
				string extName = fileExt.ToLower();
				// Each DecodeString result is compared with the lower-cased extension, so the
				// comparison only works if those strings are lower case and include the leading
				// dot.
				if (extName == Config2.FeatureFlags.DecodeString(96888))
				{
					isRightFormat=true;
					return qk.CsvFormat.TextDocument;
				}
				if (extName == Config2.FeatureFlags.DecodeString(96900))
				{
					isRightFormat=true;
					return qk.CsvFormat.XmlDocument;
				}
				if (extName == Config2.FeatureFlags.DecodeString(96912) || extName == Config2.FeatureFlags.DecodeString(96924))
				{
					isRightFormat=true;
					return qk.CsvFormat.Mhtml;
				}
				if (extName == Config2.FeatureFlags.DecodeString(96940) || extName == Config2.FeatureFlags.DecodeString(96952))
				{
					isRightFormat=true;
					return qk.CsvFormat.SpreadsheetXml;
				}
			}
        }

        // Ends with either the kind set by a signature branch or the default Xlsx with
        // isRightFormat false.
        return ret_file_type;
    }

    /// <summary>
    /// Builds an A1-style reference from a zero-based row (rowstartx) and a column (rowindex,
    /// passed to ToColumnLetters). A '$' goes before the column letters when lockcol is set and
    /// before the row number when lockrow is set. E.g. (0, c, true, true) gives "$" +
    /// ToColumnLetters(c) + "$1".
    /// </summary>
    internal static string BuildCellReference(int rowstartx, int rowindex, bool lockrow, bool lockcol)
    {
        // The row is zero-based in and one-based out, so row 9 is written as "10".
        rowstartx++;
        StringBuilder rowstr = new StringBuilder();
        if (lockcol)
            rowstr.Append('$');
        rowstr.Append(App.Spreadsheet3.SpreadsheetUtils.ToColumnLetters(rowindex));
        
        if (lockrow)
            rowstr.Append('$');
        rowstr.Append(rowstartx.ToString());
        return rowstr.ToString();
    }


   #endregion cck/ccf

   #region cck/ccg
    /// <summary>
    /// Classifies a stream with no binary signature by the first text it holds. It returns 1 for
    /// the first '&lt;' marker, 2 for the second and for the longer 14-character marker, 3 for the
    /// 'M' marker, or -1. FirstBlock must be the eight bytes just read with the stream moved back
    /// to where they start. The method moves the stream forward while it consumes FirstBlock byte
    /// by byte, and every exit rewinds to offset 0.
    /// </summary>
    internal static int DetectTextFormat(Stream stream, BinaryReader reader, long FirstBlock)
    {
        // Set to 1 when a UTF-16 byte order mark is found, so the ReadText calls read two-byte
        // characters.
        int ExUnicode=0;
        // FirstBlock holds the bytes little-endian, so the UTF-8 byte order mark EF BB BF reads as
        // 0xBFBBEF in the low three bytes. The stream skips the three bytes and FirstBlock is
        // shifted right by 24 bits to keep the two aligned.
        if((FirstBlock&0xFFFFFF)==0xBFBBEF)
        {
            stream.Seek(3,SeekOrigin.Current);
            FirstBlock>>=24;
        }
        else if((FirstBlock&0xFFFF)==0xFFFE||(FirstBlock&0xFFFF)==0xFEFF)
        {
            // For a UTF-16 byte order mark a new reader with Encoding.Unicode replaces the
            // caller's reader for the ReadText calls, and two bytes are skipped.
            reader=new BinaryReader(stream,Encoding.Unicode);
            stream.Seek(2,SeekOrigin.Current);
            ExUnicode=1;
            FirstBlock>>=16;
        }
        // Skips leading CR and LF bytes. Each pass shifts FirstBlock by one byte and moves the
        // stream on by one, so the next byte checked is always the byte at the current stream
        // position. Only bytes inside the eight-byte header can be skipped this way.
        for(;(FirstBlock&0xFF)==0x0A||(FirstBlock&0xFF)==0x0D;FirstBlock>>=8,stream.Seek(1,SeekOrigin.Current))
        {
        }
        // 0x3C is '<'. The stream position is still on that byte, so the five characters read next
        // start with '<'.
        if((FirstBlock&0xFF)==0x3C)
        {
            // The text ReadText returns for five characters is lower-cased, so the markers match
            // in any letter case.
            string derTypeBlock=global::i.TextComparer.ReadText(reader,5,ExUnicode>0).ToLower();
            if(derTypeBlock.Equals(Config2.FeatureFlags.DecodeString(96966)))
            {
                stream.Seek(0,SeekOrigin.Begin);
                return 1;
            }
            else if(derTypeBlock.Equals(Config2.FeatureFlags.DecodeString(96980)))
            {
                stream.Seek(0,SeekOrigin.Begin);
                return 2;
            }
            else if(derTypeBlock.Equals(Config2.FeatureFlags.DecodeString(96994)))
            {
                // When the five-character prefix matches the third marker, nine more characters
                // are added. The 14-character result must equal a separate decoded string to count
                // as result 2.
                derTypeBlock+=global::i.TextComparer.ReadText(reader,9,ExUnicode>0).ToLower();
                if(derTypeBlock==Config2.FeatureFlags.DecodeString(97008))
                {
                    stream.Seek(0,SeekOrigin.Begin);
                    return 2;
                }
            }
        }
        // Also checked after a '<' whose text matched no marker. The two cases cannot both apply,
        // since the low byte cannot be both '<' and 'M'.
        if((FirstBlock&0xFF)=='M')
        {
            string derTypeBlock=global::i.TextComparer.ReadText(reader,4,ExUnicode>0).ToLower();
            if(derTypeBlock.Equals(Config2.FeatureFlags.DecodeString(97040)))
            {
                stream.Seek(0,SeekOrigin.Begin);
                return 3;
            }
        }

        // No marker matched: the stream is still rewound to 0 and -1 is returned. The caller's
        // original position is not restored.
        stream.Seek(0, SeekOrigin.Begin);

        return -1;
    }
    #endregion cck/ccg

    #region cck/cch
    /// <summary>
    /// Gives the Guid for each of the four listed format kinds, parsed from a DecodeString value.
    /// new Guid throws FormatException if that string is not a valid Guid.
    /// </summary>
    internal static Guid GetFormatGuid(bql.FormatKind pSize)
    {
        switch(pSize)
        {
            case bql.FormatKind.MS_Excel:	//ms excel2007
                return new Guid(Config2.FeatureFlags.DecodeString(97052));

            case bql.FormatKind.Openoffice_OASIS_Calc_V1_0:  //openoffice
                return new Guid(Config2.FeatureFlags.DecodeString(97128)); 

            case bql.FormatKind.MS_Excel_Template:
                return new Guid(Config2.FeatureFlags.DecodeString(97204));

            case bql.FormatKind.DPS_FileFormat:	// dps file
                return new Guid(Config2.FeatureFlags.DecodeString(97280));

            // Any other kind, including MS_Excel_97_2003 and W3C_MHTML that DetectFormatKind can
            // return, gets Workbook2.EmptyFormatId.
            default:
                return Runtime2.Workbook2.EmptyFormatId;
        }
    }

    /// <summary>
    /// Names the format stored in a compound file by probing its root. The checks run in a fixed
    /// order and the first hit wins, so a root holding several of the probed entries is reported by
    /// the earliest check. Without any hit the result is W3C_XML.
    /// </summary>
    internal static bql.FormatKind DetectFormatKind(Archive2.CompoundFile2 compoundFile)
    {
        // A non-null GetStream result means the entry exists. The last check in the chain is a
        // GetFolder probe, not a stream probe.
        if(compoundFile.Root.GetStream(Config2.FeatureFlags.DecodeString(97356)) != null) //ms excel2000,97,2003
            return bql.FormatKind.MS_Excel_97_2003;
        else if(compoundFile.Root.GetStream(Config2.FeatureFlags.DecodeString(97376)) != null)  //openoffice
            return bql.FormatKind.Openoffice_OASIS_Calc_V1_0;
        else if(compoundFile.Root.GetStream(Config2.FeatureFlags.DecodeString(97418)) != null)  //ms excel2007
            return bql.FormatKind.MS_Excel;
        else if(compoundFile.Root.GetStream(Config2.FeatureFlags.DecodeString(97446)) != null)	//microsoft mht
            return bql.FormatKind.W3C_MHTML;
        else if(compoundFile.Root.GetFolder(Config2.FeatureFlags.DecodeString(97480)) != null)	// dps file
            return bql.FormatKind.DPS_FileFormat;
        else if (compoundFile.Root.Id.CompareTo(new Guid(Config2.FeatureFlags.DecodeString(97506))) == 0)
            return bql.FormatKind.DPS_FileFormat;
        else
        {
            // Last attempt: any root key starting with the decoded prefix marks DPS_FileFormat.
            // Keys are tested in the order Root.Keys yields them.
            foreach(string s in compoundFile.Root.Keys)
            {
                if(s.StartsWith(Config2.FeatureFlags.DecodeString(97582)))
                    return bql.FormatKind.DPS_FileFormat;
            }
        }
        // Also returned for a root with no entries at all.
        return bql.FormatKind.W3C_XML;
    }

    #endregion cck/cch

    #region cck/cci



    /// <summary>
    /// Returns false for null or arrays shorter than eight bytes. Otherwise the first eight bytes
    /// are read as a little-endian Int64 and compared with the same eight-byte constant that
    /// DetectStreamFormat maps to CompoundDocument.
    /// </summary>
    internal static bool IsZipBytes(byte[] pData)
    {
        byte[] data = pData;
        if (data != null && data.Length >= 8)
        {
            long FirstBlock=System.BitConverter.ToInt64(data,0);
            return FirstBlock==-2226271756974174256;  
        }
        return false;
    }

    /// <summary>
    /// True when the folder has no stream under the key decoded from 97608.
    /// </summary>
    internal static bool LacksProperty(Folders.Folder folder)
    {
        if(null==folder.GetStream(Config2.FeatureFlags.DecodeString(97608)))
            return true;
        else
            return false;
    }
    /// <summary>
    /// Probes a different key (from 97628) than LacksProperty, so the two are not negations of each
    /// other.
    /// </summary>
    internal static bool HasProperty(Folders.Folder folder)
    {
        if(null!=folder.GetStream(Config2.FeatureFlags.DecodeString(97628)))
            return true;
        return false;
    }

    /// <summary>
    /// 若字符串只含单字节字符则返回单字节数组，否则返回Unicode字节数组
    /// </summary>
    /// <param name="tagString"></param>
    /// <returns></returns>
    internal static byte[] ToAsciiBytes(string tagString)
    {
        if(tagString!=null && tagString!="")
        {
            bool beConverted=true;
            // Encoding.Unicode is UTF-16 little-endian, so each character's high byte sits at the
            // odd index 2*i+1.
            byte[] data=Encoding.Unicode.GetBytes(tagString);
            // A single non-zero high byte, i.e. any character above U+00FF including each half of
            // a surrogate pair, keeps the full UTF-16 array.
            for(int i=0;i<data.Length/2;i++)
                if(data[2*i+1]!=0)
                {
                    beConverted=false;
                    break;
                }

            if(beConverted)
            {
                // Takes only the low bytes: e.g. "Aé" gives 0x41 0xE9. A Chinese character keeps
                // its two-byte UTF-16 form, e.g. "中" stays two bytes.
                byte[] targetbyte=new byte[data.Length/2];
                for(int m=0;m<data.Length/2;m++)
                    targetbyte[m]=data[2*m];
                return targetbyte;
            }
            else
                return data;
        }

        // Both null and "" give null, not an empty array.
        return null;
    }

    /// <summary>
    /// True when strObj matches the regex decoded from 97656, ignoring case. Regex.IsMatch throws
    /// ArgumentNullException for a null string.
    /// </summary>
    internal static bool MatchesPattern(string strObj)
    {
        string email_pat=Config2.FeatureFlags.DecodeString(97656);
        return Regex.IsMatch(strObj,email_pat,RegexOptions.IgnoreCase);
    }

    /// <summary>
    /// Same idea as MatchesPattern with the pattern from 98178, but case-sensitive. It is true if
    /// the pattern occurs anywhere unless the pattern itself is anchored.
    /// </summary>
    internal static bool ContainsMatch(string strObj)
    {
        Match m=Regex.Match(strObj,Config2.FeatureFlags.DecodeString(98178));
        if (m.Success)
            return true;
        return false;
    }

    /// <summary>
    /// 判断给定的字符串是不是浮点常数
    /// </summary>
    /// <param name="strObj"></param>
    /// <returns></returns>
    internal static bool IsPlainNumber(string strObj)
    {
        // Checks characters one by one with no trimming, so any space, group separator or culture
        // decimal comma makes it false. E.g. "-3.14E+10" and "5e300" pass; "1-2", "e5" and "5e"
        // fail.
        if (strObj != null && strObj != "")
        {
            int decPointCount = 0;          // count of decimal point
            int expChar = 0;                // count of exponential char
            for (int i = 0; i < strObj.Length; i++)
            {
                switch (strObj[i])
                {
                    case '+':	// utilize fall-through
                    case '-':
                        // A sign is valid only as the first of two or more characters. A sign
                        // right after e/E never gets here, because the 'e' case steps over it.
                        if (i == 0)	// as first character of first number
                        {
                            if (strObj.Length == 1)    // only '+' or '-' term a dirty string
                                return false;	//dirty
                        }
                        else
                            return false;
                        break;
                    case '.':
                        // At most one '.' in the whole string, before or after the exponent, and a
                        // lone "." fails.
                        if(++decPointCount > 1)
                            return false;
                        if(strObj.Length==1)     //only '.' term a dirty string
                            return false;
                        break;
                    case 'e':	//for exponential expression, such as: 5e300
                    case 'E':
                        // At most one e/E. It may be neither the first nor the last character, and
                        // a following sign is consumed with it.
                        if(++expChar > 1)
                            return false;
                        if(i==0)
                            return false;
                        if(i+1==strObj.Length)	//can not end with 'e'
                            return false;
                        // This test is always true here, because the end-of-string case has
                        // already returned.
                        if(i+1<strObj.Length)
                        {
                            char c=strObj[i+1];
                            if(c=='+'||c=='-') i++;	//a example of exponential content: '3.1415926e-100'
                        }
                        break;
                    default:
                        // Every other character must be an ASCII digit; letters other than e/E,
                        // and non-ASCII digits, fail.
                        if (strObj[i] < '0' || strObj[i] > '9')
                            return false;
                        break;
                }
            }
        }
        else
            return false;
        return true;
    }

    /// <summary>
    /// 判断指定字符串是否是按当前区域格式书写的数值
    /// </summary>
    /// <param name="strObj"></param>
    /// <returns></returns>
    public static bool IsLocalizedNumber(string strObj)
    {
        if (strObj != null && strObj != "")
        {
            // Leading and trailing white space is ignored, so " 12 " is read as "12". A string of
            // spaces only is false.
            strObj = strObj.Trim();
            if (strObj.Length == 0)
                return false;
            int decPointCount = 0;          // count of decimal point
            int exponentCount = 0;
            bool haDigit = false;

            // Uses the first character of the decimal separator from
            // CultureAccess.CultureProvider's current culture. The group-separator check below
            // reads CultureInfo.CurrentCulture instead.
            Char decSep = CultureAccess.CultureProvider.GetCurrentCulture().NumberFormat.NumberDecimalSeparator[0];

            for (int i = 0; i < strObj.Length; i++)
            {
                char c = strObj[i];
                if (c >= '0' && c <= '9')
                {
                    haDigit = true;
                    continue;
                }
                // '.' always counts as a decimal point beside the culture separator. E.g.
                // "1.234,5" under a culture whose decimal separator is ',' counts two points and
                // returns false.
                if (c == decSep || c == '.')
                {
                    ++decPointCount;
                    if(decPointCount>1) return false;
                    if(strObj.Length == 1) return false;
                    continue;
                }
                switch (c)
                {
                    // The exponent needs a digit after it, optionally after one sign: "2e5" and
                    // "2e-5" pass, "2e" and "2e-" fail. It may not be the first character.
                    case 'E':
                    case 'e':
                        if(strObj.Length == 1 || i==0 || i+1>=strObj.Length)
                            return false;
                        char next = strObj[i+1];
                        // If a sign follows the exponent, the character after the sign must be a
                        // digit.
                        if (next == '+' || next == '-')
                        {
                            if (i+2 >= strObj.Length)
                                return false;
                            if (!Char.IsDigit(strObj[i+2]))
                                return false;
                        }
                        else if (next < '0' || next > '9')
                            return false;
                        ++exponentCount;
                        if(exponentCount>1)
                            return false;
                        // Steps over the sign or digit after e/E. A digit skipped this way does
                        // not set haDigit, but a digit must already precede the 'e', because i==0
                        // is rejected.
                        i++;
                        break;
                    // A sign is allowed only at index 0 and not alone; signs inside the exponent
                    // never get here because of the skip above.
                    case '+':
                    case '-':
                        if (i != 0)
                            return false;
                        if (strObj.Length == 1)
                            return false;
                        break;
                    default:
                        // Group separators are only allowed before any decimal point.
                        if (decPointCount != 0)
                            return false;
                        // Any other character must be the first character of the current culture's
                        // group separator, so letters and currency symbols fail.
                        if (c != CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator[0])
                            return false;
                        // A separator needs three digits after it. E.g. "1,000": at i=1, 1+3 = 4 <
                        // 5, digits at 2–4 pass and i jumps to 4. "1,00" fails here. Extra digits
                        // after the group are still read as digits, so "1,0000" passes.
                        if (i + 3 >= strObj.Length)
                            return false;
                        for (int k = 0; k < 3; k++)
                            if (!Char.IsDigit(strObj[i + 1 + k]))
                                return false;
                        i += 3;
                        break;
                }
            }

            // True only if at least one ASCII digit was seen outside an exponent skip, so "+" or
            // "." fail.
            return haDigit;
        }
        return false;
    }

    /// <summary>
    /// judge if a given string is a float number
    /// 判断指定字符串是否是浮点常数
    /// </summary>
    /// <param name="strObj"></param>
    /// <returns></returns>
    internal static bool IsFormattedNumber(string strObj)
    {
        if (strObj != null && strObj != "")
        {
            // Trimmed like IsLocalizedNumber, but only the culture's decimal separator counts as a
            // point: '.' fails where the separator is ','.
            strObj = strObj.Trim();
            if (strObj.Length == 0)
                return false;
            int decPointCount = 0;          // count of decimal point
            int exponentCount = 0;
            bool haDigit = false;			// a result of exist one digit latch at least

            // The decimal separator comes from CultureProvider and the group separator from
            // CultureInfo.CurrentCulture, using the first character of each.
            Char decSep = CultureAccess.CultureProvider.GetCurrentCulture().NumberFormat.NumberDecimalSeparator[0];

            for (int i = 0; i < strObj.Length; i++)
            {
                if (strObj[i] >= '0' && strObj[i] <= '9')	// a digit
                {
                    haDigit = true;
                    continue;
                }
                else if (strObj[i] == decSep)	// may be a decimal point
                {
                    ++decPointCount;
                    if(decPointCount>1) return false;   // single count of decimal point
                    if(strObj.Length == 1) return false;     //only '.' term a dirty string
                }
                else if (strObj[i] == 'E')
                {
                    // Only uppercase 'E' starts an exponent; lowercase 'e' reaches the final else
                    // and fails.
                    if(strObj.Length == 1 || i==0)
                        return false;
                    // At least two characters must follow 'E', e.g. "1E+5" passes and "1E+" fails.
                    if(i>strObj.Length-3)			// exp_number may not end with 'E'
                        return false;
                    // The exponent sign is required: "1E5" is false here while IsLocalizedNumber
                    // accepts it.
                    if (strObj[i+1] != '+' && strObj[i+1] != '-')
                        return false;
                    ++exponentCount;
                    if(exponentCount>1)							// single count of exponent field
                        return false;
                    i++;
                }
                else if(strObj[i]=='-'||strObj[i]=='+')
                {
                    // Outside the exponent a sign is only valid as the first character of a longer
                    // string.
                    if(i==0)	//first character
                    {
                        if(strObj.Length==1)	// only '-' or '+'
                            return false;
                    }
                    else	
                        return false;
                }
                else if (strObj[i] == CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator[0])		// may preceded group_separator
                    continue;
                else
                    return false;
            }

            // Group separators are skipped wherever they appear, with no grouping check, so e.g.
            // "1,2,3" returns true in a culture using ','. Result needs at least one digit.
            return haDigit;

        }
        return false;
    }

    /// <summary>
    /// 字符串含有特殊字符时返回真，否则判断是否为单元格引用
    /// </summary>
    /// <param name="strObj"></param>
    /// <returns></returns>
    public static bool HasSpecialReferenceChars(string strObj)
    {
        // Any of the listed punctuation characters gives true at once. Otherwise the answer falls
        // to IsCellReference. A null string throws NullReferenceException on Length.
        for(int i=0;i<strObj.Length;i++)
        {
            switch(strObj[i])
            {
                case ' ':case '!':case '#':case '$':case '%':case '&':case '\'':case '(':case ')':
                case '+':case ',':case '-':case '.':
                case '<':case '=':case '>':
                case '@':
                case '\\':case '{':case '|':case '}':case '~':
                    return true;
            }
        }
        return IsCellReference(strObj);	//调用判断列标字符串正则表达式：字母加正整数构成
    }

    /// <summary>
    /// 字符串含有名称中的特殊字符时返回真，否则判断是否为单元格引用
    /// </summary>
    /// <param name="strObj"></param>
    /// <returns></returns>
    public static bool HasSpecialNameChars(string strObj)
    {
        // Shorter list than HasSpecialReferenceChars: only '!', '[', ']', '+' and '-' give true
        // without the reference test.
        for(int i=0;i<strObj.Length;i++)
        {
            switch(strObj[i])
            {
                case '!':case ']':case '[':
                case '+':case '-':						
                    return true;
            }
        }
        return IsCellReference(strObj);	//调用判断列标字符串正则表达式：字母加正整数构成
    }
 
    /// <summary>
    ///  判断字符串是否形如单元格引用
    /// </summary>
    /// <param name="strObj">被判定的字符串对象</param>
    /// <returns></returns>
    public static bool IsCellReference(string strObj)
    {
        if (strObj == null || strObj == "")
            return false;
        // '=' characters are removed everywhere, not just at the start, and the text is
        // upper-cased. "=" alone becomes empty and returns false.
        strObj = strObj.Replace("=", "");
        strObj = strObj.ToUpper();
        if (strObj.Length == 0)
            return false;
        // Any single letter or ASCII digit counts as a reference; other single characters do not.
        if(strObj.Length==1)
        {
            if((strObj[0]>='A'&&strObj[0]<='Z') || (strObj[0]>='0'&&strObj[0]<='9'))
                return true;
            return false;			// string like:"!+,-/"
        }
        // Two leading letters are checked as a column pair, scored as (first-'@')*26 +
        // (second-'A').
        if(Char.IsLetter(strObj,1))
        {
            // E.g. "IV": ('I'-0x40)*26 + ('V'-0x41) = 9*26 + 21 = 255, which is allowed; "IW"
            // gives 256 and fails. A non-letter first character such as '1' gives a negative value
            // that wraps to a large uint and fails.
            uint col=(uint)((strObj[0]-0x40)*26+(strObj[1]-0x41));
            if(col>255)	
                return false; //target column is beyond max column address
            // After two letters only the end of the string or a digit is accepted: "AB12" and "AS"
            // pass, "ASX" fails. Characters after the first digit are not checked.
            if(strObj.Length==2||Char.IsDigit(strObj, 2))
                return true;

			return false;	//set a string like:'As'
        }
        // A digit in the second position is enough, e.g. "A1" or "11". Later characters are not
        // examined.
        if(Char.IsDigit(strObj,1))
            return true;
        if(strObj[1]=='=')
            return true;
        return false; 
    }
   #endregion cck/cci

   #region dba/dbb

    /// <summary>
    /// Copies parts of source's style onto target, one flag per part. Whole-group flags (Option02
    /// for borders, Option09 for font properties) take precedence over their per-item flags
    /// (Option03–08 and Option10–17).
    /// </summary>
    internal static void CopyCellFormatting(Formatting3.CellStyle source, Formatting3.CellStyle target, Features.FeatureFlags options) //source附带格式的类    target  要设置格式的类  
    {
        // With Option01 the caller's flags are replaced by a new set that turns on every group
        // flag. Option02 and Option09 are among them, so the per-edge and per-font flags are
        // ignored on this path. The replacement is local to this call.
        if(options.GetOption01())
        {
            options=new Features.FeatureFlags();
            options.SetOption02(true);
            options.SetOption09(true);
            options.SetOption26(true);
            options.SetOption28(true);
            options.SetOption19(true);
            options.SetOption21(true);
            options.SetOption27(true);
            options.SetOption18(true);
            options.SetOption22(true);
            options.SetOption24(true);
            options.SetOption25(true);
            options.SetOption20(true);
            options.SetOption23(true);
        }
        
        //边线
        if(options.GetOption02())
            target.Borders().CopyFrom(source.Borders());
        else
        {
            // Each edge flag copies that edge's line style and color from source to target. The
            // six edges are independent and used only when Option02 is off.
            if(options.GetOption03())
            {
                target.Borders().GetBorder(atl.BorderEdge.Left).SetLineStyle(source.Borders().GetBorder(atl.BorderEdge.Left).GetLineStyle());
                target.Borders().GetBorder(atl.BorderEdge.Left).SetColor(source.Borders().GetBorder(atl.BorderEdge.Left).GetColor());
            }
            if(options.GetOption04())
            {
                target.Borders().GetBorder(atl.BorderEdge.Right).SetLineStyle(source.Borders().GetBorder(atl.BorderEdge.Right).GetLineStyle());
                target.Borders().GetBorder(atl.BorderEdge.Right).SetColor(source.Borders().GetBorder(atl.BorderEdge.Right).GetColor());
            }
            if(options.GetOption05())
            {
                target.Borders().GetBorder(atl.BorderEdge.Top).SetLineStyle(source.Borders().GetBorder(atl.BorderEdge.Top).GetLineStyle());
                target.Borders().GetBorder(atl.BorderEdge.Top).SetColor(source.Borders().GetBorder(atl.BorderEdge.Top).GetColor());
            }
            if(options.GetOption06())
            {
                target.Borders().GetBorder(atl.BorderEdge.Bottom).SetLineStyle(source.Borders().GetBorder(atl.BorderEdge.Bottom).GetLineStyle());
                target.Borders().GetBorder(atl.BorderEdge.Bottom).SetColor(source.Borders().GetBorder(atl.BorderEdge.Bottom).GetColor());
            }
            if(options.GetOption07())
            {
                target.Borders().GetBorder(atl.BorderEdge.DiagonalDown).SetLineStyle(source.Borders().GetBorder(atl.BorderEdge.DiagonalDown).GetLineStyle());
                target.Borders().GetBorder(atl.BorderEdge.DiagonalDown).SetColor(source.Borders().GetBorder(atl.BorderEdge.DiagonalDown).GetColor());
            }
            if(options.GetOption08())
            {
                target.Borders().GetBorder(atl.BorderEdge.DiagonalUp).SetLineStyle(source.Borders().GetBorder(atl.BorderEdge.DiagonalUp).GetLineStyle());
                target.Borders().GetBorder(atl.BorderEdge.DiagonalUp).SetColor(source.Borders().GetBorder(atl.BorderEdge.DiagonalUp).GetColor());
            }
        }
        //字体
        if(options.GetOption09())
            target.Properties().CopyFrom(source.Properties());
        else
        {
            // Per-property font copy, used only when Option09 is off. Option11 copies the font
            // name together with the underline kind.
            if(options.GetOption13())
                target.Properties().SetBold(source.Properties().IsBold());
            if(options.GetOption12())
                target.Properties().SetColor(source.Properties().GetColor());
            if(options.GetOption14())
                target.Properties().SetItalic(source.Properties().IsItalic());
            if(options.GetOption11())
                target.Properties().ApplyFontNameWithUnderline(source.Properties().GetFontName(),source.Properties().GetUnderlineKind());
            if(options.GetOption17())
                target.Properties().SetTint(source.Properties().GetTint());
            if(options.GetOption10())
                target.Properties().SetWholeFontSize(source.Properties().GetFontSizeRounded());
            if(options.GetOption16())
                target.Properties().SetDefaultWrap(source.Properties().IsDefaultWrap());
            if(options.GetOption15())
                target.Properties().SetNumberFormat(source.Properties().GetNumberFormat());
        }
        //格式化
        if(options.GetOption18())
        {
            // A non-empty format string is copied as text; otherwise the numeric format index is
            // copied instead, so a format with neither still has its index copied.
            if(source.NumberFormat()!=null&&source.NumberFormat()!="")
                target.SetNumberFormat(source.NumberFormat());                
			else
                target.SetNumberFormatIndex(source.NumberFormatIndex());
        }

        //对齐方式
        if(options.GetOption19())
            target.SetHorizontalAlignment(source.HorizontalAlignment());
        if(options.GetOption20())
            target.SetTextAlignment(source.TextAlignment());
        //缩进
        if(options.GetOption21())
            target.SetIndentLevelRaw(source.IndentLevel());
        //旋转
        if(options.GetOption22())
            target.SetRotationAngle(source.RotationAngle());
        //自动换行
        if(options.GetOption23())
            target.SetWrapText(source.WrapText());
        //缩小字体填充
        if(options.GetOption24())
            target.SetShrinkToFit(source.ShrinkToFit());
        //文字方向
        if(options.GetOption25())
            target.SetReadingOrder(source.ReadingOrder());
        //背景
        if(options.GetOption26())
        {
            // One flag covers background color, foreground color and fill pattern together.
            target.SetBackgroundColor(source.BackgroundColor());
            target.SetForegroundColor(source.ForegroundColor());
            target.SetFillPattern(source.FillPattern());
        }
        //锁定
        if(options.GetOption27())
            target.SetLocked(source.IsLocked());
        //隐藏
        if(options.GetOption28())
            target.SetHidden(source.IsHidden());
    }

    /// <summary>
    /// Copies font properties from a cell style into a CellFormat. It uses Option01, Option09 and
    /// Option10–17 the same way CopyCellFormatting does.
    /// </summary>
    internal static void CopyCellProperties(Formatting3.CellStyle style, App.Formatting2.CellFormat format, Features.FeatureFlags options)
    {
        // Selective path only when neither Option09 nor Option01 is set. Option11 here uses
        // ApplyFontName without the underline kind, unlike CopyCellFormatting.
        if (!options.GetOption09()&&!options.GetOption01()) {
            if (options.GetOption13()) format.SetBold(style.Properties().IsBold());
            if (options.GetOption12()) format.SetColor(style.Properties().GetColor());
            if (options.GetOption14()) format.SetItalic(style.Properties().IsItalic());
            if (options.GetOption11()) format.ApplyFontName(style.Properties().GetFontName());
            if (options.GetOption17()) format.SetTint(style.Properties().GetTint());
            if (options.GetOption10()) format.SetWholeFontSize(style.Properties().GetFontSizeRounded());
            if (options.GetOption16()) format.SetDefaultWrap(style.Properties().IsDefaultWrap());
            if (options.GetOption15()) format.SetNumberFormat(style.Properties().GetNumberFormat());
            return;
        }
        // With Option09 or Option01, every property is copied with CopyFrom, whatever the
        // per-property flags say.
        format.CopyFrom(style.Properties());
    }

    /// <summary>
    /// Rows are zero-based with 1048575 as the last index, i.e. 1,048,576 rows; anything outside
    /// throws ArgumentException.
    /// </summary>
    internal static void ValidateRowIndex(int row)
    {
        if(row<0||row>1048575)
            throw new ArgumentException(Config2.FeatureFlags.DecodeString(98236));
    }

    /// <summary>
    /// Columns are zero-based with 16383 as the last index, i.e. 16,384 columns.
    /// </summary>
    internal static void ValidateColumnIndex(int column)
    {
        if(column<0||column>16383)
            throw new ArgumentException(Config2.FeatureFlags.DecodeString(98276));
    }

    /// <summary>
    /// The row is checked before the column, so when both are out of range the row's message is the
    /// one thrown.
    /// </summary>
    internal static void ValidateCellIndex(int row, int column)
    {
        if(row<0||row>1048575)
            throw new ArgumentException(Config2.FeatureFlags.DecodeString(98368));
        if(column<0||column>16383)
            throw new ArgumentException(Config2.FeatureFlags.DecodeString(98322));
    }

    /// <summary>
    /// Checks run in order: first row, first column, last row, last column. The last row and column
    /// must each be at least the first, so a single cell has equal first and last values.
    /// </summary>
    internal static void ValidateCellRange(int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        if(firstRow<0||firstRow>1048575)
            throw new ArgumentException(Config2.FeatureFlags.DecodeString(98568));
        if(firstColumn<0||firstColumn>16383)
            throw new ArgumentException(Config2.FeatureFlags.DecodeString(98510));
        if(lastRow<0||lastRow>1048575||lastRow<firstRow)
            throw new ArgumentException(Config2.FeatureFlags.DecodeString(98462));
        if(lastColumn<0||lastColumn>16383||lastColumn<firstColumn)
            throw new ArgumentException(Config2.FeatureFlags.DecodeString(98408));
    }

    /// <summary>
    /// Same bounds as ValidateRowIndex, plus lastRow &gt;= firstRow.
    /// </summary>
    internal static void ValidateRowRange(int firstRow, int lastRow)
    {
        if(firstRow<0||firstRow>1048575)
            throw new ArgumentException(Config2.FeatureFlags.DecodeString(98668));
        if(lastRow<0||lastRow>1048575||lastRow<firstRow)
            throw new ArgumentException(Config2.FeatureFlags.DecodeString(98620));
    }

    /// <summary>
    /// Same bounds as ValidateColumnIndex, plus lastColumn &gt;= firstColumn.
    /// </summary>
    internal static void ValidateColumnRange(int firstColumn, int lastColumn)
    {
        if(firstColumn<0||firstColumn>16383)
            throw new ArgumentException(Config2.FeatureFlags.DecodeString(98774));
        if(lastColumn<0||lastColumn>16383||lastColumn<firstColumn)
            throw new ArgumentException(Config2.FeatureFlags.DecodeString(98720));
    }

    /// <summary>
    /// 单元格原格式数据的单个字节的个数
    /// </summary>
    /// <param name="strObj"></param>
    /// <returns></returns>
    internal static int GetStringRecordSize(string strObj)//单元格原格式数据的单个字节的个数
    {
        // Byte count of the text plus one: one byte per character when IsLatin1Text holds, two
        // otherwise. E.g. "abc" gives 4, "中文" gives 5, "" gives 1 and null gives 0.
        if (strObj != null)
        {
            if (IsLatin1Text(strObj))
                return strObj.Length + 1;
            else
                return strObj.Length * 2 + 1;
        }
        return 0;
    }

    internal static bool IsLatin1Text(string strObj)
    {
        // Starts true, so null and "" both count as single-byte text. Otherwise it uses the same
        // high-byte test as ToAsciiBytes: any character above U+00FF makes it false.
        bool beConverter=true;
        if(strObj!=null&&strObj!="")
        {
            beConverter=true;
            byte[] data=Encoding.Unicode.GetBytes(strObj);
            for(int i=0;i<data.Length/2;i++)
                if(data[2*i+1]!=0)
                {
                    beConverter=false;
                    break;
                }
        }
        return beConverter;
    }

  #endregion dba/dbb


  #region dca/dcb

    /// <summary>
    /// 切分指定字串中"!",以形成只包含操作数字符的数组
    /// </summary>
    /// <param name="strObj"></param>
    /// <returns></returns>
    internal static string[] SplitSheetReference(string strObj)
    {
        // Index 0 receives the sheet name and stays null when the pattern does not match; index 1
        // receives the part after it.
        string[] rets = new string[2];//前部分为表名，后部分为图表域名
        // strObj must be non-empty: strObj[0] throws for "" and null.
        if (strObj[0] == '=')
            strObj = strObj.Substring(1);
        // Without a match the whole text, minus a leading '=', is returned as the second part.
        rets[1] = strObj;
        // Only the first match counts, and its Index is used as a one-character split point. The
        // sheet part is before that position and the rest starts one character after it.
        Regex r = new Regex(Config2.FeatureFlags.DecodeString(98832));
        //分离第一个“=”号后的字符串,则形如“Sheet1!Domain1"
        Match m = r.Match(strObj);
        if (m.Success)
        {
            //得到表名，并去掉两边的引号
            string s1 = strObj.Substring(0, m.Index).Trim();
            // A sheet name wrapped in single quotes loses the quotes, e.g. "'My Sheet'!A1" gives
            // sheet "My Sheet" and reference "A1". Unquoted names are kept after trimming.
            if (s1[0] == '\'' && s1[s1.Length - 1] == '\'')
            {
                s1 = s1.Substring(1, s1.Length - 2);
                // Quotes with nothing inside them ("''!A1") raise FormulaException with
                // ErrorCode.InvalidName.
                if (s1 == null || s1 == "")
                    throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidName, Config2.FeatureFlags.DecodeString(98838));
            }
            rets[0] = s1;  // 得到的表名
            //得到域名
            rets[1] = strObj.Substring(m.Index + 1).Trim();
        }
        return rets;
    }

    //得到暂存格位置字符串
    internal static object ResolveReference(Runtime2.Workbook2 workbook, int sheetIndex, char[] chars)
    {
        //解析单元格区域引用
        object obj = ParseRangeReference(chars);
        // Plain cell and range text such as "A1" or "B2:C5" is tried first, so a defined name
        // spelled like a reference can never win.
        if (obj != null)
            return obj;
        //确认工作表中定义的名称
        obj = workbook.DefinedNames().Resolve(new string(chars), sheetIndex);
        // Otherwise the workbook's defined names are tried for this sheet index; whatever Resolve
        // returns is handed back unchanged.
        if(obj!=null)
            return obj;

        string str = new string(chars);
        // Last, each sheet's outline is searched in index order and the first sheet whose FindKey
        // finds the text supplies the extent.
        for (int i = 0; i < workbook.Count; i++ )
        {
            Owners.ActionKey nameObj = workbook.GetSheet(i).EnsureOutline().FindKey(str);
            if (nameObj != null)
            {
                // The extent copies the key's first and last row and column, so the caller gets
                // the same Extent type as from ParseRangeReference.
                return new Geometry3.Extent()
                {
                    RowStart = nameObj.GetFirstRow(),
                    RowEnd = nameObj.GetLastRow(),
                    ColumnStart = nameObj.GetFirstColumn(),
                    ColumnEnd = nameObj.GetLastColumn()
                };
            }
        }
        // Still null here, because both earlier lookups failed.
        return obj;
    }
    
    /// <summary>
    /// Parses "A1", "$B$2", "A1:C3" and partial ranges such as "A:C" or "3:5" into an Extent of
    /// zero-based rows and columns. It returns null for any other text, including more than one
    /// colon or a colon at either end.
    /// </summary>
    internal static object ParseRangeReference(char[] chars)
    {
        int begin=chars.Length - 1;
        int i = 0;
        int iFind_colon = -1;
        char c;
        // Scans the whole array to find the one colon; a second colon returns null at once.
        for(int j=0;j<=begin;j++)
        {
            c = chars[j];
            if (c == ':')
            {
                if (iFind_colon != -1)
                    return null;
                iFind_colon = j;	// coordination of the colon in the char array
                continue;
            }
        }
        // ":A1" and "A1:" are rejected; an empty array has no colon and fails later in
        // ParseReferencePart.
        if(iFind_colon==0)			//illegal format
            return null;
        if(iFind_colon==begin)		//illegal format
            return null;
        // Without a colon mode 'N' requires both column letters and row digits, so "A" or "5"
        // alone returns null.
        if(iFind_colon==-1)			// single cell address
        {
            int[] eastrest=ParseReferencePart(chars,i,begin,'N');
            if(eastrest==null)
                return null;	
            return new Geometry3.Extent(){RowStart=eastrest[0],ColumnStart=eastrest[1],RowEnd=eastrest[0],ColumnEnd=eastrest[1]};
        }
        // Start part in mode 'S': a missing row or column becomes 0.
        int[] east=ParseReferencePart(chars,i,iFind_colon-1,'S');
        if(east==null)
            return null;
        // End part in mode 'E': a missing row becomes 65535 and a missing column 255. E.g. "A:C"
        // gives rows 0–65535 and columns 0–2, and "A1:C3" gives rows 0–2 and columns 0–2. The end
        // is not checked to be at or after the start.
        int[] west=ParseReferencePart(chars,iFind_colon+1,begin,'E');
        if(west==null)
            return null;
        return new Geometry3.Extent(){
            RowStart=east[0],ColumnStart=east[1],
            RowEnd=west[0],ColumnEnd=west[1]};
    }

    /// <summary>
    /// Parses chars[start..end] into {zero-based row, zero-based column}, with -1 for a part not
    /// present. Letters must come before digits, and at most two column letters and one run of row
    /// digits are allowed. E.g. "$B$10" gives {9, 1}, "AB3" gives {2, 27}, and "3A" returns null.
    /// mode decides what happens when only one of row or column is present.
    /// </summary>
    private static int[] ParseReferencePart(char[] chars, int start, int end, char mode)
    {
        int[] rs = new int[2];
        rs[0]=-1;
        rs[1]=-1;	//赋默认式样，表示无
        bool alread1 = false;
        bool alread2 = false;
        int p=start;
        for(;p<=end;p++)
        {
            char c=Char.ToUpper(chars[p]);
            if(c!='$'&&!Char.IsLetterOrDigit(c))
                return null;
            // '$' is accepted only right before a letter or digit. A trailing '$' or "$$" returns
            // null, and '$' adds nothing to the result.
            if(c=='$')
            {
                if(p!=end&&Char.IsLetter(chars[p+1]))
                    continue;
                if(p==end)
                    return null;
                if(Char.IsDigit(chars[p+1]))
                    continue;
                return null;
			}
            // A second run of letters, or a third letter such as "ABC1", returns null because
            // alread1 is already set.
            if(Char.IsLetter(c))
            {
                if(alread1)
                    return null;
                alread1=true;
                // Single letter: 'A' gives 0, 'Z' gives 25.
                rs[1]=c - 0x41;
                if(p==end || !Char.IsLetter(chars[p+1]))
                    continue;
                c=Char.ToUpper(chars[++p]);
                // Two letters: (first+1)*26 + second, e.g. "AB" = (0+1)*26 + 1 = 27 and "ZZ" =
                // 26*26 + 25 = 701.
                rs[1]=(rs[1] + 1) * (0x5A - 0x41 + 1) + c - 0x41;
                if(rs[1]>16383)
                    return null;
                continue; 		
            }
            // The digit run goes to the end of the part, so anything after the row digits, such as
            // "1A", returns null.
            if(Char.IsDigit(c))
            {
                if(alread2)
                    return null;
                rs[0]=c-0x30;
                alread2=true;
                for(p++;p<=end;p++)
                {
                    c=chars[p];
                    if(!Char.IsDigit(c))
                        return null;
                    rs[0]=rs[0]*10+c-0x30;
                    // The one-based row may reach 1048576; the check runs after every digit, so
                    // overlong runs stop early.
                    if(rs[0]-1>1048575)	// beyond max row address
                        return null;
                }
                continue;
            }
        }

        // Converts the row to zero-based. When no digits were seen -1 becomes -2, which the mode
        // handling below replaces.
        rs[0]--;
        if(!alread2 && !alread1) 
            return null;	//  the condition of row and column address attending all "null" is to give illegal
        if(alread2 && alread1)
            return rs;	// legal situation, response directly
        
        // Mode 'N' needs both parts, so a lone row or column is rejected.
        if(mode=='N')
            return null;
        // A start part missing a row or a column gets 0 for it, so "A" as a start means row 0 and
        // "3" means column 0.
        if(mode=='S')
        {
            if(!alread2)
                rs[0]=0;
            if(!alread1)
                rs[1]=0;
        }
        else if(mode=='E')
        {
            // An end part missing a row or a column gets 65535 or 255 for it.
            if(!alread2)
                rs[0]=65535;
            if(!alread1)
                rs[1]=255;
        }
        return rs;
    }

    /// <summary>
    /// Returns the string decoded from 98888 each time it is called.
    /// </summary>
    internal static string GetDefaultValue()
    {
        return Config2.FeatureFlags.DecodeString(98888);
    }

    /// <summary>
    /// Fills the given sheet with fixed, styled text from DecodeString values at fixed cell
    /// addresses. The steps run in order: a large blue bold title with a medium blue border around
    /// a range, smaller blue bold lines, white-on-blue header cells holding 1, 2 and 3, and body
    /// text cells. The sheet is then made the workbook's active sheet.
    /// </summary>
    internal static void BuildSummarySheet(global::Spreadsheet3.Sheet sheet)
    {
        string strcopyright=Config2.FeatureFlags.DecodeString(98934);
        string firstinfo=Config2.FeatureFlags.DecodeString(98982);
        string systeminfo=Config2.FeatureFlags.DecodeString(99042)+strcopyright;
        string secondinfo=Config2.FeatureFlags.DecodeString(99144);
        string threeinfo=Config2.FeatureFlags.DecodeString(99194)+strcopyright;
        string fourinfo=Config2.FeatureFlags.DecodeString(99372);
        string fiveinfo=Config2.FeatureFlags.DecodeString(99556);
        string sixinfo=Config2.FeatureFlags.DecodeString(99764);
        // The current year is read at call time and placed between two decoded strings.
        string copyFlag=Config2.FeatureFlags.DecodeString(99942)+(DateTime.Now).Year+Config2.FeatureFlags.DecodeString(99980);

        int sheetsLen=-1;
        // sheetsLen starts at -1 and is passed by reference, so MakeUniqueName may both read and
        // update it.
        sheet.MakeUniqueName(ref sheetsLen);
        // Each new CellStyle is tied to the sheet's workbook; the title style uses size 18.
        Formatting3.CellStyle stylef=new Formatting3.CellStyle(sheet.Book());
        stylef.Properties().ApplyFontName(Config2.FeatureFlags.DecodeString(100016));
        stylef.Properties().SetWholeFontSize(18);   //px
        stylef.Properties().SetColor(Color.Blue);
        stylef.Properties().SetBold(true);

        Evaluation2.Cell lld=null;
        lld=sheet.SheetData().GetCell(Config2.FeatureFlags.DecodeString(100030));
        lld.SetText(firstinfo);
        lld.SetStyleIndex(stylef);

        // ApplySingleRow is called with 3 before the bordered range is set.
        sheet.ApplySingleRow(3);
        global::Ranges2.Range2 ars = sheet.SheetData().GetRange(Config2.FeatureFlags.DecodeString(100038),Config2.FeatureFlags.DecodeString(100046));
        ars.SetBorder(atl.BorderEdge.Top,ajs.BorderLineStyle.Medium,Color.Blue);
        ars.SetBorder(atl.BorderEdge.Bottom,ajs.BorderLineStyle.Medium,Color.Blue);
        ars.SetBorder(atl.BorderEdge.Left,ajs.BorderLineStyle.Medium,Color.Blue);
        ars.SetBorder(atl.BorderEdge.Right,ajs.BorderLineStyle.Medium,Color.Blue);
      
        stylef=new Formatting3.CellStyle(sheet.Book());
        stylef.Properties().ApplyFontName(Config2.FeatureFlags.DecodeString(100054));
        stylef.Properties().SetWholeFontSize(10);
        stylef.Properties().SetColor(Color.Blue);
        stylef.Properties().SetBold(true);
        lld=sheet.SheetData().GetCell(Config2.FeatureFlags.DecodeString(100068));
        lld.SetText(systeminfo);
        lld.SetStyleIndex(stylef);
        lld=sheet.SheetData().GetCell(Config2.FeatureFlags.DecodeString(100076));
        lld.SetText(secondinfo);
        lld.SetStyleIndex(stylef);
                
        // Header style: white 10-point text on a solid blue fill, assigned to three cells next to
        // the ones that hold the numbers 1, 2 and 3.
        Formatting3.CellStyle stylead=new Formatting3.CellStyle(sheet.Book());
        stylead.Properties().ApplyFontName(Config2.FeatureFlags.DecodeString(100084));
        stylead.Properties().SetWholeFontSize(10);
        stylead.Properties().SetColor(Color.White);
        stylead.SetBackgroundColor(Color.Blue);
        stylead.SetFillPattern(bty.BorderStyle2.Solid);
        sheet.SheetData().GetCell(Config2.FeatureFlags.DecodeString(100098)).SetIntValue(1);
        sheet.SheetData().GetCell(Config2.FeatureFlags.DecodeString(100108)).SetIntValue(2);
        sheet.SheetData().GetCell(Config2.FeatureFlags.DecodeString(100118)).SetIntValue(3);
        sheet.SheetData().GetCell(Config2.FeatureFlags.DecodeString(100128)).SetStyleIndex(stylead);
        sheet.SheetData().GetCell(Config2.FeatureFlags.DecodeString(100138)).SetStyleIndex(stylead);
        sheet.SheetData().GetCell(Config2.FeatureFlags.DecodeString(100148)).SetStyleIndex(stylead);

        stylead=new Formatting3.CellStyle(sheet.Book());
        stylead.Properties().ApplyFontName(Config2.FeatureFlags.DecodeString(100158));
        stylead.Properties().SetWholeFontSize(10); //px
        sheet.SheetData().GetCell(Config2.FeatureFlags.DecodeString(100172)).SetStyleIndex(stylead);
        sheet.SheetData().GetCell(Config2.FeatureFlags.DecodeString(100182)).SetStyleIndex(stylead);
        sheet.SheetData().GetCell(Config2.FeatureFlags.DecodeString(100192)).SetStyleIndex(stylead);
        sheet.SheetData().GetCell(Config2.FeatureFlags.DecodeString(100202)).SetStyleIndex(stylead);
        // This style object is changed after four cells were given it and is then given to a
        // fifth. Whether the first four also become bold and blue depends on whether SetStyleIndex
        // keeps the object or copies it.
        stylead.Properties().SetBold(true);
        stylead.Properties().SetColor(Color.Blue);
        sheet.SheetData().GetCell(Config2.FeatureFlags.DecodeString(100212)).SetStyleIndex(stylead);

        sheet.SheetData().GetCell(Config2.FeatureFlags.DecodeString(100222)).SetText(threeinfo);
        sheet.SheetData().GetCell(Config2.FeatureFlags.DecodeString(100232)).SetText(fourinfo);
        sheet.SheetData().GetCell(Config2.FeatureFlags.DecodeString(100242)).SetText(fiveinfo);
        sheet.SheetData().GetCell(Config2.FeatureFlags.DecodeString(100252)).SetText(sixinfo);
        sheet.SheetData().GetCell(Config2.FeatureFlags.DecodeString(100262)).SetText(copyFlag);

        // Covers sheet indexes 0 to Count-2, leaving the last index untouched, before the given
        // sheet is made active.
        for(int i=0;i<sheet.Book().Count-1;i++)
            sheet.Book().GetSheet(i).SetBits9And10(false);
        sheet.Book().SetActiveSheet(sheet.Position());
    }
    #endregion dca/dcb
    #region eaj/eak
    /// <summary>
    /// Parses a number with '.' always accepted as the decimal point. Each '.' is first replaced
    /// with the culture's separator, e.g. "1.5" becomes "1,5" under a ',' culture and parses as
    /// 1.5. Invalid text throws FormatException, since double.Parse is used.
    /// </summary>
    private static double ParseDotDecimal(string s)
    {
        NumberFormatInfo nfi = CultureInfo.CurrentCulture.NumberFormat;
        // The replacement runs only when the culture's separator is not already ".".
        if (nfi.NumberDecimalSeparator != ".")
            s = s.Replace(".", nfi.NumberDecimalSeparator);
        // double.Parse with just a format provider uses the Float and AllowThousands styles, so
        // group separators in the current culture are accepted.
        return double.Parse(s, nfi);
    }
    /// <summary>
    /// Tries a number, then a currency amount, then a date. Returns a double, with dates converted
    /// by ToOADate, or null. str must be non-empty: IsLocalizedNumber("") is false, so str[0] then
    /// throws. Numbers are parsed in the current culture, with '.' read as the decimal point.
    /// </summary>
    internal static object ParseLooseValue(string str)
    {
      // Plain numbers return first, as a boxed double.
      if(IsLocalizedNumber(str))  //  数字?
        return (Object)ParseDotDecimal(str);

      String moneyValueString=null;      
      // A leading ¥, $, € or £ is removed to get the amount. Otherwise a trailing character with
      // code 8364 ('€') is removed. Other strings leave moneyValueString null.
      switch(str[0])  
      {  
        case '￥':
        case '$':       
        case '€':        
        case '￡':      
          moneyValueString=str.Substring(1);
          break;
        default:      
          // E.g. "12.5€" gives "12.5"; text without the trailing '€' skips the currency path and
          // takes the date test below.
          if(str[str.Length-1]==8364)
            moneyValueString = str.Substring(0, str.Length - 1);
          break;
      }  
      if(moneyValueString != null) {
        if(IsLocalizedNumber(moneyValueString))
          return (Object)ParseDotDecimal(moneyValueString);
        // When the stripped amount is not a number, the date pattern is tested on the full
        // original text, symbol included.
        String regex_str1 = Config2.FeatureFlags.DecodeString(100272);           
        if(Regex.IsMatch(str, regex_str1, RegexOptions.IgnoreCase)) {
          try {
            DateTime dtm = DateTime.Parse(str);            
            return dtm.ToOADate();
          } catch {/* do nothing*/}        
        }
      } else {
        // Without a currency symbol the text must match this pattern before DateTime.Parse is
        // tried; parse failures are swallowed and give null.
        String regex_str2 = Config2.FeatureFlags.DecodeString(100408);    
        if(!Regex.IsMatch(str, regex_str2, RegexOptions.IgnoreCase))        
          return null;
        try {          
          return DateTime.Parse(str).ToOADate();
        } catch {/* do nothing*/}    
      }
      // Reached when the currency text is neither a number nor a parsable date.
      return null;
    }

    /// <summary>
    /// Turns text into a boxed double, a boxed DateTime or the original string. It tries a number
    /// first, then a date checked by a regex before DateTime.Parse. Unlike ParseLooseValue, dates
    /// stay DateTime and are not turned into OA dates, and anything unparsed comes back as the
    /// input string rather than null.
    /// </summary>
    internal static object ParseValueOrText(string str, bool date1904)
    {
      object float_val=null;
      // A number that passes IsLocalizedNumber but fails to parse falls through to the date tests
      // instead of throwing.
      if(IsLocalizedNumber(str))  //  数字?
      {
        try{ 
          float_val=(Object)ParseDotDecimal(str); 
          return float_val; 
        }catch{/* do nothing*/}
      }

      // date1904 picks between two paths. Only the true path strips currency symbols, and each
      // path has its own date pattern.
      if(!date1904)
      {
        String regex_date_str=Config2.FeatureFlags.DecodeString(100544);           
        if(Regex.IsMatch(str, regex_date_str, RegexOptions.IgnoreCase))    
        {
          try{          
            // The regex is only a pre-filter; a string it accepts that DateTime.Parse rejects is
            // returned unchanged.
            float_val=DateTime.Parse(str); 
          }catch{
            return str;
          }
          return float_val;
        }
      }
      else
      {
        // Same currency handling as ParseLooseValue. With date1904 true, str must be non-empty,
        // because str[0] is read.
        String moneyValueString=null;      
        switch(str[0])  
        {  
          case '￥':         
          case '$':       
          case '€':        
          case '￡':      
            moneyValueString=str.Substring(1);          
            break;        
          default:      
            if(str[str.Length-1]==8364)
              moneyValueString = str.Substring(0, str.Length - 1);
            break;
        }          
        if(moneyValueString!=null)
        {
          if(IsLocalizedNumber(moneyValueString))
            return (Object)ParseDotDecimal(moneyValueString); 

          // As in ParseLooseValue, the date pattern is tested on the full original string, symbol
          // included, not on the stripped amount.
          String regex_str=Config2.FeatureFlags.DecodeString(100680);           
          if(Regex.IsMatch(str, regex_str, RegexOptions.IgnoreCase))        
          {
            try{ 
              float_val=(Object)DateTime.Parse(str);             
            }catch{
              return str; 
            }        
            return float_val;        
          }
        }
        else
        {
          // Dates without a currency symbol on this path use a third pattern, different from the
          // one used when date1904 is false.
          String regex_date_str=Config2.FeatureFlags.DecodeString(100816);          
          if(Regex.IsMatch(str, regex_date_str, RegexOptions.IgnoreCase))        
          {
            try{ 
              float_val=(Object)DateTime.Parse(str);             
            }catch{
              return str; 
            }        
            return float_val;        
          }
        }
      }
      // Anything that matched no number or date pattern is returned as the same string.
      return str;
    }
    #endregion eaj/eak

    #region fen/feo
    internal static ln.Encryption2 CreateKeyInfo()
    {
        byte[] passKey = Encoding.ASCII.GetBytes("PASS_KEY_0000000");
        byte[] ivKey = Encoding.ASCII.GetBytes("IV_KEY_000000000");
        byte[] loopKey = Encoding.ASCII.GetBytes("LOOP_KEY_0000000");
        String mpassword = Config2.FeatureFlags.DecodeString(101092); 
        return new ln.Encryption2(mpassword, passKey, ivKey, loopKey);
    }
    #endregion fen/feo
    #region feo/ffa
    /// <summary>
    /// 判断工作表名是否已存在
    /// </summary>
    /// <param name="workbook"></param>
    /// <param name="name"></param>
    /// <returns></returns>
    internal static bool SheetExists(Runtime2.Workbook2 workbook, string name)
    {
        // Upper-cases both sides with the current culture, so comparison ignores case. The first
        // matching sheet returns true. A null name throws NullReferenceException.
        name = name.ToUpper();
        for (int i = 0; i < workbook.Count; i++)
        {
            if (workbook.GetSheet(i).Name().ToUpper() == name)
            {
                return true;
            }
        }
        return false;
    }
    #endregion feo/ffa

    #region dij/dik
    /// <summary>
    /// Maps the listed ErrorValue members to fixed integers 1–7; any other value, including ones
    /// added to the enum later, gives 0.
    /// </summary>
    internal static int ToLegacyCode(bcm.ErrorValue ver)
    {
        switch(ver)
        {
            case bcm.ErrorValue.Eclipse:
                return 6;
            case bcm.ErrorValue.MFC:
                return 1;
            case bcm.ErrorValue.Java:
                return 3;
            case bcm.ErrorValue.UltraEdit:
                return 7;
            case bcm.ErrorValue.XML:
                return 2;
            case bcm.ErrorValue.Forte:
                return 4;
            case bcm.ErrorValue.HTML:
                return 5;
            default:
                return 0;
        }
    }
    #endregion dij/dik
  }
}
