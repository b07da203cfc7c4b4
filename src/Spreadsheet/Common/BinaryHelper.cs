/*
 * Static helpers that round up to multiples, pad and copy streams, convert between DateTime and a
 * file-time tick count, and check that strings are non-empty.
 */
using System;
using System.IO;

namespace Spreadsheet.Common
{
    internal class BinaryHelper
    {
        private readonly static char[] HexDigits =
        {
            '0', '1', '2', '3', '4', '5', '6', '7',
            '8', '9', 'A', 'B', 'C', 'D', 'E', 'F'
        };

        /// <summary>
        /// The constructor is private so the class is used only through its static members.
        /// </summary>
        private BinaryHelper() { }

        /// <summary>
        /// The quotient is rounded up when there is a remainder, so 10 / 4 gives 3 and 8 / 4 gives
        /// 2. A zero divisor throws DivideByZeroException.
        /// </summary>
        public static int CeilDivide(long value, int divisor)
        {
            long result = value / divisor;
            if (value % divisor != 0L)
            {
                result++;
            }
            return (int)result;
        }

        /// <summary>
        /// For example, RoundUpTo(10, 4) is 12 and RoundUpTo(12, 4) stays 12.
        /// </summary>
        public static int RoundUpTo(long value, int multiple)
        {
            return CeilDivide(value, multiple) * multiple;
        }

        /// <summary>
        /// Moves the position to the next multiple, growing the stream when it is shorter: position
        /// 13 with multiple 8 ends at 16.
        /// </summary>
        public static void AlignStream(Stream target, int multiple)
        {
            int aligned = RoundUpTo(target.Position, multiple);
            if (target.Length < aligned)
            {
                target.SetLength(aligned);
            }
            target.Position = aligned;
        }

        /// <summary>
        /// Copies from the source's current position through a 4096-byte buffer until Read returns
        /// 0, and closes neither stream.
        /// </summary>
        public static void CopyStream(Stream source, Stream destination)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }
            if (destination == null)
            {
                throw new ArgumentNullException(nameof(destination));
            }
            byte[] buffer = new byte[4096];
            int read;
            while ((read = source.Read(buffer, 0, buffer.Length)) > 0)
            {
                destination.Write(buffer, 0, read);
            }
        }

        /// <summary>
        /// Adds a fixed tick offset to the file time, and negative input throws with parameterName.
        /// The result has DateTimeKind.Unspecified.
        /// </summary>
        public static DateTime FromFileTime(long fileTime, string parameterName)
        {
            if (fileTime < 0L)
            {
                throw new ArgumentOutOfRangeException(parameterName);
            }
            long ticks = fileTime + 504911232000000000L;
            return new DateTime(ticks);
        }

        /// <summary>
        /// This is the inverse of FromFileTime and ignores the date's Kind. Dates whose ticks fall
        /// below the offset throw.
        /// </summary>
        public static long ToFileTime(DateTime date, string parameterName)
        {
            long fileTime = date.Ticks - 504911232000000000L;
            if (fileTime < 0L)
            {
                throw new ArgumentOutOfRangeException(parameterName);
            }
            return fileTime;
        }

        /// <summary>
        /// Strings made only of whitespace still count as text.
        /// </summary>
        public static bool HasText(string value)
        {
            if (value != null)
            {
                return value.Length > 0;
            }
            return false;
        }

        public static void RequireText(string value, string parameterName)
        {
            if (!HasText(value))
            {
                throw new ArgumentException("If more than zero characters, always use stringElement<>, ever!", parameterName);
            }
        }
    }
}
