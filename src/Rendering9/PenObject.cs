/*
 * Holds one pen object read from a record stream and builds a System.Drawing pen from it. The load
 * methods read a 16-bit layout, a 32-bit layout with an id, or an extended layout that can carry a
 * hatch or a DIB pattern bitmap. Each load method, and SetStyleFlags, ends with UpdateMode so that
 * a null style turns the pen off. CreatePen then picks a solid, hatched or textured brush from
 * mode and applies the dash, end-cap and join bits packed in style.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Rendering9
{
	internal partial class PenObject : IGraphicObject
	{
		private PenStyleFlags style;
		private float width = 1f;
		private Color color = Color.Black;
		private uint id;
		private HatchCode hatch;
		private Image image;
		/// <summary>
		/// Starts as Solid. Only LoadExtended switches it to Hatched or Textured, and UpdateMode
		/// only ever switches it to None.
		/// </summary>
		private PenMode mode = PenMode.Solid;
		internal PenObject()
		{
		}
		internal void LoadLegacy(Readers.RecordReader reader)
		{
			this.style = (PenStyleFlags)reader.ReadInt16();
			// Widths below 1, including 0 and negatives, become 1.
			this.width = Math.Max((float)reader.ReadInt16(), 1f);
			reader.ReadInt16();
			this.color = reader.ReadColor();
			this.UpdateMode();
		}
		internal void LoadFromStream(BinaryData.RecordReader reader)
		{
			this.id = reader.ReadUInt32();
			this.style = (PenStyleFlags)reader.ReadInt32();
			this.width = (float)Math.Max(reader.ReadInt32(), 1);
			reader.ReadInt32();
			this.color = reader.ReadColor();
			this.UpdateMode();
		}
		internal void LoadExtended(BinaryData.RecordReader reader)
		{
			if (!Config2.FeatureFlags.atbg(22648))
			{
				return;
			}
			this.id = reader.ReadUInt32();
			// Skips this field and the one after bitmapInfoSize. The two sizes are kept for the
			// pattern bitmap.
			reader.ReadInt32();
			int bitmapInfoSize = reader.ReadInt32();
			reader.ReadInt32();
			int bitsSize = reader.ReadInt32();
			this.style = (PenStyleFlags)reader.ReadUInt32();
			this.width = (float)Math.Max(reader.ReadInt32(), 1);
			BrushKind kind = (BrushKind)reader.ReadUInt32();
			// Only the solid and hatched kinds carry a color; for other kinds, the four bytes are
			// read and dropped.
			if (kind == BrushKind.Solid || kind == BrushKind.Hatched)
			{
				this.color = reader.ReadColor();
			}
			else
			{
				reader.ReadInt32();
			}
			this.hatch = (HatchCode)reader.ReadInt32();
			if ((kind & BrushKind.Hatched) == BrushKind.Hatched)
			{
				this.mode = PenMode.Hatched;
			}
			// The array is read only to advance past it, and its values are not kept.
			reader.ReadPrefixedInt32Array();
			if (kind == BrushKind.DibPatternPt)
			{
				this.mode = PenMode.Textured;
				// One more 32-bit field sits before the bitmap data and is skipped.
				reader.ReadInt32();
				this.image = ImageIO.ImageFormats2.TryLoadBitmapWithPadding(reader, bitmapInfoSize, bitsSize);
			}
			this.UpdateMode();
		}
		/// <summary>
		/// Returns null for PenMode.None before any style is applied. backColor is used only as the
		/// background of a hatched pen.
		/// </summary>
		internal Pen CreatePen(Color backColor)
		{
			Pen pen = null;
			if (!Config2.FeatureFlags.atbg(22652))
			{
				switch (this.mode)
				{
				case PenMode.Textured:
				{
					TextureBrush brush = new TextureBrush(this.image);
					pen = new Pen(brush, this.width);
					break;
				}
				case PenMode.None:
					return pen;
				default:
					pen = new Pen(this.color, this.width);
					break;
				case PenMode.Hatched:
				{
					HatchBrush hatchBrush = new HatchBrush((System.Drawing.Drawing2D.HatchStyle)this.hatch, this.color, backColor);
					pen = new Pen(hatchBrush, this.width);
					break;
				}
				}
			}
			// Each mask picks one group of bits from style, and the three helpers are applied to
			// the new pen in this order.
			ApplyDashStyle(pen, this.style & PenStyleFlags.StyleMask);
			ApplyLineCap(pen, this.style & PenStyleFlags.EndCapMask);
			ApplyLineJoin(pen, this.style & PenStyleFlags.JoinMask);
			return pen;
		}
		private void UpdateMode()
		{
			if ((this.style & PenStyleFlags.StyleMask) == PenStyleFlags.Null)
			{
				this.mode = PenMode.None;
			}
		}
		/// <summary>
		/// A dash value outside the five listed leaves the pen's current dash style unchanged.
		/// </summary>
		private static void ApplyDashStyle(Pen pen, PenStyleFlags dashStyle)
		{
			switch (dashStyle)
			{
			case PenStyleFlags.Solid:
				pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
				return;
			case PenStyleFlags.Dash:
				pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
				return;
			case PenStyleFlags.Dot:
				pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
				return;
			case PenStyleFlags.DashDot:
				pen.DashStyle = System.Drawing.Drawing2D.DashStyle.DashDot;
				return;
			case PenStyleFlags.DashDotDot:
				pen.DashStyle = System.Drawing.Drawing2D.DashStyle.DashDotDot;
				return;
			}
		}
		/// <summary>
		/// Sets the same cap at both ends. Any cap value other than square, flat or round throws.
		/// </summary>
		[Markup2.Flag(true)]
		private static void ApplyLineCap(Pen pen, PenStyleFlags endCap)
		{
			System.Drawing.Drawing2D.LineCap lineCap;
			switch (endCap)
			{
			case PenStyleFlags.EndCapSquare:
				lineCap = System.Drawing.Drawing2D.LineCap.Square;
				break;
			case PenStyleFlags.EndCapFlat:
				lineCap = System.Drawing.Drawing2D.LineCap.Flat;
				break;
			case PenStyleFlags.EndCapRound:
				lineCap = System.Drawing.Drawing2D.LineCap.Round;
				break;
			default:
				throw new Exception(Config2.FeatureFlags.atbh(566602));
			}
			pen.StartCap = lineCap;
			pen.EndCap = lineCap;
		}
		/// <summary>
		/// Any join value other than round, bevel or miter throws, so style must carry one of
		/// these.
		/// </summary>
		[Markup2.Flag(true)]
		private static void ApplyLineJoin(Pen pen, PenStyleFlags join)
		{
			switch (join)
			{
			case PenStyleFlags.JoinRound:
				pen.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
				return;
			case PenStyleFlags.JoinBevel:
				pen.LineJoin = System.Drawing.Drawing2D.LineJoin.Bevel;
				return;
			case PenStyleFlags.JoinMiter:
				pen.LineJoin = System.Drawing.Drawing2D.LineJoin.Miter;
				return;
			}
			throw new Exception(Config2.FeatureFlags.atbh(566658));
		}
		GraphicType IGraphicObject.Type
		{
			get
			{
				return GraphicType.Pen;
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
		internal void SetStyleFlags(PenStyleFlags value)
		{
			// Re-running UpdateMode keeps mode in step when the style becomes Null.
			this.style = value;
			this.UpdateMode();
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal void SetPenColor(Color value)
		{
			this.color = value;
		}
	}
}
