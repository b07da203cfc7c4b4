/*
 * Exposes a COM-visible style view over a shape format's fill and shadow effects. Preset maps to
 * and from fixed parameter rows: DetectPreset checks the current fill, then the shadow, against
 * each row, and ApplyPreset writes a row after clearing the existing effects and fill, so the two
 * stay in step only while both use identical rows. The numeric properties read the fill when
 * present and otherwise the shadow. Their setters first call EnsureEffect, which creates a default
 * fill when neither effect exists, and then write to whichever effects are present.
 */
using System;
using System.Runtime.InteropServices;

namespace ShapeStyling
{
	[ComVisible(true)]
	public class ShapeStyle
	{
		/// <summary>
		/// Every member reads or writes through the state that GetState or EnsureState returns from
		/// this format.
		/// </summary>
		private Formatting7.ShapeFormat shapeFormat;

		internal ShapeStyle(Formatting7.ShapeFormat format)
		{
			shapeFormat = format;
		}

		public blx.PresetKind Preset
		{
			get
			{
				return DetectPreset();
			}
			set
			{
				ApplyPreset(value);
				// PushVisible runs after every assignment, including kind 1, which leaves the
				// state unchanged.
				shapeFormat.PushVisible();
			}
		}

		/// <summary>
		/// Returns 0 when there is no state or neither effect, and 1 when effects exist but match
		/// no row. Fill rows give 2–10 and 20–24, shadow rows give 11–19; the fill is tested first,
		/// so a matching fill wins over any shadow.
		/// </summary>
		private blx.PresetKind DetectPreset()
		{
			FormatState.FormatState2 state = shapeFormat.GetState();
			if (state == null)
			{
				return (blx.PresetKind)0;
			}
			Fills2.FillFormat fill = state.GetFill();
			Shadows.ShadowFormat shadow = state.GetShadow();
			if (fill == null && shadow == null)
			{
				return (blx.PresetKind)0;
			}
			if (fill != null)
			{
				// These argument rows must match ApplyPreset's cases exactly, or an applied preset
				// will read back as 1.
				if (MatchesFillPreset(fill, 50800, 38100, 2700000, 100000, 100000, 0, 0, (brf.AnchorPosition)7, 40000))
				{
					return (blx.PresetKind)2;
				}
				if (MatchesFillPreset(fill, 50800, 38100, 5400000, 100000, 100000, 0, 0, (brf.AnchorPosition)6, 40000))
				{
					return (blx.PresetKind)3;
				}
				if (MatchesFillPreset(fill, 50800, 38100, 8100000, 100000, 100000, 0, 0, (brf.AnchorPosition)8, 40000))
				{
					return (blx.PresetKind)4;
				}
				if (MatchesFillPreset(fill, 50800, 38100, 0, 100000, 100000, 0, 0, (brf.AnchorPosition)4, 40000))
				{
					return (blx.PresetKind)5;
				}
				if (MatchesFillPreset(fill, 63500, 0, 0, 102000, 102000, 0, 0, (brf.AnchorPosition)3, 40000))
				{
					return (blx.PresetKind)6;
				}
				if (MatchesFillPreset(fill, 50800, 38100, 10800000, 100000, 100000, 0, 0, (brf.AnchorPosition)5, 40000))
				{
					return (blx.PresetKind)7;
				}
				if (MatchesFillPreset(fill, 50800, 38100, 18900000, 100000, 100000, 0, 0, (brf.AnchorPosition)1, 40000))
				{
					return (blx.PresetKind)8;
				}
				if (MatchesFillPreset(fill, 50800, 38100, 16200000, 100000, 100000, 0, 0, (brf.AnchorPosition)0, 40000))
				{
					return (blx.PresetKind)9;
				}
				if (MatchesFillPreset(fill, 50800, 38100, 13500000, 100000, 100000, 0, 0, (brf.AnchorPosition)2, 40000))
				{
					return (blx.PresetKind)10;
				}
				if (MatchesFillPreset(fill, 76200, 0, 13500000, 100000, 23000, 1200000, 0, (brf.AnchorPosition)2, 20000))
				{
					return (blx.PresetKind)20;
				}
				if (MatchesFillPreset(fill, 76200, 0, 18900000, 100000, 23000, -1200000, 0, (brf.AnchorPosition)1, 20000))
				{
					return (blx.PresetKind)21;
				}
				if (MatchesFillPreset(fill, 152400, 317500, 5400000, 90000, -19000, 0, 0, (brf.AnchorPosition)0, 15000))
				{
					return (blx.PresetKind)22;
				}
				if (MatchesFillPreset(fill, 76200, 12700, 8100000, 100000, -23000, 800400, 0, (brf.AnchorPosition)2, 20000))
				{
					return (blx.PresetKind)23;
				}
				if (MatchesFillPreset(fill, 76200, 12700, 2700000, 100000, -23000, -800400, 0, (brf.AnchorPosition)1, 20000))
				{
					return (blx.PresetKind)24;
				}
			}
			if (shadow != null)
			{
				// Kind 15 is applied through ApplyShadow with -1, which leaves the transparency as
				// EnsureShadow supplies it, yet matching here still requires GetTransparencyScaled
				// to equal 50.
				if (MatchesShadowPreset(shadow, 63500, 50800, 13500000))
				{
					return (blx.PresetKind)11;
				}
				if (MatchesShadowPreset(shadow, 63500, 50800, 16200000))
				{
					return (blx.PresetKind)12;
				}
				if (MatchesShadowPreset(shadow, 63500, 50800, 18900000))
				{
					return (blx.PresetKind)13;
				}
				if (MatchesShadowPreset(shadow, 63500, 50800, 10800000))
				{
					return (blx.PresetKind)14;
				}
				if (MatchesShadowPreset(shadow, 114300, 0, 0))
				{
					return (blx.PresetKind)15;
				}
				if (MatchesShadowPreset(shadow, 63500, 50800, 0))
				{
					return (blx.PresetKind)16;
				}
				if (MatchesShadowPreset(shadow, 63500, 50800, 8100000))
				{
					return (blx.PresetKind)17;
				}
				if (MatchesShadowPreset(shadow, 63500, 50800, 5400000))
				{
					return (blx.PresetKind)18;
				}
				if (MatchesShadowPreset(shadow, 63500, 50800, 2700000))
				{
					return (blx.PresetKind)19;
				}
			}
			return (blx.PresetKind)1;
		}

