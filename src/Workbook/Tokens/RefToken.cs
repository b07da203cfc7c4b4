/*
 * Holds one sheet reference read from a formula: its encoded bytes, the sheet names, and the
 * inclusive first and last row and column with their relative flags. SetFormula encodes text into
 * FormulaBytes, and ResolveFormula hands those bytes to ProviderDispatcher. GetCellValues resolves
 * first and then reads cell values from the sheet named in SheetRef.
 */
using System;
using System.Web;

namespace Workbook.Tokens
{
	internal class RefToken
	{
		internal byte[] FormulaBytes;
		internal String SheetName, SheetRef;
		internal int FirstRow, FirstCol;
		internal int LastRow, LastCol;
		internal bool RowRelative, RowRelativeEnd;
		internal bool ColRelative, ColRelativeEnd;
		internal Spreadsheet3.Sheet Owner;
		internal RefToken(Spreadsheet3.Sheet ap)
		{
			Owner = ap;
		}
		internal string GetFormula()
		{
			return Owner.Book().GetFormulaDecoder().DecodeBlock(-1, -1, FormulaBytes, 0, 0, false);
		}
		/// <summary>
		/// Text with ':' but no '!' gets the owning sheet's name and '!' placed in front, so an
		/// unqualified range such as A1:B3 is tied to this sheet. The text is then encoded with a
		/// leading '='.
		/// </summary>
		internal void SetFormula(String typeMin)
		{
			String typeMin2 = typeMin;
			if (typeMin.StartsWith("="))
			{
				typeMin2 = typeMin2.Substring(1);
			}
			if (typeMin.IndexOf(':') != -1 && typeMin.IndexOf('!') == -1)
			{
				typeMin2 = Config2.FeatureFlags.atbh(520494) + Owner.Name() + ("!") + typeMin2;
			}
			FormulaBytes = Owner.Book().GetFormulaService().EvaluateToBytes("=" + typeMin2, 0, 0, default(ayp.ArgumentClass), default(cet.BorderStyle2), false, true);
		}
		/// <summary>
		/// A single-row reference yields one point per column. Any other reference yields one point
		/// per row, down FirstCol only, so B2:D5 gives four points from column B. Missing cells
		/// become Empty points with no value.
		/// </summary>
		internal DataPoints.DataPoint[] GetCellValues()
		{
			ResolveFormula();
			Spreadsheet5.Worksheet2 sheet = Owner.Book().FindSheet(SheetRef).SheetData();
			DataPoints.DataPoint[] points;
			if (FirstRow == LastRow)
			{
				points = new DataPoints.DataPoint[LastCol - FirstCol + 1];
				for (int i = 0; i < points.Length; i++)
				{
					Evaluation2.Cell cell = sheet.FindCell(FirstRow, i + FirstCol);
					DataPoints.DataPoint point = new DataPoints.DataPoint();
					points[i] = point;
					if (cell == null)
					{
						point.DrawDirection = Cells4.CellKind.Empty;
					}
					else
					{
						point.DrawDirection = cell.GetValueKind();
						point.Value = cell.GetValueForFormat();
					}
				}
			}
			else
			{
				points = new DataPoints.DataPoint[LastRow - FirstRow + 1];
				for (int i = 0; i < points.Length; i++)
				{
					Evaluation2.Cell cell = sheet.FindCell(FirstRow + i, FirstCol);
					DataPoints.DataPoint point = new DataPoints.DataPoint();
					points[i] = point;
					if (cell == null)
					{
						point.DrawDirection = Cells4.CellKind.Empty;
					}
					else
					{
						point.DrawDirection = cell.GetValueKind();
						point.Value = cell.GetValueForFormat();
					}
				}
			}
			return points;
		}
		/// <summary>
		/// Passes -1 as offset, the convention in FormulaTokenCodec for data that carries a
		/// two-byte length prefix.
		/// </summary>
		internal void ResolveFormula() => App.Crypto.ProviderDispatcher.ValidateEntry(Owner.Book(), this, FormulaBytes, -1);
	}
}
