using System;
using System.Globalization;

namespace apt
{
	/// <summary>
	/// The settings of a workbook (what Metadata7.Workbook2.GetSettings() returns): date system,
	/// calculation, number formats and locale, encoding, protection password, the workbook window
	/// and the view options.
	/// </summary>
	public class CalcContext
	{
		private Metadata7.Workbook2 owner;
		private bool date1904;
		private Formatting4.LocaleFormatter formatter;
		private System.Text.Encoding encoding;
		private bool defaultEncoding;
		private string password;
		private de.AuthMode calcMode;
		private de.AuthMode displayMode;
		private bool iterationEnabled;
		private int maxIterations;
		private double maxChange;
		private bool r1c1;
		private bool recalcBeforeSave;
		private bool precisionAsDisplayed;
		private bool writeProtected;
		private bool schemaParts;
		private byu.ModuleKind objectDisplay;
		private DocumentModel.DisplayMode viewMode;
		private bool viewFlag;
		private int windowX;
		private int windowY;
		private int windowWidth;
		private int windowHeight;
		private int tabRatio;
		private bool windowHidden;
		private bool windowIconic;
		private bool showHorizontalScrollBar;
		private bool showVerticalScrollBar;
		private bool showSheetTabs;
		private bool notificationsEnabled;
		private bool popupThresholdEnabled;
		private int popupThreshold;
		private bool priorityWeightEnabled;
		private int maxDepth;
		private bool dropOverlaps;
		private bool keepSourceParts;
		private bool textAsZero;
		private bool calcOnLoad;
		private string calcId;
		private ushort reservationHash;
		private Relations.RelationModel relation;

		/// <summary>
		/// Set while a guarded block of code runs.
		/// </summary>
		internal bool IsLoadingProject;

		/// <summary>
		/// Set while the grid is drawn.
		/// </summary>
		internal bool qog;

		internal CalcContext(Metadata7.Workbook2 owner)
		{
			this.owner = owner;
			this.formatter = new Formatting4.LocaleFormatter();
			this.encoding = System.Text.Encoding.Default;
			this.defaultEncoding = true;
			// 1 is automatic calculation.
			this.calcMode = (de.AuthMode)1;
			this.displayMode = de.AuthMode.Standard;
			this.maxIterations = 100;
			this.maxChange = 0.001;
			this.recalcBeforeSave = true;
			this.objectDisplay = (byu.ModuleKind)0;
			this.windowWidth = 16384;
			this.windowHeight = 8192;
			this.tabRatio = 600;
			this.showHorizontalScrollBar = true;
			this.showVerticalScrollBar = true;
			this.showSheetTabs = true;
			this.notificationsEnabled = true;
			this.popupThresholdEnabled = true;
			this.priorityWeightEnabled = true;
			this.maxDepth = 1000;
		}

		#region date system

		internal bool Is1904DateSystem()
		{
			return this.date1904;
		}

		internal bool IsDate1904()
		{
			return this.date1904;
		}

		internal bool UsesDate1904()
		{
			return this.date1904;
		}

		internal bool Uses1904Dates()
		{
			return this.date1904;
		}

		internal bool Date1904()
		{
			return this.date1904;
		}

		internal bool GetPreferred()
		{
			return this.date1904;
		}

		internal void SetDate1904(bool b)
		{
			this.date1904 = b;
		}

		/// <summary>
		/// The date system as a number: 1 for 1904, 0 for 1900.
		/// </summary>
		internal int GetDateSystem()
		{
			return this.date1904 ? 1 : 0;
		}

		#endregion

		#region locale and number formats

		internal Formatting4.LocaleFormatter GetNumberFormats()
		{
			return this.formatter;
		}

		internal Formatting4.LocaleFormatter NumberFormats()
		{
			return this.formatter;
		}

		internal anj.LanguageId GetLanguageId()
		{
			return this.formatter.LanguageId();
		}

		internal CultureInfo GetCulture()
		{
			return this.formatter.Culture();
		}

		/// <summary>
		/// Parts of the source package that the writer does not make are copied into the new
		/// package.
		/// </summary>
		internal bool KeepsSourceParts()
		{
			return this.keepSourceParts;
		}

		#endregion

		#region encoding

		internal System.Text.Encoding GetEncoding()
		{
			return this.encoding;
		}

		internal void SetEncoding(System.Text.Encoding value)
		{
			this.encoding = value;
			this.defaultEncoding = false;
		}

		/// <summary>
		/// No encoding was set: text files are read with the system default.
		/// </summary>
		internal bool IsDefaultEncoding
		{
			get { return this.defaultEncoding; }
		}

		internal bool qoz
		{
			get { return this.defaultEncoding; }
		}

