using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using ae;
using bev;
using pi;
using avz;
using bmj;
using Legends;
using LegendCollections;
using App.Windows;

namespace ChartModel
{
		/// <summary>
		/// One data series of a chart. Public setters check ranges and throw ArgumentException. The
		/// Internal setters and the internal ThicknessLevel field store values with no check.
		/// </summary>
		[ComVisible(true)]
		public class ChartSeries : AreaFormatSource
		{
				private Cell cell;
				private bool useDefaultName;
				private SmoothingKind chartType;
				private string name;
				internal int ThicknessLevel;
				private int stackOrder;
				private double gapWidth;
				private double spacing;

				private bool hasDataLabels;
				private bool hasErrorBars;
				private double bubbleScale;
				private ConditionalRule dataLabels;
				private bool bubbleScaleSet;
				private int seriesIndex;

				private Formatting7.ShapeFormat formatting;

				/// <summary>
				/// A trendline of the given type on the series (cell), with its default name and a
				/// line in the chart's default weight.
				/// </summary>
				internal ChartSeries (Cell cell, SmoothingKind type) : base (cell.GetChart (), cell)
				{
						this.cell = cell;
						chartType = type;
						useDefaultName = true;
						ThicknessLevel = 2;
						stackOrder = 2;
						InitializeDefaults (cell);
				}

				/// <summary>
				/// A trendline with a name of its own.
				/// </summary>
				internal ChartSeries (Cell cell, SmoothingKind type, string name) : this (cell, type)
				{
						this.name = name;
						useDefaultName = false;
				}


				[SpecialName]
				internal Cell GetSheet ()
				{
						return cell;
				}

				private void InitializeDefaults (Cell sheet)
				{
						if(sheet.GetSeriesCollection ().GetWorksheet ().GetLinkedRecord () == bex.ChartSourceFormat.rwn)
								SetWeight (ajo.AutomaticColorIndex.rqz);
						else
								SetWeightInPoints (0.75);
				}

				/// <summary>
				/// Gets or sets whether the series uses its default name.
				/// </summary>
				[SpecialName]
				public bool GetUseDefaultName ()
				{
						return useDefaultName;
				}
				[SpecialName]
				public void SetUseDefaultName (bool lbl)
				{
						useDefaultName = lbl;
				}

				/// <summary>
				/// Gives access to the series chart type.
				/// </summary>
				[SpecialName]
				public SmoothingKind GetChartType ()
				{
						return chartType;
				}
				internal void SetChartType (SmoothingKind lbl)
				{
						chartType = lbl;
				}

				/// <summary>
				/// Gives access to the series name.
				/// </summary>
				[SpecialName]
				public string GetName ()
				{
						return name;
				}
				[SpecialName]
				public void SetName (string data)
				{
						name = data;
						// Only a non-empty name clears useDefaultName. A null or empty name leaves
						// the flag as it was.
						if(data != null && data != "")
								useDefaultName = false;
				}

				/// <summary>
				/// Gives access to the series thickness.
				/// </summary>
				[SpecialName]
				public int GetThickness ()
				{
						return ThicknessLevel;
				}
				[SpecialName]
				public void SetThickness (int lbl)
				{
						// Only 2 to 6 inclusive are accepted.
						if(lbl < 2 || lbl > 6)
								throw new ArgumentException(Config2.FeatureFlags.atbh(186862));

						ThicknessLevel = lbl;
				}

				/// <summary>
				/// Gets or sets the series stack order.
				/// </summary>
				[SpecialName]
				public int GetStackOrder ()
				{
						return stackOrder;
				}
				[SpecialName]
				public void SetStackOrder (int lbl)
				{
						// The upper bound comes from method_16().imethod_11(). If method_16
						// returns null the bound stays 0, so every value is rejected. With a bound
						// of 5, values 2 to 5 pass.
						int line = 0;
						if(cell.GetValues () != null)
								line = cell.GetValues ().imethod_11 ();

						if(lbl < 2 || lbl > line)
								throw new ArgumentException(Config2.FeatureFlags.atbh(186920));

						stackOrder = lbl;
				}

				internal void SetStackOrderInternal (int lbl)
				{
						stackOrder = lbl;
				}

				/// <summary>
				/// Gets or sets the gap width.
				/// </summary>
				[SpecialName]
				public double GetGapWidth ()
				{
						return gapWidth;
				}
				[SpecialName]
				public void SetGapWidth (double lbl)
				{
						// Negative widths throw; zero is accepted.
						if(lbl < 0)
								throw new ArgumentException(Config2.FeatureFlags.atbh(187086));

						gapWidth = lbl;
				}

