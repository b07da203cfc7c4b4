/*
 * Translates a 16-bit code into an assembly kind: 4096 to 4105 map to Report1 to Report10, and
 * 4106 to 4115 map to Table1 to Table10.
 */
using System.Windows.Forms;

namespace App.Codes
{
	internal class CodeMapper
	{
		/// <summary>
		/// 4116 and every unlisted code give Classic, and only 4117 gives None; for example, 4118
		/// and 0 both yield Classic.
		/// </summary>
		internal static States.AssemblyKind MapCode(ushort code)
		{
			return code switch
			{
				4096 => States.AssemblyKind.Report1, 
				4097 => States.AssemblyKind.Report2, 
				4098 => States.AssemblyKind.Report3, 
				4099 => States.AssemblyKind.Report4, 
				4100 => States.AssemblyKind.Report5, 
				4101 => States.AssemblyKind.Report6, 
				4102 => States.AssemblyKind.Report7, 
				4103 => States.AssemblyKind.Report8, 
				4104 => States.AssemblyKind.Report9, 
				4105 => States.AssemblyKind.Report10, 
				4106 => States.AssemblyKind.Table1, 
				4107 => States.AssemblyKind.Table2, 
				4108 => States.AssemblyKind.Table3, 
				4109 => States.AssemblyKind.Table4, 
				4110 => States.AssemblyKind.Table5, 
				4111 => States.AssemblyKind.Table6, 
				4112 => States.AssemblyKind.Table7, 
				4113 => States.AssemblyKind.Table8, 
				4114 => States.AssemblyKind.Table9, 
				4115 => States.AssemblyKind.Table10, 
				4116 => States.AssemblyKind.Classic, 
				4117 => States.AssemblyKind.None, 
				_ => States.AssemblyKind.Classic, 
			};
		}

		public CodeMapper()
		{
		}
	}
}
