/// <summary>
/// A pen, brush, font, palette or region a metafile creates and then selects by its handle.
/// </summary>
internal interface IGraphicObject
{
	GraphicType Type { get; }

	uint GetObjectId();

	void SetObjectId(uint value);
}
