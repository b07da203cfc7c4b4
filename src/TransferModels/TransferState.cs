/*
 * Bundles a cell style's fill in one of two forms, theme lighting or plain placement. FromActor
 * assigns only one of them, chosen by whether the style uses theme colors, and leaves the other
 * null. StatesEqual treats two nulls as equal. Otherwise it requires both Placement and Lighting
 * to match under their own null-aware comparers.
 */
namespace TransferModels
{
	internal class TransferState
	{
		/// <summary>
		/// Revision is neither set by FromActor nor compared by StatesEqual.
		/// </summary>
		internal int Revision;
		internal global::Placement.PlacementInfo Placement;
		internal global::Lighting.LightSettings Lighting;

		/// <summary>
		/// The plain fill (akhg) and the theme lighting (akhh) under the names the style readers use.
		/// </summary>
		internal global::Placement.PlacementInfo akhg
		{
			get { return Placement; }
		}

		internal global::Lighting.LightSettings akhh
		{
			get { return Lighting; }
		}
		internal static TransferModels.TransferState FromActor(Formatting3.CellStyle style)
		{
			TransferModels.TransferState state = new TransferModels.TransferState();
			if (style.UsesThemeColors())
			{
				state.Lighting = global::Lighting.LightSettings.FromActor(style);
			}
			else
			{
				state.Placement = global::Placement.PlacementInfo.FromActor(style);
			}
			return state;
		}
		internal static bool StatesEqual(TransferModels.TransferState left, TransferModels.TransferState right)
		{
			if (left == null && right == null)
			{
				return true;
			}
			if (left != null && right != null)
			{
				return global::Placement.PlacementInfo.InfoEqual(left.Placement, right.Placement) && global::Lighting.LightSettings.SettingsEqual(left.Lighting, right.Lighting);
			}
			return false;
		}
	}
}
