/*
 * Converts spreadsheet cell values (null, numbers, text, booleans, dates, error codes and jagged
 * arrays) into numbers, error numbers, parity flags or per-cell text masks for formula evaluation.
 * ToNumeric and ToNumericMatrix call each other, so an array argument comes back as a jagged
 * object[][] of converted cells. The mask methods walk a jagged array row by row and leave null
 * rows null. Every method is static and keeps no state.
 */
using System;
using bcm;
using App.Formulas3;
using App.Spreadsheet3;

namespace Analytics.Conversion
{
	internal class ValueConverter
	{
		/// <summary>
		/// Ranks a value's kind, always as a boxed double: null, double, int, DateTime and
		/// unrecognized types give 1, text 2, booleans 4, error values 16 and arrays 64.
		/// </summary>
		internal static object TypeWeight(object mar)
		{
			if(mar==null)
				return 1d;

			// Tested before the type-code switch because an enum reports its underlying integral
			// type code and could otherwise land in a numeric case.
			if(mar is ErrorValue)
				return 16d;

            switch (Type.GetTypeCode(mar.GetType()))
			{
				case System.TypeCode.Double:
					return 1d;
				case System.TypeCode.String:
					return 2d;
				case System.TypeCode.Int32:
					return 1d;
				case System.TypeCode.Boolean:
					return 4d;
				case System.TypeCode.DateTime:
					return 1d;
			}

			if(mar is Array)
				return 64d;

			return 1d;
		}

		/// <summary>
		/// Text and unrecognized types become 0, error values pass through unchanged, and arrays
		/// are converted cell by cell through ToNumericMatrix.
		/// </summary>
		internal static object ToNumeric(object val,bool dtConvFlag)
		{
			if(val==null)
				return 0d;
			if(val is ErrorValue)
				return val;
            switch (Type.GetTypeCode(val.GetType()))
			{
				case System.TypeCode.Boolean:
					if((bool)val)
						return 1d;
					else
						return 0d;
				case System.TypeCode.Int32:
					return (double)(int)val;
				case System.TypeCode.Double:
					return val;
				case System.TypeCode.String:
					return 0d;
				case System.TypeCode.DateTime:
					return SpreadsheetUtils.DateToDouble((DateTime)val,dtConvFlag);
			}
			if(val is Array)
				return ToNumericMatrix((Array)val,dtConvFlag);
			return 0d;
		}
		/// <summary>
		/// The array must be non-empty. If its first element is an array, it is read as rows, each
		/// read to the first row's length, so no non-null row may be shorter; null rows become
		/// zeros. Otherwise each element becomes a one-cell row, so {true, "a", 3} gives
		/// [[1],[0],[3]]. A null first row makes the whole input count as flat.
		/// </summary>
		internal static Object ToNumericMatrix(Array val,bool dtConvFlag)
		{
			object[][] temp;
			int j,i,k;
			if(val.GetValue(0) is Array)
             {
             object arr = val.GetValue(0);
 						int length = ((Array)arr).Length;
             		temp=new object[val.Length][];
				for(i=0;i<val.Length;i++)
				{
						temp[i]=new object[length];
						arr = val.GetValue(i);
						if(arr==null)
						{
							for(k=0;k<length;k++)
								temp[i][k]=0d;
						}
						else
						{
						    Array arr1 = (Array)arr;
							for(j=0;j<length;j++)
	                     		temp[i][j]=ToNumeric(arr1.GetValue(j),dtConvFlag);
						}
						
				}
			}
			else
			{
				temp=new object[val.Length][];
				for(i=0;i<val.Length;i++)
				{
					temp[i] = new object[1];
					temp[i][0]=ToNumeric(val.GetValue(i),dtConvFlag);
				}
			}
			return temp;
		}
		/// <summary>
		/// Maps error kinds to the numbers 1 (Null) through 7 (NA), e.g. Div0 gives 2; null,
		/// non-error values and unlisted kinds yield the NA error instead.
		/// </summary>
		internal static object ErrorCodeToNumber(object val)
		{
			if(val==null)
				return ErrorValue.NA;
			if(val is ErrorValue)
			{
				switch((ErrorValue)val)
				{
					case ErrorValue.Div0:
						return 2d;
					case ErrorValue.NA:
						return 7d;
					case ErrorValue.Name:
						return 5d;
					case ErrorValue.Null:
						return 1d;
					case ErrorValue.Num:
						return 6d;
					case ErrorValue.Ref:
						return 4d;
					case ErrorValue.Value:
						return 3d;
					default:
						return ErrorValue.NA;
				}
			}
			return ErrorValue.NA;
		}

