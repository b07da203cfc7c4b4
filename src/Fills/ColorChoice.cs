/*
 * Holds one color choice as a packed value, a packed kind byte and an optional list of
 * adjustments, and resolves it against a workbook. The low four bits of the kind byte select None,
 * Rgb, Theme, Indexed or Automatic, and bit 16 marks that transparency is kept as luminance items.
 * SetColor writes the kind and value, and ToColor reads them back, looking up theme and palette
 * colors and then applying the adjustment list. The comparison methods build on ColorKind, the low
 * 24 bits of the value and HasSameEffects, and each Not method mirrors its partner. Transparency
 * passes through the adjustment list in one of two encodings, chosen by the effects bit.
 */
using System;
using System.Drawing;

namespace Fills
{

	internal class ColorChoice
    {
        /// <summary>
        /// Only the low 24 bits are read; they hold an RGB value, a palette index or a theme index,
        /// depending on the kind. SetColor keeps the top byte.
        /// </summary>
        private uint m_dwColor;
        /// <summary>
        /// The low nibble is the kind as decoded by ColorKind (1 Rgb, 2 Theme, 3 Indexed, 4
        /// Automatic, anything else None), and bit 16 is the effects flag.
        /// </summary>
        private byte m_bType;
        /// <summary>
        /// Null and an empty list mean the same thing everywhere in this class; EffectList creates
        /// the list on demand.
        /// </summary>
        private Adjustments.AdjustmentList m_pSizeExList;

        /// <summary>
        /// The kind nibble starts at 0, so a new instance is None; the argument only sets the
        /// effects bit.
        /// </summary>
        internal ColorChoice(bool bEmpty)
        {
            SetUsesEffects(bEmpty);
        }

        /// <summary>
        /// None returns nCount. Automatic and Indexed return the stored low 24 bits at once, and
        /// bHasColor stays true. Rgb and Theme colors are resolved and looked up in the palette.
        /// Slots 8 to 63 are searched before slots 0 to 7, so if the same value sits in slots 3 and
        /// 10, the method returns 10.
        /// </summary>
        internal int FindPaletteIndex(Runtime2.Workbook2 pColorList, int nCount, out bool bHasColor)
        {
			bHasColor = true;
			switch (ColorKind())
			{
				  case ahc.ValueKind.None:
					return nCount;
				  case ahc.ValueKind.Automatic:
					return RgbValue();
				  case ahc.ValueKind.Indexed:
					return RgbValue();
			}

			// This is compared with IndexMap entries in the byte order ToBgrInt produces, not
			// ToRgb's.
			int nColor = ToBgrInt(pColorList.GetWorkbook());
			Colors3.ColorPalette pPalette = pColorList.GetPalette();

			for (int i = 8; i <= 63; i++)
			{
				int n = (int)pPalette.IndexMap()[i];
        		if (nColor == n)
					return i;
			}

			for (int i = 0; i < 8; i++)
			{
				int n = (int)pPalette.IndexMap()[i];
        		if (nColor == n)
					return i;
			}

        	bHasColor = false;
		    return nCount; //未找到
        }

        /// <summary>
        /// Matches FindPaletteIndex up to the final miss. There, instead of returning nCount, it
        /// returns the palette's nearest slot, with bHasColor still set to false.
        /// </summary>
        internal int FindPaletteIndexOrAdd(Runtime2.Workbook2 pColorList, int nCount, out bool bHasColor)
        {
			bHasColor = true;
			switch (ColorKind())
			{
				  case ahc.ValueKind.None:
					return nCount;
				  case ahc.ValueKind.Automatic:
					return RgbValue();
				  case ahc.ValueKind.Indexed:
					return RgbValue();
			}

			int nColor = ToBgrInt(pColorList.GetWorkbook());

			Colors3.ColorPalette pPalette = pColorList.GetPalette();

			for (int i = 8; i <= 63; i++)
			{
				int n = (int)pPalette.IndexMap()[i];
        		if (nColor == n)
					return i;
			}

			for (int i = 0; i < 8; i++)
			{
				int n = (int)pPalette.IndexMap()[i];
        		if (nColor == n)
					return i;
			}

        	bHasColor = false;  //未找到

		    return pPalette.FindNearestSlot(nColor);
        }

        /// <summary>
        /// True for both None and Automatic.
        /// </summary>
        internal bool IsAutomatic()
        {
            if (ColorKind() != ahc.ValueKind.None)
                return ColorKind() == ahc.ValueKind.Automatic;
            return true;
        }

