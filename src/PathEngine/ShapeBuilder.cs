/*
 * Evaluates a shape's formula rules against a width and height and turns its path segments into
 * GDI+ paths. ComputeTables fills a table whose first 11 slots hold fixed size values and whose
 * later slots hold one result per OperationRule. BuildPaths hands that table to each PathSegment,
 * which reads coordinates back through ReadValue. A Custom builder uses its own rules and
 * segments; any other quality borrows them from a preset source chosen in ApplySource.
 */
using System;
using System.Drawing.Drawing2D;
using PathSegments;
using Operations;
using Points;
using Styles;
using Links3;
using NamedValues;
using cbf;
using cld;
using pu;

namespace PathEngine
{
	internal class ShapeBuilder
	{
		/// <summary>
		/// Set to Custom by the full constructor; otherwise changed only by ApplySource.
		/// </summary>
		private RenderQuality quality = RenderQuality.Unset;

		/// <summary>
		/// Supplies rules and segments whenever quality is not Custom; null until ApplySource finds
		/// a preset.
		/// </summary>
		private ShapeBuilder source;

		/// <summary>
		/// Named values for references above 27273042316900. Evaluate and ReadValueDetailed read
		/// this builder's array even when rules come from source.
		/// </summary>
		internal NamedValue[] Entries;

		private LinkEntry[] links;

		internal StyleRule[] Styles;

		private OperationRule[] rules;

		private PathSegment[] segments;

		/// <summary>
		/// Filled as single-element arrays only when the constructor gets a non-null first origin.
		/// </summary>
		internal PointPair[] OriginsA;

		internal PointPair[] OriginsB;

		internal static readonly StyleRule[] EmptyStyles = new StyleRule[0];

		internal static readonly string[] LookupLabels = new string[]
		{
			Config2.FeatureFlags.atbh(17006),
			Config2.FeatureFlags.atbh(17012),
			Config2.FeatureFlags.atbh(17018),
			Config2.FeatureFlags.atbh(17024),
			Config2.FeatureFlags.atbh(17032),
			Config2.FeatureFlags.atbh(17040),
			Config2.FeatureFlags.atbh(17048),
			Config2.FeatureFlags.atbh(17056),
			Config2.FeatureFlags.atbh(17062),
			Config2.FeatureFlags.atbh(17068),
			Config2.FeatureFlags.atbh(17074)
		};

		[System.Runtime.CompilerServices.SpecialName]
		internal void ApplySource(RenderQuality newQuality)
		{
			// Passing Custom or the current quality does nothing. Leaving Custom drops every own
			// array, and Styles gets the shared empty array. The preset's entries are then cloned,
			// so edits here do not reach the shared preset; a null preset leaves Entries as it
			// was.
			if (this.quality != newQuality && newQuality != RenderQuality.Custom)
			{
				if (this.quality == RenderQuality.Custom)
				{
					this.Entries = null;
					this.links = null;
					this.Styles = ShapeBuilder.EmptyStyles;
					this.rules = null;
					this.segments = null;
					this.OriginsA = null;
					this.OriginsB = null;
				}
				this.quality = newQuality;
				this.source = agu.SourceResolver.GetPreset(this.quality);
				if (this.source != null)
				{
					this.Entries = ShapeBuilder.CloneEntries(this.source.Entries);
				}
			}
		}

		internal GraphicsPath[] BuildPaths(float left, float top, float width, float height)
		{
			ShapeBuilder builder = this;
			if (this.quality != RenderQuality.Custom)
			{
				builder = this.source;
			}
			PathSegment[] array = builder.segments;
			// Callers get null, not an empty array, when there are no segments.
			if (array.Length == 0)
			{
				return null;
			}
			GraphicsPath[] paths = new GraphicsPath[array.Length];
			PointFlags[] flags;
			double[] values;
			// The table is built once per call and shared by all segments, so every segment sees
			// the same results for this width and height.
			this.ComputeTables(width, height, out flags, out values);
			for (int i = 0; i < array.Length; i++)
			{
				bool closed;
				paths[i] = array[i].CreatePath(this, values, flags, left, top, width, height, out closed);
			}
			return paths;
		}

		internal float ReadValue(double[] values, PointFlags[] flags, long reference)
		{
			PointFlags detail = PointFlags.None;
			return this.ReadValueDetailed(values, flags, reference, out detail);
		}

