/*
 * Holds the locked and hidden protection settings of a style, with IsEnabled mapped to locked and
 * IsActive to hidden in both WriteTo and Read.
 */
namespace App.Options2
{
    internal class StatusFlags
    {
        internal bool IsEnabled = true;
        internal bool IsActive = false;
        internal bool MatchesFlags(StatusFlags other)
        {
            return (IsEnabled == other.IsEnabled && IsActive == other.IsActive);
        }

        internal void WriteTo(Formatting3.CellStyle style)
        {
            style.SetLocked(IsEnabled);
            style.SetHidden(IsActive);
        }
        internal static StatusFlags Read(Formatting3.CellStyle style)
        {
            // Returns null only when neither the style nor its parent has protection set; if only
            // the parent has it, the values still come from the style.
            if (style.IsProtectionSet() == false)
            {
                Formatting3.CellStyle parent = style.ParentStyle();
                if (parent == null || parent.IsProtectionSet() == false)
                    return null;
            }
            StatusFlags flags = new StatusFlags();
            flags.IsEnabled = style.IsLocked();
            flags.IsActive = style.IsHidden();
            return flags;
        }
    }
}
