/*
 * Exposes the layout, mode, 3-D edge type and rotation held in a ShapeFormat's text frame and
 * effects. Every accessor except HasPreviewData first calls EnsureDefaults. Only when the format
 * has no effects yet, EnsureDefaults creates them with default reflection blur, 3-D edge type and
 * bevel style. The accessors then create the text frame or 3-D effects on demand.
 */
using System;
using System.Runtime.InteropServices;
using Codes3;
using Config2;
using DateSystem;
using EffectSets;
using Errors2;
using Formatting7;
using Measures;

namespace App.Display {

    [ComVisible(true)]
    public class PageSettings {
        private ShapeFormat format;

        internal PageSettings(ShapeFormat format) {
            this.format = format;
        }

        private void EnsureDefaults() {
            if (this.format.GetEffects() != null)
                return;
            EffectSet effects = this.format.EnsureEffects();
            effects.EnsureReflection().SetBlurType(buq.BlurType.Default);
            effects.EnsureThreeD().SetEdgeType(aif.EdgeType.Default);
            effects.EnsureThreeD().SetBevelStyle(atr.BevelStyle.Default);
        }

        public LengthValue Layout {
            get {
                this.EnsureDefaults();
                return this.format.EnsureTextFrame().GetLayout();
            }
        }

        /// <summary>
        /// Creates nothing: returns true only when a text frame and a layout both exist and the
        /// layout's unit is nonzero.
        /// </summary>
        public bool HasPreviewData() {
            if (this.format.GetTextFrame() != null && this.format.GetTextFrame().FindLayout() != null && this.format.GetTextFrame().FindLayout().GetUnit() != 0)
                return true;
            return false;
        }

        public mx.Category Flags {
            get {
                this.EnsureDefaults();
                return this.format.EnsureTextFrame().GetMode();
            }
            set {
                this.EnsureDefaults();
                this.format.EnsureTextFrame().SetMode(value);
            }
        }

        public aif.EdgeType Theme {
            get {
                this.EnsureDefaults();
                return this.format.EnsureEffects().EnsureThreeD().GetEdgeType();
            }
            set {
                this.EnsureDefaults();
                this.format.EnsureEffects().EnsureThreeD().SetEdgeType(value);
            }
        }

        public double Rotation {
            get {
                this.EnsureDefaults();
                // Rotation is stored as an integer count of angle units; the getter converts it to
                // degrees rounded to one decimal place.
                return Math.Round((double)this.format.EnsureEffects().EnsureThreeD().GetRotation().Angle / (double)DateConstants.AngleUnitsPerDegree, 1);
            }
            set {
                this.EnsureDefaults();
                // Values outside 0 to 359.9 degrees are rejected before anything is stored;
                // accepted values are converted to units and truncated, so any fraction below one
                // unit is lost.
                if (value < 0.0 || value > 359.9)
                    throw new FormulaException(ErrorCode.InvalidArgument, FeatureFlags.GetString(538924));
                this.format.EnsureEffects().EnsureThreeD().GetRotation().Angle = (int)(value * (double)DateConstants.AngleUnitsPerDegree);
            }
        }
    }
}
