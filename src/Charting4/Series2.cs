/*
 * Models a gradient fill for a chart series: a fill object that is either a linear angle fill or a
 * path gradient with insets, an optional second gradient, a list of colour stops, and cached
 * settings for kind, creation mode, variant and amount. InitializeFill, InitializePictureFill,
 * CreateFill and SetFillDetails build the fill and the stops together from a kind and a direction
 * from 1 to 4. EnsureFillSettings works the other way and infers the cache from an existing fill
 * and its stops. The colour and settings getters read that cache, so it must be rebuilt or cleared
 * whenever the fill or the stops change.
 */
using System;
using System.Drawing;

namespace Charting4
{
	[System.Runtime.InteropServices.ComVisible(true)]
	public class Series2
	{
		#region Constructors

		#region Series2(object, Metadata7.Workbook2)
		/// <summary>
		/// The stop list is created with this series as its owner, so stops added later reach the
		/// workbook through it. The fill starts null, so GetChartKind reports LinearAngle until a
		/// fill is set.
		/// </summary>
		internal Series2(object type, Metadata7.Workbook2 parent)
		{
			Runtime3.Bootstrap.SLV0fFIsptsZtjvFft17();
			this.owner       = type;
			this.workbook       = parent;
			this.points = new Graphing.ChartSeriesList(this);
			this.colorModel    = ey.ColorModel2.Default;
			this.isEnabled = true;
		}
		#endregion //Series2(object, Metadata7.Workbook2)

		#endregion //Constructors

		#region Fields

		/// <summary>
		/// Cached settings read by GetVariant, GetGradientKind, GetFillMode, Render and the colour
		/// getters. aecs holds the gradient kind, aect the creation mode, aecu the variant and aecv
		/// the amount. Null means EnsureFillSettings derives them on the next read.
		/// </summary>
		private cfb.FillSettings fillSettings = null;
		/// <summary>
		/// Holds either an ej.LinearFill or an atd.GradientFill. Most methods choose their path by
		/// testing which type this is.
		/// </summary>
		internal object fill         = null;
		/// <summary>
		/// Second gradient that ApplyChartKind writes for the corner directions.
		/// GetSecondaryGradient creates an empty one on demand.
		/// </summary>
		private atd.GradientFill secondaryGradient   = null;
		internal bool    isEnabled  = true;
		/// <summary>
		/// Stop list read by the colour getters and by Render. InitializeFill and
		/// InitializePictureFill replace it; CreateFill and SetFillDetails add to the current list
		/// with AddItem.
		/// </summary>
		private Graphing.ChartSeriesList points      = null;
		/// <summary>
		/// Returned by GetGroupKind. EnsureFillSettings resets it to Default whenever it classifies
		/// the stops as Preset.
		/// </summary>
		private ey.ColorModel2 colorModel = ey.ColorModel2.Default;
		private object owner       = null;
		/// <summary>
		/// Used to resolve stop colours in GetStartColor and GetEndColor, and for the RGB
		/// comparisons made when the settings getters derive the cache.
		/// </summary>
		internal Metadata7.Workbook2 workbook = null;

		/// <summary>
		/// True when the gradient turns with the shape (the isEnabled field).
		/// </summary>
		internal bool acke
		{
			get { return this.isEnabled; }
			set { this.isEnabled = value; }
		}

		/// <summary>
		/// The linear or path fill, null when there is none (the fill field).
		/// </summary>
		internal object ackc
		{
			get { return this.fill; }
		}

		#endregion //Fields

		#region Methods

		#region CopyFrom(Series2)
		internal void CopyFrom(Series2 source)
		{
			// When Config2.FeatureFlags.atbg(11332) returns true, nothing is copied and this
			// series keeps its own state.
			if (Config2.FeatureFlags.atbg(11332))
				return;
			colorModel = source.colorModel;
			this.isEnabled       = source.isEnabled;
			// Each non-null owned object is rebuilt as a new instance and filled by its own
			// CopyFrom instead of being assigned by reference. Any fill that is not an
			// ej.LinearFill is cast to atd.GradientFill.
			if(source.fill != null)
			{
				if(source.fill is ej.LinearFill)
				{
					this.fill = new ej.LinearFill();
					((ej.LinearFill)this.fill).CopyFrom((ej.LinearFill)source.fill);
				}
				else
				{
					this.fill = new atd.GradientFill();
					((atd.GradientFill)this.fill).CopyFrom((atd.GradientFill)source.fill);
				}
			}
			else
			{
				this.fill = null;
			}
			if(source.fillSettings != null)
			{
				// The four settings members are copied one by one into a fresh instance, so later
				// edits to either series' settings stay separate.
				this.fillSettings = new cfb.FillSettings();
				this.fillSettings.aect = source.fillSettings.aect;
                this.fillSettings.aecv  = source.fillSettings.aecv;
                this.fillSettings.aecs = source.fillSettings.aecs;
                this.fillSettings.aecu  = source.fillSettings.aecu;
			}
			else
			{
				this.fillSettings = null;
			}
			if(source.secondaryGradient != null)
			{
				this.secondaryGradient       = new atd.GradientFill();
				this.secondaryGradient.CopyFrom(source.secondaryGradient);
			}
			else
			{
				this.secondaryGradient       = null;
			}
			if(source.points != null)
			{
				// The new list is constructed with this series as its owner, not the source
				// series, before the source stops are copied in.
				this.points = new Graphing.ChartSeriesList(this);
				this.points.CopyFrom(source.points);
			}
			else
			{
				this.points = null;
			}
		}
		#endregion //CopyFrom(Series2)

		#endregion //Methods

		#region Properties

		#region GetPoints
		/// <summary>
		/// Gibt die Gradient Stops des Farbverlauf zurück.
		/// </summary>
		public Graphing.ChartSeriesList GetPoints()
		{
			// Returns the live list, not a copy. It is null after CopyFrom from a series whose
			// list was null.
			return this.points;
		}
		#endregion //GetPoints
		#region IsLinear
		/// <summary>
		/// Gibt an, ob es sich um einen LinearAngle Farbverlauf handelt.
		/// </summary>
		internal bool IsLinear()
		{
			// A null fill counts as linear, which matches GetChartKind reporting LinearAngle for
			// null.
			if(this.fill == null)
				return true;
			else if(this.fill is ej.LinearFill)
				return true;
			else
				return false;
		}
		#endregion //IsLinear
		#region GetLinearFill
		/// <summary>
		/// Gibt die Angaben für den LinearAngle Farbverlauf zurück.
		/// </summary>
		internal ej.LinearFill GetLinearFill()
		{
			// Returns null both for a null fill and for a path gradient, so callers must check the
			// result.
			if(this.fill != null && this.fill is ej.LinearFill)
				return (ej.LinearFill)this.fill;
			else
				return null;
		}
		#endregion //GetLinearFill

