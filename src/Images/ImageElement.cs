/*
 * Image placed at a fixed location with a changeable size, keeping the raw encoded bytes along
 * with a checksum of them. The checksum is computed once in the constructor and serves as the
 * content identifier. Format detection and header parsing run again on the stored bytes on every
 * call, and an optional LabeledRect mapping can be attached.
 */
namespace Images {
  using System.Drawing;
  using System.IO;

  using aqg;

  using aqh;

  using xa;

  using xe;

  using Labels2;

  using ll;

  using tm;

  using ImageIO;

  using Metrics;

  internal class ImageElement : DrawItem {
    private readonly long contentId;
    private readonly PointF location;
    private SizeF size;
    private byte[] data;
    private LabeledRect mapping;
    private RasterOperation mode = RasterOperation.SourceCopy;
    internal BoundedShape context;

    public ImageElement(PointF location, SizeF size, byte[] data) {
      this.location = location;
      this.size = size;
      this.data = data;
      // The content identifier is computed only here, from the bytes exactly as they were passed
      // in.
      Crc32 checksum = new Crc32();
      checksum.Update(data);
      this.contentId = checksum.GetValue();
    }

    public static ImageElement FromStream(PointF location, SizeF size, Stream stream) {
      byte[] data = StreamHelper.ReadAllBytes(stream, false);
      return new ImageElement(location, size, data);
    }

    public override void Accept(App.Pages.Rendering.PageRenderer visitor) {
      visitor.VisitLink(this);
    }

    public long ContentId() {
      return this.contentId;
    }

    public PointF Location() {
      return this.location;
    }

    public SizeF Size() {
      return this.size;
    }

    public void SetSize(SizeF size) {
      this.size = size;
    }

    public byte[] Data() {
      return this.data;
    }

    public ImageKind GetDecoded() {
      return ImageFormats2.DetectFormat(this.data);
    }

    public ScaledRect GetParsed() {
      return ImageFormats2.LoadImageInfo(this.data);
    }

    public LabeledRect Mapping() {
      return this.mapping;
    }

    public void SetMapping(LabeledRect mapping) {
      this.mapping = mapping;
    }

    public void SetMode(RasterOperation mode) {
      this.mode = mode;
    }

    public RectangleF Bounds() {
      // Uses the current size, so SetSize changes the bounds while the location stays fixed.
      return new RectangleF(this.Location(), this.size);
    }
  }
}