		/// <summary>
		/// Kind 0 resets the state formats, kind 1 keeps the current effects, and 2–24 write the
		/// same rows DetectPreset tests; any other value changes nothing.
		/// </summary>
		private void ApplyPreset(blx.PresetKind preset)
		{
			switch ((int)preset)
			{
			case 0:
				shapeFormat.ResetStateFormats();
				break;
			case 1:
				break;
			case 2:
				ApplyFill(50800, 38100, 2700000, 100000, 100000, 0, 0, (brf.AnchorPosition)7, 40000);
				break;
			case 3:
				ApplyFill(50800, 38100, 5400000, 100000, 100000, 0, 0, (brf.AnchorPosition)6, 40000);
				break;
			case 4:
				ApplyFill(50800, 38100, 8100000, 100000, 100000, 0, 0, (brf.AnchorPosition)8, 40000);
				break;
			case 5:
				ApplyFill(50800, 38100, 0, 100000, 100000, 0, 0, (brf.AnchorPosition)4, 40000);
				break;
			case 6:
				ApplyFill(63500, 0, 0, 102000, 102000, 0, 0, (brf.AnchorPosition)3, 40000);
				break;
			case 7:
				ApplyFill(50800, 38100, 10800000, 100000, 100000, 0, 0, (brf.AnchorPosition)5, 40000);
				break;
			case 8:
				ApplyFill(50800, 38100, 18900000, 100000, 100000, 0, 0, (brf.AnchorPosition)1, 40000);
				break;
			case 9:
				ApplyFill(50800, 38100, 16200000, 100000, 100000, 0, 0, (brf.AnchorPosition)0, 40000);
				break;
			case 10:
				ApplyFill(50800, 38100, 13500000, 100000, 100000, 0, 0, (brf.AnchorPosition)2, 40000);
				break;
			case 11:
				ApplyShadowPreset(63500, 50800, 13500000);
				break;
			case 12:
				ApplyShadowPreset(63500, 50800, 16200000);
				break;
			case 13:
				ApplyShadowPreset(63500, 50800, 18900000);
				break;
			case 14:
				ApplyShadowPreset(63500, 50800, 10800000);
				break;
			case 15:
				ApplyShadow(114300, 0, 0, -1);
				break;
			case 16:
				ApplyShadowPreset(63500, 50800, 0);
				break;
			case 17:
				ApplyShadowPreset(63500, 50800, 8100000);
				break;
			case 18:
				ApplyShadowPreset(63500, 50800, 5400000);
				break;
			case 19:
				ApplyShadowPreset(63500, 50800, 2700000);
				break;
			case 20:
				ApplyFill(76200, 0, 13500000, 100000, 23000, 1200000, 0, (brf.AnchorPosition)2, 20000);
				break;
			case 21:
				ApplyFill(76200, 0, 18900000, 100000, 23000, -1200000, 0, (brf.AnchorPosition)1, 20000);
				break;
			case 22:
				ApplyFill(152400, 317500, 5400000, 90000, -19000, 0, 0, (brf.AnchorPosition)0, 15000);
				break;
			case 23:
				ApplyFill(76200, 12700, 8100000, 100000, -23000, 800400, 0, (brf.AnchorPosition)2, 20000);
				break;
			case 24:
				ApplyFill(76200, 12700, 2700000, 100000, -23000, -800400, 0, (brf.AnchorPosition)1, 20000);
				break;
			}
		}

