/*
 * Holds gradient fill parameters for a cell style and converts between them and the style's theme
 * settings. FromActor reads the style's gradient kind and tint into stop weights, endpoint colors
 * and either an angle or four shading values. ApplyLighting maps the angle or shading values back
 * to a kind and variant and applies them with the first two endpoints. SettingsEqual compares two
 * instances field by field, including both arrays. Each static method first checks its own feature
 * flag and short-circuits when that flag is enabled.
 */
using System;
namespace Lighting
{
	/// <summary>
	/// The arrays run in parallel wherever both are used: Weights[i] is the position of
	/// Endpoints[i].
	/// </summary>
	internal class LightSettings
	{
		internal double Ambient;
		internal double Diffuse;
		internal double Intensity;
		internal double Specular;
		/// <summary>
		/// Compared by string value with configured texts. FromActor sets it only for the center
		/// and corner kinds.
		/// </summary>
		internal string ModelKind;
		/// <summary>
		/// The mapping code recognizes only 0, 45, 90, 135, 180, 225, 270 and 315.
		/// </summary>
		internal int AngleDegrees;
		internal double[] Weights;
		internal Fills.ColorChoice[] Endpoints;
		/// <summary>
		/// Two nulls are equal and a single null is not. Doubles are compared with ==, so a NaN
		/// field never matches.
		/// </summary>
		internal static bool SettingsEqual(Lighting.LightSettings left, Lighting.LightSettings right)
		{
			if (Config2.FeatureFlags.IsEnabled(17924))
			{
				return false;
			}
			if (left == null && right == null)
			{
				return true;
			}
			if (left != null && right != null)
			{
				if (left.Ambient != right.Ambient)
				{
					return false;
				}
				if (left.Diffuse != right.Diffuse)
				{
					return false;
				}
				if (left.Intensity != right.Intensity)
				{
					return false;
				}
				if (left.Specular != right.Specular)
				{
					return false;
				}
				if (left.ModelKind != right.ModelKind)
				{
					return false;
				}
				if (left.AngleDegrees != right.AngleDegrees)
				{
					return false;
				}
				if (left.Ambient != right.Ambient)
				{
					return false;
				}
				// Both arrays null counts as equal, and exactly one null does not. Otherwise the
				// lengths must match, then each element in order.
				if (left.Weights != null || right.Weights != null)
				{
					if (left.Weights == null || right.Weights == null)
					{
						return false;
					}
					if (left.Weights.Length != right.Weights.Length)
					{
						return false;
					}
					int weightCount = left.Weights.Length;
					for (int i = 0; i < weightCount; i++)
					{
						if (left.Weights[i] != right.Weights[i])
						{
							return false;
						}
					}
				}
				if (left.Endpoints != null || right.Endpoints != null)
				{
					if (left.Endpoints == null || right.Endpoints == null)
					{
						return false;
					}
					if (left.Endpoints.Length != right.Endpoints.Length)
					{
						return false;
					}
					int endpointCount = left.Endpoints.Length;
					for (int i = 0; i < endpointCount; i++)
					{
						if (!left.Endpoints[i].Equals(right.Endpoints[i]))
						{
							return false;
						}
					}
				}
				return true;
			}
			return false;
		}
		internal static void ApplyLighting(Lighting.LightSettings settings, Formatting3.CellStyle style)
		{
			if (Config2.FeatureFlags.IsEnabled(17928))
			{
				return;
			}
			kp.GradientKind kind = kp.GradientKind.Vertical;
			int variant = 0;
			// An empty or null endpoint array leaves the style unchanged. Past this check, indexes
			// 0 and 1 are both read, so two endpoints are needed.
			if (settings.Endpoints == null || settings.Endpoints.Length == 0)
			{
				return;
			}
			Fills.ColorChoice first = settings.Endpoints[0];
			Fills.ColorChoice second = settings.Endpoints[1];
			// On the shading path, intensity 0.5 selects FromCenter and anything else selects
			// FromCorner. Intensity 1 with ambient 1 gives variant 4, with other ambient 3.
			// Intensity 0 with ambient 0 gives 1, with other ambient 2. Any other intensity keeps
			// variant 0. These values match the ones FromActor sets for corner tints 1 to 4.
			if (settings.ModelKind != null && settings.ModelKind == Config2.FeatureFlags.GetText(400114))
			{
				if (settings.Intensity == 0.5)
				{
					kind = kp.GradientKind.FromCenter;
				}
				else
				{
					kind = kp.GradientKind.FromCorner;
					if (settings.Intensity == 1.0)
					{
						if (settings.Ambient == 1.0)
						{
							variant = 4;
						}
						else
						{
							variant = 3;
						}
					}
					else
					{
						if (settings.Intensity == 0.0)
						{
							if (settings.Ambient == 0.0)
							{
								variant = 1;
							}
							else
							{
								variant = 2;
							}
						}
					}
				}
			}
			else
			{
				// Angles 0, 45, 90 and 135 give variant 1, or 3 with three endpoints. Angles 180,
				// 225, 270 and 315 give variant 2. For example, 225 yields DiagonalUp with variant
				// 2. Any other angle keeps Vertical with variant 0.
				int angle = settings.AngleDegrees;
				if (angle <= 135)
				{
					if (angle <= 45)
					{
						if (angle == 45)
						{
							kind = kp.GradientKind.DiagonalUp;
							variant = ((settings.Endpoints.Length == 3) ? 3 : 1);
						}
						else if (angle == 0)
						{
							kind = kp.GradientKind.Horizontal;
							variant = ((settings.Endpoints.Length == 3) ? 3 : 1);
						}
					}
					else
					{
						if (angle == 90)
						{
							kind = kp.GradientKind.Vertical;
							variant = ((settings.Endpoints.Length == 3) ? 3 : 1);
						}
						else if (angle == 135)
						{
							kind = kp.GradientKind.DiagonalDown;
							variant = ((settings.Endpoints.Length == 3) ? 3 : 1);
						}
					}
				}
				else
				{
					if (angle <= 225)
					{
						if (angle == 225)
						{
							kind = kp.GradientKind.DiagonalUp;
							variant = 2;
						}
						else if (angle == 180)
						{
							kind = kp.GradientKind.Horizontal;
							variant = 2;
						}
					}
					else
					{
						if (angle == 270)
						{
							kind = kp.GradientKind.Vertical;
							variant = 2;
						}
						else if (angle == 315)
						{
							kind = kp.GradientKind.DiagonalDown;
							variant = 2;
						}
					}
				}
			}
			// A third endpoint affects only the variant, since just the first two colors are
			// passed on.
			style.ApplyThemeValues(first, second, kind, variant);
			style.SetUsesThemeColors(true);
		}
		internal static Lighting.LightSettings FromActor(Formatting3.CellStyle style)
		{
			if (Config2.FeatureFlags.IsEnabled(17932))
			{
				return null;
			}
			// Styles without theme colors yield null.
			if (!style.UsesThemeColors())
			{
				return null;
			}
			Fills.ColorChoice background = style.BackgroundValue;
			Fills.ColorChoice foreground = style.ForegroundValue;
			kp.GradientKind kind = style.GetThemeColorKind();
			int tint = style.GetThemeTint();
			Lighting.LightSettings settings = new Lighting.LightSettings();
			// Linear kinds with tint 1 or 2 get stops 0 and 1 running background to foreground.
			// Tint 3 gets stops 0, 0.5 and 1 with colors background, foreground, background. Any
			// other tint leaves both arrays null.
			switch (kind)
			{
			case kp.GradientKind.DiagonalDown:
			case kp.GradientKind.DiagonalUp:
			case kp.GradientKind.Vertical:
			case kp.GradientKind.Horizontal:
				switch (tint)
				{
				case 1:
				case 2:
					settings.Weights = new double[]
					{
						0.0,
						1.0
					};
					settings.Endpoints = new Fills.ColorChoice[]
					{
						background,
						foreground
					};
					break;
				case 3:
					settings.Weights = new double[]
					{
						0.0,
						0.5,
						1.0
					};
					settings.Endpoints = new Fills.ColorChoice[]
					{
						background,
						foreground,
						background
					};
					break;
				}
				break;
			case kp.GradientKind.FromCenter:
			case kp.GradientKind.FromCorner:
				settings.ModelKind = Config2.FeatureFlags.GetText(400126);
				settings.Weights = new double[]
				{
					0.0,
					1.0
				};
				settings.Endpoints = new Fills.ColorChoice[]
				{
					background,
					foreground
				};
				break;
			}
			// For linear kinds, tints 1 and 3 use the base angle and tint 2 adds 180, so Vertical
			// with tint 2 gives 270. The center kind sets all four shading values to 0.5. Corner
			// tints 2 to 4 set their pairs, and corner tint 1 leaves all four at zero.
			switch (kind)
			{
			case kp.GradientKind.DiagonalDown:
				switch (tint)
				{
				case 1:
					settings.AngleDegrees = 135;
					break;
				case 2:
					settings.AngleDegrees = 315;
					break;
				case 3:
					settings.AngleDegrees = 135;
					break;
				}
				break;
			case kp.GradientKind.DiagonalUp:
				switch (tint)
				{
				case 1:
					settings.AngleDegrees = 45;
					break;
				case 2:
					settings.AngleDegrees = 225;
					break;
				case 3:
					settings.AngleDegrees = 45;
					break;
				}
				break;
			case kp.GradientKind.FromCenter:
				settings.Intensity = (settings.Diffuse = (settings.Ambient = (settings.Specular = 0.5)));
				break;
			case kp.GradientKind.FromCorner:
				switch (tint)
				{
				case 2:
					settings.Ambient = 1.0;
					settings.Diffuse = 1.0;
					break;
				case 3:
					settings.Intensity = 1.0;
					settings.Specular = 1.0;
					break;
				case 4:
					settings.Intensity = (settings.Diffuse = (settings.Ambient = (settings.Specular = 1.0)));
					break;
				}
				break;
			case kp.GradientKind.Vertical:
				switch (tint)
				{
				case 1:
					settings.AngleDegrees = 90;
					break;
				case 2:
					settings.AngleDegrees = 270;
					break;
				case 3:
					settings.AngleDegrees = 90;
					break;
				}
				break;
			case kp.GradientKind.Horizontal:
				switch (tint)
				{
				case 1:
					settings.AngleDegrees = 0;
					break;
				case 2:
					settings.AngleDegrees = 180;
					break;
				case 3:
					settings.AngleDegrees = 0;
					break;
				}
				break;
			}
			return settings;
		}
	}
}
