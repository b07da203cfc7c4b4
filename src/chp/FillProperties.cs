namespace chp
{
	/// <summary>
	/// The fill and shape properties of an imported shape as read: the fill mode as text, the outline, and
	/// the raw XML of each fill, effect, scene, geometry and transform part, kept so that the writer can
	/// put them back.
	/// </summary>
	internal class FillProperties
	{
		internal string Mode;
		internal ahb.OutlineProperties Outline;
		internal string SolidFillXml;
		internal string GradientFillXml;
		internal string BlipFillXml;
		internal string PatternFillXml;
		internal string ColorFillXml;
		internal string GroupFillXml;
		internal string EffectListXml;
		internal string EffectRefXml;
		internal string SceneXml;
		internal string Shape3DXml;
		internal string TransformXml;
		internal string CustomGeometryXml;
		internal string PresetGeometryXml;
		internal string ExtensionListXml;
	}
}
