/*
 * Writes graphics-state operators into a content stream. It tracks in a GraphicsState2 what has
 * already been written, so most setters emit an operator only when the requested value differs
 * from the tracked one. SaveState and RestoreState push and pop copies of that state alongside the
 * operators they write. ApplyTransform keeps the tracked matrix in step with written matrices, so
 * GetBounds can map rectangles into page coordinates. WritePath emits a shape's figures, point
 * lists, arcs and curve groups, and ResetState must run before any other call because the state
 * field starts null.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

using adq;
using Geometry7;
using ll;
using xe;
using Arcs;
using Config2;
using Curves;
using Formats;
using Frames;
using Paths;
using Pdf.Writers;
using Polylines;
using State2;
using Transforms2;
using App.Pdf.FontBases;

namespace Drawing5
{
	internal class ShapeStateWriter
	{
		private IDocumentContext context;

		/// <summary>
		/// The values currently in effect in the stream; replaced wholesale by ResetState and by
		/// each RestoreState.
		/// </summary>
		private GraphicsState2 state;

		/// <summary>
		/// Holds GraphicsState2 copies pushed by SaveState; each RestoreState pops one, and popping
		/// an empty Stack throws InvalidOperationException, so every restore needs an earlier save.
		/// </summary>
		private Stack stateStack;

		/// <summary>
		/// Leaves context null, so SetColor's translucent branch, which reads context resources,
		/// needs the other constructor.
		/// </summary>
		private ShapeStateWriter()
		{
			stateStack = new Stack();
		}

		internal ShapeStateWriter(IDocumentContext documentContext)
		{
			stateStack = new Stack();
			context = documentContext;
		}

		internal void ResetState()
		{
			// Starts from GraphicsState2 defaults: the next setter call for a value differing from
			// a default writes its operator, while a value equal to a default is taken as already
			// in effect.
			state = new GraphicsState2();
		}

		internal void SaveState(StreamObject stream)
		{
			stream.WriteOperator(FeatureFlags.atbh(569736));
			// A clone is pushed, not the live object: later setters and ApplyTransform change the
			// live state and its matrix, and the clone keeps the values to return to.
			stateStack.Push(state.Clone());
		}

		internal void RestoreState(StreamObject stream)
		{
			stream.WriteOperator(FeatureFlags.atbh(569742));
			// The popped copy becomes the live state, so change checks in later setters compare
			// against the values in force before the matching SaveState.
			state = (stateStack.Pop() as GraphicsState2);
		}

		internal void ApplyTransform(Matrix mx, StreamObject stream)
		{
			stream.WriteTransformMatrix(mx, FeatureFlags.atbh(569748));
			// Matrix.Multiply defaults to MatrixOrder.Prepend, so the tracked matrix becomes mx
			// times the old one: points go through mx first, then through the outer transforms.
			state.Transform().Multiply(mx);
		}

		internal void WritePath(BoundedShape shape, StreamObject stream)
		{
			// The whole path is written only when FeatureFlags.atbg(22796) returns true.
			if (FeatureFlags.atbg(22796))
			{
				// Children are cast to BezierFigure and figure children to DrawItem, so other
				// types throw InvalidCastException; the finally blocks dispose the enumerators as
				// foreach would.
				IEnumerator enumerator = shape.GetChildren().GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						BezierFigure figure = (BezierFigure)enumerator.Current;
						// Each figure opens with its anchor point, before any of its items.
						stream.WriteOperatorFormat(FeatureFlags.atbh(569756), PdfWriter.FormatPoint(figure.GetAnchor()));
						IEnumerator itemEnumerator = figure.GetChildren().GetEnumerator();
						try
						{
							while (itemEnumerator.MoveNext())
							{
								DrawItem item = (DrawItem)itemEnumerator.Current;
								if (item is PointList2)
								{
									PointList2 pointList = (PointList2)item;
									ArrayList points = pointList.Points();
									for (int i = 0; i < points.Count; i++)
									{
										// One operator per point, in list order.
										stream.WriteOperatorFormat(FeatureFlags.atbh(569770), PdfWriter.FormatPoint((PointF)points[i]));
									}
								}
								else if (item is ArcShape)
								{
									ArcShape arc = (ArcShape)item;
									// The arc becomes cubic segments, each written as control 1,
									// control 2 and end point; the shared three-element array is
									// refilled per segment only after the previous one has been
									// formatted.
									PathPoint[] segments = arc.ToBeziers();
									PointF[] controlPoints = new PointF[3];
									foreach (PathPoint segment in segments)
									{
										controlPoints[0] = segment.GetControl1();
										controlPoints[1] = segment.GetControl2();
										controlPoints[2] = segment.GetEndPoint();
										stream.WriteOperatorFormat(FeatureFlags.atbh(569784), PdfWriter.FormatPoints(controlPoints));
									}
								}
								else if (item is CurveGroup)
								{
									CurveGroup curveGroup = (CurveGroup)item;
									PointF[] curvePoints = new PointF[3];
									// Curve groups already hold cubic segments and are written in
									// the same three-point form as arcs.
									foreach (PathPoint curve in curveGroup.Curves())
									{
										curvePoints[0] = curve.GetControl1();
										curvePoints[1] = curve.GetControl2();
										curvePoints[2] = curve.GetEndPoint();
										stream.WriteOperatorFormat(FeatureFlags.atbh(569798), PdfWriter.FormatPoints(curvePoints));
									}
								}
							}
						}
						finally
						{
							IDisposable disposable = itemEnumerator as IDisposable;
							if (disposable != null)
							{
								disposable.Dispose();
							}
						}
					}
				}
				finally
				{
					IDisposable disposable2 = enumerator as IDisposable;
					if (disposable2 != null)
					{
						disposable2.Dispose();
					}
				}
				// A single trailing operator follows all figures, and only if the shape had at
				// least one child; a shape with no children writes nothing.
				if (shape.GetChildren().Count > 0)
				{
					stream.WriteOperator(FeatureFlags.atbh(569812));
				}
			}
		}

		internal void SetBrush(FileFormat colour, bool isFilling, StreamObject stream)
		{
			// Stroke and fill brushes are tracked apart; a brush equal (by ==) to the tracked one
			// for that side returns without writing.
			if (!isFilling)
			{
				if (colour == state.StrokeBrush())
				{
					return;
				}
				state.SetStrokeBrush(colour);
			}
			else
			{
				if (colour == state.FillBrush())
				{
					return;
				}
				state.SetFillBrush(colour);
			}
			// One operator names the brush by GetPrimaryName, with a side-dependent string chosen
			// by isFilling.
			stream.WriteOperatorFormat(FeatureFlags.atbh(569826), colour.GetPrimaryName(), (!isFilling) ? FeatureFlags.atbh(569846) : FeatureFlags.atbh(569854));
		}

		internal void SetColor(Color colour, bool isFilling, StreamObject stream)
		{
			// Nothing is written or tracked when FeatureFlags.atbg(22800) returns true.
			if (!FeatureFlags.atbg(22800))
			{
				if (isFilling)
				{
					// GetBinary marks a side as set by a plain colour. The colour counts as
					// unchanged only when that marker is present and the ARGB values, alpha
					// included, match. A colour set after SetBrush put another brush on that side
					// is therefore written again even if its ARGB matches.
					if (state.FillBrush() == FileFormat.GetBinary() && colour.ToArgb() == state.FillColor().ToArgb())
					{
						return;
					}
					state.SetFillBrush(FileFormat.GetBinary());
					state.SetFillColor(colour);
				}
				else
				{
					if (state.StrokeBrush() == FileFormat.GetBinary() && colour.ToArgb() == state.StrokeColor().ToArgb())
					{
						return;
					}
					state.SetStrokeBrush(FileFormat.GetBinary());
					state.SetStrokeColor(colour);
				}
				// Translucent colours also write a graphics-state resource with alpha as a
				// fraction: A = 128 gives 128 / 255, about 0.502. Fill alpha goes in scale X and
				// stroke alpha in scale Y.
				if (colour.A < 255)
				{
					ScaleTransform graphicsEffect = context.GetResources().GetOrCreateGraphicsState();
					float alpha = (float)colour.A / 255f;
					if (isFilling)
					{
						graphicsEffect.SetScaleX(alpha);
					}
					else
					{
						graphicsEffect.SetScaleY(alpha);
					}
					ApplyScaleStyle(graphicsEffect, stream);
				}
				// The colour operator follows any alpha resource, with a side-dependent string
				// picked by isFilling.
				stream.WriteOperatorFormat(FeatureFlags.atbh(569862), PdfWriter.FormatColor(colour), (!isFilling) ? FeatureFlags.atbh(569880) : FeatureFlags.atbh(569888));
			}
		}

		/// <summary>
		/// SetPenWidth, SetFont, SetAlignment, SetLineCap, SetLineJoin and SetMiterLimit share one
		/// rule: compare with the tracked value by exact equality, then store and write only on a
		/// difference, so 1.0 then 1.0000001 writes twice.
		/// </summary>
		internal void SetPenWidth(float thickness, StreamObject stream)
		{
			if (thickness != state.PenWidth())
			{
				state.SetPenWidth(thickness);
				stream.WriteOperatorFormat(FeatureFlags.atbh(569896), PdfWriter.FormatNumber(thickness));
			}
		}

		internal void SetFont(FontBase font, float fontSize, StreamObject stream)
		{
			// A change in either font or size rewrites both, as one operator carrying the font's
			// resource number and the size.
			if (font != state.GetFont() || fontSize != state.FontSize())
			{
				state.SetFont(font);
				state.SetFontSize(fontSize);
				stream.WriteOperatorFormat(FeatureFlags.atbh(569912), font.GetResourceNumber(), PdfWriter.FormatNumber(fontSize));
			}
		}

		internal void SetAlignment(int startArrow, StreamObject stream)
		{
			if (startArrow != state.Alignment())
			{
				state.SetAlignment(startArrow);
				stream.WriteOperatorFormat(FeatureFlags.atbh(569938), startArrow);
			}
		}

		internal void SetOpacity(float flatness, StreamObject stream)
		{
			// Writes on every call: no tracked value is checked or updated here.
			stream.WriteOperatorFormat(FeatureFlags.atbh(569954), PdfWriter.FormatNumber(flatness));
		}

		internal void SetFlatness(float mitreLimit, StreamObject stream)
		{
			// The value is compared with and stored in the state's Opacity slot, the same slot
			// GraphicsState2 exposes as GetLeading and SetLeading.
			if (mitreLimit != state.Opacity())
			{
				state.SetOpacity(mitreLimit);
				stream.WriteOperatorFormat(FeatureFlags.atbh(569970), PdfWriter.FormatNumber(mitreLimit));
			}
		}

		internal void SetLineCap(int lineJoinType, StreamObject stream)
		{
			if (lineJoinType != state.LineCap())
			{
				state.SetLineCap(lineJoinType);
				stream.WriteOperatorFormat(FeatureFlags.atbh(569984), lineJoinType);
			}
		}

		internal void SetLineJoin(int lineCapType, StreamObject stream)
		{
			if (lineCapType != state.LineJoin())
			{
				state.SetLineJoin(lineCapType);
				stream.WriteOperatorFormat(FeatureFlags.atbh(569998), lineCapType);
			}
		}

		internal void SetMiterLimit(float lineWidth, StreamObject stream)
		{
			if (lineWidth != state.MiterLimit())
			{
				state.SetMiterLimit(lineWidth);
				stream.WriteOperatorFormat(FeatureFlags.atbh(570012), PdfWriter.FormatNumber(lineWidth));
			}
		}

		internal void WriteDashPattern(float[] pattern, float phase, StreamObject stream)
		{
			// Like SetOpacity, the dash pattern is not tracked, so each call writes its operator.
			stream.WriteOperatorFormat(FeatureFlags.atbh(570026), PdfWriter.FormatNumbers(pattern), PdfWriter.FormatNumber(phase));
		}

		private void ApplyScaleStyle(ScaleTransform graphicsEffect, StreamObject stream)
		{
			// Equals returns false when the tracked style is null, so the first resource in a
			// fresh state is always written; the state then keeps that same reference, not a copy.
			if (!graphicsEffect.Equals(state.ScaleStyle()))
			{
				state.SetScaleStyle(graphicsEffect);
				stream.WriteOperatorFormat(FeatureFlags.atbh(570052), graphicsEffect.GetResourceNumber());
			}
		}

		internal RectangleF GetBounds(RectangleF rect)
		{
			PointF[] corners = null;
			// Only the top-left and bottom-right corners are mapped through the tracked transform,
			// and the result is the axis-aligned box they span.
			if (!FeatureFlags.atbg(22804))
			{
				corners = new PointF[2];
				corners[0] = new PointF(rect.Left, rect.Top);
				corners[1] = new PointF(rect.Right, rect.Bottom);
				state.Transform().TransformPoints(corners);
			}
			RectangleF result = default(RectangleF);
			// Min and Abs keep width and height positive under flips: rect (0,0,10,20) under a
			// (1,-1) scale maps to (0,0) and (10,-20), giving X 0, Y -20, width 10, height 20.
			result.X = Math.Min(corners[0].X, corners[1].X);
			result.Y = Math.Min(corners[0].Y, corners[1].Y);
			result.Width = Math.Abs(corners[0].X - corners[1].X);
			result.Height = Math.Abs(corners[0].Y - corners[1].Y);
			return result;
		}

		internal GraphicsState2 State()
		{
			// Returns the live object, so a caller changing it changes what later checks compare
			// against.
			return state;
		}

		/// <summary>
		/// This and the methods below are aliases that forward unchanged to the method they call,
		/// sharing its tracking and skip rules.
		/// </summary>
		internal GraphicsState2 GetCurrentState()
		{
			return State();
		}

		internal void ConcatMatrix(Matrix mx, StreamObject stream)
		{
			ApplyTransform(mx, stream);
		}

		internal void SetColorSpace(FileFormat colour, bool isFilling, StreamObject stream)
		{
			SetBrush(colour, isFilling, stream);
		}

		internal void SetLineWidth(float thickness, StreamObject stream)
		{
			SetPenWidth(thickness, stream);
		}

		internal void SetTextRenderingMode(int mode, StreamObject stream)
		{
			SetAlignment(mode, stream);
		}

		internal void SetHorizontalScale(float scale, StreamObject stream)
		{
			SetOpacity(scale, stream);
		}

		internal void WriteLeading(float leading, StreamObject stream)
		{
			SetFlatness(leading, stream);
		}

		internal void SetDashPattern(float[] pattern, float phase, StreamObject stream)
		{
			WriteDashPattern(pattern, phase, stream);
		}
	}
}