		/// <summary>
		/// The code page written for the book's strings.
		/// </summary>
		internal ushort CodePage
		{
			get { return (ushort)this.encoding.CodePage; }
		}

		#endregion

		#region protection

		internal string Password()
		{
			return this.password;
		}

		/// <summary>
		/// Saving asks for the file to be opened read-only.
		/// </summary>
		internal bool IsWriteProtected()
		{
			return this.writeProtected;
		}

		internal void SetWriteProtected(bool b)
		{
			this.writeProtected = b;
		}

		/// <summary>
		/// The hash of the password that reserves the file for writing.
		/// </summary>
		internal void SetReservationHash(ushort value)
		{
			this.reservationHash = value;
		}

		internal ushort GetReservationHash()
		{
			return this.reservationHash;
		}

		/// <summary>
		/// The schema parts are written with the file.
		/// </summary>
		internal bool WritesSchemaParts()
		{
			return this.schemaParts;
		}

		#endregion

		#region calculation

		internal de.AuthMode GetCalcMode()
		{
			return this.calcMode;
		}

		internal void SetCalculationMode(de.AuthMode value)
		{
			this.calcMode = value;
		}

		/// <summary>
		/// Every formula is calculated when the file is opened.
		/// </summary>
		internal void SetCalculatedOnLoad(bool value)
		{
			this.calcOnLoad = value;
		}

		internal bool IsCalculatedOnLoad()
		{
			return this.calcOnLoad;
		}

		/// <summary>
		/// The version of the calculation engine that last calculated the book.
		/// </summary>
		internal void SetCalcId(string value)
		{
			this.calcId = value;
		}

		internal string GetCalcId()
		{
			return this.calcId;
		}

		internal bool IsIterationEnabled()
		{
			return this.iterationEnabled;
		}

		internal void SetIterationEnabled(bool value)
		{
			this.iterationEnabled = value;
		}

		internal void SetMaxIterations(int value)
		{
			this.maxIterations = value;
		}

		internal void SetMaxChange(double value)
		{
			this.maxChange = value;
		}

		internal int GetMaxIterations()
		{
			return this.maxIterations;
		}

		internal double GetMaxChange()
		{
			return this.maxChange;
		}

		internal bool UsesR1C1()
		{
			return this.r1c1;
		}

		/// <summary>
		/// Formulas are shown in R1C1 style.
		/// </summary>
		internal bool IsAlternateMode()
		{
			return this.r1c1;
		}

		internal void SetR1C1(bool value)
		{
			this.r1c1 = value;
		}

		internal bool RecalcBeforeSave()
		{
			return this.recalcBeforeSave;
		}

		internal bool CalculateBeforeSave()
		{
			return this.recalcBeforeSave;
		}

		internal void SetRecalcBeforeSave(bool value)
		{
			this.recalcBeforeSave = value;
		}

		/// <summary>
		/// The option bits of a formula record: 2 (calculate on load) when the book is
		/// recalculated before saving.
		/// </summary>
		internal byte FormulaRecordFlags
		{
			get { return (byte)(this.recalcBeforeSave ? 2 : 0); }
		}

		/// <summary>
		/// Precision as displayed.
		/// </summary>
		internal bool IsPrecisionAsDisplayed()
		{
			return this.precisionAsDisplayed;
		}

		internal void SetPrecisionAsDisplayed(bool value)
		{
			this.precisionAsDisplayed = value;
		}

		/// <summary>
		/// Text in a comparison or a sum counts as zero.
		/// </summary>
		internal bool IsTextTreatedAsZero()
		{
			return this.textAsZero;
		}

		/// <summary>
		/// How deep nested formula evaluation may go.
		/// </summary>
		internal int GetMaxDepth()
		{
			return this.maxDepth;
		}

		/// <summary>
		/// The number of threads a recalculation may use.
		/// </summary>
		internal int GetThreadCount()
		{
			return Environment.ProcessorCount;
		}

		/// <summary>
		/// Leaves the transient state: no guarded block and no drawing in progress.
		/// </summary>
		internal void Reset()
		{
			this.IsLoadingProject = false;
			this.qog = false;
		}

		/// <summary>
		/// Brings the settings inside their limits.
		/// </summary>
		internal void Validate()
		{
			if (this.maxIterations < 1)
			{
				this.maxIterations = 1;
			}
			if (this.maxIterations > 32767)
			{
				this.maxIterations = 32767;
			}
			if (this.tabRatio < 0 || this.tabRatio > 1000)
			{
				this.tabRatio = 600;
			}
		}

