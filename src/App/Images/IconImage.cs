/*
 * Holds an icon's path, a 14-byte header and a 16-bit state in which 0 means active.
 */
using System;

namespace App.Images
{
	internal class IconImage
	{
		internal string Path;

		internal byte[] Header;

		internal ushort state;

		// The 16-bit value read after the path in the icon record: the state.
		internal ushort ajde
		{
			get { return state; }
			set { state = value; }
		}

		[global::System.Runtime.CompilerServices.SpecialName]
		internal bool IsActive()
		{
			return state == 0;
		}

		/// <summary>
		/// Passing true stores 0 and passing false stores 1, while IsActive() treats every nonzero
		/// state as inactive.
		/// </summary>
		[global::System.Runtime.CompilerServices.SpecialName]
		internal void IsActive(bool active)
		{
			if (active)
			{
				state = 0;
			}
			else
			{
				state = 1;
			}
		}

		internal IconImage(string path)
		{
			Path = path;
			state = 0;
			Header = new byte[14]
			{
				0,
				0,
				1,
				0,
				1,
				0,
				0,
				0,
				0,
				0,
				2,
				0,
				16,
				0
			};
		}

		internal IconImage()
		{
			Path = "";
			state = 0;
			Header = new byte[14]
			{
				0,
				0,
				1,
				0,
				1,
				0,
				0,
				0,
				0,
				0,
				2,
				0,
				16,
				0
			};
		}

		/// <summary>
		/// Copies the header bytes into a new array; when the other header is null, this icon keeps
		/// its own header.
		/// </summary>
		internal void CopyFrom(IconImage other)
		{
			Path = other.Path;
			if (other.Header != null)
			{
				Header = new byte[other.Header.Length];
				Array.Copy(other.Header, 0, Header, 0, Header.Length);
			}
			state = other.state;
		}
	}
}
