/*
 * Builds a 42-byte axis value-range record. Five 8-byte doubles (minimum, maximum, major unit,
 * minor unit and crossing point) sit at offsets 0, 8, 16, 24 and 32, with a flag byte at 40. The
 * constructor marks all five values automatic. WriteScaleValues writes each value the axis sets
 * and clears its automatic bit, then adds the log, reversed and cross-at-maximum bits. On a log
 * scale the values are stored as base-10 exponents; the minimum is rounded down by _Dependent and
 * the maximum rounded up by Dependent.
 */
using System;

namespace ChartAxisRecords
{
	/// <summary>
	/// Defines and generates the value range record of an axis.
	/// </summary>
	internal class ScaleRangeRecord : Network.Packets.PacketBase
	{
		internal ScaleRangeRecord()
		{
			SetPacketId(4127);
			SetPayloadLength(42);
			this.Payload = new byte[42];
			// Bits 1, 2, 4, 8 and 16 are the automatic flags for minimum, maximum, major unit,
			// minor unit and crossing point, cleared one by one as values are written.
			this.Payload[40] = 31; // All values automatic.
			this.Payload[41] = 1;
		}

		[Markup2.FlagAttribute(true)]
		internal void WriteScaleValues(Charting.Axes.Axis info)
		{
			try
			{
				// Minimum
				if (!info.IsBlankInternal)
				{
					double imagemarg;
					// A value that is neither a double nor a DateTime throws on the cast, and the
					// catch below wraps the error.
					if (info.NumericValue is double)
						imagemarg = (double) info.NumericValue;
					else
						imagemarg = ((System.DateTime) info.NumericValue).ToOADate();

					if (info.IsLogScale)
					{
						// Example: a minimum of 50 gives log10 1.699, rounded down to 1; a maximum
						// of 500 gives 2.699, rounded up to 3.
						imagemarg = Math.Log10(imagemarg);
						imagemarg = _Dependent((double)imagemarg);
					}
					Array.Copy(BitConverter.GetBytes(imagemarg), this.Payload, 8);
					this.Payload[40] &= 255-1;
				}
				// Maximum
				if (!info.IsDefaultValueInternal)
				{
					double imagemarg;
					if (info.RawValue is double)
						imagemarg = (double) info.RawValue;
					else
						imagemarg = ((System.DateTime) info.RawValue).ToOADate();
					if (info.IsLogScale)
					{
						imagemarg = Math.Log10(imagemarg);
						imagemarg = Dependent((double)imagemarg);
					}
					Array.Copy(BitConverter.GetBytes(imagemarg), 0, this.Payload, 8, 8);
					this.Payload[40] &= 255-2;
				}
				// Major unit
				if (!info.IsMajorAutoInternal)
				{
					// Units and the crossing value take a plain log10 with no rounding.
					double imagemarg = info.MajorUnit;
					if (info.IsLogScale)
						imagemarg = Math.Log10(imagemarg);
					Array.Copy(BitConverter.GetBytes(imagemarg), 0, this.Payload, 16, 8);
					this.Payload[40] &= 255-4;
				}
				// Minor unit
				if (!info.IsMinorAutoInternal)
				{
					double imagemarg = info.MinorUnit;
					if (info.IsLogScale)
						imagemarg = Math.Log10(imagemarg);
					Array.Copy(BitConverter.GetBytes(imagemarg), 0, this.Payload, 24, 8);
					this.Payload[40] &= 255-8;
				}
			
				// Crossing point
				if (info.CrossType == boe.AxisValueMode.Custom)
				{
					double imagemarg = info.CrossValue;
					if (info.IsLogScale)
						imagemarg = Math.Log10(imagemarg);
					Array.Copy(BitConverter.GetBytes(imagemarg), 0, this.Payload, 32, 8);
					this.Payload[40] &= 255-16;	
				}
				else
					if (info.CrossType == boe.AxisValueMode.Maximum)
					this.Payload[40] |= 0x80;
				
				// These bits are ORed in after the value bits are cleared, so a log-scale axis
				// with every value set ends with byte 40 = 0x20.
				if (info.IsLogScale)
					this.Payload[40] |= 0x20;
				
				if (info.IsReversed)
					this.Payload[40] |= 0x40;
			}
			catch (Exception e)
			{
				Exception ex = new Exception("Can't fill in GridPageSetup header.", e);
				throw ex;
			}

		}

		/// <summary>
		/// Rounds the given exponent up to the next whole number.
		/// </summary>
		private double Dependent(double exp)
		{
			// Rounds up: 2.3 gives 3 and -2.3 gives -2, while whole numbers come back unchanged;
			// expisNeg is true for non-negative input.
			bool expisNeg = true;

			if (exp < 0)
				expisNeg = false;

			exp = Math.Abs(exp);

			if (expisNeg)
			{
				double result = (int)Math.Floor(exp);
				if (result != exp) result++;
				return (result);
			}
			else
			{
				double result = (int)Math.Floor(exp);
				return (-result);
			}
		}

		/// <summary>
		/// Rounds the given exponent down to the next whole number.
		/// </summary>
		private static double _Dependent(double exp)
		{
			// Rounds down: 2.3 gives 2 and -2.3 gives -3, while whole numbers come back unchanged.
			bool expisNeg = true;

			if (exp < 0)
				expisNeg = false;

			exp = Math.Abs(exp);
		
			if (!expisNeg)
			{
				double result = (int)Math.Floor(exp);
				if (result != exp) result++;
				return (-result);
			}
			else
			{
				double result = (int)Math.Floor(exp);
				return (result);
			}
		}	
	}
}
