using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using azs;

namespace bel
{
	/// <summary>
	/// Writes the fill of a drawing shape into the shape's property table (properties 0x180 to
	/// 0x19C), and gives the built-in fill data: the preset textures and gradient colour tables,
	/// which are resources of the assembly, and the 8 by 8 pattern pictures.
	/// </summary>
	internal class EmbeddedData
	{
		private bwf.DrawingObject owner;

		internal EmbeddedData(bwf.DrawingObject owner)
		{
			this.owner = owner;
		}

		private PropertyBags.PropertyTable Properties()
		{
			return this.owner.GetLayout().GetPrimaryBlock();
		}

		/// <summary>
		/// Fill type (0x180).
		/// </summary>
		internal void SetFillKind(bpj.FillKind kind)
		{
			this.Properties().SetEntry(0x180, PropertyType.Integer, (int)kind);
		}

		/// <summary>
		/// Fill colour (0x181).
		/// </summary>
		internal void SetFillColor(Color color)
		{
			this.Properties().SetEntry(0x181, PropertyType.Color, color);
		}

		/// <summary>
		/// Fill opacity (0x182), 0 to 1 as 16.16 fixed point.
		/// </summary>
		internal void SetFillOpacity(double opacity)
		{
			this.Properties().SetFloat(0x182, (float)opacity);
		}

		/// <summary>
		/// Back colour of the fill (0x183): the second pattern colour, or the end colour of a
		/// two-colour gradient.
		/// </summary>
		internal void wvc(Color color)
		{
			this.Properties().SetEntry(0x183, PropertyType.Color, color);
		}

		/// <summary>
		/// Transparency of a picture fill, 0 (opaque) to 1: stored as the fill opacity (0x182),
		/// 1 minus the transparency.
		/// </summary>
		internal void wvc(double transparency)
		{
			if (transparency < 0) transparency = 0;
			if (transparency > 1) transparency = 1;
			this.Properties().SetFloat(0x182, (float)(1.0 - transparency));
		}

		internal void wve(Color color)
		{
			this.wvc(color);
		}

		/// <summary>
		/// Back colour as a raw colour value, such as a shade of the fill colour.
		/// </summary>
		internal void SetRawBackColor(int value)
		{
			this.Properties().SetEntry(0x183, PropertyType.Integer, value);
		}

		/// <summary>
		/// Back opacity (0x184), 0 to 1 as 16.16 fixed point.
		/// </summary>
		internal void wve(double opacity)
		{
			this.Properties().SetFloat(0x184, (float)opacity);
		}

		/// <summary>
		/// Picture of a pattern, texture or picture fill: added to the drawing group's picture
		/// store, and the fill refers to it by its 1-based number (0x4186).
		/// </summary>
		internal void SetFillPicture(byte[] data)
		{
			if (data == null)
			{
				return;
			}
			bgk.BlockOwner group = this.owner.GetWorkbook().DrawingGroup();
			if (group == null)
			{
				return;
			}
			int number = group.Add(new MemoryStream(data));
			this.Properties().SetEntry(0x4186, PropertyType.Integer, number);
		}

		/// <summary>
		/// Gradient angle in degrees (0x18B), as 16.16 fixed point.
		/// </summary>
		internal void SetGradientAngle(float angle)
		{
			this.Properties().SetFloat(0x18B, angle);
		}

		/// <summary>
		/// Gradient focus (0x18C): the fraction is stored as a percentage, 1 as 100 and 0.5 as
		/// 50; a fraction above one stands for a negative percentage kept as an unsigned number.
		/// </summary>
		internal void SetGradientFocus(float focus)
		{
			this.Properties().SetEntry(0x18C, PropertyType.Integer, unchecked((int)(long)Math.Round(focus * 100.0)));
		}

		/// <summary>
		/// Edges of the gradient's focus rectangle (0x18D to 0x190), 16.16 fractions of the shape.
		/// </summary>
		internal void SetFocusLeft(int value)
		{
			this.Properties().SetEntry(0x18D, PropertyType.Integer, value);
		}

		internal void SetFocusTop(int value)
		{
			this.Properties().SetEntry(0x18E, PropertyType.Integer, value);
		}

		internal void SetFocusRight(int value)
		{
			this.Properties().SetEntry(0x18F, PropertyType.Integer, value);
		}

		internal void SetFocusBottom(int value)
		{
			this.Properties().SetEntry(0x190, PropertyType.Integer, value);
		}

		/// <summary>
		/// Colour stops of the gradient (0xC197): a stop count, twice, and an element size of 8,
		/// then the stops.
		/// </summary>
		internal void SetGradientStops(byte[] stops)
		{
			this.Properties().SetEntry(0xC197, PropertyType.Complex, stops);
		}

		/// <summary>
		/// How the gradient is shaded (0x19C).
		/// </summary>
		internal void SetShadeType(int value)
		{
			this.Properties().SetEntry(0x19C, PropertyType.Integer, value);
		}

