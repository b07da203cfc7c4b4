/*
 * Strips control characters and a fixed set of other codes from a value's text.
 */
using System.Text;
using bcm;


namespace TextFunctions {
  internal class TextSanitizer
  {
    internal static object CleanText(object value)
    {
      string text;
      StringBuilder builder;
      int index, code;
      // Null becomes an empty string and an error value passes through unchanged; characters below
      // 32 and the listed codes are dropped.
      if (value == null) return "";
      if (value is ErrorValue) return value;
      text = value.ToString();
      if (text.Length == 0) return text;
      builder = new StringBuilder();
      for (index = 0; index < text.Length; ++index)
      {
        code = text[index];
        if (code < 32) continue;
        switch (code)
        {
          case 127: case 129: case 141: case 143:
          case 144: case 157: continue;
        }
        builder.Append(text[index]);
      }
      return builder.ToString();
    }
  }
}
