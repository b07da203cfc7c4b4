/*
 * Encodes formula trees to bytes and builds small byte headers. Each call uses a FormulaEncoder
 * when metadata.IsModernLayout() is true and a FormulaCompiler otherwise. Both are created once in
 * the constructor from the same workbook and reused.
 */
using System;
using System.Runtime.CompilerServices;

namespace App.Rendering2
{
	internal class ImageEncoder
	{
		private Metadata7.Workbook2 metadata;

		private global::Formulas.FormulaCompiler compiler;

		private FormulaEncoding.FormulaEncoder encoder;

		internal ImageEncoder(Runtime2.Workbook2 workbook)
		{
			metadata = workbook.GetWorkbook();
			compiler = new global::Formulas.FormulaCompiler(workbook);
			encoder = new FormulaEncoding.FormulaEncoder(workbook);
		}

		[SpecialName]
		internal bool IsAlternateMode()
		{
			if (metadata.IsModernLayout())
			{
				return encoder.HasSkipFlag();
			}
			return compiler.NeedsRecalc();
		}

		internal byte[] EncodeRows(App.Charting.Expressions.FormulaNode node, Runtime2.Workbook2 workbook, Evaluation2.Cell cell, int row, int column, int options, cet.BorderStyle2 style, ayp.ArgumentClass argumentClass, bool isArray)
		{
			FormulaEncoding.FormulaEncoder activeEncoder;
			if (metadata.IsModernLayout())
			{
				activeEncoder = encoder;
				// The current cell is set and initialisation runs before encoding; the compiler
				// branch keeps the same order.
				activeEncoder.SetCurrentCell(cell);
				activeEncoder.Initialize(cell, row, column, options);
				return activeEncoder.EncodeFormula(node, style, argumentClass, isArray);
			}
			global::Formulas.FormulaCompiler activeCompiler = compiler;
			activeCompiler.SetCurrentCell(cell);
			activeCompiler.Begin(cell, row, column, options);
			return activeCompiler.Encode(node, style, argumentClass, isArray);
		}

		internal byte[] BuildHeader(byte kind, int offset, int length)
		{
			if (metadata.IsModernLayout())
			{
				// 15-byte header: byte 0 is 7, byte 4 is kind, bytes 5-8 hold offset and bytes
				// 9-10 the low two bytes of length, in BitConverter's machine order.
				byte[] header = new byte[15];
				header[0] = 7;
				header[4] = kind;
				Array.Copy(BitConverter.GetBytes(offset), 0, header, 5, 4);
				Array.Copy(BitConverter.GetBytes(length), 0, header, 9, 2);
				return header;
			}
			// The 7-byte header truncates: offset keeps two bytes and length one, so length 300 is
			// stored as 44.
			byte[] shortHeader = new byte[7];
			shortHeader[0] = 5;
			shortHeader[2] = kind;
			Array.Copy(BitConverter.GetBytes(offset), 0, shortHeader, 3, 2);
			shortHeader[5] = (byte)length;
			return shortHeader;
		}
	}
}
