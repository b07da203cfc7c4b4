/*
 * Describes one brush object read from a record stream and turns it into a System.Drawing brush on
 * demand. Each load method fills the kind, color, hatch or bitmap from one record layout: 16-bit
 * fields from Readers.RecordReader, 32-bit fields plus an object id from BinaryData.RecordReader,
 * or raw or DIB-embedded bitmap bytes that become a tiled texture. CreateBrush then builds a
 * solid, hatched or texture brush from whatever the last load or setter left, and keeps it in the
 * brush field.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Brushes
{
	internal class BrushObject : IGraphicObject
	{
		private uint id;
		private BrushKind kind;
		private Color fillColor = Color.White;
		/// <summary>
		/// Stays empty until SetBackColor is called, and hatched brushes use it as their background
		/// color.
		/// </summary>
		private Color backColor = Color.Empty;
		private HatchCode hatch;
		private Brush brush;
		private Image image;
		private WrapMode wrapMode;
		internal BrushObject()
		{
		}
		internal void LoadLegacy(Readers.RecordReader reader)
		{
			this.kind = (BrushKind)reader.ReadInt16();
			this.fillColor = reader.ReadColor();
			this.hatch = (HatchCode)reader.ReadInt16();
		}
		internal void LoadBitmapFromStream(Readers.RecordReader reader)
		{
			this.kind = BrushKind.Texture;
			this.wrapMode = System.Drawing.Drawing2D.WrapMode.Tile;
			// Decodes from the stream's current position. If the result is not a Bitmap, image
			// becomes null and CreateBrush returns null for this texture.
			this.image = Image.FromStream(reader.BaseStream) as Bitmap;
		}
		internal void LoadBitmapFromLength(Readers.RecordReader reader)
		{
			this.kind = BrushKind.Texture;
			this.wrapMode = System.Drawing.Drawing2D.WrapMode.Tile;
			// Hands every byte left in the stream to the DIB loader. For example, a length of 1000
			// at position 400 gives 600.
			int length = (int)(reader.BaseStream.Length - reader.BaseStream.Position);
			this.image = ImageIO.ImageFormats2.LoadBitmapFromDib(reader, length);
		}
		internal void LoadBrushRecord(BinaryData.RecordReader reader)
		{
			this.id = reader.ReadUInt32();
			this.kind = (BrushKind)reader.ReadUInt32();
			this.fillColor = reader.ReadColor();
			this.hatch = (HatchCode)reader.ReadInt32();
		}
		internal void LoadDibBrush(BinaryData.RecordReader reader)
		{
			this.id = reader.ReadUInt32();
			this.kind = BrushKind.Texture;
			this.wrapMode = System.Drawing.Drawing2D.WrapMode.Tile;
			// Skips one field here and another below. Only the bitmap-info offset, the bitmap-info
			// size and the bits size are kept.
			reader.ReadInt32();
			int bitmapInfoOffset = reader.ReadInt32();
			int bitmapInfoSize = reader.ReadInt32();
			reader.ReadInt32();
			int bitsSize = reader.ReadInt32();
			// Any exception while seeking or decoding is swallowed, which leaves image null so
			// CreateBrush returns null for this brush.
			try
			{
				// The five fields after the id take 20 bytes, so subtracting 32 lands 8 bytes
				// before the id, which is the point the offset counts from. An offset of 32
				// resumes right after the bits-size field.
				reader.BaseStream.Position = reader.BaseStream.Position - 16L - 16L + (long)bitmapInfoOffset;
				this.image = ImageIO.ImageFormats2.TryLoadBitmapWithPadding(reader, bitmapInfoSize, bitsSize);
			}
			catch
			{
			}
		}
		/// <summary>
		/// When the flag check is false, builds a new brush on each call and stores it in brush
		/// before returning it. The Null kind and a texture without an image return null without
		/// touching that field, and an unlisted kind returns whatever brush was stored before.
		/// </summary>
		internal Brush CreateBrush(Matrix matrix)
		{
			if (!Config2.FeatureFlags.atbg(22656))
			{
				switch (this.kind)
				{
				case BrushKind.Solid:
					this.brush = new SolidBrush(this.fillColor);
					break;
				case BrushKind.Null:
					return null;
				case BrushKind.Hatched:
					this.brush = new HatchBrush((System.Drawing.Drawing2D.HatchStyle)this.hatch, this.fillColor, this.backColor);
					break;
				default:
					if (this.kind == BrushKind.Texture)
					{
						if (this.image == null)
						{
							return null;
						}
						// Only the texture brush takes the matrix and the wrap mode; solid and
						// hatched brushes ignore matrix.
						this.brush = new TextureBrush(this.image);
						(this.brush as TextureBrush).Transform = matrix;
						(this.brush as TextureBrush).WrapMode = this.wrapMode;
					}
					break;
				}
			}
			else
			{
				((TextureBrush)this.brush).Transform = matrix;
				((TextureBrush)this.brush).WrapMode = this.wrapMode;
			}
			return this.brush;
		}
		GraphicType IGraphicObject.Type
		{
			get
			{
				return GraphicType.Brush;
			}
		}
		[System.Runtime.CompilerServices.SpecialName]
		public uint GetObjectId()
		{
			return this.id;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public void SetObjectId(uint value)
		{
			this.id = value;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal BrushKind GetBrushKind()
		{
			return this.kind;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal void SetBrushKind(BrushKind value)
		{
			this.kind = value;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal void SetFillColor(Color value)
		{
			this.fillColor = value;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal void SetBackColor(Color value)
		{
			this.backColor = value;
		}
	}
}