        /// <summary>
        /// Clears only the kind nibble and leaves the effects bit and the stored value alone. The
        /// kind becomes Rgb, or None when bEmpty is set.
        /// </summary>
        internal void SetOpaque(bool bEmpty)
        {
            m_bType &= 240;
            if (!bEmpty)
                m_bType |= 1;
        }

        internal ahc.ValueKind ColorKind()
        {
            // Nibble values 5 to 15 have no kind of their own and are read as None.
            switch ((m_bType & 15))
            {
                case 0:
                    return ahc.ValueKind.None;
                case 1:
                    return ahc.ValueKind.Rgb;
                case 2:
                    return ahc.ValueKind.Theme;
                case 3:
                    return ahc.ValueKind.Indexed;
                case 4:
                    return ahc.ValueKind.Automatic;
                default:
                    return ahc.ValueKind.None;
            }
        }

        internal bool UsesEffects
        {
            get { return ((m_bType & 16) != 0); }
        }

        internal void SetUsesEffects(bool bExtend)
        {
            // 239 clears bit 16 alone, so the kind nibble is untouched.
            m_bType &= 239;
            if (bExtend)
                m_bType |= 16;
        }

        internal int RgbValue()
        {
            // Masks regardless of kind, so for Indexed and Theme it returns the index.
            return ((int)m_dwColor & 16777215);
        }

        /// <summary>
        /// None and Automatic give -1. Otherwise the low and high bytes of ToRgb are swapped, so
        /// 0x123456 becomes 0x563412.
        /// </summary>
        internal int ToBgrInt(Metadata7.Workbook2 pWorkBook)
        {
			int n = (m_bType & 15);

		    if (n == 0 || n == 4)
				return -1;

			int i = ToRgb(pWorkBook);
			int nRed = i & 255;
			int nGreen = (i & 65280) >> 8;
			int nBlue = (i & 16711680) >> 16;
            return (nRed << 16) + (nGreen << 8) + nBlue;
        }

        /// <summary>
        /// Rgb values pass through FromArgb(int) with their top byte masked off, so the alpha is 0.
        /// ToRgb drops the alpha anyway. For any kind that resolves to a color, a non-empty
        /// adjustment list is applied last, with the effects bit passed along.
        /// </summary>
        internal Color ToColor(Metadata7.Workbook2 pWorkBook)
        {
        	switch (ColorKind())
        	{
        		  case ahc.ValueKind.None:
        	  	   return Color.Empty;
        		  case ahc.ValueKind.Automatic:
        	  	   return Color.Empty;
        	}
			Color pColor = Color.Empty;
        	int i = (int)m_dwColor & 16777215;
			switch ((m_bType & 15))
        	{
        		  case 0:
					  return Color.Empty;
        		  case 1:
					  pColor = Color.FromArgb(i);break;
  				  case 2:
					  pColor = pWorkBook.kec.GetColor(i);break;
  				  case 3:
					  pColor = pWorkBook.Worksheets().GetPalette().GetColorAt(i);break;
  				  case 4:
					  return Color.Empty;
   			}
       	 	if ((m_pSizeExList != null) && m_pSizeExList.Count != 0)
            	return  m_pSizeExList.ApplyAdjustments(pColor, UsesEffects);
			return pColor;
        }

        /// <summary>
        /// 返回颜色的RGB值
        /// </summary>
        internal int ToRgb(Metadata7.Workbook2 pWorkBook)
        {
            // None and Automatic resolve to Color.Empty, whose ToArgb is 0, so they give 0.
            return (ToColor(pWorkBook).ToArgb() & 16777215);
        }

        internal void ClearEffects()
        {
            // The next EffectList call starts a fresh empty list.
            m_pSizeExList = null;
        }

        /// <summary>
        /// The kind nibble and the low 24 bits are cleared first, while the top byte and the
        /// effects bit stay. nColor is ORed in unmasked, so any bits above its low 24 merge into
        /// the kept top byte. With None the value is still written and the kind stays 0. A kind not
        /// listed leaves only the top byte.
        /// </summary>
        internal void SetColor(ahc.ValueKind type, int nColor)
        {
            m_bType &= 240;
            m_dwColor &= 0xFF000000;
            switch (type)
            {
                case ahc.ValueKind.None:
                    m_dwColor |= (uint)nColor; return ;

                case ahc.ValueKind.Automatic:
                    m_dwColor |= (uint)nColor;
                    m_bType |= 4;
                    break;


                case ahc.ValueKind.Rgb:
                    m_dwColor |= (uint)nColor;
                    m_bType |= 1;
                    break;


                case ahc.ValueKind.Indexed:
                    m_dwColor |= (uint)nColor;
                    m_bType |= 3;
                    break;

                case ahc.ValueKind.Theme:
                    m_dwColor |= (uint)nColor;
                    m_bType |= 2;
                    break;
                default:break;
            }

        }