		internal static object IsOdd(object val,bool dtConvFlag)
		{
			val = FormulaHelpers.ConvertToDouble(val,dtConvFlag);
			if(val is ErrorValue)
				return val;
			// The cast truncates toward zero, so 3.7 tests as 3 (odd) and -2.5 as -2 (even); a
			// negative odd number gives remainder -1, which still counts as odd.
			int num = (int)(double)val;
			if(num % 2 == 0)
				return false;
			else
				return true;

		}
		internal static object IsEven(object val,bool dtConvFlag)
		{
			val = FormulaHelpers.ConvertToDouble(val,dtConvFlag);
			if(val is ErrorValue)
				return val;
			int num = (int)(double)val;
			if(num % 2 == 0)
				return true;
			else
				return false;
		}
		/// <summary>
		/// Marks non-text as true and text as false. A null scalar gives false, a null cell gives
		/// true, and a null row stays null in the result; every non-null row must itself be an
		/// array.
		/// </summary>
		internal static object NonTextMask(object value)
		{
			if (value == null)
				return false;
			if (value is System.Array)
			{
				System.Array arr = (System.Array)value;
				object [][]nUM1 = new object[arr.Length][];
				for (int yc = 0; yc < arr.Length; yc++)
				{
					if (arr.GetValue(yc) == null)
						continue;
					System.Array arr1 = (System.Array)arr.GetValue(yc);
					nUM1[yc] = new object [arr1.Length];
					for (int xc = 0; xc < arr1.Length; xc++)
					{
						if (arr1.GetValue(xc) == null)
							nUM1[yc][xc] = true;
						else
						{
							System.TypeCode typ = System.Type.GetTypeCode(arr1.GetValue(xc).GetType());
							if (typ == System.TypeCode.String)
								nUM1[yc][xc] = false;
							else
								nUM1[yc][xc] = true;
						}
					}
				}
				return nUM1;
			}
			else
			{
				System.TypeCode typ = System.Type.GetTypeCode(value.GetType());
				if (typ == System.TypeCode.String)
					return false;
				return true;
			}
		}

		/// <summary>
		/// Mirror of NonTextMask: text is true, while null scalars and null cells are false.
		/// </summary>
		internal static object TextMask(object value)
		{
			if (value == null)
				return false;
			if (value is System.Array)
			{
				System.Array arr = (System.Array)value;
				object [][] nUM1 = new object[arr.Length][];
				for (int yc = 0; yc < arr.Length; yc++)
				{
					if (arr.GetValue(yc) == null)
						continue;
					System.Array arr1 = (System.Array)arr.GetValue(yc);
					nUM1[yc] = new object [arr1.Length];
					for (int xc = 0; xc < arr1.Length; xc++)
					{
						if (arr1.GetValue(xc) == null)
							nUM1[yc][xc] = false;
						else
						{
							System.TypeCode typ = System.Type.GetTypeCode(arr1.GetValue(xc).GetType());
							if (typ == System.TypeCode.String)
								nUM1[yc][xc] = true;
							else
								nUM1[yc][xc] = false;
						}
					}
				}
				return nUM1;
			}
			else
			{
				System.TypeCode typ = System.Type.GetTypeCode(value.GetType());
				if (typ == System.TypeCode.String)
					return true;
				return false;
			}
		}
 	}
}