				/// <summary>
				/// Gets or sets the spacing.
				/// </summary>
				[SpecialName]
				public double GetSpacing ()
				{
						return spacing;
				}
				[SpecialName]
				public void SetSpacing (double lbl)
				{
						if(lbl < 0)
								throw new ArgumentException(Config2.FeatureFlags.atbh(187202));

						// A value above 0.5 is accepted only when cell.GetChartType() passes
						// IsInRange60To64 or IsInRange12Or13. Otherwise 0.6, for example, throws.
						if(!WindowCollection.IsInRange60To64 (cell.GetChartType ()) && !WindowCollection.IsInRange12Or13 (cell.GetChartType ()) && lbl > 0.5)
								throw new ArgumentException(Config2.FeatureFlags.atbh(187314));

						spacing = lbl;
				}

				internal void SetSpacingInternal (double lbl)
				{
						spacing = lbl;
				}

				/// <summary>
				/// Gets or sets whether the series has data labels.
				/// </summary>
				[SpecialName]
				public bool GetHasDataLabels ()
				{
						return hasDataLabels;
				}
				[SpecialName]
				public void SetHasDataLabels (bool lbl)
				{
						hasDataLabels = lbl;

						// The label object is created on the first true and kept when the flag is
						// later turned off.
						if(lbl && dataLabels == null)
								dataLabels = new ConditionalRule(this, cell.GetSeriesCollection ().GetWorksheet ());
				}

				/// <summary>
				/// Gets or sets whether the series has error bars.
				/// </summary>
				[SpecialName]
				public bool GetHasErrorBars ()
				{
						return hasErrorBars;
				}
				[SpecialName]
				public void SetHasErrorBars (bool lbl)
				{
						hasErrorBars = lbl;

						if(lbl && dataLabels == null)
								dataLabels = new ConditionalRule(this, cell.GetSeriesCollection ().GetWorksheet ());
				}

				/// <summary>
				/// Gets or sets the bubble scale.
				/// </summary>
				[SpecialName]
				public double GetBubbleScale ()
				{
						return bubbleScale;
				}
				[SpecialName]
				public void SetBubbleScale (double lbl)
				{
						bubbleScale = lbl;
						// Records an explicit set, so a scale of 0 can be told apart from one
						// never set.
						bubbleScaleSet = true;
				}

				[SpecialName]
				public ConditionalRule GetDataLabels ()
				{
						if(dataLabels == null)
								dataLabels = new ConditionalRule(this, cell.GetSeriesCollection ().GetWorksheet ());
						return dataLabels;
				}
				/// <summary>
				/// Unlike GetDataLabels, this returns null when none exists and does not create
				/// one.
				/// </summary>
				internal ConditionalRule PeekDataLabels ()
				{
						return dataLabels;
				}

				[SpecialName]
				internal bool IsBubbleScaleSet ()
				{
						return bubbleScaleSet;
				}

				[SpecialName]
				internal int GetSeriesIndex ()
				{
						return seriesIndex;
				}
				[SpecialName]
				internal void SetSeriesIndex (int id)
				{
						seriesIndex = id;
				}

				[SpecialName]
				public LegendEntry GetAnchorCell ()
				{
						LegendEntryCollection frame = cell.GetSeriesCollection ().GetWorksheet ().GetLegend ().GetChildCollection ();
						// Series entries are offset by cell.GetSeriesCollection().Count. With seriesIndex 2 and a
						// Count of 3, entry 5 is used.
						return frame.GetOrCreate (seriesIndex + cell.GetSeriesCollection().Count);
				}

				internal void CopyFrom (ChartSeries lbl)
				{
						rxh (lbl);

						// A new ShapeFormat owned by this series is built and filled, so the two
						// series do not share one formatting object. If the source has none, this
						// series keeps its own formatting unchanged.
						if(lbl.formatting != null)
						{
								formatting = new Formatting7.ShapeFormat(cell.GetGroup ().GetOwner ().GetOwner (), this, AnnotationSlot.Series);
								formatting.CopyFrom (lbl.formatting);
						}
				}

				[SpecialName]
				internal Formatting7.ShapeFormat GetFormatting ()
				{
						if(formatting == null)
								formatting = new Formatting7.ShapeFormat(cell.GetGroup ().GetOwner ().GetOwner (), this, AnnotationSlot.Series);

						return formatting;
				}
		}
}
