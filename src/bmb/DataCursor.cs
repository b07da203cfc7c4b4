namespace bmb
{
	/// <summary>
	/// A forward cursor over rows of named columns, as the import and smart-marker code reads
	/// tables, views, data readers and object lists. A new or reset cursor stands before the
	/// first row; Advance moves to the next row and returns false past the last one.
	/// </summary>
	public interface DataCursor
	{
		string[] Columns { get; }

		int Count { get; }

		void Reset();

		bool Advance();

		object this[int idx] { get; }

		object this[string idx] { get; }
	}

	/// <summary>
	/// The names under which the export and marker code call the cursor's Reset and Advance.
	/// </summary>
	public static class DataCursorCalls
	{
		public static void Rewind(this DataCursor cursor)
		{
			cursor.Reset();
		}

		public static bool ydz(this DataCursor cursor)
		{
			return cursor.Advance();
		}

		public static bool MoveNext(this DataCursor cursor)
		{
			return cursor.Advance();
		}
	}
}
