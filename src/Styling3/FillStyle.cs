/*
 * Holds a fill colour with an automatic flag, two text labels and an attribute bag of effects.
 * Setting a colour through SetColor clears the automatic flag, while assigning Tint directly
 * leaves the flag as it was.
 */
using System.Drawing;

namespace Styling3
{
	internal class FillStyle
	{
		#region Constructors

		#region FillStyle()
		public FillStyle()
		{
			Runtime3.Bootstrap.SLV0fFIsptsZtjvFft17();
			Tint = Color.Empty;
			Effects = new aos.AttributeBag();
		}
		#endregion //FillStyle()

		#endregion //Constructors

		#region Fields

		private bool     automatic   = false;
		internal Color Tint    = Color.Empty;
		internal string Label = null;
		internal string Caption  = null;
		internal aos.AttributeBag Effects = null;
		#endregion //Fields

		#region Properties

		#region GetColor
		internal Color GetColor()
		{
			return this.Tint;
		}

		internal void SetColor(Color value)
		{
			this.Tint = value;
			// An explicit colour always turns the automatic flag off; SetAutomatic(true)
			// afterwards turns it back on.
			this.automatic = false;
		}
		#endregion //GetColor

		#region GetAutomatic
		internal bool GetAutomatic()
		{
			return this.automatic;
		}

		internal void SetAutomatic(bool value)
		{
			this.automatic = value;
		}
		#endregion //GetAutomatic

		#endregion //Properties
	}
}
