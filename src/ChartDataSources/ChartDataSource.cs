/*
 * Holds the settings of one series' data source: range kind, axis, offset, inverted and linked
 * flags, value and label ranges, and shape formatting. Formula setters normalize the text with
 * NormalizeFormula, then build a ControlEntry through RendererFactory using the cell's source kind
 * and context, or clear the range when nothing is left. Public setters may validate, while the
 * Internal variants store the value unchecked. CopyFrom takes every setting from another source
 * and gives this one its own formatting copy.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using ccb;
using pi;
using avz;
using vr;
using wt;
using ae;
using Factories;

namespace ChartDataSources
{
		[ComVisible(true)]
		public class ChartDataSource : AreaFormatSource
		{
				private Cell cell;
				private LineCapKind sourceRange;
				private Direction axis;
				private double offset;
				private bool linked;
				private bool inverted;
				/// <summary>
				/// A null range means no formula is set, and the matching getter then returns null.
				/// </summary>
				private ControlEntry valueRange;
				private ControlEntry labelRange;
				private Formatting7.ShapeFormat formatting;

				/// <summary>
				/// Error bars or other ranges of one series (cell), formatted as chart lines of the
				/// series' chart.
				/// </summary>
				internal ChartDataSource (Cell cell) : base (cell.GetChart (), cell)
				{
						this.cell = cell;
				}

				internal void CopyFrom (ChartDataSource lbl)
				{
						rxh (lbl);
						sourceRange = lbl.sourceRange;
						offset = lbl.offset;
						axis = lbl.axis;
						labelRange = lbl.labelRange;
						valueRange = lbl.valueRange;
						inverted = lbl.inverted;
						linked = lbl.linked;

						// When the other source has no formatting, the existing formatting here is
						// kept rather than cleared.
						if(lbl.formatting != null)
						{
								// The copy is a new ShapeFormat owned by this source, so later
								// edits to either source's formatting stay separate.
								formatting = new Formatting7.ShapeFormat(cell.GetGroup ().GetOwner ().GetOwner (), this, AnnotationSlot.DataSource);
								formatting.CopyFrom (lbl.formatting);
						}
				}

				[SpecialName]
				public LineCapKind GetSourceRange ()
				{
						return sourceRange;
				}
				[SpecialName]
				public void SetSourceRange (LineCapKind val)
				{
						sourceRange = val;
				}

				[SpecialName]
				public Direction GetAxis ()
				{
						return axis;
				}
				[SpecialName]
				public void SetAxis (Direction val)
				{
						axis = val;
				}

				internal void SetAxisInternal (Direction val)
				{
						axis = val;
				}

				[SpecialName]
				public double GetOffset ()
				{
						return offset;
				}
				[SpecialName]
				public void SetOffset (double val)
				{
						// Zero is accepted but negative values throw; SetOffsetInternal stores any
						// value without this check.
						if(val < 0)
								throw new ArgumentException(Config2.FeatureFlags.atbh(187466));

						offset = val;
				}
				internal void SetOffsetInternal (double val)
				{
						offset = val;
				}

				[SpecialName]
				internal bool IsLinked ()
				{
						return linked;
				}

				[SpecialName]
				public bool GetInverted ()
				{
						return inverted;
				}
				[SpecialName]
				public void SetInverted (bool val)
				{
						inverted = val;
				}

				/// <summary>
				/// Gets or sets the values formula.
				/// </summary>
				[SpecialName]
				public string GetValues ()
				{
						if(valueRange != null)
								return valueRange.Values;

						return null;
				}
				[SpecialName]
				public void SetValues (string value)
				{
						// For example, " =Sheet1!A1 " becomes "Sheet1!A1", while "=" or whitespace
						// becomes null and clears the range.
						string f = NormalizeFormula(value);

						if(f != null && f != "")
								valueRange = RendererFactory.CreateNamedRenderer(cell.GetSourceKind (), cell.GetSourceContext (), f);
						else
								valueRange = null;
				}

				private string NormalizeFormula (string value)
				{
						if(value == null)
								return null;

						value = value.Trim ();
						if(value != null && value != "")
						{
								// Only one leading '=' is removed, so "==A1" becomes "=A1".
								if(value[0] == '=')
										value = value.Substring (1);

								if(value != null && value != "")
										return value;
						}

						return null;
				}

				[SpecialName]
				internal ControlEntry GetValueRange ()
				{
						return valueRange;
				}
				[SpecialName]
				internal void SetValueRange (ControlEntry ptg)
				{
						valueRange = ptg;
				}

				/// <summary>
				/// Gets or sets the labels formula.
				/// </summary>
				[SpecialName]
				public string GetLabelFormula ()
				{
						if(labelRange == null)
								return null;

						return labelRange.Values;
				}
				[SpecialName]
				public void SetLabelFormula (string value)
				{
						string f = NormalizeFormula(value);

						if(f != null && f != "")
								labelRange = RendererFactory.CreateNamedRenderer(cell.GetSourceKind (), cell.GetSourceContext (), f);
						else
								labelRange = null;
				}

				[SpecialName]
				internal ControlEntry GetLabelRange ()
				{
						return labelRange;
				}
				[SpecialName]
				internal void SetLabelRange (ControlEntry ptg)
				{
						labelRange = ptg;
				}

				[SpecialName]
				internal Cell GetSheet ()
				{
						return cell;
				}

				[SpecialName]
				internal Formatting7.ShapeFormat GetFormatting ()
				{
						// The formatting is created on first request, so this getter never returns
						// null.
						if(formatting == null)
								formatting = new Formatting7.ShapeFormat(cell.GetGroup ().GetOwner ().GetOwner (), this, AnnotationSlot.DataSource);

						return formatting;
				}
		}
}
