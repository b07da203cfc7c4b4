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

		/// <summary>
		/// The reference index text (Index) and its colour (ColorRef, Color) under the names the
		/// shape readers and writers use. Setting Color copies into Settings, as CopyFrom does.
		/// </summary>
		internal string Index
		{
			get { return Text; }
			set { Text = value; }
		}

		internal string Flag
		{
			get { return Text; }
		}

		internal Fills.ColorChoice ColorValue
		{
			get { return Settings; }
		}

		internal Fills.ColorChoice adzt
		{
			get { return Settings; }
		}

		internal Fills.ColorChoice ColorRef
		{
			get { return Settings; }
		}

		internal Fills.ColorChoice Color
		{
			get { return Settings; }
			set
			{
				if (value == null)
				{
					Settings = new Fills.ColorChoice(true);
				}
				else
				{
					Settings.CopyFrom(value);
				}
			}
		}
	}
}
