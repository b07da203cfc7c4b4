/*
 * Holds the style kind, the font size and lazily built text, fill and border formats for one
 * owner, whose runtime type is checked against Cell, connector host and shape model. Each public
 * change stores the new value and calls ResetHost, which calls state.Deactivate(null). Most
 * changes then run AssignAutomaticStyle, which replaces an Automatic style kind with a concrete
 * one chosen from the owning entry's plot order. The Get methods create a format on first use,
 * while the Peek methods return whatever exists, possibly null.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace ui
{
    [ComVisible(true)]
    public class CellFormat
    {
        /// <summary>
        /// Built on the first GetTextFormat call and may stay null; GetTextMode and CopyFrom check
        /// for that.
        /// </summary>
        private pi.AreaFormatSource textFormat;
        private chw.AxisLabelStyle fillFormat;
        private fr.BorderStyle2 styleKind;
        private int fontSize;
        internal bool needsRefresh;
        /// <summary>
        /// The owner passed to the constructor. GetSourceWorksheet and AssignAutomaticStyle branch
        /// on its runtime type, while the formats are handed this instance instead.
        /// </summary>
        private object parent;
        private Entities.State.EntityState state;
        private Formatting7.ShapeFormat borderFormat;
        /// <summary>
        /// Called after each change, and twice when ApplyActionCode sets None, so the entity state
        /// is deactivated again each time.
        /// </summary>
        internal void ResetHost()
        {
            state.Deactivate(null);
        }

        public pi.AreaFormatSource GetTextFormat()
        {
            if (textFormat == null)
                {
                    textFormat = new pi.AreaFormatSource(state.GetSource(), this);
                }
            return textFormat;
        }

        public chw.AxisLabelStyle GetFillFormat()
        {
            if (fillFormat == null)
                {
                    fillFormat = new chw.AxisLabelStyle(state.GetSource(), this);
                }
            return fillFormat;
        }

        public fr.BorderStyle2 GetStyleKind()
        {
            return styleKind;
        }

        /// <summary>
        /// Stores the kind first. A None or Automatic kind then also sets the text color mode and
        /// fill mode to match, while other kinds only change the stored value and create neither
        /// format. It does not call AssignAutomaticStyle, so an Automatic kind stays Automatic
        /// until the next font, color or mode change.
        /// </summary>
        public void SetStyleKind(fr.BorderStyle2 pos)
        {
            styleKind = pos;
            ResetHost();
            switch (pos)
            {
                case fr.BorderStyle2.None:
                {
                    GetTextFormat().SetColorMode(awv.ColorMode.None);
                    GetFillFormat().SetFillMode(bzr.FillMode2.None);
                    break;
                }

                case fr.BorderStyle2.Automatic:
                {
                    GetTextFormat().SetColorMode(awv.ColorMode.Automatic);
                    GetFillFormat().SetFillMode(bzr.FillMode2.Automatic);
                    break;
                }

            }
        }

        /// <summary>
        /// Sets the kind only: no ResetHost, no format changes and no automatic style pick.
        /// </summary>
        internal void SetStyleKindQuiet(fr.BorderStyle2 pos)
        {
            styleKind = pos;
        }

        public int GetFontSize()
        {
            return fontSize;
        }

        /// <summary>
        /// The value must lie between 2 and 72 inclusive, so 1 or 73 throws before anything
        /// changes. A valid size can also turn an Automatic style kind into a concrete one.
        /// </summary>
        public void SetFontSize(int nChartType)
        {
            if (nChartType < 2 || nChartType > 72)
                {
                    throw new ArgumentException(Config2.FeatureFlags.atbh(180024));
                }
            fontSize = nChartType;
            ResetHost();
            AssignAutomaticStyle();
            needsRefresh = false;
        }

        /// <summary>
        /// Returns null, without creating a format, when the fill format has never been requested
        /// or copied.
        /// </summary>
        internal chw.AxisLabelStyle PeekFillFormat()
        {
            return fillFormat;
        }

        /// <summary>
        /// Same as PeekFillFormat, for the text format.
        /// </summary>
        internal pi.AreaFormatSource PeekTextFormat()
        {
            return textFormat;
        }

        /// <summary>
        /// fontSize starts at 5 and becomes 7 only when a source exists and its GetWorkbook().method_23()
        /// is true. Within this class, only SetFontSize clears needsRefresh.
        /// </summary>
        internal CellFormat(object parent, Entities.State.EntityState sir)
            : base()
        {
            Runtime3.Bootstrap.SLV0fFIsptsZtjvFft17();
            fontSize = 5;
            needsRefresh = true;
            this.parent = parent;
            state = sir;
            bpr.ChartModel2 sres = sir.GetSource();
            if (!(sres is null))
            {
                if (sres.GetWorkbook().GetWorkbook().IsModernLayout())
                {
                    fontSize = 7;
                }
                else
                {
                    fontSize = 5;
                }
            }
        }

        /// <summary>
        /// Only the six Unmarked codes have an effect: the style kind becomes None, which also sets
        /// the text and fill modes to None. Every other code is ignored.
        /// </summary>
        internal void ApplyActionCode(ckw.ActionCode r2c)
        {
            switch (r2c)
            {
                case ckw.ActionCode.Unmarked1:
                case ckw.ActionCode.Unmarked2:
                case ckw.ActionCode.Unmarked3:
                case ckw.ActionCode.Unmarked4:
                case ckw.ActionCode.Unmarked5:
                case ckw.ActionCode.Unmarked6:
                {
                    SetStyleKind(fr.BorderStyle2.None);
                    ResetHost();
                    break;
                }
            }
        }

        /// <summary>
        /// When atbg(5096) is true, nothing is copied. styleKind is copied before SetFontSize so
        /// that its AssignAutomaticStyle call sees the copied kind, which means an Automatic kind
        /// can end up concrete here.
        /// </summary>
        internal void CopyFrom(CellFormat ar)
        {
            if (Config2.FeatureFlags.atbg(5096)) return;

            styleKind = ar.styleKind;
            SetFontSize(ar.GetFontSize());
            // Each format is rebuilt for this instance only when ar has one. A format this
            // instance already holds stays as it is when ar's is null.
            if (ar.textFormat != null)
                {
                    textFormat = new pi.AreaFormatSource(state.GetSource(), this);
                    textFormat.rxh(ar.textFormat);
                }
            if (ar.fillFormat != null)
                {
                    fillFormat = new chw.AxisLabelStyle(state.GetSource(), this);
                    fillFormat.CopyFrom(ar.fillFormat);
                }
            if (ar.borderFormat != null)
                {
                    borderFormat = new Formatting7.ShapeFormat(state.GetSource(), this, avz.AnnotationSlot.Border);
                    borderFormat.CopyFrom(ar.borderFormat);
                }
        }

        internal Color GetTextColor()
        {
            return GetTextFormat().GetForegroundColor();
        }

        /// <summary>
        /// Setting a color forces Custom color mode, which replaces a None or Automatic text mode.
        /// </summary>
        internal void SetTextColor(Color c)
        {
            GetTextFormat().SetForegroundColor(c);
            GetTextFormat().SetColorMode(awv.ColorMode.Custom);
            ResetHost();
            AssignAutomaticStyle();
        }

        /// <summary>
        /// A missing text format reads as Automatic without being created. Custom counts as
        /// Automatic when rwi.IsAutomatic() is true, and unlisted color modes also give Automatic.
        /// </summary>
        internal bzr.FillMode2 GetTextMode()
        {
            if (!(textFormat is null))
            {
                switch (textFormat.GetColorMode())
                {
                    case awv.ColorMode.Automatic:
                    {
                        return bzr.FillMode2.Automatic;
                    }

                    case awv.ColorMode.Custom:
                    {
                        if (textFormat.rwi.IsAutomatic())
                        {
                            return bzr.FillMode2.Automatic;
                        }
                        return bzr.FillMode2.Custom;
                    }

                    case awv.ColorMode.None:
                    {
                        return bzr.FillMode2.None;
                    }

                    default:
                    {
                        return bzr.FillMode2.Automatic;
                    }
                }
            }
            return bzr.FillMode2.Automatic;
        }

        /// <summary>
        /// Automatic also calls rwi.SetOpaque(true). Custom, and any value other than Automatic or
        /// None, maps to Custom color mode.
        /// </summary>
        internal void SetTextMode(bzr.FillMode2 e)
        {
            switch (e)
            {
                case bzr.FillMode2.Automatic:
                {
                    GetTextFormat().SetColorMode(awv.ColorMode.Automatic);
                    GetTextFormat().rwi.SetOpaque(true);
                    break;
                }

                case bzr.FillMode2.None:
                {
                    GetTextFormat().SetColorMode(awv.ColorMode.None);
                    break;
                }

                default:
                {
                    GetTextFormat().SetColorMode(awv.ColorMode.Custom);
                    break;
                }

            }
            ResetHost();
            AssignAutomaticStyle();
        }

        internal Color GetFillColor()
        {
            return GetFillFormat().GetForegroundColor();
        }

        /// <summary>
        /// Like SetTextColor, stores the color and then forces Custom fill mode.
        /// </summary>
        internal void SetFillColor(Color c)
        {
            GetFillFormat().SetForegroundColor(c);
            GetFillFormat().SetFillMode(bzr.FillMode2.Custom);
            ResetHost();
            AssignAutomaticStyle();
        }

        internal bzr.FillMode2 GetFillMode()
        {
            return GetFillFormat().GetFillMode();
        }

        internal void SetFillMode(bzr.FillMode2 e)
        {
            GetFillFormat().SetFillMode(e);
            ResetHost();
            AssignAutomaticStyle();
        }

        /// <summary>
        /// Walks from the owner to its chart model according to the owner's runtime type. A null or
        /// unrecognised owner gives null.
        /// </summary>
        internal bpr.ChartModel2 GetSourceWorksheet()
        {
            if (parent is null) return null;
            if (parent is bge.ConnectorHost)
                {
                    return ((bge.ConnectorHost)parent).GetSeries().GetSeriesCollection().GetWorksheet();
                }
            if (parent is ae.Cell)
                {
                    return ((ae.Cell)parent).GetSeriesCollection().GetWorksheet();
                }
            if (parent is App.Shapes3.ShapeModel)
                {
                    return ((App.Shapes3.ShapeModel)parent).Owner.GetOwner();
                }
            return null;
        }

        /// <summary>
        /// Does nothing when atbg(5100) is true or the kind is not Automatic. After it runs the
        /// kind is concrete, so later calls leave it alone until the kind is set to Automatic
        /// again. An owner that is not a Cell always gets Style3.
        /// </summary>
        private void AssignAutomaticStyle()
        {
            if (Config2.FeatureFlags.atbg(5100)) return;

            if (!(styleKind == fr.BorderStyle2.Automatic))
            {
                return;
            }
            if (parent is ae.Cell)
                {
                    // For a non-negative GetPlotOrder(), this cycles through 2 to 10. For example, sim 0
                    // gives 2, sim 1 gives 3 (Style7), sim 8 gives 10 (Style2), and sim 9 gives 2
                    // again. A negative GetPlotOrder() yields less than 2 and falls to None.
                    int posForRND = ((ae.Cell)parent).GetPlotOrder() % 9 + 2;
                    switch (posForRND)
                    {
                        // A value of 2 breaks out of the switch and reaches the Style3 assignment
                        // after the if block.
                        case 2:
                        {
                            break;
                        }

                        case 3:
                        {
                            styleKind = fr.BorderStyle2.Style7;
                            return;
                        }

                        case 4:
                        {
                            styleKind = fr.BorderStyle2.Style9;
                            return;
                        }

                        case 5:
                        {
                            styleKind = fr.BorderStyle2.Style10;
                            return;
                        }

                        case 6:
                        {
                            styleKind = fr.BorderStyle2.Style8;
                            return;
                        }

                        case 7:
                        {
                            styleKind = fr.BorderStyle2.Style1;
                            return;
                        }

                        case 8:
                        {
                            styleKind = fr.BorderStyle2.Style6;
                            return;
                        }

                        case 9:
                        {
                            styleKind = fr.BorderStyle2.Style4;
                            return;
                        }

                        case 10:
                        {
                            styleKind = fr.BorderStyle2.Style2;
                            return;
                        }

                        default:
                        {
                            styleKind = fr.BorderStyle2.None;
                            return;
                        }

                    }
                }
            styleKind = fr.BorderStyle2.Style3;
        }

        /// <summary>
        /// Built on first use with the Border slot, the same way CopyFrom builds a copied border
        /// format.
        /// </summary>
        internal Formatting7.ShapeFormat GetBorderFormat()
        {
            if (borderFormat is null)
                {
                    borderFormat = new Formatting7.ShapeFormat(state.GetSource(), this, avz.AnnotationSlot.Border);
                }
            return borderFormat;
        }

        // The short names other files call these members by.
    }
}
