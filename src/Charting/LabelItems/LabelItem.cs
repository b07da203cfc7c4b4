/*
 * A node of a category label tree. Each item keeps its parent, a value, display text, visibility
 * and two flags, and owns a LabelCollection whose AddLabel makes children with this item as
 * parent. The public accessors and the explicit bem.CategoryItem members read and write the same
 * fields, so each view sees the other's changes.
 */
using System;
using Charting.Labels;

namespace Charting.LabelItems
{
	internal class LabelItem : bem.CategoryItem
	{
		private object _value;
		private bool _visible;
		private string _text;
		private LabelCollection _labels;
		private LabelItem _parent;
		private bool _autoPosition;
		private bool _dirty;

		/// <summary>
		/// The parent is stored without checks. A new item starts visible, with empty (not null)
		/// text and both flags false.
		/// </summary>
		internal LabelItem(LabelItem parent, object value)
		{
			_parent = parent;
			_value = value;
			_labels = new LabelCollection(this);
			_visible = true;
			_text = String.Empty;
			this.SetAutoPosition(false);
			this.SetDirty(false);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public object GetValue() { return _value; }
		[System.Runtime.CompilerServices.SpecialName]
		public bool GetVisible() { return _visible; }
		[System.Runtime.CompilerServices.SpecialName]
		public void SetVisible(bool value) { _visible = value; }
		[System.Runtime.CompilerServices.SpecialName]
		public string GetText() { return _text; }
		[System.Runtime.CompilerServices.SpecialName]
		public void SetText(string value) { _text = value; }
		[System.Runtime.CompilerServices.SpecialName]
		public aoc.DataPointList GetLabels() { return _labels; }
		[System.Runtime.CompilerServices.SpecialName]
		public bem.CategoryItem GetParent() { return _parent; }
		[System.Runtime.CompilerServices.SpecialName]
		public bool GetAutoPosition() { return _autoPosition; }
		[System.Runtime.CompilerServices.SpecialName]
		public void SetAutoPosition(bool value) { _autoPosition = value; }
		[System.Runtime.CompilerServices.SpecialName]
		public bool GetDirty() { return _dirty; }
		[System.Runtime.CompilerServices.SpecialName]
		public void SetDirty(bool value) { _dirty = value; }

		// The category label interface, in the names the legacy engine uses; the flag pairs
		// match those of cfk.ChartLabel (hidden = auto position, collapsed = dirty).
		object bem.CategoryItem.Tag() { return _value; }
		bool bem.CategoryItem.IsVisible() { return _visible; }
		void bem.CategoryItem.IsVisible(bool value) { _visible = value; }
		bool bem.CategoryItem.IsHidden() { return _autoPosition; }
		void bem.CategoryItem.IsHidden(bool value) { _autoPosition = value; }
		bool bem.CategoryItem.IsCollapsed() { return _dirty; }
		void bem.CategoryItem.IsCollapsed(bool value) { _dirty = value; }
		string bem.CategoryItem.Text() { return _text; }
		void bem.CategoryItem.Text(string value) { _text = value; }
		aoc.DataPointList bem.CategoryItem.Labels() { return _labels; }
		/// <summary>
		/// These three members write fields that other names also reach: SetNumberFormat replaces
		/// the display text, SetHidden sets the auto-position flag and SetCustom sets visibility.
		/// </summary>
		void bem.CategoryItem.SetNumberFormat(string value) { _text = value; }
		void bem.CategoryItem.SetHidden(bool value) { _autoPosition = value; }
		void bem.CategoryItem.SetCustom(bool value) { _visible = value; }
		/// <summary>
		/// Returns the same collection as Labels, so children and labels are one list.
		/// </summary>
		aoc.DataPointList bem.CategoryItem.GetChildren() { return _labels; }
	}
}
