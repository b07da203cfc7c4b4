using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Web;
using System.Management;
using App.Tracking;


namespace App.Outline
{
	internal class OutlineSettings
	{
		/// <summary>
		/// The four style references of a shape owned by owner, each starting at index 0 (no
		/// theme style) with an empty colour; a reader then fills them in.
		/// </summary>
		internal OutlineSettings(object owner)
		{
			ValueOne = new TrackedValue("0");
			ValueTwo = new TrackedValue("0");
			ValueThree = new TrackedValue("0");
			ValueFour = new TrackedValue("0");
		}

		/// <summary>
		/// ValueOne.Text picks the width. 0 gives 0, values above 1 give 25400, and anything else,
		/// negatives included, gives 9525.
		/// </summary>
		internal int ComputeLineWidth(bwf.DrawingObject appInf)
		{
			int lineStyle = Converters2.EnumTextMapper.ParseInt(ValueOne.Text);
			if (lineStyle == 0)
			{
				return 0;
			}
			if (lineStyle > 1)
			{
				return 25400;
			}
			return 9525;
		}
		
		
		/// <summary>
		/// Copies into the existing TrackedValue objects, so all four must be set on both sides.
		/// </summary>
		internal void CopyFrom(OutlineSettings mCta)
		{
			ValueOne.CopyFrom(mCta.ValueOne);
			ValueTwo.CopyFrom(mCta.ValueTwo);
			ValueThree.CopyFrom(mCta.ValueThree);
			ValueFour.CopyFrom(mCta.ValueFour);
		}
		

		internal TrackedValue ValueOne;
		
	
		internal TrackedValue ValueTwo;
		
	
		internal TrackedValue ValueThree;
		
	
		internal TrackedValue ValueFour;

		// The references are line (ValueOne), font (ValueTwo), fill (ValueThree) and effect
		// (ValueFour), as the shape writer orders them. The names below are the ones the
		// renderers use.
		internal TrackedValue Background
		{
			get { return ValueThree; }
		}

		internal TrackedValue adzo
		{
			get { return ValueThree; }
		}
	}
}
