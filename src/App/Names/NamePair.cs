/*
 * Holds a name and a value string; CopyFrom copies both from another pair, which must not be null.
 */
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Web;
using System.Management;


namespace App.Names
{
	internal class NamePair
	{
		public NamePair()
		{
		}
	
	
		public void CopyFrom(NamePair zTmpFile)
		{
			Name = zTmpFile.Name;
			Value = zTmpFile.Value;
		}
	

		public string Name;
		
		public string Value;
	}
}
