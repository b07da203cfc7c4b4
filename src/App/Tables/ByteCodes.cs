/*
 * Holds one-byte code arrays, each containing the number in its field name. The four aliases at
 * the end point at the same array instances as Code3, Code4, Code5 and Code19, not copies. A write
 * into an element through either name is therefore seen through both. Fields are static and are
 * set when the class is first used.
 */
using System.Management ;
using System.Management.Instrumentation ;

namespace App.Tables
{
	internal class ByteCodes
	{
		/// <summary>
		/// The field order runs 18 to 22 and then 3 to 17; no value depends on that order.
		/// </summary>
		internal static byte[] Code18 = new byte[]{0x12};
		internal static byte[] Code19 = new byte[]{0x13};
		internal static byte[] Code20 = new byte[]{0x14};
		internal static byte[] Code21 = new byte[]{0x15};
		internal static byte[] Code22 = new byte[]{0x16};
		internal static byte[] Code3 = new byte[]{0x03};
		internal static byte[] Code4 = new byte[]{0x04};
		internal static byte[] Code5 = new byte[]{0x05};
		internal static byte[] Code6 = new byte[]{0x06};
		internal static byte[] Code7 = new byte[]{0x07};
		internal static byte[] Code8 = new byte[]{0x08};
		internal static byte[] Code9 = new byte[]{0x09};
		internal static byte[] Code10 = new byte[]{0x0A};
		internal static byte[] Code11 = new byte[]{0x0B};
		internal static byte[] Code12 = new byte[]{0x0C};
		internal static byte[] Code13 = new byte[]{0x0D};
		internal static byte[] Code14 = new byte[]{0x0E};
		internal static byte[] Code15 = new byte[]{0x0F};
		internal static byte[] Code16 = new byte[]{0x10};
		internal static byte[] Code17 = new byte[]{0x11};
		/// <summary>The binary plus token, as Code3.</summary>
		internal static byte[] ahur = Code3;
		/// <summary>The binary minus token, as Code4.</summary>
		internal static byte[] ahus = Code4;
		/// <summary>The multiplication token, as Code5.</summary>
		internal static byte[] ahut = Code5;
		/// <summary>The unary minus token, as Code19.</summary>
		internal static byte[] ahun = Code19;
	}
}
