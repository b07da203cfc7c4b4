/*
 * Exposes six integer entries of the shape's layout property table, keys 464 to 469, as typed
 * get/set pairs: 464 and 465 as ni.AlignMode, 466 and 468 as akf.AnchorKind, 467 and 469 as
 * azv.FillMode2. Getters read through GetLayout().GetProperties() and return 0 for an absent
 * entry. Setters store the enum's int value as PropertyType.Integer. Nothing is cached, so every
 * call goes back to the layout.
 */
using System.Runtime.InteropServices;

namespace App.Shapes5
{
	[ComVisible(true)]
	public class WordArtShape : bwf.DrawingObject
	{
		/// <summary>
		/// The item list is passed twice, once as the list and once as the base's object argument,
		/// and the kind is fixed to WordArt.
		/// </summary>
		internal WordArtShape(gl.ItemList items) : base(items, bwq.ItemKind.WordArt, (object)items)
		{
		}


		public ni.AlignMode GetProperty464()
		{
			// A stored number outside the enum's named values is cast without a check.
			return (ni.AlignMode)GetLayout().GetProperties().GetInt(464, 0);
		}


		public void SetProperty464(ni.AlignMode value)
		{
			GetLayout().GetProperties().SetEntry(464, azs.PropertyType.Integer, (object)(int)value);
		}


		public akf.AnchorKind GetProperty466()
		{
			return (akf.AnchorKind)GetLayout().GetProperties().GetInt(466, 0);
		}


		public void SetProperty466(akf.AnchorKind value)
		{
			GetLayout().GetProperties().SetEntry(466, azs.PropertyType.Integer, (object)(int)value);
		}


		public azv.FillMode2 GetProperty467()
		{
			return (azv.FillMode2)GetLayout().GetProperties().GetInt(467, 0);
		}


		public void SetProperty467(azv.FillMode2 value)
		{
			GetLayout().GetProperties().SetEntry(467, azs.PropertyType.Integer, (object)(int)value);
		}


		public ni.AlignMode GetProperty465()
		{
			return (ni.AlignMode)GetLayout().GetProperties().GetInt(465, 0);
		}


		public void SetProperty465(ni.AlignMode value)
		{
			GetLayout().GetProperties().SetEntry(465, azs.PropertyType.Integer, (object)(int)value);
		}


		public akf.AnchorKind GetProperty468()
		{
			return (akf.AnchorKind)GetLayout().GetProperties().GetInt(468, 0);
		}


		public void SetProperty468(akf.AnchorKind value)
		{
			GetLayout().GetProperties().SetEntry(468, azs.PropertyType.Integer, (object)(int)value);
		}


		public azv.FillMode2 GetProperty469()
		{
			return (azv.FillMode2)GetLayout().GetProperties().GetInt(469, 0);
		}


		public void SetProperty469(azv.FillMode2 value)
		{
			GetLayout().GetProperties().SetEntry(469, azs.PropertyType.Integer, (object)(int)value);
		}


		/// <summary>
		/// Copying goes through the base class CopyBaseFrom with the given display state.
		/// </summary>
		internal void CopyStateFrom(WordArtShape source, Display2.DisplayState state)
		{
			CopyBaseFrom(source, state);
		}
	}
}
