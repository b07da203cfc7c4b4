/*
 * Collection of strings that writes itself as raw text: an opening marker, each string followed by
 * a separator, then a closing marker.
 */
using System.Text;
using System.Collections.Specialized;
using Config2;
using Pdf.Writers;

namespace box {
	// Writes a list of strings.
	internal class StringListWriter : StringCollection {
		internal void WriteStrings(PdfWriter w)
		{
			w.WriteRaw(FeatureFlags.GetString(572024));
			for(int i = 0;i < Count;i++)
			{
				w.WriteRaw(this[i]);
				w.WriteRaw(FeatureFlags.GetString(572030));
			}
			w.WriteRaw(FeatureFlags.GetString(572036));
		}
    }
}