		internal float ReadValueDetailed(double[] values, PointFlags[] flags, long reference, out PointFlags detail)
		{
			detail = PointFlags.None;
			// -27273042329601 gives slot 0 and -27273042329612 gives slot 11; 27273042316901 gives
			// Entries[0]; 100000 comes back as itself. Unlike Evaluate, slots are read whether
			// resolved or not, so an unresolved slot yields 0.
			if (reference < -27273042329600L)
			{
				detail = flags[(int)(-27273042329600L - reference - 1L)];
				return (float)values[(int)(-27273042329600L - reference - 1L)];
			}
			if (reference <= 27273042316900L)
			{
				return (float)reference;
			}
			return (float)this.Entries[(int)(reference - 27273042316900L - 1L)].GetValue();
		}

		internal void ComputeTables(float width, float height, out PointFlags[] flags, out double[] doubleSrc)
		{
			ShapeBuilder builder = this;
			if (this.quality != RenderQuality.Custom)
			{
				builder = this.source;
			}
			OperationRule[] array = builder.rules;
			// Slots 0 to 10 hold fixed inputs, and slot 11 + i holds rule i, so rule i is
			// referenced as -27273042329612 - i.
			doubleSrc = new double[array.Length + 11];
			flags = new PointFlags[array.Length + 11];
			// Only slots 7 to 10 carry an edge flag. A rule result gets the union of its operands'
			// flags, so a value derived from slot 9 keeps Right.
			flags[7] = PointFlags.Left;
			flags[8] = PointFlags.Top;
			flags[9] = PointFlags.Right;
			flags[10] = PointFlags.Bottom;
			int end = 0;
			int start = -1;
			for (int i = 0; i < 11; i++)
			{
				flags[i] |= PointFlags.Resolved;
			}
			doubleSrc[0] = 21600000.0;
			doubleSrc[1] = (double)width;
			doubleSrc[2] = (double)height;
			// Slot 3 is the shorter side and slot 4 the longer, so 200 by 100 gives 100 and 200;
			// slots 5 and 6 hold the half sizes.
			doubleSrc[3] = (double)((width <= height) ? width : height);
			doubleSrc[4] = (double)((width <= height) ? height : width);
			doubleSrc[5] = (double)(width / 2f);
			doubleSrc[6] = (double)(height / 2f);
			doubleSrc[7] = 0.0;
			doubleSrc[8] = 0.0;
			doubleSrc[9] = (double)width;
			doubleSrc[10] = (double)height;
			// Starting at 10 only lets the loop begin. Each pass retries unresolved rules from the
			// first failure of the pass before; a rule with an operand not yet known gets NaN from
			// Evaluate and waits. Passes stop once a pass has no failure or resolves nothing.
			// Rules in a cycle stay unresolved at 0.
			int resolvedCount = 10;
			while (resolvedCount > 0 && end < doubleSrc.Length)
			{
				start = end;
				end = doubleSrc.Length;
				resolvedCount = 0;
				for (int index = Math.Max(start, 11); index < doubleSrc.Length; index++)
				{
					if ((flags[index] & PointFlags.Resolved) != PointFlags.Resolved)
					{
						OperationRule rule = array[index - 11];
						PointFlags firstFlags;
						double first = this.Evaluate(doubleSrc, flags, rule.FirstOperand, out firstFlags);
						PointFlags secondFlags;
						double second = this.Evaluate(doubleSrc, flags, rule.SecondOperand, out secondFlags);
						PointFlags thirdFlags;
						double third = this.Evaluate(doubleSrc, flags, rule.ThirdOperand, out thirdFlags);
						// A result is stored only when all three operands are known; literals such
						// as 100000 always are.
						if (!double.IsNaN(first) && !double.IsNaN(second) && !double.IsNaN(third))
						{
							switch (rule.Operation)
							{
							case PropertyKind.MultiplyDivide:
								doubleSrc[index] = first * second / third;
								break;
							case PropertyKind.AddSubtract:
								doubleSrc[index] = first + second - third;
								break;
							case PropertyKind.AddDivide:
								doubleSrc[index] = (first + second) / third;
								break;
							case PropertyKind.IfElse:
								doubleSrc[index] = ((first > 0.0) ? second : third);
								break;
							case PropertyKind.Absolute:
								doubleSrc[index] = Math.Abs(first);
								break;
							case PropertyKind.ArcTangent:
								doubleSrc[index] = Math.Atan2(second, first) / 2.9088820866572157E-07;
								break;
							case PropertyKind.CosineArcTangent:
								doubleSrc[index] = first * Math.Cos(Math.Atan2(third, second));
								break;
							case PropertyKind.Cosine:
								doubleSrc[index] = first * Math.Cos(second * 2.9088820866572157E-07);
								break;
							case PropertyKind.Maximum:
								doubleSrc[index] = Math.Max(first, second);
								break;
							case PropertyKind.Minimum:
								doubleSrc[index] = Math.Min(first, second);
								break;
							case PropertyKind.Modulus:
								doubleSrc[index] = Math.Sqrt(first * first + second * second + third * third);
								break;
							case PropertyKind.Pin:
								doubleSrc[index] = ((first > second) ? first : ((second > third) ? third : second));
								break;
							case PropertyKind.SineArcTangent:
								doubleSrc[index] = first * Math.Sin(Math.Atan2(third, second));
								break;
							case PropertyKind.Sine:
								doubleSrc[index] = first * Math.Sin(second * 2.9088820866572157E-07);
								break;
							case PropertyKind.SquareRoot:
								doubleSrc[index] = Math.Sqrt(first);
								break;
							case PropertyKind.Tangent:
								doubleSrc[index] = first * Math.Tan(second * 2.9088820866572157E-07);
								break;
							case PropertyKind.Value:
								doubleSrc[index] = first;
								break;
							}
							// A kind the switch does not handle leaves the slot at 0 but still
							// marks it resolved.
							flags[index] = firstFlags | secondFlags | thirdFlags | PointFlags.Resolved;
							resolvedCount++;
						}
						else if (index < end)
						{
							end = index;
						}
					}
				}
			}
		}