		/// <summary>
		/// Shadow presets fix transparency at 50000, which the Transparency getter reads back as 1
		/// − 50000 / 100000 = 0.5.
		/// </summary>
		private void ApplyShadowPreset(int primary, int secondary, int direction)
		{
			ApplyShadow(primary, secondary, direction, 50000);
		}

		/// <summary>
		/// ClearEffectsAndFill runs first, so the shadow becomes the only effect. A transparency of
		/// -1 means leave it as the new shadow has it.
		/// </summary>
		private void ApplyShadow(int primary, int secondary, int direction, int transparency)
		{
			FormatState.FormatState2 state = shapeFormat.EnsureState();
			state.ClearEffectsAndFill();
			Shadows.ShadowFormat shadow = state.EnsureShadow();
			shadow.altr = primary;
			shadow.altt = secondary;
			shadow.alts = direction;
			cgx.BoundsData brush = new cgx.BoundsData(shapeFormat.GetShapeHost());
			brush.SetColor(System.Drawing.Color.Black);
			shadow.SetBrush(brush);
			if (transparency != -1)
			{
				shadow.SetTransparency(transparency);
			}
		}

		/// <summary>
		/// Clears effects and fill the same way before building a fill. The brush is always set to
		/// black here, and both matchers accept only a brush of color kind 2 with RGB value 0.
		/// </summary>
		private void ApplyFill(int primary, int secondary, int scale, int alpha, int saturation, int rotation, int angle, brf.AnchorPosition blendMode, int transparency)
		{
			FormatState.FormatState2 state = shapeFormat.EnsureState();
			state.ClearEffectsAndFill();
			Fills2.FillFormat fill = state.EnsureFill();
			fill.aluf = primary;
			fill.alui = secondary;
			fill.Scale = scale;
			fill.SetAlpha(alpha);
			fill.SetSaturation(saturation);
			fill.SetRotation(rotation);
			fill.SetAngle(angle);
			fill.SetBlendMode(blendMode);
			fill.alul = false;
			cgx.BoundsData brush = new cgx.BoundsData(shapeFormat.GetShapeHost());
			brush.SetColor(System.Drawing.Color.Black);
			fill.SetBrush(brush);
			if (transparency != -1)
			{
				fill.SetTransparency(transparency);
			}
		}

		/// <summary>
		/// A fill matches only if all eight parameters are equal, IsEnabled is false, the raw
		/// transparency equals the row's value exactly, and the brush passes the color check.
		/// </summary>
		private bool MatchesFillPreset(Fills2.FillFormat fill, int primary, int secondary, int scale, int alpha, int saturation, int rotation, int angle, brf.AnchorPosition blendMode, int transparency)
		{
			if (fill.aluf == primary && fill.alui == secondary && fill.Scale == scale && fill.GetAlpha() == alpha && fill.GetSaturation() == saturation && fill.GetRotation() == rotation && fill.GetAngle() == angle && fill.GetBlendMode() == blendMode)
			{
				if (!fill.IsEnabled())
				{
					if (fill.GetTransparency() != transparency)
					{
						return false;
					}
					cgx.BoundsData brush = fill.GetBrush();
					if (brush != null && brush.GetColorKind() == (ahc.ValueKind)2 && brush.kkh.RgbValue() == 0)
					{
						return true;
					}
					return false;
				}
				return false;
			}
			return false;
		}

