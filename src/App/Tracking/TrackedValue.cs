using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Web;
using System.Management;


namespace App.Tracking
{
	internal class TrackedValue
	{
		/// <summary>
		/// Settings is created here so CopyFrom can copy into it rather than share the source's
		/// object.
		/// </summary>
		internal TrackedValue(string zLabel)
		{
			Text = zLabel;
			Settings = new Fills.ColorChoice(true);
		}
		
		
		internal void CopyFrom(TrackedValue mCadl)
		{
			Text = mCadl.Text;
			Settings.CopyFrom(mCadl.Settings);
		}
		

		internal string Text;
		
	
		internal Fills.ColorChoice Settings;
	}
}