		/// <summary>
		/// Colour table of a built-in gradient: the resource named after its colour set. Null
		/// when the assembly has no such table.
		/// </summary>
		internal static byte[] GetGradientColorTable(ey.ColorModel2 model)
		{
			return LoadResource("Gradient" + ((int)model).ToString(System.Globalization.CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// Which built-in texture the picture data is: the preset whose resource holds the same
		/// bytes, else None.
		/// </summary>
		internal static cdv.DataFormat FindPresetTexture(byte[] data)
		{
			if (data == null)
			{
				return cdv.DataFormat.None;
			}
			for (int index = 0; index <= (int)cdv.DataFormat.Preset23; index++)
			{
				byte[] preset = BinaryParsing.TableReader.GetResourceBytes((cdv.DataFormat)index);
				if (preset != null && SameBytes(preset, data))
				{
					return (cdv.DataFormat)index;
				}
			}
			return cdv.DataFormat.None;
		}

		// The 24 built-in textures, Preset0 to Preset23 in the order TableReader.GetResourceBytes
		// asks for them.
		internal static byte[] GetPresetTexture0() { return LoadTexture(0); }
		internal static byte[] GetPresetTexture1() { return LoadTexture(1); }
		internal static byte[] GetPresetTexture2() { return LoadTexture(2); }
		internal static byte[] GetPresetTexture3() { return LoadTexture(3); }
		internal static byte[] GetPresetTexture4() { return LoadTexture(4); }
		internal static byte[] GetPresetTexture5() { return LoadTexture(5); }
		internal static byte[] GetPresetTexture6() { return LoadTexture(6); }
		internal static byte[] GetPresetTexture7() { return LoadTexture(7); }
		internal static byte[] GetPresetTexture8() { return LoadTexture(8); }
		internal static byte[] GetPresetTexture9() { return LoadTexture(9); }
		internal static byte[] GetPresetTexture10() { return LoadTexture(10); }
		internal static byte[] GetPresetTexture11() { return LoadTexture(11); }
		internal static byte[] GetPresetTexture12() { return LoadTexture(12); }
		internal static byte[] GetPresetTexture13() { return LoadTexture(13); }
		internal static byte[] GetPresetTexture14() { return LoadTexture(14); }
		internal static byte[] GetPresetTexture15() { return LoadTexture(15); }
		internal static byte[] GetPresetTexture16() { return LoadTexture(16); }
		internal static byte[] GetPresetTexture17() { return LoadTexture(17); }
		internal static byte[] GetPresetTexture18() { return LoadTexture(18); }
		internal static byte[] GetPresetTexture19() { return LoadTexture(19); }
		internal static byte[] GetPresetTexture20() { return LoadTexture(20); }
		internal static byte[] GetPresetTexture21() { return LoadTexture(21); }
		internal static byte[] GetPresetTexture22() { return LoadTexture(22); }
		internal static byte[] GetPresetTexture23() { return LoadTexture(23); }

		/// <summary>
		/// The 8 by 8 picture of a fill pattern, black on white, as a bitmap file; null for a
		/// pattern without a hatch (solid, or an unknown code).
		/// </summary>
		internal static byte[] GetPatternPicture(tc.ChartTypeCode pattern)
		{
			if (pattern == tc.ChartTypeCode.Solid || !Enum.IsDefined(typeof(tc.ChartTypeCode), pattern))
			{
				return null;
			}
			HatchStyle style = App.Rendering.ElementRenderer.MapHatchStyle(pattern);
			using (Bitmap bitmap = new Bitmap(8, 8, PixelFormat.Format24bppRgb))
			{
				using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
				{
					using (HatchBrush brush = new HatchBrush(style, Color.Black, Color.White))
					{
						graphics.FillRectangle(brush, 0, 0, 8, 8);
					}
				}
				using (MemoryStream stream = new MemoryStream())
				{
					bitmap.Save(stream, ImageFormat.Bmp);
					return stream.ToArray();
				}
			}
		}

		private static byte[] LoadTexture(int preset)
		{
			return LoadResource("Texture" + preset.ToString(System.Globalization.CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// Bytes of the manifest resource bel.&lt;name&gt;, or null when the assembly has none.
		/// </summary>
		private static byte[] LoadResource(string name)
		{
			using (Stream stream = typeof(EmbeddedData).Assembly.GetManifestResourceStream(typeof(EmbeddedData).Namespace + "." + name))
			{
				if (stream == null)
				{
					return null;
				}
				byte[] data = new byte[stream.Length];
				int done = 0;
				while (done < data.Length)
				{
					int read = stream.Read(data, done, data.Length - done);
					if (read <= 0)
					{
						break;
					}
					done += read;
				}
				return data;
			}
		}

		private static bool SameBytes(byte[] first, byte[] second)
		{
			if (first.Length != second.Length)
			{
				return false;
			}
			for (int i = 0; i < first.Length; i++)
			{
				if (first[i] != second[i])
				{
					return false;
				}
			}
			return true;
		}
	}
}