		/// <summary>
		/// Shadow matching compares only the three numbers, the scaled transparency (50) and the
		/// brush color.
		/// </summary>
		private bool MatchesShadowPreset(Shadows.ShadowFormat shadow, int primary, int secondary, int direction)
		{
			if (shadow.altr == primary && shadow.altt == secondary && shadow.alts == direction)
			{
				if (shadow.GetTransparencyScaled() != 50)
				{
					return false;
				}
				cgx.BoundsData brush = shadow.GetBrush();
				if (brush != null && brush.GetColorKind() == (ahc.ValueKind)2 && brush.kkh.RgbValue() == 0)
				{
					return true;
				}
				return false;
			}
			return false;
		}

		/// <summary>
		/// The getter changes state when neither effect exists: it creates a default fill and
		/// returns that fill's brush. The setter ignores null and otherwise replaces the brush of
		/// the fill, else the shadow, else a new default fill.
		/// </summary>
		public cgx.BoundsData Line
		{
			get
			{
				FormatState.FormatState2 state = shapeFormat.EnsureState();
				Fills2.FillFormat fill = state.GetFill();
				Shadows.ShadowFormat shadow = state.GetShadow();
				if (fill != null)
				{
					return fill.GetBrush();
				}
				if (shadow != null)
				{
					return shadow.GetBrush();
				}
				// The default row has secondary 50800, which no preset row uses, so a shape given
				// only this fill then detects as kind 1.
				ApplyFill(50800, 50800, 5400000, 100000, 100000, 0, 0, (brf.AnchorPosition)3, -1);
				fill = state.GetFill();
				return fill.GetBrush();
			}
			set
			{
				if (value == null)
				{
					return;
				}
				FormatState.FormatState2 state = shapeFormat.EnsureState();
				Fills2.FillFormat fill = state.GetFill();
				Shadows.ShadowFormat shadow = state.GetShadow();
				if (fill != null)
				{
					fill.SetBrush(value);
					return;
				}
				if (shadow != null)
				{
					shadow.SetBrush(value);
					return;
				}
				ApplyFill(50800, 50800, 5400000, 100000, 100000, 0, 0, (brf.AnchorPosition)3, -1);
				fill = state.GetFill();
				fill.SetBrush(value);
			}
		}

		/// <summary>
		/// Gives the numeric setters something to write to: the default fill uses transparency 43,
		/// which the Transparency getter reads as 1 − 43 / 100000, rounded to 1.0. PushVisible runs
		/// whether or not a fill was created.
		/// </summary>
		private void EnsureEffect()
		{
			FormatState.FormatState2 state = shapeFormat.EnsureState();
			Fills2.FillFormat fill = state.GetFill();
			Shadows.ShadowFormat shadow = state.GetShadow();
			if (fill == null && shadow == null)
			{
				ApplyFill(50800, 50800, 5400000, 100000, 100000, 0, 0, (brf.AnchorPosition)3, 43);
			}
			shapeFormat.PushVisible();
		}

		public double Transparency
		{
			get
			{
				EnsureEffect();
				// Stored values run inversely on a 100000 scale, and the shadow is preferred here,
				// unlike the other getters. For example, a stored 40000 reads as 0.6. Reading can
				// create a fill through EnsureEffect.
				return Math.Round(1.0 - (double)((shapeFormat.EnsureState().GetShadow() != null) ? shapeFormat.EnsureState().GetShadow().GetTransparency() : shapeFormat.EnsureState().GetFill().GetTransparency()) / 100000.0, 2);
			}
			set
			{
				// Accepts 0 to 1 inclusive, and NaN fails the test and throws. For example, 0.25
				// is stored as (int)(0.75 × 100000) = 75000.
				if (!(value < 0.0) && value <= 1.0)
				{
					EnsureEffect();
					if (shapeFormat.EnsureState().GetShadow() != null)
					{
						shapeFormat.EnsureState().GetShadow().SetTransparency((int)((1.0 - value) * 100000.0));
					}
					else
					{
						shapeFormat.EnsureState().GetFill().SetTransparency((int)((1.0 - value) * 100000.0));
					}
					return;
				}
				throw new Errors2.FormulaException((Codes3.ErrorCode)6, Config2.FeatureFlags.atbh(539004));
			}
		}

