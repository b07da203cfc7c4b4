namespace ahb
{
	/// <summary>
	/// The outline of an imported shape fill as read: width, style, fill and texture modes as text and the
	/// raw XML of each fill and effect part, kept so that the writer can put them back.
	/// </summary>
	internal class OutlineProperties
	{
		internal string Width;
		internal string Style;
		internal string FillMode;
		internal string TextureMode;
		internal string NoFillXml;
		internal string SolidFillXml;
		internal string GradientFillXml;
		internal string BlipFillXml;
		internal string PatternFillXml;
		internal string EffectXml;
		internal string GroupFillXml;
		internal string ArtXml;
		internal string TextGradientXml;
		internal string TextFillXml;
		internal string ModeXml;
		internal string ExtensionListXml;
	}
}