		#region GetGradientFill
		/// <summary>
		/// Gibt die Angaben für den Linear Farbverlauf zurück.
		/// </summary>
		internal atd.GradientFill GetGradientFill()
		{
            // Returns null for a null fill or a linear fill; only a path gradient is returned.
            if (this.fill != null && this.fill is atd.GradientFill)
            {
                return (atd.GradientFill)this.fill;
            }

            return null;
		}
		#endregion //GetGradientFill

		#region GetSecondaryGradient
		/// <summary>
		/// Gibt die Angaben für den Centerfade Farbverlauf zurück.
		/// </summary>
		internal atd.GradientFill GetSecondaryGradient()
		{
            // Creates an empty gradient on first access and keeps it, so later calls return the
            // same instance. PeekSecondaryGradient reads the field without creating one.
            if (this.secondaryGradient == null)
            {
                this.secondaryGradient = new atd.GradientFill();
            }

            return this.secondaryGradient;
		}
		#endregion //GetSecondaryGradient

		internal atd.GradientFill PeekSecondaryGradient()
		{
            // Returns null when no secondary gradient exists, unlike GetSecondaryGradient.
            return this.secondaryGradient;
		}

		#region ApplyChartKind(clz.ChartKind, double, cdi.ImageFormatKind)

		#region Comments
		/// <summary>
		/// Stellt den Farbverlauf nach Typ, Winkel und Richtung ein.
		/// </summary>
		#endregion //Comments
		public void ApplyChartKind(clz.ChartKind typ, double winkel, cdi.ImageFormatKind richtung)
		{
            // When Config2.FeatureFlags.atbg(11336) returns true, neither the fill nor the cache
            // changes.
            if (Config2.FeatureFlags.atbg(11336))
            {
            }
            else
            {
                // Clearing the cache makes the next settings read derive kind and variant from the
                // new fill. secondaryGradient is not cleared, so a gradient set by an earlier
                // corner direction survives a later FromCenter, Shape or LinearAngle call. A kind
                // not listed below leaves the fill as it was, but the cache is still cleared.
                this.fillSettings = null;
                switch (typ)
                {
                    case clz.ChartKind.LinearAngle:
                        {
                            ej.LinearFill tmpAngle = new ej.LinearFill();

                            // The degree value is multiplied by
                            // DateSystem.DateConstants.AngleUnitsPerDegree, and the cast truncates
                            // the product toward zero. GetAngle divides by the same constant.
                            tmpAngle.angle = (Int32)(winkel * DateSystem.DateConstants.AngleUnitsPerDegree);

                            this.fill = tmpAngle;
                        }

                        break;

                    case clz.ChartKind.Circle:
                    case clz.ChartKind.Rectangle:
                        {
                            this.fill = new atd.GradientFill();

                            if (typ == clz.ChartKind.Rectangle)
                            {
                                ((atd.GradientFill)this.fill).Path = clf.GradientDirection.Rectangle;
                            }
                            else
                            {
                                ((atd.GradientFill)this.fill).Path = clf.GradientDirection.Circle;
                            }

                            // Each corner direction puts 50000 insets on two sides of the main
                            // fill and -100000 insets on the opposite two sides of a new secondary
                            // gradient. FromCenter sets all four main insets to 50000 and leaves
                            // the secondary gradient alone. Any other direction leaves the insets
                            // as the new fill has them.
                            switch (richtung)
                            {
                                case cdi.ImageFormatKind.FromCorner1:
                                    ((atd.GradientFill)this.fill).TopInset = 50000;
                                    ((atd.GradientFill)this.fill).LeftInset = 50000;
                                    this.secondaryGradient = new atd.GradientFill();
                                    this.secondaryGradient.BottomInset = -100000;
                                    this.secondaryGradient.RightInset = -100000;
                                    break;

                                case cdi.ImageFormatKind.FromCorner2:
                                    ((atd.GradientFill)this.fill).RightInset = 50000;
                                    ((atd.GradientFill)this.fill).TopInset = 50000;
                                    this.secondaryGradient = new atd.GradientFill();
                                    this.secondaryGradient.BottomInset = -100000;
                                    this.secondaryGradient.LeftInset = -100000;
                                    break;

                                case cdi.ImageFormatKind.FromCorner3:
                                    ((atd.GradientFill)this.fill).BottomInset = 50000;
                                    ((atd.GradientFill)this.fill).LeftInset = 50000;
                                    this.secondaryGradient = new atd.GradientFill();
                                    this.secondaryGradient.RightInset = -100000;
                                    this.secondaryGradient.TopInset = -100000;
                                    break;

                                case cdi.ImageFormatKind.FromCorner4:
                                    ((atd.GradientFill)this.fill).BottomInset = 50000;
                                    ((atd.GradientFill)this.fill).RightInset = 50000;
                                    this.secondaryGradient = new atd.GradientFill();
                                    this.secondaryGradient.TopInset = -100000;
                                    this.secondaryGradient.LeftInset = -100000;
                                    break;

                                case cdi.ImageFormatKind.FromCenter:
                                    ((atd.GradientFill)this.fill).TopInset = 50000;
                                    ((atd.GradientFill)this.fill).BottomInset = 50000;
                                    ((atd.GradientFill)this.fill).RightInset = 50000;
                                    ((atd.GradientFill)this.fill).LeftInset = 50000;
                                    break;
                            }
                        }

                        break;

                    // Shape ignores both angle and direction and always sets all four insets to
                    // 50000.
                    case clz.ChartKind.Shape:
                        {
                            this.fill = new atd.GradientFill();

                            ((atd.GradientFill)this.fill).Path = clf.GradientDirection.Shape;
                            ((atd.GradientFill)this.fill).BottomInset = 50000;
                            ((atd.GradientFill)this.fill).TopInset = 50000;
                            ((atd.GradientFill)this.fill).RightInset = 50000;
                            ((atd.GradientFill)this.fill).LeftInset = 50000;
                        }

                        break;
                }
            }
		}
		#endregion //ApplyChartKind(clz.ChartKind, double, cdi.ImageFormatKind)

		#region clz.ChartKind GetChartKind()
		/// <summary>
		/// Gibt den Typen des Farbverlaufes zurück.
		/// </summary>
		public clz.ChartKind GetChartKind()
		{
			// A path gradient maps back through its Path value. A linear fill, a null fill or an
			// unlisted Path value all fall through to LinearAngle.
			if(this.fill == null)
			{
				return clz.ChartKind.LinearAngle;
			}
			else if(this.fill is atd.GradientFill)
			{
				atd.GradientFill on = ((atd.GradientFill)this.fill);
				switch(on.Path)
				{
					case clf.GradientDirection.Circle:
						return clz.ChartKind.Circle;
					case clf.GradientDirection.Rectangle:
						return clz.ChartKind.Rectangle;
					case clf.GradientDirection.Shape:
						return clz.ChartKind.Shape;
				}
			}

			return clz.ChartKind.LinearAngle;
		}
		#endregion //clz.ChartKind GetChartKind()