		public double Size
		{
			get
			{
				// Reads 1.0 whenever alpha and saturation differ, for example 100000 and 23000 in
				// preset 20. Otherwise it reads alpha / 100000, and 0 when there is no fill;
				// unlike the setter, it never creates a fill.
				Fills2.FillFormat fill = shapeFormat.EnsureState().GetFill();
				if (fill != null)
				{
					if (fill.GetAlpha() != fill.GetSaturation())
					{
						return 1.0;
					}
					return (double)fill.GetAlpha() / 100000.0;
				}
				return 0.0;
			}
			set
			{
				// Accepts 0 to 2 and writes the same scaled value to alpha and saturation, for
				// example 1.5 becomes 150000. When only a shadow exists, nothing is written.
				if (!(value < 0.0) && value <= 2.0)
				{
					EnsureEffect();
					Fills2.FillFormat fill = shapeFormat.EnsureState().GetFill();
					if (fill != null)
					{
						fill.SetAlpha((int)(value * 100000.0));
						fill.SetSaturation((int)(value * 100000.0));
					}
					return;
				}
				throw new Errors2.FormulaException((Codes3.ErrorCode)6, Config2.FeatureFlags.atbh(539116));
			}
		}

		public double Weight
		{
			get
			{
				Fills2.FillFormat fill = shapeFormat.EnsureState().GetFill();
				if (fill != null)
				{
					return fill.GetOpacity();
				}
				Shadows.ShadowFormat shadow = shapeFormat.EnsureState().GetShadow();
				if (shadow != null)
				{
					return shadow.GetDistance();
				}
				return 0.0;
			}
			set
			{
				// Accepts 0 to 100; the value goes to the fill's opacity and the shadow's
				// distance, each only if that effect exists.
				if (!(value < 0.0) && value <= 100.0)
				{
					EnsureEffect();
					Fills2.FillFormat fill = shapeFormat.EnsureState().GetFill();
					if (fill != null)
					{
						fill.SetOpacity(value);
					}
					Shadows.ShadowFormat shadow = shapeFormat.EnsureState().GetShadow();
					if (shadow != null)
					{
						shadow.SetDistance(value);
					}
					return;
				}
				throw new Errors2.FormulaException((Codes3.ErrorCode)6, Config2.FeatureFlags.atbh(539178));
			}
		}

		public double Rotation
		{
			get
			{
				Fills2.FillFormat fill = shapeFormat.EnsureState().GetFill();
				if (fill != null)
				{
					return fill.GetScale();
				}
				Shadows.ShadowFormat shadow = shapeFormat.EnsureState().GetShadow();
				if (shadow != null)
				{
					return shadow.GetScale();
				}
				return 0.0;
			}
			set
			{
				// Accepts 0 to 359.9 inclusive and writes the value unscaled to the scale of each
				// existing effect.
				if (!(value < 0.0) && value <= 359.9)
				{
					EnsureEffect();
					Fills2.FillFormat fill = shapeFormat.EnsureState().GetFill();
					if (fill != null)
					{
						fill.SetScale(value);
					}
					Shadows.ShadowFormat shadow = shapeFormat.EnsureState().GetShadow();
					if (shadow != null)
					{
						shadow.SetScale(value);
					}
					return;
				}
				throw new Errors2.FormulaException((Codes3.ErrorCode)6, Config2.FeatureFlags.atbh(539250));
			}
		}

		public double Offset
		{
			get
			{
				Fills2.FillFormat fill = shapeFormat.EnsureState().GetFill();
				if (fill != null)
				{
					return fill.GetOffset();
				}
				Shadows.ShadowFormat shadow = shapeFormat.EnsureState().GetShadow();
				if (shadow != null)
				{
					return shadow.GetBlur();
				}
				return 0.0;
			}
			set
			{
				// Accepts 0 to 200; the fill stores it as offset and the shadow as blur.
				if (!(value < 0.0) && value <= 200.0)
				{
					EnsureEffect();
					Fills2.FillFormat fill = shapeFormat.EnsureState().GetFill();
					if (fill != null)
					{
						fill.SetOffset(value);
					}
					Shadows.ShadowFormat shadow = shapeFormat.EnsureState().GetShadow();
					if (shadow != null)
					{
						shadow.SetBlur(value);
					}
					return;
				}
				throw new Errors2.FormulaException((Codes3.ErrorCode)6, Config2.FeatureFlags.atbh(539330));
			}
		}
	}
}
