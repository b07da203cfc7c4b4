using System.Drawing;
using System.Drawing.Drawing2D;

namespace bqn
{
	/// <summary>
	/// Picture fill of a legacy chart area: the image, whether it is tiled (with offset, scale,
	/// alignment and mirroring) or stretched (with its insets), and its transparency.
	/// </summary>
	internal class ImageFill : bxw.IImageFill
	{
		private Image image;

		private bool tiled;

		private double offsetX;

		private double offsetY;

		private double scaleX = 100;

		private double scaleY = 100;

		private ajf.FillMode2 alignment;

		private bok.MirrorKind mirrorType;

		private double transparency;

		private ckp.AccentNative stretchKind;

		private double stretchLeft;

		private double stretchTop;

		private double stretchRight;

		private double stretchBottom;

		private bool stretchOption;

		internal Image GetImage()
		{
			return image;
		}

		public void SetImage(Image value)
		{
			image = value;
		}

		public void SetTiled(bool value)
		{
			tiled = value;
		}

		public double OffsetX
		{
			get
			{
				return offsetX;
			}
			set
			{
				offsetX = value;
			}
		}

		public double OffsetY
		{
			get
			{
				return offsetY;
			}
			set
			{
				offsetY = value;
			}
		}

		/// <summary>
		/// Horizontal scale of a tile in percent.
		/// </summary>
		public double ScaleX
		{
			get
			{
				return scaleX;
			}
			set
			{
				scaleX = value;
			}
		}

		public double ScaleY
		{
			get
			{
				return scaleY;
			}
			set
			{
				scaleY = value;
			}
		}

		public void SetAlignment(ajf.FillMode2 value)
		{
			alignment = value;
		}

		public bok.MirrorKind MirrorType
		{
			get
			{
				return mirrorType;
			}
			set
			{
				mirrorType = value;
			}
		}

		public double Transparency
		{
			get
			{
				return transparency;
			}
			set
			{
				transparency = value;
			}
		}

		public void SetStretchKind(ckp.AccentNative value)
		{
			stretchKind = value;
		}

		/// <summary>
		/// Inset of the stretched picture from the left edge, in percent of the width.
		/// </summary>
		public void SetStretchLeft(double value)
		{
			stretchLeft = value;
		}

		public void SetStretchTop(double value)
		{
			stretchTop = value;
		}

		public void SetStretchRight(double value)
		{
			stretchRight = value;
		}

		public void SetStretchBottom(double value)
		{
			stretchBottom = value;
		}

		public void SetStretchOption(bool value)
		{
			stretchOption = value;
		}

		/// <summary>
		/// The brush of the picture over the bounds: tiled from the offset at the scale, or
		/// stretched into the bounds less the insets. Null without a picture.
		/// </summary>
		internal Brush CreateBrush(RectangleF bounds)
		{
			if (image == null)
				return null;
			TextureBrush brush = new TextureBrush(image, WrapMode.Tile);
			if (tiled)
			{
				brush.TranslateTransform(bounds.X + (float)offsetX, bounds.Y + (float)offsetY);
				brush.ScaleTransform((float)(scaleX / 100.0), (float)(scaleY / 100.0));
				return brush;
			}
			float left = bounds.X + bounds.Width * (float)(stretchLeft / 100.0);
			float top = bounds.Y + bounds.Height * (float)(stretchTop / 100.0);
			float width = bounds.Width * (float)(1.0 - (stretchLeft + stretchRight) / 100.0);
			float height = bounds.Height * (float)(1.0 - (stretchTop + stretchBottom) / 100.0);
			if (width <= 0 || height <= 0)
				return brush;
			brush.WrapMode = WrapMode.Clamp;
			brush.TranslateTransform(left, top);
			brush.ScaleTransform(width / image.Width, height / image.Height);
			return brush;
		}
	}
}