		#region cdi.ImageFormatKind GetLayoutPosition()
		/// <summary>
		/// Gibt die Richtung des Linear Farbverlaufes zurück.
		/// </summary>
		public cdi.ImageFormatKind GetLayoutPosition()
		{
            // When the flag check returns true the answer is FromCorner3, whatever the fill is.
            if (Config2.FeatureFlags.atbg(11340))
            {
                return cdi.ImageFormatKind.FromCorner3;
            }
            else
            {
                if (this.fill == null)
                {
                    return cdi.ImageFormatKind.None;
                }

                if (this.fill is atd.GradientFill)
                {
                    // The corner tests look for pairs of 100000 insets, the pairs written by the
                    // CenterFade branches of InitializeFill and CreateFill. For example, direction
                    // 2 sets BottomInset and LeftInset to 100000, which meets the FromCorner2 test
                    // provided TopInset is not also 100000. The FromCenter test matches the four
                    // 50000 insets that ApplyChartKind writes.
                    int  scale = 100000;
                    atd.GradientFill on     = ((atd.GradientFill)this.fill);


                    switch (on.Path)
                    {
                        case clf.GradientDirection.Circle:
                        case clf.GradientDirection.Rectangle:
                            {
                                // Order matters because the first matching pair wins. A fill with
                                // TopInset, LeftInset and RightInset all at full scale reports FromCorner4. Shape
                                // fills and unmatched offsets fall through to None.
                                if (on.TopInset == scale && on.LeftInset == scale)

                                    return cdi.ImageFormatKind.FromCorner4;

                                else if (on.TopInset == scale && on.RightInset == scale)

                                    return cdi.ImageFormatKind.FromCorner3;

                                else if (on.LeftInset == scale / 2 && on.RightInset == scale / 2 && on.TopInset == scale / 2 && on.BottomInset == scale / 2)

                                    return cdi.ImageFormatKind.FromCenter;

                                else if (on.BottomInset == scale && on.LeftInset == scale)

                                    return cdi.ImageFormatKind.FromCorner2;

                                else if (on.BottomInset == scale && on.RightInset == scale)

                                    return cdi.ImageFormatKind.FromCorner1;
                            }
                            break;
                    }
                }
            }

			// Linear fills also end here.
			return cdi.ImageFormatKind.None;
		}
		#endregion //cdi.ImageFormatKind GetLayoutPosition()

		#region int GetAngle()
		/// <summary>
		/// Gibt den Winkel des LinearAngle Farbverlaufes zurück.
		/// </summary>
		public int GetAngle()
		{
			// Integer division truncates, so a stored angle that is not a whole multiple of
			// AngleUnitsPerDegree loses its fraction. Path fills and a null fill report 0.
			if(this.fill != null && this.fill is ej.LinearFill)
				return ((ej.LinearFill)this.fill).angle / DateSystem.DateConstants.AngleUnitsPerDegree;
			else
				return 0;
		}
		#endregion //int GetAngle()

		#region void SetAngle(int winkel)
		/// <summary>
		/// Setzt den Winkel für den LinearAngle Farbverlauf.
		/// </summary>
		/// <param name="winkel">Der Winkel.</param>
		public void SetAngle(int winkel)
		{
			// Has no effect unless the fill is already linear; ApplyChartKind with LinearAngle
			// creates one. The cache is not cleared, so the kind EnsureFillSettings derived from
			// the old angle stays in place.
			if(this.fill != null && this.fill is ej.LinearFill)
				((ej.LinearFill)this.fill).angle = winkel * DateSystem.DateConstants.AngleUnitsPerDegree;
		}
        #endregion //void SetAngle(int winkel)

		internal void Render(Formatting3.CellStyle image, Metadata7.Workbook2 book)
		{
            // Only acts when Config2.FeatureFlags.atbg(11344) returns true. Otherwise the cell
            // style is left unchanged.
            if (Config2.FeatureFlags.atbg(11344))
            {
                EnsureFillSettings(book);
                Fills.ColorChoice on;
                Fills.ColorChoice on2;
                // For kinds other than CenterFade the variant sets the order. Variants 1 and 3
                // pass stop 0 then stop 1, 2 and 4 swap them, and any other variant passes two new
                // ColorChoice(false) objects. CenterFade always passes stop 0 then stop 1. Any
                // branch that reads stops needs at least two of them.
                if (this.fillSettings.aecs != kp.GradientKind.CenterFade)
                {
                    switch (this.fillSettings.aecu)
                    {
                        default:
                            on = new Fills.ColorChoice(false);
                            on2 = new Fills.ColorChoice(false);
                            break;
                        case 1:
                        case 3:
                            on = this.points.GetItem(0).color;
                            on2 = this.points.GetItem(1).color;
                            break;
                        case 2:
                        case 4:
                            on = this.points.GetItem(1).color;
                            on2 = this.points.GetItem(0).color;
                            break;
                    }
                }
                else
                {
                    on = this.points.GetItem(0).color;
                    on2 = this.points.GetItem(1).color;
                }
                // The chosen colour pair goes to the cell style together with the cached kind and
                // variant.
                image.ApplyThemeValues(on, on2, this.fillSettings.aecs, this.fillSettings.aecu);
            }
		}

		#region aao.FillMode2 GetFillMode()
		/// <summary>
		/// Gibt zurück, wie der Farbverlauf erstellt wurde.
		/// </summary>
		internal aao.FillMode2 GetFillMode()
		{
			// Like GetVariant and GetGradientKind, this derives the cache first when none exists,
			// using this series' workbook for the colour comparisons.
			this.EnsureFillSettings(this.workbook);
			return this.fillSettings.aect;
		}
		#endregion //aao.FillMode2 GetFillMode()

		#region ey.ColorModel2 GetGroupKind()
		internal ey.ColorModel2 GetGroupKind()
		{
			// Not derived lazily. Calling one of the settings getters can reset it to Default as a
			// side effect when the stops classify as Preset.
			return this.colorModel;
		}
		#endregion //ey.ColorModel2 GetGroupKind()

		#region int GetVariant()
		internal int GetVariant()
		{
			this.EnsureFillSettings(this.workbook);
			// The variant read back is the value InitializeFill or CreateFill stored, or the value
			// EnsureFillSettings inferred from the insets or the stop pattern.
			return this.fillSettings.aecu;
		}
		#endregion //int GetVariant()