		public ShapeBuilder()
		{
		}

		/// <summary>
		/// A null originA leaves both origin arrays null, even when originB is given.
		/// </summary>
		public ShapeBuilder(NamedValue[] entries, OperationRule[] rules, LinkEntry[] links, StyleRule[] styles, PathSegment[] segments, PointPair originA, PointPair originB)
		{
			this.Entries = entries;
			this.links = links;
			this.Styles = styles;
			this.rules = rules;
			this.segments = segments;
			this.quality = RenderQuality.Custom;
			if (originA != null)
			{
				this.OriginsA = new PointPair[]
				{
					originA
				};
				this.OriginsB = new PointPair[]
				{
					originB
				};
			}
		}

		/// <summary>
		/// Builds new NamedValue objects through the copy constructor, so each copy has IsCopy set
		/// and can change without touching the source array.
		/// </summary>
		internal static NamedValue[] CloneEntries(NamedValue[] entries)
		{
			NamedValue[] array = new NamedValue[entries.Length];
			for (int i = 0; i < entries.Length; i++)
			{
				array[i] = new NamedValue(entries[i]);
			}
			return array;
		}

		/// <summary>
		/// Dividing by 60000 turns a stored 5400000 into 90; PathSegment reads arc angles this way,
		/// in degrees.
		/// </summary>
		internal float ReadValueScaled(double[] values, PointFlags[] flags, long reference)
		{
			PointFlags detail;
			return this.ReadValueDetailed(values, flags, reference, out detail) / 60000f;
		}

		private double Evaluate(double[] values, PointFlags[] flags, long reference, out PointFlags detail)
		{
			detail = PointFlags.None;
			// Decodes like ReadValueDetailed, except that a slot not yet resolved gives NaN, which
			// ComputeTables uses to put the rule off to a later pass.
			if (reference > 27273042316900L)
			{
				return (double)this.Entries[(int)(reference - 27273042316900L - 1L)].GetValue();
			}
			if (reference >= -27273042329600L)
			{
				return reference;
			}
			int index = (int)(-27273042329600L - reference - 1L);
			if ((flags[index] & PointFlags.Resolved) == PointFlags.Resolved)
			{
				detail = flags[index];
				return values[index];
			}
			return double.NaN;
		}
	}
}
