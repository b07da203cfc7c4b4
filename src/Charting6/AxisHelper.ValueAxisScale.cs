using System;
using System.Collections;
using System.Drawing;

namespace Charting6 {
	/// <summary>
	///static helpers for axis calculations.
	/// </summary>
	internal partial struct AxisHelper {
		/// <summary>
		/// Scan series y-values: return 1 if values lie above 0 and none below, 2 if values lie below 0 and none above, otherwise 3.
		/// </summary>
		internal static int GetStackSignCase(ArrayList list) {
			// Zero and null points are ignored, so an empty or all-zero list returns 3.
			bool yOverZero=false,yUnderZero=false;
			int i;
			for(i=0;i<list.Count;i++) {
				PointStore.DataPointCollection pointList=((SeriesModel.Series2)(list[i])).GetPoints();
				for(int j=0;j<pointList.Count;j++) {
					if(pointList[j]!=null) {
						double value=pointList[j].YValue;
						if(value>0)yOverZero=true;
						else if(value<0)yUnderZero=true;
					}
				}
			}
			if(yOverZero&&!yUnderZero)return 1;//all value are above 0,return 1.
			else if(!yOverZero&&yUnderZero)return 2;
			else return 3;
		}

		/// <summary>
		/// Compute minimum and maximum x-values of the series, widened by the forward and backward extensions of their items.
		/// </summary>
		/// <param name="seriesList">The list of series</param>
		/// <param name="xmin">Output parameter: Contains the minimum</param>
		/// <param name="xmax">Output parameter: Contains the maximum</param>
		/// <param name="ax">The axis</param>
		/// <returns>True if every series passes the secondary check, otherwise false.</returns>
		static bool ComputeDataRange(IList seriesList,out double xmin,out double xmax,
			Charting18.Axis ax) {
			int ia;double f,minimum,maximum;bool hasData;
			// The Int32 sentinels remain only when seriesList is empty and the axis supplies
			// neither bound.
			xmin=Int32.MaxValue;xmax=Int32.MinValue;
			for(ia=0;ia<seriesList.Count;ia++) {
				PointStore.DataPointCollection ipl=((SeriesModel.Series2)seriesList[ia]).GetPoints(); 
				minimum=Int32.MaxValue;maximum=Int32.MinValue;hasData=false;
				for(int jj=0;jj<ipl.Count;jj++) if(ipl[jj]!=null&&!ipl[jj].imethod_2()) {
					f=ipl[jj].XValue;
					if(!hasData) {minimum=f;maximum=f;hasData=true;}
					if(f<minimum)minimum=f;
					if(f>maximum)maximum=f;
				}
				// A series with no usable points counts as 0..0, so it pulls the range to include
				// zero.
				if(!hasData)
				{minimum=0;maximum=0;}
				double backwardshift=0;
				double forwardshift=0;
				// The largest Forward and Backward among the stack items that pass the check widen
				// this series' range.
				for(int ib=0;ib<((SeriesModel.Series2)seriesList[ia]).GetTrendlines().Count;ib++) {
					byx.StackItem iev=((SeriesModel.Series2)seriesList[ia]).GetTrendlines().GetTrendline(ib);
					if(iev.GetLine().IsVisible()) {
						if(iev.Forward>forwardshift)forwardshift=iev.Forward;
						if(iev.Backward>backwardshift)backwardshift=iev.Backward;
					}
				}
				minimum-=backwardshift;
				maximum+=forwardshift;
				if(minimum<xmin)xmin=minimum;
				if(maximum>xmax)xmax=maximum;
			}
			// The axis bounds replace the data bounds where set, converted to log scale on a
			// logarithmic axis.
			if(!ax.IsTitleShown()) xmin=ax.IsLogarithmic?ax.ToLogScale(ax.MinValue):ax.MinValue;
			if(!ax.IsMaxAuto()) xmax=ax.IsLogarithmic?ax.ToLogScale(ax.MaxValue):ax.MaxValue;
			return AllSeriesPassSecondary(seriesList);
		}
		/// <summary>
		/// Check whether the first series of both lists belong to the same chart type group and not both axes are visible.
		/// </summary>
		/// <param name="dataSheet">The chart area</param>
		/// <param name="seriesList">The first list of charted series</param>
		/// <param name="seriesX">The second list of charted series</param>
		/// <returns>True if the axes can be shared, otherwise false.</returns>
		static bool AreAxesCompatible(ChartModel2.ChartArea dataSheet,System.Collections.IList seriesList,
			System.Collections.IList seriesX) {
			Charting18.Axis axX,axY;SeriesModel.Series2 series,sx;
			// Both lists must be non-empty. Only the bar, column and line groups can share axes,
			// and any other type of the first series returns false.
			if(seriesX.Count>0&& seriesList.Count>0) {
				axX=dataSheet.GetValueAxis();axY=dataSheet.GetSecondaryValueAxis();
				series=(SeriesModel.Series2)seriesList[0];sx=(SeriesModel.Series2)seriesX[0];
				/* check chart type group: both series must be of the same group */
				if(series.GetChartType()==Stacking.ChartType.Bar||series.GetChartType()==Stacking.ChartType.BarStacked||
					series.GetChartType()==Stacking.ChartType.BarStacked100||series.GetChartType()==Stacking.ChartType.Bar3D) {
					if(sx.GetChartType()!=Stacking.ChartType.Bar&&sx.GetChartType()!=Stacking.ChartType.BarStacked&&
						sx.GetChartType()!=Stacking.ChartType.BarStacked100&&sx.GetChartType()!=Stacking.ChartType.Bar3D) return false;
				} else if(series.GetChartType()==Stacking.ChartType.Column||series.GetChartType()==Stacking.ChartType.ColumnStacked||
					series.GetChartType()==Stacking.ChartType.ColumnStacked100) {
					if(sx.GetChartType()!=Stacking.ChartType.Column&&sx.GetChartType()!=Stacking.ChartType.ColumnStacked&&
						sx.GetChartType()!=Stacking.ChartType.ColumnStacked100) return false;
				} else if(series.GetChartType()==Stacking.ChartType.Line) {
					if(sx.GetChartType()!=Stacking.ChartType.Line) return false;
				} else return false;
				/* check plot visibility: if both axes are visible they are used as they are. */
				if(axX.IsVisible&&axY.IsVisible) return false;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Get the x axis used in Y Percent calculations,
		/// it may be a visible x axis,otherwise this method will go to check another one.
		/// </summary>
		static Charting18.Axis GetPrimaryAxis(ChartModel2.ChartArea dataSheet) {
			Charting18.Axis axX=dataSheet.GetValueAxis();
			Charting18.Axis axY=dataSheet.GetSecondaryValueAxis();
			// The y axis is returned only when the x axis is hidden and the y axis is visible.
			if(!axX.IsVisible&&axY.IsVisible) return axY;//if axX is visible,return it with high priority.
			return axX;
		}

		/// <summary>
		/// Get the y axis used in X Percent calculations;
		/// the x axis is returned if only the y axis is visible.
		/// </summary>
		static Charting18.Axis GetSecondaryAxis(ChartModel2.ChartArea dataSheet) {
			Charting18.Axis axX=dataSheet.GetValueAxis();
			Charting18.Axis axY=dataSheet.GetSecondaryValueAxis();
			if(!axX.IsVisible&&axY.IsVisible) return axX;
			return axY;
		}

		/// <summary>
		/// Compute minimum and maximum values for the axes.
		/// </summary>
		/// <param name="seriesList">The list of series to be charted</param>
		/// <param name="seriesX">The second list of series to be charted</param>
		/// <param name="min">Output parameter: Holds the axis minimum</param>
		/// <param name="max">Output parameter: Holds the axis maximum</param>
		/// <param name="ax">The axis</param>
		/// <returns>True if all series of both lists pass the primary check, otherwise false.</returns>
		internal static bool ComputeAxisRange(System.Collections.IList seriesList,
			System.Collections.IList seriesX,
			out double min,out double max,
			Charting18.Axis ax) {
			double xmin=0,xmax=0;
			GetCombinedRange(seriesList,out min,out max);
			GetCombinedRange(seriesX,out xmin,out xmax);
			// The negated comparison also replaces a NaN minimum with xmin.
			if(!(min<xmin)) min=xmin; if(max<xmax) max=xmax;
			if(!ax.IsTitleShown()) min=ax.IsLogarithmic?ax.ToLogScale(ax.MinValue):ax.MinValue;
			if(!ax.IsMaxAuto()) max=ax.IsLogarithmic?ax.ToLogScale(ax.MaxValue):ax.MaxValue;
			if(AllSeriesPassPrimary(seriesList)) return AllSeriesPassPrimary(seriesX);
			else return false;
		}
		/// <summary>
		/// Scan the series stacks to get the minimum and maximum value.
		/// </summary>
		/// <param name="list">The list of series</param>
		/// <param name="xmin">Output parameter: Holds the minimum</param>
		/// <param name="xmax">Output parameter: Holds the maximum</param>
		internal static void GetCombinedRange(IList list,out double xmin,out double xmax) {
			xmin=0f;xmax=0f;
			if(Config2.FeatureFlags.atbg(9908))return;
			IList stackedList=GroupSeriesByAxisType(list);
			for(int n=0;n<stackedList.Count;n++) {
				double min,max;
				GetSeriesValueRange((ArrayList)stackedList[n],out min,out max);//for a signal stack.
				// The first stack seeds the range and later stacks only widen it. Both bounds stay
				// 0 without stacks or when atbg(9908) is true.
				if(n==0) {
					xmin=min;
					xmax=max;
				} else {
					if(min<xmin)xmin=min;
					if(max>xmax)xmax=max;
				}
			}
		}
		/// <summary>
		/// Assign default axis values derived from the provided axis to the given axis.
		/// </summary>
		/// <param name="ax">The axis to receive user defined properties</param>
		/// <param name="template">The axis the scaling parameters are taken from</param>
		static void CopyScaleSettings(Charting18.Axis ax,Charting18.Axis template) {
			ax.gridLines=template.gridLines;ax.MaxValue=template.MaxValue;ax.MinValue=template.MinValue;
			ax.MajorUnitScale=template.MajorUnitScale;ax.MajorUnit=template.MajorUnit;
			ax.MinorUnitScale=template.MinorUnitScale;ax.MinorUnit=template.MinorUnit;
		}
		/// <summary>
		/// Save the current axis scaling values of the given axis.
		/// </summary>
		/// <param name="ax">The axis whose scaling values are saved</param>
		static void BackupScaleState(Charting18.Axis ax) {
			ax.plotSeries=ax.gridLines;
			ax.plotLeft=ax.MaxValue;
			ax.plotTop=ax.MinValue;
			ax.plotWidth=ax.MajorUnit;
			ax.plotHeight=ax.MinorUnit;
		}
		static bool AllSeriesPassPrimary(IList seriesList) {
			bool _is=true;
			foreach(SeriesModel.Series2 series in seriesList) if(!series.AllValuesPositive()) _is=false;
			return _is;
		}
		static bool AllSeriesPassSecondary(IList seriesList) {
			bool _is=true;
			foreach(SeriesModel.Series2 series in seriesList) if(!series.AllXValuesPositive()) _is=false;
			return _is;
		}
		/// <summary>
		/// Scaling the axis.
		/// </summary>
		/// <param name="und">The drawing context</param>
		/// <param name="ax">Holds axes scaling, on return axis values are default axis values</param>
		/// <param name="max">Maximum series value</param>
		/// <param name="min">Minimum series value</param>
		/// <param name="_is">If false, an empty range gets a default maximum of 1</param>
		/// <param name="x">Receives the tick values of the axis</param>
		/// <param name="enum2">The chart type</param>
		/// <param name="r">The chart data rectangle</param>
		/// <param name="yesOrNO">True if the label extent is measured horizontally</param>
		/// <param name="firstSeries">The first charted series</param>
		internal static void LayoutValueAxis(Graphics2.RenderContext und,Charting18.Axis ax,double max,double min,
			bool _is,ArrayList x,Stacking.ChartType enum2,Rectangle r,bool yesOrNO,SeriesModel.Series2 firstSeries) {
			if(Config2.FeatureFlags.atbg(9912)) return;
			if(ax.IsLogarithmic) {
				ComputeAxisScale(und,ax,max,min,x,enum2,r,yesOrNO,firstSeries);
				return;
			}
			// The untouched series extremes are kept for the tick trimming in BuildTickValues.
			double origmax=max,origmin=min;//Save the current scaling values
			ax.GetScaleInfo();
			bool _is9=IsDateScaleType(enum2);
			// An all-zero range gets a default maximum of 1.2. That becomes 1 when _is is false or
			// the first series is a pie type, and 100 when IsDateScaleType holds. The minimum is
			// 0.
			if(max==min&&max==0) {
				double dd=1.2;
				if(!_is||IsPieType(firstSeries.Type))dd=1f;
				if(_is9) dd=100;
				ax.MaxValue=dd;
				max=dd;origmax=dd;
				ax.MinValue=0;
			} else if(max<=min) {
				if(!ax.IsMaxAuto() && ax.IsTitleShown()) {
					ax.MinValue=max-1;
					min=ax.MinValue;
				} else if(ax.IsMaxAuto() && !ax.IsTitleShown()) {
					ax.MaxValue=min+1;
					max=ax.MaxValue;
				}
			}
			bool maxValueIsFixed=ax.IsMaxAuto(),minValueIsFixed=ax.IsTitleShown();
			double majorValue=0;int axisType=1;
			if(_is9) {
				if(max==100 && ax.IsMaxAuto()) ax.MaxValue=100;
				if(min==-100 && ax.IsTitleShown()) ax.MinValue=-100;
			}
			double axisMax=0,axisMin=0;
			ComputeAutoScale(ref axisMax,ref axisMin,ref min,ref max,ref majorValue,ref axisType,
				ax,yesOrNO,origmax,origmin,maxValueIsFixed,minValueIsFixed);
			//Major unit must not be smaller than a fixed minor unit.
			if(!ax.IsMinorUnitAuto()) {
				// Throws when both units are fixed and the major unit is smaller than the minor
				// unit. A computed major unit is instead raised to the minor unit.
				if(!ax.IsMajorUnitAuto() && ax.MajorUnit<ax.MinorUnit) throw new ArgumentException(Config2.FeatureFlags.atbh(244044));
				if(majorValue<ax.MinorUnit) majorValue=ax.MinorUnit;
			}
			//Create a list of display unit values.
			BuildTickValues(ax,axisType,majorValue,axisMin,axisMax,x,origmax,origmin,maxValueIsFixed,minValueIsFixed, _is9);
			int w=MeasureLabelExtent(und,ax,yesOrNO,firstSeries,r);
			int ww=0;
			// ww is the length the labels must fit in: horizontal when yesOrNO is true, vertical
			// otherwise.
			if(ax.GetScaleInfo().IsAreaChart()) {
				if(yesOrNO) {
					ww=(int)ax.GetScaleInfo().GetAxisLayout().GetWidth();
				} else {
					ww=(int)ax.GetScaleInfo().GetAxisLayout().GetHeight();
				}
			} else {
				if(yesOrNO) {
					ww=r.Width;
				}
				else {
					ww=r.Height;
				}
			}
			while (ax.IsMajorUnitAuto()){
				// Widening stops once only 3 ticks or fewer remain, once the summed label extent w
				// fits the available length ww, or when ww is 0.
				if(x.Count<=3 || w<=ww ||ww==0) break;
				// Each pass replaces the unit with ten times its step, giving 10 → 20 → 50 → 100,
				// until the labels fit.
				double y=0;ComputeNiceSteps(majorValue,out majorValue,out y);
				majorValue*=10;BuildTickValues(ax,axisType,majorValue,axisMin,axisMax,x,origmax,origmin,maxValueIsFixed,minValueIsFixed, _is9);
				w=MeasureLabelExtent(und,ax,yesOrNO,firstSeries,r);
			}
			if(x.Count>=2) {//Overwrite min/max/unit display with min/max of the series in question.
				// The tick list is always ordered largest first, so the first entry is the axis
				// maximum and the last entry is the minimum.
				ax.MaxValue=(double)x[0];
				ax.MinValue=(double)x[x.Count-1];
				if(ax.IsMajorUnitAuto()) ax.MajorUnit=majorValue;
				// An automatic minor unit is one fifth of the major unit.
				if(ax.IsMinorUnitAuto()) ax.MinorUnit=ax.MajorUnit/5;
			}
		}
		/// <summary>
		/// Adjust axes to fit to series
		/// </summary>
		/// <param name="maximum">The maximum scaling unit</param>
		/// <param name="minimum">The minimum scaling unit</param>
		/// <param name="oldMinimum">The minimum value represented by the latest scaling unit, initially the old series minimum.</param>
		/// <param name="oldMaximum">The maximum value represented by the latest scaling unit, initially the old series maximum.</param>
		/// <param name="majorUnit">The major unit</param>
		/// <param name="axisIsUse">Describes which values are taken from the axis: '1'-maximum, '2'-minimum, '3'-none.</param>
		/// <param name="ax">Axis values which are kept</param>
		/// <param name="adjustMinMax">If true the final range adjustment is done for column types only</param>
		/// <param name="seriesMax">The maximum series value</param>
		/// <param name="seriesMin">The minimum series value</param>
		/// <param name="maxValueIsFixed">The state of the axis maximum</param>
		/// <param name="minValueIsFixed">The state of the axis minimum</param>
		static void ComputeAutoScale(ref double maximum,ref double minimum,ref double oldMinimum,ref double oldMaximum,
			ref double majorUnit,ref int axisIsUse,
			Charting18.Axis ax,bool adjustMinMax,double seriesMax,double seriesMin,
			bool maxValueIsFixed,bool minValueIsFixed) {
			if(Config2.FeatureFlags.atbg(9916)) return;
			double zeroUP=cok.MathHelper.RoundToDecimals(oldMaximum, cok.MathHelper.GetDecimals(oldMaximum));
			double zeroDown=cok.MathHelper.RoundToDecimals(oldMinimum, cok.MathHelper.GetDecimals(oldMinimum));
			if(ax.IsMajorUnitAuto()) {
				bool needAdjust=true;
				double  dlt, dlt_origin;
				ComputeNiceSteps(oldMinimum, out dlt_origin, out dlt);
				double dlt2, dlt2_origin;
				ComputeNiceSteps(oldMaximum, out dlt2_origin, out dlt2);//dlt2 for oldMaximum
				minimum= (oldMinimum < dlt)? oldMinimum : dlt;
				maximum=(oldMaximum > dlt2)? oldMaximum : dlt2;
				if(Math.Abs(dlt2_origin) > Math.Abs(dlt_origin))
					majorUnit=Math.Abs(dlt2_origin);
				else majorUnit=Math.Abs(dlt_origin);
				if (zeroUP!=zeroDown && oldMaximum>0 && oldMinimum>0) {
					double dif=cok.MathHelper.Subtract(oldMaximum, oldMinimum);
					double difDlt,difDlt_origin;
					ComputeNiceSteps(dif,out difDlt_origin,out difDlt);
					// When the minimum is at least five times the spread, the axis does not start
					// at zero. Otherwise the minimum is pulled down to 0.
					if (oldMinimum/dif >= 5) {//Positive and Very small.
						minimum = cok.MathHelper.Subtract(oldMinimum, difDlt/2);
						maximum=oldMinimum + difDlt;
						majorUnit = Math.Abs(difDlt_origin);
						// With eight or more steps across the range, the unit moves up one rung,
						// for example 2 to 5.
						if((cok.MathHelper.Subtract(oldMaximum, oldMinimum)) / majorUnit >= 8 ) StepUpNiceValue(ref majorUnit);
						int dltorder=cok.MathHelper.GetDecimals(majorUnit);
						double xx = 0;
						xx = cok.MathHelper.RoundToDecimals((Math.Floor((3*oldMinimum-oldMaximum)/(2*majorUnit))*majorUnit), dltorder);
						if (ax.IsTitleShown() && ax.IsMaxAuto()) {
							if (ax.GetAxisType() == aci.AxisOrientation.ChangeAllValue || ax.GetAxisType() == aci.AxisOrientation.ChangeTheOtherValue) {
								while (cok.MathHelper.Subtract(seriesMin,xx)>majorUnit) {
									// Stops at zero so the walk never steps past it.
									if(xx==0) break;
									xx=xx+majorUnit;
								}
							}
							ax.MinValue = xx;
							minimum=xx;
						}
					} else {
						if (ax.IsTitleShown() && ax.IsMaxAuto()) ax.MinValue=0;
						minimum=0;
					}
				} else if (zeroUP!=zeroDown && oldMaximum<0 && oldMinimum<0) {
					double newDif=oldMinimum-oldMaximum;
					double newDlt,newDlt_origin;
					ComputeNiceSteps(newDif,out newDlt_origin,out newDlt);
					// Same test mirrored for negative data. With min -110 and max -100, newDif is
					// -10 and the ratio is 11, so the axis is not anchored at zero.
					if(oldMinimum/newDif>=5) {//Negative and Very small.
						maximum=oldMaximum-newDlt/2;
						minimum=oldMaximum+newDlt;
						majorUnit = Math.Abs(newDlt_origin);
						if((oldMaximum-oldMinimum)/majorUnit>=8) StepUpNiceValue(ref majorUnit);
						int dltorder=cok.MathHelper.GetDecimals(majorUnit);
						double xx = 0;
						for (xx = 0; xx-3*majorUnit>oldMaximum; xx-=majorUnit)
							xx=cok.MathHelper.RoundToDecimals(xx,dltorder);
						if(ax.IsMaxAuto() && ax.IsTitleShown()) {
							if (ax.GetAxisType() == aci.AxisOrientation.ChangeAllValue || ax.GetAxisType() == aci.AxisOrientation.ChangeTheOtherValue) {
								while (cok.MathHelper.Subtract(xx,seriesMax)>majorUnit) {
									if(xx==0) break;
									xx=xx-majorUnit;
								}
							}
							ax.MaxValue=xx;
							maximum=xx;
						}
					} else {
						if(ax.IsMaxAuto() && ax.IsTitleShown()) ax.MaxValue=0;
						maximum=0;
					}
				} else if (zeroUP!=zeroDown && oldMaximum>0 && oldMinimum<0) {
					double dif=oldMaximum-oldMinimum;
					double difDlt,difDlt_origin;
					ComputeNiceSteps(dif,out difDlt_origin,out difDlt);
					majorUnit=Math.Abs(difDlt_origin);
					if((oldMaximum-oldMinimum)/majorUnit>8.5) StepUpNiceValue(ref majorUnit);
				}

				//No adjust display of maximum or minimum value at axis. 
				if (ax.IsMaxAuto() && ax.IsTitleShown()) {
					axisIsUse = 3;
					if (oldMinimum == 0 || (oldMaximum == oldMinimum && oldMaximum > 0)) {
						ax.MinValue = 0;
						axisIsUse = 2;
						minimum = 0;
					}
					if (oldMaximum == 0 || (oldMaximum == oldMinimum && oldMaximum < 0)) {
						ax.MaxValue = 0;
						axisIsUse = 1;
						maximum = 0;
					}
				} else if (!ax.IsMaxAuto() && ax.IsTitleShown()) {
					axisIsUse = 1;
					maximum = ax.MaxValue;
					oldMaximum = ax.MaxValue;
				} else if (ax.IsMaxAuto() && !ax.IsTitleShown()) {
					axisIsUse = 2;
					minimum = ax.MinValue;
					oldMinimum = ax.MinValue;
				} else {
					axisIsUse = 2;
					minimum = ax.MinValue;
					maximum = ax.MaxValue;
					oldMinimum = minimum;
					oldMaximum = maximum;
					double dif=cok.MathHelper.Subtract(oldMaximum,oldMinimum);
					double older,newer;
					ComputeNiceSteps(dif,out older,out newer);
					majorUnit=older;
				}

				if ( (!adjustMinMax || IsColumnType(ax.GetScaleInfo().Type)) && needAdjust) {
					ComputeAxisRange(ax, minimum, maximum, ref majorUnit, axisIsUse, seriesMax, seriesMin, maxValueIsFixed, minValueIsFixed);
				}
			} else {//Fixed major unit
				majorUnit=ax.MajorUnit;
				minimum=oldMinimum;maximum=oldMaximum;
				if (zeroUP!=zeroDown && oldMaximum>0 && oldMinimum>0){
					double oldDif=oldMaximum-oldMinimum;
					double oldDlt,oldDlt_origin;
					ComputeNiceSteps(oldDif, out oldDlt_origin, out oldDlt);
					if(oldMinimum/oldDif>=5) {//Positive and Very small.
						minimum= oldMinimum-oldDlt/2;
						maximum=oldMinimum+oldDlt; 
						double dlt=Math.Abs(oldDlt_origin);
						int dltorder=cok.MathHelper.GetDecimals(dlt);
						double xx = 0;
						for (xx = 0; xx<minimum; xx+=dlt)
							xx=cok.MathHelper.RoundToDecimals(xx,dltorder);
						if(ax.IsTitleShown() && ax.IsMaxAuto()) {
							dltorder=cok.MathHelper.GetDecimals(majorUnit);
							double vv=0;
							// Walks zero up by the fixed unit past xx; the minimum then lands one
							// unit below the first multiple above xx.
							for (vv=0; vv<=xx; vv+=majorUnit)
								vv=cok.MathHelper.RoundToDecimals(vv,dltorder);
							ax.MinValue=vv-majorUnit;
							oldMinimum = ax.MinValue;
							minimum=ax.MinValue;
						}
					} else {
						if(ax.IsTitleShown() && ax.IsMaxAuto()) {
							ax.MinValue=0;oldMinimum=ax.MinValue;
						}
						minimum=0;
					}
				} else if (zeroUP!=zeroDown && oldMaximum<0 && oldMinimum<0){
					double oldDif=oldMinimum-oldMaximum;
					double oldDlt,oldDlt_origin;
					ComputeNiceSteps(oldDif, out oldDlt_origin, out oldDlt);
					if (oldMinimum/oldDif >= 5){//Negative and Very small.
						maximum=oldMaximum-oldDlt/2;
						minimum=oldMaximum+oldDlt;
						double dlt=Math.Abs(oldDlt_origin);
						int dltorder=cok.MathHelper.GetDecimals(dlt);
						double xx = 0;
						for (xx = 0; xx >maximum; xx-=dlt)
							xx=cok.MathHelper.RoundToDecimals(xx,dltorder);
						if(ax.IsMaxAuto() && ax.IsTitleShown()) {
							dltorder=cok.MathHelper.GetDecimals(majorUnit);
							double vv=0;
							for (vv=0; vv>=xx; vv-=majorUnit)
								vv=cok.MathHelper.RoundToDecimals(vv,dltorder);
							ax.MaxValue=vv+majorUnit;
							oldMaximum = ax.MaxValue;
							maximum=ax.MaxValue;
						}
					} else {
						if(ax.IsMaxAuto() && ax.IsTitleShown()) {
							ax.MaxValue=0;oldMaximum=ax.MaxValue;
						}
						maximum=0;
					}
				}
				if(ax.IsMaxAuto() && ax.IsTitleShown()) {
					axisIsUse=3;
					if(oldMinimum==0) {
						ax.MinValue=0;
						axisIsUse=2;
						minimum=0;
					} 
					if(oldMaximum==0) {
						ax.MaxValue=0;
						axisIsUse=1;
						maximum=0;
					}
				} else if(!ax.IsMaxAuto() && ax.IsTitleShown()) {
					axisIsUse=1;
					maximum=ax.MaxValue;
					oldMaximum=ax.MaxValue;
				} else if(ax.IsMaxAuto() && !ax.IsTitleShown()) {
					axisIsUse=2;
					minimum=ax.MinValue;
					oldMinimum=ax.MinValue;
				} else {
					axisIsUse=2;
					minimum=ax.MinValue;
					maximum=ax.MaxValue;
					oldMinimum=minimum;
					oldMaximum=maximum;
				}
			}
		}
		/// <summary>
		/// Determine whether the outer tick values of the chart area may be trimmed.
		/// </summary>
		/// <param name="area">The chart area</param>
		static bool IsCategoryType(ChartModel2.ChartArea area) {
			if (area.IsAreaChart() || area.Type==Stacking.ChartType.Line || area.Type==Stacking.ChartType.LineStacked100 ||
				area.Type==Stacking.ChartType.LineStacked) return true;
			return false;
		}

		/// <summary>
		/// Produces lst in descending order. axisType 1 counts down from maximum, axisType 2 counts
		/// up from minimum and then reverses. Any other value counts up from zero, reverses, and
		/// then appends the negatives counting down from minus one unit. Nothing happens unless
		/// atbg(9920) is true.
		/// </summary>
		static void BuildTickValues(Charting18.Axis ax,int axisType,double majorUnit,double minimum,double maximum,
			ArrayList lst,double origmax,double origmin,bool maxValueIsFixed,bool minValueIsFixed,bool _is) {
			if(Config2.FeatureFlags.atbg(9920)) {
				ChartModel2.ChartArea area=ax.GetScaleInfo();
				System.Convert.ToChar(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
				lst.Clear();
				if (axisType==1) {//from maximum downwards.
					double dd=maximum;
					int order=cok.MathHelper.GetDecimals(majorUnit);
					while (dd>=minimum || cok.MathHelper.Subtract(minimum,dd)<majorUnit || (minimum==majorUnit&&dd>0) || minimum==dd) {
						dd=cok.MathHelper.RoundToDecimals(dd, order);
						if (!ax.IsTitleShown() && dd<ax.MinValue) lst.Add(ax.MinValue);
						else lst.Add(dd);
						dd=dd-majorUnit;
					}
					if (minValueIsFixed) {
						// This sentinel stands in for the last tick only when the list is empty.
						double dopw=2147483647;
						if (lst.Count>0) dopw=(double)lst[lst.Count-1];
						if (cok.MathHelper.Subtract(origmin, dopw)>majorUnit && dopw!=0) {
							dopw=dopw+majorUnit;
							if ((origmin-maximum)/(dopw-maximum)<=0.9523809523809523) lst.RemoveAt(lst.Count-1);
						} else if ((origmin-maximum)/(dopw-maximum)>0.9523809523809523 && dopw!=0) {
							dd=cok.MathHelper.RoundToDecimals(dopw-majorUnit, order); lst.Add(dd);
						}
					}
				} else if (axisType==2) {//from minimum upwards.
					double dd=minimum;
					int order=cok.MathHelper.GetDecimals(majorUnit);
					while (dd<=maximum || dd<maximum+majorUnit || (dd==majorUnit&&maximum>0) || dd==maximum) {
						dd=cok.MathHelper.RoundToDecimals(dd, order);
						if (!ax.IsMaxAuto() && dd>ax.MaxValue) lst.Add(ax.MaxValue);
						else lst.Add(dd);
						dd=dd+majorUnit;
					}
					if (maxValueIsFixed) {
						double axMaximum=-2147483648;
						if (lst.Count>0) axMaximum= (double)lst[lst.Count-1];
						if (cok.MathHelper.Subtract(axMaximum, origmax) > majorUnit && axMaximum!=0) {
							axMaximum=axMaximum-majorUnit;
							if((origmax-minimum)/(axMaximum-minimum)<=0.9523809523809523) lst.RemoveAt(lst.Count-1);
						} else if ((origmax-minimum)/(axMaximum-minimum)>0.9523809523809523  && axMaximum!=0)  {//could move upon origmax.
							dd=cok.MathHelper.RoundToDecimals(axMaximum+majorUnit, order); lst.Add(dd);							
						}
					}
					lst.Reverse();
				} else {//from zero in both directions.
					double dd=0;
					int order=cok.MathHelper.GetDecimals(majorUnit);
					while (dd<=maximum || cok.MathHelper.Subtract(dd,maximum)<majorUnit || (dd==majorUnit&&maximum>0) || dd==maximum) {
						dd=cok.MathHelper.RoundToDecimals(dd, order);
						if (!ax.IsMaxAuto() && dd>ax.MaxValue) lst.Add(ax.MaxValue);
						else lst.Add(dd);						
						dd=dd+majorUnit;
					}
					if (maxValueIsFixed) {
						double axMaximum=-2147483648;
						if (lst.Count>0) axMaximum= (double)lst[lst.Count-1];
						// Drops the top tick when the data stops well short of the tick below it.
						// With unit 20, last tick 120 and origmin 0: if origmax is 90, 90/100=0.9
						// is within the 0.952… limit, so 120 is removed. If origmax is 96, 0.96
						// exceeds it, so 120 stays.
						if (axMaximum-origmax>majorUnit) {
							axMaximum=axMaximum-majorUnit;
							if ((origmax-origmin)/(axMaximum-origmin)<=0.9523809523809523) lst.RemoveAt(lst.Count-1);
						}else if ((origmax-origmin)/(axMaximum-origmin)>0.9523809523809523) {//could move upon origmax.
							dd=cok.MathHelper.RoundToDecimals(axMaximum+majorUnit, order); lst.Add(dd);							
						} 
					}
					lst.Reverse();
					dd=0-majorUnit;
					while (dd>=minimum || cok.MathHelper.Subtract(minimum,dd)<majorUnit || (minimum==majorUnit&&dd>0) || minimum==dd) {
						dd=cok.MathHelper.RoundToDecimals(dd, order);
						if (!ax.IsTitleShown() && dd<ax.MinValue) lst.Add(ax.MinValue);
						else lst.Add(dd);						
						dd=dd-majorUnit;
					}
					if (minValueIsFixed) {
						double axMinimum=2147483647;
						if (lst.Count>0) axMinimum= (double)lst[lst.Count-1];
						if (origmin-axMinimum>majorUnit) {
							axMinimum=axMinimum+majorUnit;
							if ((origmin-origmax)/(axMinimum-origmax)<=0.9523809523809523) lst.RemoveAt(lst.Count-1);
						}else  if ((origmin-origmax)/(axMinimum-origmax)>0.9523809523809523) {
							dd=cok.MathHelper.RoundToDecimals(axMinimum-majorUnit, order);
							lst.Add(dd);							
						}
					}
				}
				if(lst.Count>=2) {
					// Trimming applies only when _is is set or the area passes IsCategoryType. An
					// end tick lying a full unit beyond the data may then be dropped, but a zero
					// tick is never dropped and at least two ticks always remain.
					if (_is||IsCategoryType(area)) if ((double)lst[0]>=origmax+majorUnit && (double)lst[0]!=0) {
						if (maxValueIsFixed && lst.Count>=3) lst.RemoveAt(0);
					}
					if (_is||IsCategoryType(area)) if ((double)lst[lst.Count-1]<=cok.MathHelper.Subtract(origmin, majorUnit) && (double)lst[lst.Count-1]!=0) {
						if (minValueIsFixed && lst.Count>=3) lst.RemoveAt(lst.Count-1);
					}
				}
			}
		}
		/// <summary>
		/// Compute the axis tick label portion in device units.
		/// </summary>
		/// <param name="und">Holds the drawing device</param>
		/// <param name="bg">The axis</param>
		/// <param name="by">If true the label widths are summed, otherwise the label heights</param>
		/// <param name="do">The series the label format is taken from</param>
		/// <param name="ie">The chart data rectangle</param>
		/// <returns>The portion of the resulting axis in device units</returns>
		internal static int MeasureLabelExtent(Graphics2.RenderContext und,Charting18.Axis bg,bool by,SeriesModel.Series2 @do,Rectangle ie) {
			Stacking.ChartType enum2;
			string format="";
			bool usingSpecialW=false;
			// No tick labels means the labels take no space.
			if(bg.TickLabelPosition==boz.TickLabelPosition.None) return 0;//return zero if no tick labels to display.
			enum2=@do.GetChartType();
			ChartModel2.ChartArea ehb3=bg.GetScaleInfo();
			bpo.LabelStyle yf2=bg.GetTickLabels();
			DataPoints2.DataPoint sad=@do.GetPoints().GetAt(0);
			if(sad!=null) format=sad.GetValueNumberFormat();
			bool uOXSlash=sad!=null&&sad.IsValueNumberFormatLinked();
			if(yf2.LinkedSource && sad!=null) usingSpecialW=true;
			string maxString="";
			for(int ix=0;ix<bg.gridLines.Count;ix++) {
				double d=(double)bg.gridLines[ix];

				// Stacked-100 types store percentages, so labels are formatted from value/100.
				if (enum2 == Stacking.ChartType.ColumnStacked100 || enum2 == Stacking.ChartType.BarStacked100) {
					d /= 100;//percent
					format = Config2.FeatureFlags.atbh(244374);
				}

				string value="";
				d=d*Math.Pow(10,(double)(int)bg.GetDisplayUnit().GetUnitExponent());
				if(usingSpecialW) value=Charting.Labels3.DataLabelRenderer.FormatLabelValue(ehb3.GetLocaleFormatter(), d, format, uOXSlash);
				else value=Charting22.AxisRenderer.FormatAxisLabel(bg, d);
				// Only character count decides the widest label; the first of equal lengths is
				// kept.
				if(value.Length>maxString.Length) maxString=value;
			}
			Size drawW=new Size(ie.Width,ie.Height);
			Size sizeOne;
			if(yf2.Rotation==0)
				sizeOne=ced.TextMeasurer.MeasureRotatedWithSize(bg.GetScaleInfo().imethod_0(), maxString, yf2.Rotation, yf2.Font, drawW, alf.TextAlignment.Center, alf.TextAlignment.Center);
			else
				sizeOne=ced.TextMeasurer.MeasureRotatedWithSize(bg.GetScaleInfo().imethod_0(), maxString, yf2.Rotation, yf2.Font, drawW, alf.TextAlignment.Center, alf.TextAlignment.Center);

			float allPort=0;
			// The single widest label's extent is multiplied by the number of intervals. Six ticks
			// with a 30-unit label give 150.
			int intervalNumbers=bg.gridLines.Count-1;
			if(by) allPort=sizeOne.Width*intervalNumbers;
			else allPort=sizeOne.Height*intervalNumbers;
			return (int)(allPort+.5);
		}
		/// <summary>
		/// Decompose the given value to a power of 10 value (out parameter 'to') and a decimal value (out parameter 'from').
		/// </summary>
		/// <param name="value">The value to be decomposed</param>
		/// <param name="from">Value part from 0-1 after decomposing</param>
		/// <param name="to">The 10 power of the decomposed value</param>
		static void ComputeNiceSteps(double value,out double from,out double to) {
			// Both outputs stay 0 when atbg(9928) is false or value is 0.
			from=0;to=0;
			if(Config2.FeatureFlags.atbg(9928)) {
				bool positiveB=true;
				if(value<0) positiveB=false;
				value=Math.Abs(value);
				from=0;to=0;
				// Values up to 1 are scaled by 10^rt first and both results scaled back by the
				// same factor, so the results keep the input's magnitude. The sign is restored
				// afterwards.
				if (value>1) ComputeNiceStepPair(value,out from,out to);
				else {
					if(value==0) return;
					int rt=cok.MathHelper.GetDecimals(value);
					double xx=value*Math.Pow(10,rt);
					ComputeNiceStepPair(xx,out from,out to);
					from=from/Math.Pow(10,rt);
					to=to/Math.Pow(10,rt);
				}
				if(!positiveB) {from=-from;to=-to;}
			}
		}
		/// <summary>
		/// Determine an axis interval.
		/// </summary>
		/// <param name="value">Decomposed input value part; must not be 0</param>
		static void ComputeNiceStepPair(double value,out double from,out double to) {
			// Builds a rounded bound ("to") and a step ("from") from the first two significant
			// digits J and S. A leading 1 rounds S up to the next even digit with step 2; a
			// leading 2–4 rounds to J5 or (J+1)0 with step 5; a leading 5–9 rounds to (J+1)0 with
			// step 10. For 37: J=3, S=7 gives to 40 and from 5. For 73: to 80, from 10. For 13: to
			// 14, from 2.
			from=0;to=0;
			if(Config2.FeatureFlags.atbg(9932)) {
				char point=Convert.ToChar(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
				value=Math.Abs(value);from=1;to=1;
				string strValue=value.ToString();string dltorder="";
				if(strValue.IndexOf(Config2.FeatureFlags.atbh(244382))>0) {
					string[] str=strValue.Split('E');
					strValue=str[0];
					dltorder=Config2.FeatureFlags.atbh(244388)+str[1];
				}
				char chrOne=strValue[0];
				int J=int.Parse(chrOne.ToString());

				//make second value.
				int S=0;if(strValue.Length>1)  if(strValue[1]!=point) S=int.Parse(strValue[1].ToString()); else S=int.Parse(strValue[2].ToString()); 
				//make complete string.
				if (J==1) { S=S/2;S++;S=S*2;from=2;}
				else if (J<5) {
					if (S%5>0) {J++;S=0;} else S=5;from=5;
				}
				else {J=J+1;from=10;S=0;}
				//make complete string end.

				int n=strValue.Length;//Length.
				// n counts the integer digits and scales both results by 10^(n-2). For 3.7, n=1,
				// so to=40*0.1=4 and from=0.5. For 370, n=3, so to=400 and from=50.
				int m=strValue.IndexOf(point,0);if(m>0) n=m;

				if (dltorder==Config2.FeatureFlags.atbh(244392)) {
					from=from*Math.Pow(10,n-2);
					to=(J*10+S)*Math.Pow(10,n-2);
				}else{
					from=from*Math.Pow(10,n-2);
					to=(J*10+S)*Math.Pow(10,n-2);
					// The exponent text split off above is appended again and the string is parsed
					// back, so very large or small values keep their magnitude.
					from=Convert.ToDouble(from.ToString()+dltorder);
					to=Convert.ToDouble(to.ToString()+dltorder);
				}
			}
		}
		/// <summary>
		/// Find value interval for small value.
		/// </summary>
		/// <param name="value">The interval to be enlarged</param>
		static void StepUpNiceValue(ref double value) {
			// Moves one rung up the 1-2-5 ladder: a leading digit 1 or 5 doubles (1→2, 5→10) and
			// anything else is multiplied by 2.5 (2→5). An exact 1 keeps j=1 and becomes 2. Zero
			// stays zero.
			if(Config2.FeatureFlags.atbg(9936)) return;
			char point=Convert.ToChar(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
			bool positiveB=true;
			if(value<0) positiveB=false;
			value=Math.Abs(value);int j=1;
			if (value>1) {
				string strValue=value.ToString();
				j=int.Parse(strValue[0].ToString());
			} else if(value==0) {value=0;return;}
			if (value<1){
				string strValue=value.ToString();
				for(int n=0;n<strValue.Length;n++)
					if(strValue[n]!='0'&&strValue[n]!=point) {
						j=int.Parse(strValue[n].ToString());
						break;
					}
			}
			if(j==1) {
				value=2*value;
			} else if (j==5) {
				value=2*value;
			} else {value=value*5/2;}
			if(!positiveB) value=-value;
		}
		/// <summary>
		/// Find value interval for big value.
		/// </summary>
		/// <param name="value">The interval to be reduced</param>
		static void StepDownNiceValue(ref double value) {
			// Inverse ladder step: a leading 1 or 2 halves, and anything else is multiplied by 0.4
			// (5→2). Runs only when atbg(9940) is true.
			if(Config2.FeatureFlags.atbg(9940)) {
				char point=Convert.ToChar(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
				bool positiveB=true;
				if(value<0) positiveB=false;
				value=Math.Abs(value);int j=1;
				if(value>1) {
					string strValue=value.ToString();
					j=int.Parse(strValue[0].ToString());
				} else if(value==0){value=0;return;}
				if (value<1){
					string strValue=value.ToString();
					for(int n=0;n<strValue.Length;n++)
						if(strValue[n]!='0'&&strValue[n]!=point) {
							j=int.Parse(strValue[n].ToString());
							break;
						}
				}
				if(j==1) {
					value=value/2;
				} else if (j==2) {
					value=value/2;
				} else {value=value*2/5;}
				if(!positiveB) value=-value;
			}
		}
	}
}
