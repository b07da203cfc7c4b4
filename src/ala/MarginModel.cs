namespace ala
{
	/// <summary>
	/// A manual layout of a chart part kept as read from the file (bgt.FontInfo2.rxk): the layout
	/// values as text, each null when the file gave none. The chart XML writer writes them back
	/// unchanged (DesignerXml.LayoutXmlWriter.WriteStoredLayout), in this order: layout target,
	/// x mode, y mode, width mode, height mode, x, y, width, height.
	/// </summary>
	internal class MarginModel
	{
		/// <summary>Layout target.</summary>
		internal string aofl;
		/// <summary>X mode.</summary>
		internal string aofm;
		/// <summary>Y mode.</summary>
		internal string aofn;
		/// <summary>Width mode.</summary>
		internal string aofo;
		/// <summary>Height mode.</summary>
		internal string aofp;
		/// <summary>X.</summary>
		internal string aofq;
		/// <summary>Y.</summary>
		internal string aofr;
		/// <summary>Width.</summary>
		internal string aofs;
		/// <summary>Height.</summary>
		internal string aoft;

		internal MarginModel()
		{
		}
	}
}
