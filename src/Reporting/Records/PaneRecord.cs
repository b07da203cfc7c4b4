/*
 * Builds the 8-byte payload of record 168: the rule index as four bytes at offset 0, and byte 4
 * set to 1 when the rule is enabled.
 */
using System;
using CellStyleRule = CellStyleRules.CellStyleRule;
using PacketBase = bpa.PacketBase;

namespace Reporting.Records
{
	internal class PaneRecord : PacketBase
	{
		internal PaneRecord()
		{
			this.lht = 168;
		}

		internal void WritePaneInfo(CellStyleRule rule)
		{
			this.lhs = new byte[8];
			Array.Copy(BitConverter.GetBytes(rule.GetRuleIndex()), 0, this.lhs, 0, 4);
			if (rule.IsEnabled())
			{
				this.lhs[4] = 1;
			}
		}
	}
}