		#region kp.GradientKind GetGradientKind()
		internal kp.GradientKind GetGradientKind()
		{
			this.EnsureFillSettings(this.workbook);
			return this.fillSettings.aecs;
		}
		#endregion //kp.GradientKind GetGradientKind()

        private void EnsureFillSettings(Metadata7.Workbook2 book)
        {
            // When Config2.FeatureFlags.atbg(11372) returns true nothing is created, and
            // fillSettings stays as it was.
            if (Config2.FeatureFlags.atbg(11372))
            {
            }
            else
            {
                // An existing cache is never derived again, so code that changes the fill or the
                // stops must set fillSettings to null to get a fresh reading.
                if (this.fillSettings != null)
                {
                    return;
                }

                // With a null fill the new settings keep their initial values.
                this.fillSettings = new cfb.FillSettings();

                if (this.fill == null)
                {
                    return;
                }

                if (this.fill is ej.LinearFill)
                {
                    ej.LinearFill tmpAngle = (ej.LinearFill)this.fill;

                    // Only these exact angle values are recognised. Any other angle is treated as
                    // Vertical, the same result as 5400000.
                    switch (tmpAngle.angle)
                    {
                        default:
                            this.fillSettings.aecs = kp.GradientKind.Vertical;
                            break;

                        case 18900000:
                            this.fillSettings.aecs = kp.GradientKind.DiagonalDown;
                            break;

                        case 2700000:
                            this.fillSettings.aecs = kp.GradientKind.DiagonalUp;
                            break;

                        case 5400000:
                            this.fillSettings.aecs = kp.GradientKind.Vertical;
                            break;

                        case 0:
                            this.fillSettings.aecs = kp.GradientKind.Horizontal;
                            break;
                    }

                    if (this.points != null)
                    {
                        // The stop count sets the mode. 0 or 1 stops leave the mode as
                        // initialised, 2 stops give TwoColors with variant 1, 3 stops need one of
                        // the patterns below, and 4 or more give Preset and reset the colour
                        // model.
                        switch (this.points.Count)
                        {
                            case 0:
                            case 1:
                                break;

                            default:
                                this.fillSettings.aect = aao.FillMode2.Preset;
                                this.colorModel = ey.ColorModel2.Default;
                                break;

                            case 2:
                                this.fillSettings.aecu = 1;
                                this.fillSettings.aect = aao.FillMode2.TwoColors;
                                break;

                            case 3:
                                // Exact double comparison works because SetValue stores
                                // thousandths, so a stop set to 50 reads back exactly 50.0. Stops
                                // (0, red), (50, blue), (100, red) have equal first and last RGB
                                // and give TwoColors variant 3. Variant 4 needs the order 50, 0,
                                // 100 with stops 1 and 2 equal. Any other three-stop list is
                                // Preset.
                                if (this.points.GetItem(0).GetValue() == 0 && this.points.GetItem(1).GetValue() == 50 && this.points.GetItem(2).GetValue() == 100 && this.points.GetItem(0).color.ToRgb(book) == this.points.GetItem(2).color.ToRgb(book))
                                {
                                    this.fillSettings.aect = aao.FillMode2.TwoColors;
                                    this.fillSettings.aecu = 3;
                                }
                                else if (this.points.GetItem(0).GetValue() == 50 && this.points.GetItem(1).GetValue() == 0 && this.points.GetItem(2).GetValue() == 100 && this.points.GetItem(1).color.ToRgb(book) == this.points.GetItem(2).color.ToRgb(book))
                                {
                                    this.fillSettings.aect = aao.FillMode2.TwoColors;
                                    this.fillSettings.aecu = 4;
                                }
                                else
                                {
                                    this.fillSettings.aect = aao.FillMode2.Preset;
                                    this.colorModel = ey.ColorModel2.Default;
                                }
                                break;
                        }
                    }
                    else
                    {
                        // A linear fill with no stop list is treated as Preset.
                        this.fillSettings.aect = aao.FillMode2.Preset;
                        this.colorModel = ey.ColorModel2.Default;
                    }
                }
                else if (this.fill is atd.GradientFill)
                {
                    // try1 is true only when there are exactly two stops; a null list counts as
                    // not two.
                    bool try1 = this.points != null ? this.points.Count == 2 : false;
                    atd.GradientFill tmpLinear = (atd.GradientFill)this.fill;

                    #region Linear or CenterFade?

                    // Four 50000 insets, as written for the Linear kind by InitializeFill,
                    // CreateFill and SetFillDetails, give Linear with variant 1. The insets do not
                    // record direction, so a Linear fill first built with direction 2 reads back
                    // as variant 1 once the cache is cleared. Any other inset layout reads as
                    // CenterFade.
                    if (tmpLinear.BottomInset == 50000 && tmpLinear.LeftInset == 50000 && tmpLinear.TopInset == 50000 && tmpLinear.RightInset == 50000)
                    {
                        this.fillSettings.aecs = kp.GradientKind.Linear;
                        this.fillSettings.aecu = 1;
                        this.fillSettings.aect = try1 ? aao.FillMode2.TwoColors : aao.FillMode2.Preset;
                    }
                    else
                    {
                        this.fillSettings.aecs = kp.GradientKind.CenterFade;
                        this.fillSettings.aect = try1 ? aao.FillMode2.TwoColors : aao.FillMode2.Preset;

                        // The variant comes from LeftInset and TopInset. LeftInset 0 gives 1 or 3, LeftInset 100000
                        // gives 2 or 4, and TopInset 0 picks the lower number. Any other LeftInset leaves
                        // the variant at its default.
                        if ((tmpLinear.LeftInset == 0))
                        {
                            if ((tmpLinear.TopInset == 0))
                                this.fillSettings.aecu = 1;
                            else
                                this.fillSettings.aecu = 3;
                        }
                        else if ((tmpLinear.LeftInset == 100000))
                        {
                            if ((tmpLinear.TopInset == 0))
                                this.fillSettings.aecu = 2;
                            else
                                this.fillSettings.aecu = 4;
                        }
                    }

                    #endregion //Linear or CenterFade?
                }
            }
        }