        //比较两个颜色是否相等
        internal bool IsEquivalentTo(ColorChoice pColor)
        {
        	// None and Automatic count as equal to each other. After that, the kind, the raw low
        	// 24 bits and the effects must all agree, so an Rgb color and an Indexed color showing
        	// the same shade are not equivalent here.
        	if (IsAutomatic())
        		return pColor.IsAutomatic();

            if (pColor.IsAutomatic())
                return false;

            if (ColorKind() != pColor.ColorKind())
        		return false;

            if ((m_dwColor & 16777215) != (pColor.m_dwColor & 16777215))
                return false;

			return  HasSameEffects(pColor);
        }

        /// <summary>
        /// Unlike IsEquivalentTo, this method resolves across Rgb and Indexed through each side's
        /// own workbook. ToRgb includes each side's adjustments, so effects take part through the
        /// resolved color.
        /// </summary>
        internal bool IsEquivalentWithin(ColorChoice pColor, Metadata7.Workbook2 pWorkBook,
            Metadata7.Workbook2 pColorWorkBook)
        {
            ahc.ValueKind nType = ColorKind();
            ahc.ValueKind nOtherType = pColor.ColorKind();

            switch (nType)
            {
                case ahc.ValueKind.None:
                case ahc.ValueKind.Automatic:
                    return nOtherType == ahc.ValueKind.None || nOtherType == ahc.ValueKind.Automatic;

                case ahc.ValueKind.Rgb:
                    switch (nOtherType)
                    {
                        case ahc.ValueKind.Rgb:
                            if ((m_dwColor & 16777215) != (pColor.m_dwColor & 16777215))
                                return false;
                            return HasSameEffects(pColor);
                        case ahc.ValueKind.Indexed:
                            return ToRgb(pWorkBook) == pColor.ToRgb(pColorWorkBook);
                        default:
                            return false;
                    }

                case ahc.ValueKind.Indexed:
                    switch (nOtherType)
                    {
                        case ahc.ValueKind.Rgb:
                            return ToRgb(pWorkBook) == pColor.ToRgb(pColorWorkBook);
                        case ahc.ValueKind.Indexed:
                            // For the same workbook object the indices are compared directly; for
                            // different workbooks the resolved colors are compared.
                            if ((object)pWorkBook == (object)pColorWorkBook)
                                return ((m_dwColor & 16777215) == (pColor.m_dwColor & 16777215));
                            return ToRgb(pWorkBook) == pColor.ToRgb(pColorWorkBook);
                        default:
                            return false;
                    }

                case ahc.ValueKind.Theme:
                    if (nOtherType != ahc.ValueKind.Theme)
                        return false;
                    if ((m_dwColor & 16777215) != (pColor.m_dwColor & 16777215))
                        return false;
                    return HasSameEffects(pColor);

                // ColorKind only yields the five kinds handled above, so this arm is not reached.
                default:
                    return true;
            }
        }

        /// <summary>
        /// A null list and an empty list match each other. A non-empty list matches only a
        /// non-empty list, as decided by MatchesList.
        /// </summary>
        internal bool HasSameEffects(ColorChoice pColor)
        {
            if (m_pSizeExList != null && m_pSizeExList.Count != 0)
            {
                if (pColor.m_pSizeExList != null && pColor.m_pSizeExList.Count != 0)
                    return m_pSizeExList.MatchesList(pColor.m_pSizeExList);
                return false;
            }
            if (pColor.m_pSizeExList != null)
                return pColor.m_pSizeExList.Count == 0;
            return true;
        }

        /// <summary>
        /// An automatic choice matches an empty pColor and otherwise requires pColor to equal
        /// pDefaultColor through Color's ==. Color's == also compares known-color names, not only
        /// ARGB. A resolved choice compares RGB only, ignoring alpha, and an empty pColor is
        /// replaced by the default.
        /// </summary>
        internal bool MatchesColor(Color pColor, Color pDefaultColor, Metadata7.Workbook2 pWorkBook)
        {
            if (IsAutomatic())
            {
                if (!pColor.IsEmpty)
                    return pColor == pDefaultColor;
                return true;
            }

            Color pMyColor = ToColor(pWorkBook);
            if (pColor.IsEmpty)
                return (pMyColor.ToArgb() & 16777215) == (pDefaultColor.ToArgb() & 16777215);
            return (pMyColor.ToArgb() & 16777215) == (pColor.ToArgb() & 16777215);
        }