		/// <summary>
		/// Of two merged areas that overlap, the later one is dropped and the first is not
		/// widened.
		/// </summary>
		internal bool DropOverlaps()
		{
			return this.dropOverlaps;
		}

		#endregion

		#region options

		internal void SetMode(de.AuthMode value)
		{
			this.displayMode = value;
		}

		internal de.AuthMode GetMode()
		{
			return this.displayMode;
		}

		internal void SetNotificationsEnabled(bool value)
		{
			this.notificationsEnabled = value;
		}

		internal void SetPopupThresholdEnabled(bool value)
		{
			this.popupThresholdEnabled = value;
		}

		internal void SetPopupThreshold(int value)
		{
			this.popupThreshold = value;
			this.popupThresholdEnabled = true;
		}

		internal void SetPriorityWeightEnabled(bool value)
		{
			this.priorityWeightEnabled = value;
		}

		internal byu.ModuleKind GetObjectDisplay()
		{
			return this.objectDisplay;
		}

		/// <summary>
		/// Loading leaves out cells that hold nothing (SkipEmptyCells) and checks the style cache (CheckStyleCache).
		/// </summary>
		internal bool SkipEmptyCells;

		internal bool CheckStyleCache;

		/// <summary>
		/// The relationship of the book's workbook part.
		/// </summary>
		internal void SetRelation(Relations.RelationModel value)
		{
			this.relation = value;
		}

		internal void SetViewMode(DocumentModel.DisplayMode mode)
		{
			this.viewMode = mode;
		}

		internal void anlx(bool b)
		{
			this.viewFlag = b;
		}

		#endregion

		#region window

		internal CalcContext GetWindow()
		{
			return this;
		}

		internal void SetWindowLeft(int value)
		{
			this.windowX = value;
		}

		internal void SetWindowTop(int value)
		{
			this.windowY = value;
		}

		internal void SetWindowWidth(int value)
		{
			this.windowWidth = value;
		}

		internal void SetWindowHeight(int value)
		{
			this.windowHeight = value;
		}

		internal int GetWindowLeft()
		{
			return this.windowX;
		}

		internal int GetWindowTop()
		{
			return this.windowY;
		}

		internal int GetWindowWidth()
		{
			return this.windowWidth;
		}

		internal int GetWindowHeight()
		{
			return this.windowHeight;
		}

		internal int GetTabRatio()
		{
			return this.tabRatio;
		}

		internal void SetTabRatio(int value)
		{
			this.tabRatio = value;
		}

		internal bool IsWindowHidden()
		{
			return this.windowHidden;
		}

		internal void SetWindowHidden(bool b)
		{
			this.windowHidden = b;
		}

		internal bool IsWindowIconic()
		{
			return this.windowIconic;
		}

		internal void SetWindowIconic(bool b)
		{
			this.windowIconic = b;
		}

		internal bool ShowHorizontalScrollBar()
		{
			return this.showHorizontalScrollBar;
		}

		internal bool ShowHorizontalScroll()
		{
			return this.showHorizontalScrollBar;
		}

		internal void SetShowHorizontalScrollBar(bool value)
		{
			this.showHorizontalScrollBar = value;
		}

		internal void SetHorizontalScrollBarVisible(bool value)
		{
			this.showHorizontalScrollBar = value;
		}

		internal bool ShowVerticalScrollBar()
		{
			return this.showVerticalScrollBar;
		}

		internal bool ShowVerticalScroll()
		{
			return this.showVerticalScrollBar;
		}

		internal void qrk(bool b)
		{
			this.showVerticalScrollBar = b;
		}

		internal void SetShowVerticalScrollBar(bool value)
		{
			this.showVerticalScrollBar = value;
		}

		internal void SetVerticalScrollBarVisible(bool value)
		{
			this.showVerticalScrollBar = value;
		}

		internal bool ShowSheetTabs()
		{
			return this.showSheetTabs;
		}

		internal bool ShowTabs()
		{
			return this.showSheetTabs;
		}

		internal void qre(bool b)
		{
			this.showSheetTabs = b;
		}

		internal void SetShowSheetTabs(bool value)
		{
			this.showSheetTabs = value;
		}

		internal void SetTabsVisible(bool value)
		{
			this.showSheetTabs = value;
		}

		#endregion

		#region display

		internal int GetDpi()
		{
			return this.owner.Worksheets().GetDpi();
		}

		internal int GetHorizontalDpi()
		{
			return this.GetDpi();
		}

		internal int GetVerticalDpi()
		{
			return this.GetDpi();
		}

		/// <summary>
		/// The pictures of the book's drawing group.
		/// </summary>
		internal bgk.BlockOwner GetImages()
		{
			return this.owner.Worksheets().DrawingGroup();
		}

		#endregion
	}
}