		#region ShadeColor(Color color, double perc)
		/// <summary>
		/// Moves toward black below 0.5 and toward white above it. Below 0.5 each channel is scaled
		/// by perc * 2; at exactly 0.5 the colour is returned unchanged; above 0.5 it moves toward
		/// 255 by (perc - 0.5) * 2. Red 200 gives 100 at 0.25 and 227 at 0.75 (200 + 55 * 0.5,
		/// truncated). Color.FromArgb with three channels gives an opaque result. perc outside 0 to
		/// 1 pushes channels out of range, and FromArgb throws.
		/// </summary>
		internal static Color ShadeColor(Color color, double perc)
		{
            int r = 0, g = 0, b = 0;
            double p1 = 0;

            // When the flag check returns true, the channels and factor stay 0 and the method
            // returns opaque black.
            if (Config2.FeatureFlags.atbg(11376))
            {
            }
            else
            {
                r = color.R;
                g = color.G;
                b = color.B;

                if (perc >= 0.5)
                {
                    if (perc > (1 - 0.5))
                    {
                        double p2 = (perc - 0.5) * 2;

                        color = Color.FromArgb((int)(r + (255 - r) * p2), (int)(g + (255 - g) * p2), (int)(b + (255 - b) * p2));
                    }

                    return color;
                }

                p1 = perc * 2;
            }

            color = Color.FromArgb((int)(r * p1), (int)(g * p1), (int)(b * p1));

			return color;
		}
		#endregion //ShadeColor(Color color, double perc)

		#region Color GetStartColor()
		internal Color GetStartColor()
		{
			// When the flag check returns false, an empty or null stop list gives Color.Empty, and
			// CenterFade always starts at stop 0. When it returns true the switch reads
			// fillSettings as it stands, without deriving it first.
			if (!Config2.FeatureFlags.atbg(11348))
			{
				if (this.points == null || this.points.Count == 0)
					return Color.Empty;
				this.EnsureFillSettings(this.workbook);
				if (this.fillSettings.aecs == kp.GradientKind.CenterFade)
					return this.points.GetItem(0).color.ToColor(this.workbook);
			}
			// Variants 1 and 3 start at stop 0, variants 2 and 4 at stop 1, and any other variant
			// gives Color.Empty.
			switch(this.fillSettings.aecu)
			{
				default:
					return Color.Empty;
				case 1:
				case 3:
					return this.points.GetItem(0).color.ToColor(this.workbook);
				case 2:
				case 4:
					return this.points.GetItem(1).color.ToColor(this.workbook);
			}
		}
		#endregion //Color GetStartColor()

		#region Color GetEndColor()
		internal Color GetEndColor()
		{
			// Mirrors GetStartColor: the end is the other one of the first two stops. For a
			// three-stop variant 3 pattern the end colour is the middle stop at 50, not the last
			// stop.
			if (!Config2.FeatureFlags.atbg(11352))
			{
				if (this.points == null || this.points.Count == 0)
					return Color.Empty;
				this.EnsureFillSettings(this.workbook);
				if (this.fillSettings.aecs == kp.GradientKind.CenterFade)
					return this.points.GetItem(1).color.ToColor(this.workbook);
			}
			switch(this.fillSettings.aecu)
			{
				default:
					return Color.Empty;
				case 1:
				case 3:
					return this.points.GetItem(1).color.ToColor(this.workbook);
				case 2:
				case 4:
					return this.points.GetItem(0).color.ToColor(this.workbook);
			}
		}
		#endregion //Color GetEndColor()

		#region GetAmount()
		internal double GetAmount()
		{
			// Unlike the other settings getters this does not call EnsureFillSettings, so with no
			// cache the amount reads as 0.0 instead of being derived.
			if(this.fillSettings != null)
				return this.fillSettings.aecv;
			else
				return 0.0;
		}
		#endregion //GetAmount()

		#region void InitializeFill(ey.ColorModel2 model, kp.GradientKind kind, int direction)
		internal void InitializeFill(ey.ColorModel2 model, kp.GradientKind kind, int direction)
		{
            // When Config2.FeatureFlags.atbg(11356) returns true, the fill, stops, colour model
            // and cache are all left unchanged.
            if (Config2.FeatureFlags.atbg(11356))
            {
            }
            else
            {
                // The cache is set directly to Preset, with the given kind and with the direction
                // as the variant, so EnsureFillSettings will not derive it from the new fill.
                this.colorModel = model;
                this.fillSettings = new cfb.FillSettings();
                this.fillSettings.aect = aao.FillMode2.Preset;
                this.fillSettings.aecs = kind;
                this.fillSettings.aecu = direction;

                switch (kind)
                {
                    case kp.GradientKind.Linear:

                        // For Linear only direction 1 passes true as the first ParseFromSource
                        // flag; every other direction passes false.
                        this.points = BinaryParsing.TableReader.ParseFromSource(this, model, direction == 1, false);

                        atd.GradientFill tmpLinear = new atd.GradientFill();

                        tmpLinear.Path = clf.GradientDirection.Rectangle;

                        this.fill = tmpLinear;

                        tmpLinear.BottomInset = 50000;
                        tmpLinear.TopInset = 50000;
                        tmpLinear.RightInset = 50000;
                        tmpLinear.LeftInset = 50000;

                        break;

                    case kp.GradientKind.CenterFade:
                        atd.GradientFill tmpCenterFade = new atd.GradientFill();

                        tmpCenterFade.Path = clf.GradientDirection.Rectangle;

                        this.fill = tmpCenterFade;

                        // CenterFade always parses with both flags false. The direction only
                        // chooses which two insets become 100000, and any other direction sets
                        // none.
                        this.points = BinaryParsing.TableReader.ParseFromSource(this, model, false, false);
                        switch (direction)
                        {
                            case 1:
                                tmpCenterFade.BottomInset = 100000;
                                tmpCenterFade.RightInset = 100000;
                                break;

                            case 2:
                                tmpCenterFade.BottomInset = 100000;
                                tmpCenterFade.LeftInset = 100000;
                                break;

                            case 3:
                                tmpCenterFade.RightInset = 100000;
                                tmpCenterFade.TopInset = 100000;
                                break;

                            case 4:
                                tmpCenterFade.TopInset = 100000;
                                tmpCenterFade.LeftInset = 100000;
                                break;
                        }


                        break;

                    case kp.GradientKind.DiagonalDown:
                    case kp.GradientKind.DiagonalUp:
                    case kp.GradientKind.Vertical:
                    case kp.GradientKind.Horizontal:
                        ej.LinearFill tmpAngle = new ej.LinearFill();

                        this.fill = tmpAngle;

                        switch (kind)
                        {
                            case kp.GradientKind.DiagonalDown:
                                tmpAngle.angle = 315 * DateSystem.DateConstants.AngleUnitsPerDegree;
                                break;

                            case kp.GradientKind.DiagonalUp:
                                tmpAngle.angle = 45 * DateSystem.DateConstants.AngleUnitsPerDegree;
                                break;

                            case kp.GradientKind.Vertical:
                                tmpAngle.angle = 5400000;
                                break;

                            case kp.GradientKind.Horizontal:
                                tmpAngle.angle = 0;
                                break;
                        }

                        tmpAngle.scaled = true;

                        // Directions 1 to 4 map to the four flag pairs: 1 is (false, false), 2 is
                        // (true, false), 3 is (false, true), 4 is (true, true). Any other
                        // direction keeps the old stop list beside the new angle fill.
                        switch (direction)
                        {
                            case 1:
                                this.points = BinaryParsing.TableReader.ParseFromSource(this, model, false, false);
                                break;

                            case 2:
                                this.points = BinaryParsing.TableReader.ParseFromSource(this, model, true, false);
                                break;

                            case 3:
                                this.points = BinaryParsing.TableReader.ParseFromSource(this, model, false, true);
                                break;

                            case 4:
                                this.points = BinaryParsing.TableReader.ParseFromSource(this, model, true, true);
                                break;
                        }
                        break;
                }
            }
		}
		#endregion //void InitializeFill(ey.ColorModel2 model, kp.GradientKind kind, int direction)

