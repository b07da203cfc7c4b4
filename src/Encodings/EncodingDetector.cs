/*
 * Holds static lookup data that the static constructor builds once: six byte preambles and six
 * Encoding objects at matching positions, plus a Hashtable from integer keys to integer values.
 * The class cannot be instantiated, and Utf7DirectChars is the only member that exposes any of
 * this data.
 */
namespace Encodings
{
  using System.Collections;
  using System.Text;
  
  internal class EncodingDetector
  {
    /// <summary>
    /// Keys and values are boxed ints, each key from 0 to 255 and each added once; Hashtable.Add
    /// throws ArgumentException on a repeated key, which would fail the type initializer.
    /// </summary>
    private static readonly Hashtable charsetCodePages;
    private static readonly byte[] utf7Preamble;
    private static readonly byte[] utf8Preamble;
    private static readonly byte[] utf16LePreamble;
    private static readonly byte[] utf16BePreamble;
    private static readonly byte[] utf32LePreamble;
    private static readonly byte[] utf32BePreamble;
    private static readonly byte[][] preambles;
    private static readonly Encoding[] encodings;
    
    private EncodingDetector()
    {
    }
    
    static EncodingDetector()
    {
      EncodingDetector.utf7Preamble = new byte[] {
          43, 
          47, 
          118, 
          56, 
          45};
      EncodingDetector.utf8Preamble = new byte[] {
          239, 
          187, 
          191};
      byte[] array = new byte[2];
      array[0] = 255;
      array[1] = 254;
      EncodingDetector.utf16LePreamble = array;
      byte[] array2 = new byte[2];
      array2[0] = 254;
      array2[1] = 255;
      EncodingDetector.utf16BePreamble = array2;
      // new byte[n] starts zero-filled, so only the listed positions are set: utf32LePreamble ends
      // with two zero bytes and utf32BePreamble begins with two.
      byte[] array3 = new byte[4];
      array3[0] = 255;
      array3[1] = 254;
      EncodingDetector.utf32LePreamble = array3;
      byte[] array4 = new byte[4];
      array4[2] = 254;
      array4[3] = 255;
      EncodingDetector.utf32BePreamble = array4;
      // utf32LePreamble (255, 254, 0, 0) begins with the two bytes of utf16LePreamble and is
      // listed ahead of it. Position i here sits beside position i of encodings, so reordering one
      // array alone pairs a preamble with another encoding.
      EncodingDetector.preambles = new byte[][] {
          EncodingDetector.utf8Preamble, 
          EncodingDetector.utf7Preamble, 
          EncodingDetector.utf32LePreamble, 
          EncodingDetector.utf32BePreamble, 
          EncodingDetector.utf16LePreamble, 
          EncodingDetector.utf16BePreamble};
      // Encoding.UTF32 and Encoding.Unicode are the little-endian forms, and BigEndianUnicode is
      // big-endian, matching the preambles at indexes 2, 4 and 5.
      EncodingDetector.encodings = new Encoding[] {
          Encoding.UTF8, 
          Encoding.UTF7, 
          Encoding.UTF32, 
          Encoding.GetEncoding(12001), 
          Encoding.Unicode, 
          Encoding.BigEndianUnicode};
      EncodingDetector.charsetCodePages = new Hashtable();
      EncodingDetector.charsetCodePages.Add(0, 1252);
      EncodingDetector.charsetCodePages.Add(1, 1252);
      EncodingDetector.charsetCodePages.Add(77, 10000);
      EncodingDetector.charsetCodePages.Add(78, 10001);
      EncodingDetector.charsetCodePages.Add(79, 10003);
      EncodingDetector.charsetCodePages.Add(80, 10008);
      EncodingDetector.charsetCodePages.Add(81, 10002);
      EncodingDetector.charsetCodePages.Add(83, 10005);
      EncodingDetector.charsetCodePages.Add(84, 10004);
      EncodingDetector.charsetCodePages.Add(85, 10006);
      EncodingDetector.charsetCodePages.Add(86, 10081);
      EncodingDetector.charsetCodePages.Add(87, 10021);
      EncodingDetector.charsetCodePages.Add(88, 10029);
      EncodingDetector.charsetCodePages.Add(89, 10007);
      EncodingDetector.charsetCodePages.Add(128, 932);
      EncodingDetector.charsetCodePages.Add(129, 949);
      EncodingDetector.charsetCodePages.Add(130, 1361);
      EncodingDetector.charsetCodePages.Add(134, 936);
      EncodingDetector.charsetCodePages.Add(136, 950);
      EncodingDetector.charsetCodePages.Add(161, 1253);
      EncodingDetector.charsetCodePages.Add(162, 1254);
      EncodingDetector.charsetCodePages.Add(163, 1258);
      EncodingDetector.charsetCodePages.Add(177, 1255);
      EncodingDetector.charsetCodePages.Add(178, 1256);
      EncodingDetector.charsetCodePages.Add(186, 1257);
      EncodingDetector.charsetCodePages.Add(204, 1251);
      EncodingDetector.charsetCodePages.Add(222, 874);
      EncodingDetector.charsetCodePages.Add(238, 1250);
      EncodingDetector.charsetCodePages.Add(254, 437);
      EncodingDetector.charsetCodePages.Add(255, 850);
    }
    
    /// <summary>
    /// Returns the static array itself rather than a copy, so a caller that writes into it changes
    /// what later callers see and what preambles holds at index 1.
    /// </summary>
    internal static byte[] Utf7DirectChars()
    {
      return EncodingDetector.utf7Preamble;
    }
  }
}
