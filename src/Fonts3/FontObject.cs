/*
 * Holds one font object read from a record stream and maps it to a shared FontDescriptor.
 * LoadLegacy reads a 16-bit layout with a 32-byte single-byte face name, and LoadFromStream reads
 * a 32-bit layout with an id and a 32-character Unicode face name; each returns at once when its
 * flag check is true. CreateDescriptor then combines the face name, a size taken from height, and
 * a style built from weight and the italic, underline and strikeout flags.
 */
using System;
using System.Drawing;
using wc;

namespace Fonts3
{
	internal class FontObject : IGraphicObject
	{
		private uint id;
		private int height;
		private int escapement;
		private int weight;
		private FontStyle style = System.Drawing.FontStyle.Regular;
		private bool italic;
		private bool underline;
		private bool strikeout;
		private string faceName = Config2.FeatureFlags.atbh(566708);
		internal FontObject()
		{
		}
		internal void LoadLegacy(Readers.RecordReader reader)
		{
			if (Config2.FeatureFlags.atbg(22660))
			{
				return;
			}
			this.height = (int)reader.ReadInt16();
			reader.ReadInt16();
			this.escapement = (int)reader.ReadInt16();
			reader.ReadInt16();
			this.weight = (int)reader.ReadInt16();
			this.italic = reader.ReadBoolean();
			this.underline = reader.ReadBoolean();
			// The strikeout byte in this layout is read and discarded, so strikeout stays false.
			reader.ReadBoolean();
			// Five single-byte fields are skipped before the face name.
			reader.ReadByte();
			reader.ReadByte();
			reader.ReadByte();
			reader.ReadByte();
			reader.ReadByte();
			this.faceName = reader.ReadFixedString(32).Trim();
		}
		internal void LoadFromStream(BinaryData.RecordReader reader)
		{
			if (Config2.FeatureFlags.atbg(22664))
			{
				return;
			}
			this.id = reader.ReadUInt32();
			this.height = reader.ReadInt32();
			reader.ReadInt32();
			this.escapement = reader.ReadInt32();
			reader.ReadInt32();
			this.weight = reader.ReadInt32();
			this.italic = reader.ReadBoolean();
			this.underline = reader.ReadBoolean();
			this.strikeout = reader.ReadBoolean();
			reader.ReadByte();
			reader.ReadByte();
			reader.ReadByte();
			reader.ReadByte();
			reader.ReadByte();
			string text = reader.ReadUnicodeString(32).Trim();
			// new char[1] holds one '\0', so trailing NUL padding is stripped after the whitespace
			// trim.
			this.faceName = text.TrimEnd(new char[1]);
		}
		internal FontDescriptor CreateDescriptor()
		{
			return FontDescriptor.GetShared(this.faceName, this.GetFontSize(), this.BuildStyle());
		}
		/// <summary>
		/// Caches the computed style. Once any flag is set, the stored value is returned on later
		/// calls even if weight or the flags change; with no flag set, the result stays Regular and
		/// is recomputed each time.
		/// </summary>
		internal FontStyle BuildStyle()
		{
			if (this.style != 0)
			{
				return this.style;
			}
			// A weight of 700 or more counts as bold, while 400 does not.
			if (this.weight >= 700)
			{
				this.style |= System.Drawing.FontStyle.Bold;
			}
			if (this.italic)
			{
				this.style |= System.Drawing.FontStyle.Italic;
			}
			if (this.underline)
			{
				this.style |= System.Drawing.FontStyle.Underline;
			}
			if (this.strikeout)
			{
				this.style |= System.Drawing.FontStyle.Strikeout;
			}
			return this.style;
		}
		/// <summary>
		/// Uses the magnitude of height, so -16 and 16 both give 16. A height of 0 falls back to
		/// 12.
		/// </summary>
		private float GetFontSize()
		{
			if (this.height != 0)
			{
				return (float)Math.Abs(this.height);
			}
			return 12f;
		}
		GraphicType IGraphicObject.Type
		{
			get
			{
				return GraphicType.Font;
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
		internal float GetScaleFactor()
		{
			// Divides escapement by ten, so 900 gives 90.
			return (float)this.escapement / 10f;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal void SetFaceName(string value)
		{
			this.faceName = value;
		}
	}
}