		#region void InitializePictureFill(byte[] data, kp.GradientKind kind, int direction)
		internal void InitializePictureFill(byte[] data, kp.GradientKind kind, int direction)
		{
            // Runs only when Config2.FeatureFlags.atbg(11360) returns true. It parses stops from
            // raw bytes with TableReader.ParseBytes and leaves the colour model unchanged.
            if (Config2.FeatureFlags.atbg(11360))
            {
                this.fillSettings = new cfb.FillSettings();
                this.fillSettings.aect = aao.FillMode2.Preset;
                // aecu is set only in the angle branch, and only when the parsed count matches.
                // Linear and CenterFade keep the new settings' initial variant.
                this.fillSettings.aecs = kind;

                switch (kind)
                {
                    case kp.GradientKind.Linear:
                        this.points = BinaryParsing.TableReader.ParseBytes(this, data, direction == 1 ? true : false, false);

                        atd.GradientFill tmpLinear = new atd.GradientFill();

                        tmpLinear.Path = clf.GradientDirection.Rectangle;

                        this.fill = tmpLinear;

                        tmpLinear.BottomInset = 50000;
                        tmpLinear.TopInset = 50000;
                        tmpLinear.RightInset = 50000;
                        tmpLinear.LeftInset = 50000;

                        break;

                    case kp.GradientKind.CenterFade:
                        this.points = BinaryParsing.TableReader.ParseBytes(this, data, false, false);

                        atd.GradientFill tmpCenterFade = new atd.GradientFill();

                        tmpCenterFade.Path = clf.GradientDirection.Rectangle;

                        this.fill = tmpCenterFade;

                        switch (direction)
                        {
                            case 1:
                                tmpCenterFade.BottomInset = 100000;
                                tmpCenterFade.RightInset = 100000;
                                break;

                            case 2:
                                tmpCenterFade.BottomInset = 100000;
                                tmpCenterFade.LeftInset = 100000;
                                break;

                            case 3:
                                tmpCenterFade.RightInset = 100000;
                                tmpCenterFade.TopInset = 100000;
                                break;

                            case 4:
                                tmpCenterFade.TopInset = 100000;
                                tmpCenterFade.LeftInset = 100000;
                                break;
                        }

                        break;

                    case kp.GradientKind.DiagonalDown:
                    case kp.GradientKind.DiagonalUp:
                    case kp.GradientKind.Vertical:
                    case kp.GradientKind.Horizontal:
                        ej.LinearFill tmpAngle = new ej.LinearFill();

                        this.fill = tmpAngle;

                        switch (kind)
                        {
                            case kp.GradientKind.DiagonalDown:
                                tmpAngle.angle = 315 * DateSystem.DateConstants.AngleUnitsPerDegree;
                                break;

                            case kp.GradientKind.DiagonalUp:
                                tmpAngle.angle = 45 * DateSystem.DateConstants.AngleUnitsPerDegree;
                                break;

                            case kp.GradientKind.Vertical:
                                tmpAngle.angle = 5400000;
                                break;

                            case kp.GradientKind.Horizontal:
                                tmpAngle.angle = 0;
                                break;
                        }

                        tmpAngle.scaled = true;
                        bool matched = false;

                        // The expected stop count depends on the direction: 1 and 2 need exactly
                        // two stops, 3 and 4 exactly three. Direction 3 yielding three stops gives
                        // TwoColors with variant 3; if it yields two, the fill stays Preset.
                        switch (direction)
                        {
                            case 1:
                                this.points = BinaryParsing.TableReader.ParseBytes(this, data, false, false);
                                matched = this.points.Count == 2;
                                break;

                            case 2:
                                this.points = BinaryParsing.TableReader.ParseBytes(this, data, true, false);
                                matched = this.points.Count == 2;
                                break;

                            case 3:
                                this.points = BinaryParsing.TableReader.ParseBytes(this, data, false, true);
                                matched = this.points.Count == 3;
                                break;

                            case 4:
                                this.points = BinaryParsing.TableReader.ParseBytes(this, data, true, true);
                                matched = this.points.Count == 3;
                                break;
                        }

                        if (matched)
                        {
                            this.fillSettings.aect = aao.FillMode2.TwoColors;
                            this.fillSettings.aecu = direction;
                        }

                        break;
                }
            }
        }
        #endregion //void InitializePictureFill(byte[] data, kp.GradientKind kind, int direction)

		#region void SetSingleColorFill(Color color, double p, kp.GradientKind typ, int direction)
		/// <summary>
		/// The second colour is derived from the first by ShadeColor with p, and p is also stored
		/// as the amount.
		/// </summary>
		public void SetSingleColorFill(Color color, double p, kp.GradientKind typ, int direction)
		{
			this.CreateFill(aao.FillMode2.OneColor, color, p, color, typ, direction);
		}
		public void SetTwoColorFill(Color color, Color color2, kp.GradientKind typ, int direction)
		{
			// p is passed as 0, so GetAmount reads 0.0 afterwards.
			this.CreateFill(aao.FillMode2.TwoColors, color, 0, color2, typ, direction);
		}
		#endregion //void SetSingleColorFill(Color color, double p, kp.GradientKind typ, int direction)

