/*
 * Holds one chart input: a raw Value that the renderers convert with Convert.ToSingle, and a cell
 * kind whose text form, returned by ToString, is read from configuration for each listed kind.
 */
using System.Windows.Forms;
using System.Resources;

using Worksheets;
using gt;
using Plotting;

namespace DataPoints
{
internal class DataPoint
{
public object Value;

/// <summary>
/// The same value, by the name the line sparkline reads it with.
/// </summary>
internal object anrc => Value;


public Cells4.CellKind DrawDirection;// X-MarginDrawDirection

public override string ToString()
{
string text = "";
// Any kind not listed returns the empty string set above, which the renderers compare against a
// configured string.
switch (DrawDirection)
{
  case Cells4.CellKind.DrawLeft:
    text = Config2.FeatureFlags.GetString(539470);
    break;
  case Cells4.CellKind.CenterLeft:
    text = Config2.FeatureFlags.GetString(539486);
    break;
  case Cells4.CellKind.CenterCenter:
    text = Config2.FeatureFlags.GetString(539510);
    break;
  case Cells4.CellKind.CenterRight:
    text = Config2.FeatureFlags.GetString(539528);
    break;
  case Cells4.CellKind.DrawRight:
    text = Config2.FeatureFlags.GetString(539544);
    break;
  case Cells4.CellKind.LeftRight:
    text = Config2.FeatureFlags.GetString(539566);
    break;
  case Cells4.CellKind.RightLeft:
    text = Config2.FeatureFlags.GetString(539586);
    break;
}
return text;
} } } 
