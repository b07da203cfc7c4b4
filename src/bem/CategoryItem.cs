namespace bem
{
	/// <summary>
	/// One category label of a chart axis, as the chart builder fills it: its number format,
	/// whether it is hidden or has its own format, and the labels of the next level under it.
	/// </summary>
	internal interface CategoryItem
	{
		object Tag();

		/// <summary>
		/// True when the label has its own format; IsVisible(bool) sets it.
		/// </summary>
		bool IsVisible();

		void IsVisible(bool value);

		bool IsHidden();

		void IsHidden(bool value);

		bool IsCollapsed();

		void IsCollapsed(bool value);

		/// <summary>
		/// Number format of the label; Text(string) sets it.
		/// </summary>
		string Text();

		void Text(string value);

		aoc.DataPointList Labels();

		void SetNumberFormat(string value);

		void SetHidden(bool value);

		void SetCustom(bool value);

		aoc.DataPointList GetChildren();

		// The names the modern chart engine reads and writes a label by: GetValue is Tag,
		// GetVisible/SetVisible the own-format flag, GetText/SetText the number format,
		// GetLabels the children, GetAutoPosition/SetAutoPosition the hidden flag and
		// GetDirty/SetDirty the collapsed flag.
		object GetValue();

		bool GetVisible();

		void SetVisible(bool value);

		string GetText();

		void SetText(string value);

		aoc.DataPointList GetLabels();

		bool GetAutoPosition();

		void SetAutoPosition(bool value);

		bool GetDirty();

		void SetDirty(bool value);
	}
}