        /// <summary>
        /// This is the exact negation of IsEquivalentTo and has to be changed in step with it.
        /// </summary>
        internal bool IsNotEquivalentTo(ColorChoice pColor)
        {
        	if (IsAutomatic())
        		return !pColor.IsAutomatic();

            if (pColor.IsAutomatic())
                return true;

            if (ColorKind() != pColor.ColorKind())
        		return true;

            if ((m_dwColor & 16777215) != (pColor.m_dwColor & 16777215))
                return true;

			return  !HasSameEffects(pColor);
        }

        /// <summary>
        /// This is the exact negation of IsEquivalentWithin, arm for arm, so the two methods have
        /// to change together.
        /// </summary>
        internal bool IsNotEquivalentWithin(ColorChoice pColor, Metadata7.Workbook2 pWorkBook,
            Metadata7.Workbook2 pColorWorkBook)
        {
            ahc.ValueKind nType = ColorKind();
            ahc.ValueKind nOtherType = pColor.ColorKind();

            switch (nType)
            {
                case ahc.ValueKind.None:
                case ahc.ValueKind.Automatic:
                    return !(nOtherType == ahc.ValueKind.None || nOtherType == ahc.ValueKind.Automatic);

                case ahc.ValueKind.Rgb:
                    switch (nOtherType)
                    {
                        case ahc.ValueKind.Rgb:
                            if ((m_dwColor & 16777215) != (pColor.m_dwColor & 16777215))
                                return true;
                            return !HasSameEffects(pColor);
                        case ahc.ValueKind.Indexed:
                            return ToRgb(pWorkBook) != pColor.ToRgb(pColorWorkBook);
                        default:
                            return true;
                    }

                case ahc.ValueKind.Indexed:
                    switch (nOtherType)
                    {
                        case ahc.ValueKind.Rgb:
                            return ToRgb(pWorkBook) != pColor.ToRgb(pColorWorkBook);
                        case ahc.ValueKind.Indexed:
                            if ((object)pWorkBook == (object)pColorWorkBook)
                                return ((m_dwColor & 16777215) != (pColor.m_dwColor & 16777215));
                            return ToRgb(pWorkBook) != pColor.ToRgb(pColorWorkBook);
                        default:
                            return true;
                    }

                case ahc.ValueKind.Theme:
                    if (nOtherType != ahc.ValueKind.Theme)
                        return true;
                    if ((m_dwColor & 16777215) != (pColor.m_dwColor & 16777215))
                        return true;
                    return !HasSameEffects(pColor);

                default:
                    return false;
            }
        }

        internal double Transparency()
        {
            // A null list gives 0 without creating one.
            if (m_pSizeExList == null) return 0;

            if (UsesEffects)
                return ReadTransparency();

            // Without the effects bit, transparency is a single Transparency item scaled by
            // 100000, so an amount of 25000 reads as 0.25.
            return EffectList().GetAmount(bar.AdjustmentKind.Transparency) / 100000f;
        }

        internal void Transparency(double value)
        {
            if (UsesEffects)
            {
                ApplyTransparency(value);
                return;
            }

            // The value is rounded to the nearest unit, so 0.25 stores 25000. EffectList creates
            // the list if it is missing.
            EffectList().SetOperation(bar.AdjustmentKind.Transparency, (int)(value * 100000d + 0.5));
        }

        /// <summary>
        /// Only two shapes are recognized. The first is one LuminanceModulation item, read as
        /// (Amount - PercentUnit) / PercentUnit, which is negative when Amount is below
        /// PercentUnit. The second is a LuminanceModulation and a LuminanceOffset item that sum to
        /// PercentUnit, read as (PercentUnit - modulation) / PercentUnit. Any other list reads as
        /// 0.
        /// </summary>
        internal double ReadTransparency()
        {
            Adjustments.AdjustmentList pMySizeExList = EffectList();

            if (pMySizeExList.Count == 1)
            {
                AdjustmentItems.AdjustmentItem pCurSizeExItem = pMySizeExList.GetItem(0);
                if (pCurSizeExItem.Kind != bar.AdjustmentKind.LuminanceModulation)
                    return 0;
                return (pCurSizeExItem.Amount - DateSystem.DateConstants.PercentUnit) * 1.0 / DateSystem.DateConstants.PercentUnit;
            }

            if (pMySizeExList.Count != 2)
                return 0;

            AdjustmentItems.AdjustmentItem pLumModItem = null;
            AdjustmentItems.AdjustmentItem pLumOffItem = null;

            for (int i = 0; i < pMySizeExList.Count; i++)
            {
                AdjustmentItems.AdjustmentItem pCurSizeExItem = pMySizeExList.GetItem(i);
                if (pCurSizeExItem.Kind == bar.AdjustmentKind.LuminanceModulation)
                    pLumModItem = pCurSizeExItem;
                else if (pCurSizeExItem.Kind == bar.AdjustmentKind.LuminanceOffset)
                    pLumOffItem = pCurSizeExItem;
            }

            // With two items of the same kind, one of these stays null and the result is 0.
            if (pLumModItem != null && pLumOffItem != null &&
                pLumModItem.Amount + pLumOffItem.Amount == DateSystem.DateConstants.PercentUnit)
                return (DateSystem.DateConstants.PercentUnit - pLumModItem.Amount) * 1.0 / DateSystem.DateConstants.PercentUnit;

            return 0;
        }