		#region void CreateFill(aao.FillMode2 createtyp, Color color, double p, Color color2, kp.GradientKind typ, int direction)
		private void CreateFill(aao.FillMode2 createtyp, Color color, double p, Color color2, kp.GradientKind typ, int direction)
		{
            // Runs only when Config2.FeatureFlags.atbg(11368) returns true. Stops are added to the
            // current list with AddItem instead of replacing it, so points must be non-null.
            if (Config2.FeatureFlags.atbg(11368))
            {
                this.fillSettings = new cfb.FillSettings();

                this.fillSettings.aecs = typ;
                this.fillSettings.aecu = direction;
                this.fillSettings.aecv = p;
                this.fillSettings.aect = createtyp;

				
                Fills.ColorChoice on = new Fills.ColorChoice(true);
                Fills.ColorChoice on2 = new Fills.ColorChoice(true);

                // Both colours are stored as RGB values from ToArgb. For OneColor the second is
                // ShadeColor(color, p), so p = 0.25 turns (200, 100, 40) into (100, 50, 20).
                on.SetColor(ahc.ValueKind.Rgb, color.ToArgb());
                if (createtyp == aao.FillMode2.OneColor)
                    on2.SetColor(ahc.ValueKind.Rgb, ShadeColor(color, p).ToArgb());
                else
                    on2.SetColor(ahc.ValueKind.Rgb, color2.ToArgb());

                ChartData.DataPoint stop = null;

                switch (typ)
                {
                    case kp.GradientKind.Linear:
                        {
                            // Direction 1 keeps on at position 0. Any other direction swaps the
                            // two colours before the stops at 0 and 100 are added.
                            if (direction != 1)
                            {
                                Fills.ColorChoice tmp = on;
                                on = on2;
                                on2 = tmp;
                            }

                            stop = new ChartData.DataPoint(this.points);
                            stop.color = on;
                            stop.SetValue(0);
                            this.points.AddItem(stop);

                            stop = new ChartData.DataPoint(this.points);
                            stop.color = on2;
                            stop.SetValue(100);
                            this.points.AddItem(stop);

                            atd.GradientFill tmpLinear = new atd.GradientFill();

                            tmpLinear.Path = clf.GradientDirection.Rectangle;
                            this.fill = tmpLinear;
                            tmpLinear.BottomInset = 50000;
                            tmpLinear.TopInset = 50000;
                            tmpLinear.RightInset = 50000;
                            tmpLinear.LeftInset = 50000;
                        }

                        break;

                    case kp.GradientKind.CenterFade:
                        {
                            stop = new ChartData.DataPoint(this.points);

                            stop.color = on;
                            stop.SetValue(0);
							
                            this.points.AddItem(stop);

                            stop = new ChartData.DataPoint(this.points);

                            stop.color = on2;
                            stop.SetValue(100);
							
                            this.points.AddItem(stop);

                            atd.GradientFill tmpCenterFade = new atd.GradientFill();

                            tmpCenterFade.Path = clf.GradientDirection.Rectangle;

                            this.fill = tmpCenterFade;
                            // These are the same 100000 inset pairs that InitializeFill writes for
                            // each CenterFade direction.
                            switch (direction)
                            {
                                case 1:
                                    tmpCenterFade.BottomInset = 100000;
                                    tmpCenterFade.RightInset = 100000;
                                    break;

                                case 2:
                                    tmpCenterFade.BottomInset = 100000;
                                    tmpCenterFade.LeftInset = 100000;
                                    break;

                                case 3:
                                    tmpCenterFade.RightInset = 100000;
                                    tmpCenterFade.TopInset = 100000;
                                    break;

                                case 4:
                                    tmpCenterFade.TopInset = 100000;
                                    tmpCenterFade.LeftInset = 100000;
                                    break;
                            }

                        }

                        break;

                    case kp.GradientKind.DiagonalDown:
                    case kp.GradientKind.DiagonalUp:

                    case kp.GradientKind.Vertical:
                    case kp.GradientKind.Horizontal:
                        {
                            ej.LinearFill tmpAngle = new ej.LinearFill();

                            this.fill = tmpAngle;

                            switch (typ)
                            {
                                case kp.GradientKind.DiagonalDown:
                                    tmpAngle.angle = 315 * DateSystem.DateConstants.AngleUnitsPerDegree;
                                    break;

                                case kp.GradientKind.DiagonalUp:
                                    tmpAngle.angle = 45 * DateSystem.DateConstants.AngleUnitsPerDegree;
                                    break;

                                case kp.GradientKind.Vertical:
                                    tmpAngle.angle = 5400000;
                                    break;

                                case kp.GradientKind.Horizontal:
                                    tmpAngle.angle = 0;
                                    break;
                            }

                            tmpAngle.scaled = true;

                            // Directions 1 and 2 add two stops in opposite order. Directions 3 and
                            // 4 add three stops at 0, 50 and 100 with the outer colour repeated;
                            // direction 3 gives on, on2, on. The cache already records the
                            // direction as the variant, so these stops are not classified again
                            // unless fillSettings is cleared.
                            switch (direction)
                            {
                                case 1:
                                    {
                                        stop = new ChartData.DataPoint(this.points);

                                        stop.color = on;
                                        stop.SetValue(0);
										
                                        this.points.AddItem(stop);

                                        stop = new ChartData.DataPoint(this.points);

                                        stop.color = on2;
                                        stop.SetValue(100);
										
                                        this.points.AddItem(stop);
                                    }

                                    break;

                                case 2:
                                    {
                                        stop = new ChartData.DataPoint(this.points);

                                        stop.color = on2;
                                        stop.SetValue(0);
										
                                        this.points.AddItem(stop);

                                        stop = new ChartData.DataPoint(this.points);

                                        stop.color = on;
                                        stop.SetValue(100);
										
                                        this.points.AddItem(stop);
                                    }

                                    break;

                                case 3:
                                    {
                                        stop = new ChartData.DataPoint(this.points);

                                        stop.color = on;
                                        stop.SetValue(0);
										
                                        this.points.AddItem(stop);

                                        stop = new ChartData.DataPoint(this.points);

                                        stop.color = on2;
                                        stop.SetValue(50);
										
                                        this.points.AddItem(stop);

                                        stop = new ChartData.DataPoint(this.points);

                                        stop.color = on;
                                        stop.SetValue(100);
										
                                        this.points.AddItem(stop);
                                    }

                                    break;

                                case 4:
                                    {
                                        stop = new ChartData.DataPoint(this.points);

                                        stop.color = on2;
                                        stop.SetValue(0);
										
                                        this.points.AddItem(stop);

                                        stop = new ChartData.DataPoint(this.points);

                                        stop.color = on;
                                        stop.SetValue(50);
										
                                        this.points.AddItem(stop);

                                        stop = new ChartData.DataPoint(this.points);

                                        stop.color = on2;
                                        stop.SetValue(100);
										
                                        this.points.AddItem(stop);
                                    }

                                    break;
                            }
                        }

                        break;
                }
            }
		}
		#endregion //void CreateFill(aao.FillMode2 createtyp, Color color, double p, Color color2, kp.GradientKind typ, int direction)


