/*
 * Save options for delimited text output that hold the delimiter text, the encoding and the quote
 * kind. Constructors start with the default system encoding and pick the delimiter from the output
 * kind through Config2.FeatureFlags lookups. Create reuses existing CsvOptions or builds new ones
 * that copy the base settings, then may take the encoding from a calculation context.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace bsb
{
	/// <summary>
	/// Options for saving CSV files.
	/// </summary>
	[ComVisibleAttribute(true)]
	public class CsvOptions : SaveOptions.SaveSettings
	{
		String delimiterText;
		System.Text.Encoding encoding;
		/// <summary>
		/// True from construction until SetEncoding is called, which is the only member shown that
		/// clears it.
		/// </summary>
		internal bool isDefaultEncoding;
		bhy.QuoteKind quoteKind;
		/// <summary>
		/// Default constructor.
		/// </summary>
		public CsvOptions()
		{
			encoding = System.Text.Encoding.Default;
			isDefaultEncoding = true;
			exportSettings = bp.OutputKind.Csv;
			delimiterText = Config2.FeatureFlags.atbh(315890);
		}
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="loadFormat">Format of the file.</param>
		public CsvOptions(bp.OutputKind loadFormat) : base()
		{
			encoding = System.Text.Encoding.Default;
			isDefaultEncoding = true;
			exportSettings = loadFormat;
			// Auto is stored as Csv. Any kind not listed leaves delimiterText null, so
			// GetDelimiter falls back to ','.
			switch(loadFormat)
			{
				case bp.OutputKind.TabDelimited:
                    delimiterText = Config2.FeatureFlags.atbh(315896);
					break;
				case bp.OutputKind.Auto:
                    exportSettings = bp.OutputKind.Csv;
                    delimiterText = Config2.FeatureFlags.atbh(315902);
					break;
				case bp.OutputKind.Csv:
                    delimiterText = Config2.FeatureFlags.atbh(315908);
					break;
			}
		}
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="loadFormat">Format of the file.</param>
		/// <param name="lo">Base options</param>
		internal CsvOptions(bp.OutputKind loadFormat, SaveOptions.SaveSettings lo) : base()
		{
			encoding = System.Text.Encoding.Default;
			isDefaultEncoding = true;
			exportSettings = loadFormat;
			switch(loadFormat)
			{
				case bp.OutputKind.TabDelimited:
                    delimiterText = Config2.FeatureFlags.atbh(315914);
					break;
				case bp.OutputKind.Auto:
                    exportSettings = bp.OutputKind.Csv;
                    delimiterText = Config2.FeatureFlags.atbh(315920);
					break;
				case bp.OutputKind.Csv:
                    delimiterText = Config2.FeatureFlags.atbh(315926);
					break;
			}
			CopySettingsFrom(lo);
		}
		#region CsvOptions Members
		/// <summary>
		/// Returns the split character.
		/// </summary>
		public char GetDelimiter()
		{
			// Only the first character is returned, so ";|" gives ';'. Null or empty text gives
			// ','.
			if (delimiterText != null && delimiterText.Length >= 1)
				return delimiterText[0];
			else
				return ',';
		}

		public void SetDelimiter(char value)
		{
			// Stores the character as a one-character string, replacing any longer delimiter text.
			delimiterText = "" + value;
		}

        public String GetDelimiterText()
        {
            return delimiterText;
        }

        public void SetDelimiterText(String value)
        {
            delimiterText = value;
        }

		/// <summary>
		/// Returns the Encoding object that specifies the encoding.
		/// </summary>
		internal System.Text.Encoding GetEncoding()
		{
			return encoding;
		}

		internal void SetEncoding(System.Text.Encoding value)
		{ 
			encoding = value;
			// Any explicit encoding clears the flag, even one equal to the constructor default.
			isDefaultEncoding = false;
		}

        internal static CsvOptions Create(apt.CalcContext lo, bp.OutputKind format, SaveOptions.SaveSettings ob)
        {
            CsvOptions to = null;
            // An existing CsvOptions is returned itself, so the encoding change below alters the
            // caller's object. Otherwise a new instance is built with the given format and the
            // copied base settings.
            if (ob is CsvOptions)
                to = (CsvOptions)ob;
            else
                to = new CsvOptions(format, ob);

            // The context's encoding is applied only when lo.qoz is false.
            if (!lo.qoz)
                to.SetEncoding(lo.GetEncoding());

            return to;
        }


        /// <summary>
        /// Deprecated. Use GetQuoteKind instead.
        /// </summary>       
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        [Obsolete("Use QuoteType property instead.")]
        public bool QuoteEnabled
        {
            // Only Quoted reads as true, and assigning false selects None, so other quote kinds
            // are lost when they pass through this property.
            get { return quoteKind == bhy.QuoteKind.Quoted; }
            set { quoteKind = value ? bhy.QuoteKind.Quoted : bhy.QuoteKind.None; }
        }

		/// <summary>
		/// Quote type options
		/// </summary>
		public bhy.QuoteKind GetQuoteKind()
		{
            return quoteKind;
		}

		public void SetQuoteKind(bhy.QuoteKind value)
		{
            quoteKind = value;
		}
		#endregion CsvOptions Members
	}
}
