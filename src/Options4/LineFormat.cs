/*
 * Drawing object of item kind 1 whose line settings are stored as integers in its layout's
 * ComplexData, under properties 464 to 469. Each accessor casts the integer to or from its enum
 * type. Getters and setters pair by property number, not by declaration order: line style 464,
 * head style 465, line cap 466, line join 467, head cap 468, tail join 469.
 */
namespace Options4
{
	[System.Runtime.InteropServices.ComVisible(true)]
	public class LineFormat : bwf.DrawingObject
	{
		internal LineFormat(gl.ItemList drawingDoc)
			: base(drawingDoc, (bwq.ItemKind)0x1, drawingDoc)
		{
		}
			
		internal void CopyFrom(LineFormat rr, Display2.DisplayState rt)
		{
			CopyBaseFrom(rr, rt);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public ni.AlignMode GetLineStyle()
		{

			// When unset, 464 and 465 read as 0, while 466 to 469 read as 1, so a value other than
			// these defaults appears only after a setter has run.
			return (ni.AlignMode)GetLayout().ComplexData.GetInt(464, 0);
                
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void SetLineStyle(ni.AlignMode value)
		{

			GetLayout().ComplexData.SetEntry(464, 0, (int)value);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public akf.AnchorKind GetLineCap()
		{
			return (akf.AnchorKind)GetLayout().ComplexData.GetInt(466, 1);

		}

		[System.Runtime.CompilerServices.SpecialName]
		public void SetLineCap(akf.AnchorKind value)
		{
			GetLayout().ComplexData.SetEntry(466, 0, (int)value);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public azv.FillMode2 GetLineJoin()
		{
			return (azv.FillMode2)GetLayout().ComplexData.GetInt(467, 1);

		}

		[System.Runtime.CompilerServices.SpecialName]
		public void SetLineJoin(azv.FillMode2 value)
		{
			GetLayout().ComplexData.SetEntry(467, 0, (int)value);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public ni.AlignMode GetHeadStyle()
		{
			// Every setter writes with type 0, whatever default the matching getter uses.
			return (ni.AlignMode)GetLayout().ComplexData.GetInt(465, 0);

		}

		[System.Runtime.CompilerServices.SpecialName]
		public void SetHeadStyle(ni.AlignMode value)
		{
			GetLayout().ComplexData.SetEntry(465, 0, (int)value);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public akf.AnchorKind GetHeadCap()
		{
			return (akf.AnchorKind)GetLayout().ComplexData.GetInt(468, 1);

		}

		[System.Runtime.CompilerServices.SpecialName]
		public void SetHeadCap(akf.AnchorKind value)
		{
			GetLayout().ComplexData.SetEntry(468, 0, (int)value);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public azv.FillMode2 GetTailJoin()
		{
			return (azv.FillMode2)GetLayout().ComplexData.GetInt(469, 1);

		}

		[System.Runtime.CompilerServices.SpecialName]
		public void SetTailJoin(azv.FillMode2 value)
		{
			GetLayout().ComplexData.SetEntry(469, 0, (int)value);
		}
	}
}