		/// <summary>
		/// Sets the effects bit so later reads go through ReadTransparency. It first removes every
		/// brightness, contrast, luminance, alpha-inverse and transparency item. A positive value
		/// adds a modulation and an offset: 0.25 gives 75000 and 25000. A negative value adds only
		/// a modulation: -0.4 gives 60000. Zero leaves the list with those items removed.
		/// </summary>
		internal void ApplyTransparency(double pValue)
		{
			SetUsesEffects(true);
			Adjustments.AdjustmentList pMySizeExList = EffectList();

			for (int i = 0; i < pMySizeExList.Count; i++)
			{
				AdjustmentItems.AdjustmentItem pSizeEx = pMySizeExList.GetItem(i);
				if (pSizeEx.Kind == bar.AdjustmentKind.Brightness || pSizeEx.Kind == bar.AdjustmentKind.Contrast ||
					pSizeEx.Kind == bar.AdjustmentKind.LuminanceModulation || pSizeEx.Kind == bar.AdjustmentKind.LuminanceOffset ||
					pSizeEx.Kind == bar.AdjustmentKind.AlphaInverse || pSizeEx.Kind == bar.AdjustmentKind.Transparency)
					pMySizeExList.RemoveAt(i--);
			}

			if (pValue == 0)
				return;

			if (pValue > 0)
			{
				pMySizeExList.AddOperation(bar.AdjustmentKind.LuminanceModulation, 100000 - (int)(pValue * 100000d));
				pMySizeExList.AddOperation(bar.AdjustmentKind.LuminanceOffset, (int)(pValue * 100000d));
				return;
			}

            pMySizeExList.AddOperation(bar.AdjustmentKind.LuminanceModulation,
                100000 - (int)(System.Math.Abs(pValue) * 100000d));
		}

		/// <summary>
		/// May return null; EffectList() creates the list on first use.
		/// </summary>
		internal Adjustments.AdjustmentList Effects() { return m_pSizeExList; }

		internal Adjustments.AdjustmentList EffectList()
		{
			if (m_pSizeExList == null)
				m_pSizeExList = new Adjustments.AdjustmentList();
			return m_pSizeExList;
		}

		internal void CopyFrom(ColorChoice pSource)
		{
			// The kind byte is copied whole, so the effects bit comes along with the kind.
			m_dwColor = pSource.m_dwColor;
        	m_bType = pSource.m_bType;

			if (pSource.m_pSizeExList != null)
			{
          		// A new list receives the source's items, so adding or removing items on one
          		// choice does not change the other's list.
          		m_pSizeExList = new Adjustments.AdjustmentList();
	        	m_pSizeExList.AppendAll(pSource.m_pSizeExList);
			}
			else
			   m_pSizeExList = null;
		}

		// Other code calls several members above by other names; each one below only forwards.

		internal void Set(ahc.ValueKind type, int nColor) { SetColor(type, nColor); }

		// IsEquivalentTo follows SetColor (SetColor) as IsEquivalentTo follows SetColor in this class.

		internal ahc.ValueKind Kind() { return ColorKind(); }

		/// <summary>
		/// Returns IsAutomatic, so it is true for None as well as Automatic.
		/// </summary>
		internal bool GetCharset() { return IsAutomatic(); }

		/// <summary>
		/// True while no color is set at all (kind None).
		/// </summary>
		internal bool IsEmpty() { return ColorKind() == ahc.ValueKind.None; }

		/// <summary>
		/// ToBgrInt by the name the element renderer calls it by (red in the low byte).
		/// </summary>
		internal int Resolve(Metadata7.Workbook2 pWorkBook) { return ToBgrInt(pWorkBook); }
    }
}
