/*
 * Chooses one of several format sections for a value by testing conditions in order, then has that
 * section produce the text. branches and conditions are parallel: the first condition that holds
 * picks its branch, and fallback is used when none does. Fallback may be null, which gives an
 * empty string. Numbers and dates are matched by a numeric test on the value or its serial number,
 * other types by Evaluate. STRING sections reached through FormatBranch print only their own text,
 * not the value.
 */
using System;


namespace Formatting.Conditional {

	/// <summary>
	/// 按条件选择不同的格式节来格式化值.
	/// </summary>
	internal class ConditionalFormat : Conversion2.FormatParserBase {
		private bvg.IFormatBranch[] branches;
		private Conditions.ComparisonCondition[] conditions;
		private bvg.IFormatBranch fallback;

		internal ConditionalFormat(ColorMarkup.ColorTagParser host,bvg.IFormatBranch[] branches,Conditions.ComparisonCondition[] conditions,bvg.IFormatBranch fallback):base(host,"") {
			this.branches =branches;
			this.conditions=conditions;
			this.fallback = fallback;
		}

		protected override void ParseChars(char[] chars,int start,int end) {}

		/// <summary>
		/// Applies the chosen section's scaling: zero stays zero, a positive value uses branches[0]
		/// and a negative one branches[1], and only NUMBER, PERCENT and SCIENTIFIC sections change
		/// it; with fewer than two branches the value is returned unchanged.
		/// </summary>
		internal double Convert(double value) {
			if (value == 0) return 0;
			if (branches.Length>=2) {
				bvg.IFormatBranch d = (value>0?branches[0]:branches[1]);
				fe.FormatKind kind = d.GetPartKind();
				switch ( kind ) {
					case fe.FormatKind.NUMBER:
					case fe.FormatKind.PERCENT:
					case fe.FormatKind.SCIENTIFIC:
						return ((ahw.FormatterBase)d).ScaleAndRound(value);
				}
			}
			return value;
		}

		public override Masking.MaskBuffer Format(Options5.PlaceholderOptions options,TypeCode typeCode,Object value) {
			switch  (typeCode) {
				case TypeCode.Int32:
					return FormatDouble(options, (int)value);
				case TypeCode.Double:
					return FormatDouble(options, (double)value);
				case TypeCode.DateTime:
					return FormatDate(options, (DateTime)value);
				case TypeCode.String:
					// An error literal string bypasses the sections and is written as is into the
					// shared output buffer.
					if (DateSerialization.DateConverter.IsErrorLiteral((String)value)) {

						Masking.MaskBuffer eval=output;
						eval.Reset();
						eval.SetContent(fe.FormatKind.STRING, value.ToString());

						return eval;
					}
					break;
			}

			bvg.IFormatBranch branch = FindByValue (options, typeCode, value);

			if (branch == null) return FormatEmpty();
			// With three branches and a fallback, a text section prints only its own text.
			if (branches.Length==3 && fallback!=null && branch.GetPartKind()==fe.FormatKind.STRING) {
				return ((Formatting.Composite.CompositeFormat)branch).FormatInternal(options, typeCode,value, true);
			}
			return branch.Format (options, typeCode,value);
		}

		/// <summary>
		/// 通过数值查找格式节
		/// </summary>
		internal bvg.IFormatBranch FindByDouble(Options5.PlaceholderOptions options,double value) {
			
			int i=0;
			for (;i<branches.Length;i++) {
				if ( conditions[i].Compare(value) ) break;
			}

			// No condition held, so fallback is returned, which may be null.
			if (i == branches.Length) return fallback;
			return branches[i];
		}

		/// <summary>
		/// 通过日期时间值查找格式节
		/// </summary>
		internal bvg.IFormatBranch FindByDate(Options5.PlaceholderOptions options,DateTime value) {
			
			// Dates are tested by their serial number, like numbers.
			double dVal=ToSerial(value);
			int i=0;
			for (;i<branches.Length;i++) {
				if ( conditions[i].Compare(dVal) ) break;
			}

			if (i == branches.Length) return fallback;
			return branches[i];
		}

		/// <summary>
		/// 通过任意类型查找格式节
		/// </summary>
		internal bvg.IFormatBranch FindByValue (Options5.PlaceholderOptions options,TypeCode typeCode,Object value) {
			switch  (typeCode) {
				case TypeCode.Double:
					return FindByDouble (options,(double)value);
				case TypeCode.DateTime:
					return FindByDate (options,(DateTime)value);
				// Decimal leaves the switch and is matched by Evaluate below; Boolean and String
				// take the fallback outright whenever it is set.
				case TypeCode.Decimal:
					break;
				case TypeCode.Int32:
					return FindByDouble (options,(int)value);
				case TypeCode.Boolean:
				case TypeCode.String:
					if (fallback != null) return fallback;

					int i=0;
					for (;i<branches.Length;i++) if (conditions[i].Evaluate(typeCode,value,formatHost.Palette.IsEnabled()))
						break;

					if (i == branches.Length) return fallback;
					return branches[i];
			}
			int i2 = 0;

			for (; i2<branches.Length; i2++)
				if (conditions[i2].Evaluate(typeCode, value,formatHost.Palette.IsEnabled()))
					break;

			if (i2 == branches.Length) return fallback;
			return branches[i2];
		}

		private Masking.MaskBuffer FormatBranch(bvg.IFormatBranch branch,Options5.PlaceholderOptions options,TypeCode typeCode,Object value) {
			fe.FormatKind kind = branch.GetPartKind();
			// 文字节需要特殊处理 - 只输出节文字
			if (kind==fe.FormatKind.STRING) return ((Formatting.Composite.CompositeFormat)branch).FormatInternal(options,typeCode,value,true);

			return branch.Format(options,typeCode,value);
		}

		private Masking.MaskBuffer FormatDate(Options5.PlaceholderOptions options,DateTime value) {
			double d = ToSerial(value);

			bvg.IFormatBranch dp = FindByDouble (options, d);

			if (dp != null) {
				fe.FormatKind kind = dp.GetPartKind();
				// Date sections format the original DateTime with rounding on; any other section
				// gets the serial number as a Double.
				if (kind==fe.FormatKind.DATE) return ((DateFormatting.DateFormatterBase)dp).ConvertDateTime(options,value,d,true);

				return FormatBranch (dp, options, TypeCode.Double, d);
			}

			return FormatEmpty();
		}

		private Masking.MaskBuffer FormatDouble(Options5.PlaceholderOptions options,double value) {
			int i=0;
			for (;i<branches.Length;i++) {
				if (conditions[i].Compare(value)) break;
			}

			if (i == branches.Length) {
				if (fallback != null)
					return FormatBranch (fallback, options, TypeCode.Double, value);
				return FormatEmpty();
			}

			// The matched section gets the magnitude, e.g. -5 is passed as 5; only the fallback
			// sees the sign.
			return FormatBranch (branches[i], options, TypeCode.Double, (value < 0) ? -value : value);
		}

		private Masking.MaskBuffer FormatEmpty() {

			// Reuses the shared output buffer, so a previous result in it is overwritten.
			Masking.MaskBuffer eval = output;
			eval.Reset();
			eval.SetContent(fe.FormatKind.STRING,"");

			return eval;
		}

		public override fe.FormatKind GetPartKind()=>fe.FormatKind.AUTO;
	}
}