		#region void SetFillDetails(aao.FillMode2 createtyp, Fills.ColorChoice color, double p, Fills.ColorChoice color2, kp.GradientKind typ, int direction)
		internal void SetFillDetails(aao.FillMode2 createtyp, Fills.ColorChoice color, double p, Fills.ColorChoice color2, kp.GradientKind typ, int direction)
		{
            // When Config2.FeatureFlags.atbg(11364) returns true nothing changes. Otherwise this
            // builds the same structure as CreateFill from ready ColorChoice objects.
            if (Config2.FeatureFlags.atbg(11364))
            {
            }
            else
            {
                this.fillSettings = new cfb.FillSettings();

                this.fillSettings.aecs = typ;
                this.fillSettings.aecu = direction;
                this.fillSettings.aecv = p;
                this.fillSettings.aect = createtyp;

                ChartData.DataPoint stop = null;

                switch (typ)
                {
                    case kp.GradientKind.Linear:
                        {
                            // As in CreateFill, any direction other than 1 swaps the two colours
                            // before the stops are added.
                            if (direction != 1)
                            {
                                Fills.ColorChoice on2 = color;
                                color = color2;
                                color2 = on2;
                            }

                            stop = new ChartData.DataPoint(this.points);
                            // ColorChoice is a reference type and the objects passed in become the
                            // stop colours as they are, so later changes to them show through the
                            // stops.
                            stop.color = color;
                            stop.SetValue(0);
                            this.points.AddItem(stop);

                            stop = new ChartData.DataPoint(this.points);
                            stop.color = color2;
                            stop.SetValue(100);
                            this.points.AddItem(stop);

                            atd.GradientFill tmpLinear = new atd.GradientFill();

                            tmpLinear.Path = clf.GradientDirection.Rectangle;
                            this.fill = tmpLinear;
                            tmpLinear.BottomInset = 50000;
                            tmpLinear.TopInset = 50000;
                            tmpLinear.RightInset = 50000;
                            tmpLinear.LeftInset = 50000;
                        }

                        break;

                    case kp.GradientKind.CenterFade:
                        {
                            stop = new ChartData.DataPoint(this.points);

                            stop.color = color;
                            stop.SetValue(0);
							
                            this.points.AddItem(stop);

                            stop = new ChartData.DataPoint(this.points);

                            stop.color = color2;
                            stop.SetValue(100);
							
                            this.points.AddItem(stop);

                            atd.GradientFill tmpCenterFade = new atd.GradientFill();

                            tmpCenterFade.Path = clf.GradientDirection.Rectangle;

                            this.fill = tmpCenterFade;
                            // The CenterFade insets here differ from CreateFill and
                            // InitializeFill: direction 1 sets none, 2 sets Left and Right, 3 sets
                            // Top and Bottom, and 4 sets all four to 100000.
                            switch (direction)
                            {
                                case 1:
                                    break;

                                case 2:
                                    tmpCenterFade.RightInset = 100000;
                                    tmpCenterFade.LeftInset = 100000;
                                    break;

                                case 3:
                                    tmpCenterFade.BottomInset = 100000;
                                    tmpCenterFade.TopInset = 100000;
                                    break;

                                case 4:
                                    tmpCenterFade.BottomInset = 100000;
                                    tmpCenterFade.RightInset = 100000;
                                    tmpCenterFade.TopInset = 100000;
                                    tmpCenterFade.LeftInset = 100000;
                                    break;
                            }

                        }

                        break;

                    case kp.GradientKind.DiagonalDown:
                    case kp.GradientKind.DiagonalUp:

                    case kp.GradientKind.Vertical:
                    case kp.GradientKind.Horizontal:
                        {
                            ej.LinearFill tmpAngle = new ej.LinearFill();

                            this.fill = tmpAngle;

                            switch (typ)
                            {
                                case kp.GradientKind.DiagonalDown:
                                    tmpAngle.angle = 315 * DateSystem.DateConstants.AngleUnitsPerDegree;
                                    break;

                                case kp.GradientKind.DiagonalUp:
                                    tmpAngle.angle = 45 * DateSystem.DateConstants.AngleUnitsPerDegree;
                                    break;

                                case kp.GradientKind.Vertical:
                                    tmpAngle.angle = 5400000;
                                    break;

                                case kp.GradientKind.Horizontal:
                                    tmpAngle.angle = 0;
                                    break;
                            }

                            tmpAngle.scaled = true;

                            // The stops per direction follow the same layout as CreateFill, with
                            // color in place of on and color2 in place of on2.
                            switch (direction)
                            {
                                case 1:
                                    {
                                        stop = new ChartData.DataPoint(this.points);

                                        stop.color = color;
                                        stop.SetValue(0);
										
                                        this.points.AddItem(stop);

                                        stop = new ChartData.DataPoint(this.points);

                                        stop.color = color2;
                                        stop.SetValue(100);
										
                                        this.points.AddItem(stop);
                                    }

                                    break;

                                case 2:
                                    {
                                        stop = new ChartData.DataPoint(this.points);

                                        stop.color = color2;
                                        stop.SetValue(0);
										
                                        this.points.AddItem(stop);

                                        stop = new ChartData.DataPoint(this.points);

                                        stop.color = color;
                                        stop.SetValue(100);
										
                                        this.points.AddItem(stop);
                                    }

                                    break;

                                case 3:
                                    {
                                        stop = new ChartData.DataPoint(this.points);

                                        // In directions 3 and 4 the same ColorChoice object is
                                        // assigned to both outer stops.
                                        stop.color = color;
                                        stop.SetValue(0);
										
                                        this.points.AddItem(stop);

                                        stop = new ChartData.DataPoint(this.points);

                                        stop.color = color2;
                                        stop.SetValue(50);
										
                                        this.points.AddItem(stop);

                                        stop = new ChartData.DataPoint(this.points);

                                        stop.color = color;
                                        stop.SetValue(100);
										
                                        this.points.AddItem(stop);
                                    }

                                    break;

                                case 4:
                                    {
                                        stop = new ChartData.DataPoint(this.points);

                                        stop.color = color2;
                                        stop.SetValue(0);
										
                                        this.points.AddItem(stop);

                                        stop = new ChartData.DataPoint(this.points);

                                        stop.color = color;
                                        stop.SetValue(50);
										
                                        this.points.AddItem(stop);

                                        stop = new ChartData.DataPoint(this.points);

                                        stop.color = color2;
                                        stop.SetValue(100);
										
                                        this.points.AddItem(stop);
                                    }

                                    break;
                            }
                        }

                        break;
                }
            }
		}
		#endregion //void SetFillDetails(aao.FillMode2 createtyp, Fills.ColorChoice color, double p, Fills.ColorChoice color2, kp.GradientKind typ, int direction)


		#endregion //Properties

	}
}
