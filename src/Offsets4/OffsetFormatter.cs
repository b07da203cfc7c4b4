namespace Offsets4{
    // Description: writes elapsed hours, minutes or seconds
    internal class OffsetFormatter:PrefixSuffix.PrefixedFormatter
    {
        // multiplication value for the number of days
        private readonly double scale;

        // minimal number of digits
        private readonly int digits;
        
        internal OffsetFormatter(ColorMarkup.ColorTagParser parser,string prefix,string suffix,int unit,int digitCount):base(parser,prefix,suffix)
        {
            digits=digitCount;
            
            // Unit 0 counts hours, 1 minutes and 2 seconds. Any other value counts days.
            switch(unit)
            {
                case 0:
                    scale=24;
                    break;

                case 1:
                    scale=1440;
                    break;

                case 2:
                    scale=86400;
                    break;

                default:
                    scale=1;
                    break;
            }
        }

        // indicates that the number of days is computed from dates
        public override bool UsesZone()
        {
            return true;
        }

        /// <summary>
        /// False keeps negative elapsed values instead of the placeholder, and FromSerial then
        /// skips ToDateTime.
        /// </summary>
        public override bool AllowsNegative()
        {
            return false;
        }


        // writes the rounded number of units
        protected override void AppendFormat(Options5.PlaceholderOptions options,System.DateTime date,double serial,System.Text.StringBuilder output)
        {
            // Other units round the serial to whole milliseconds and then truncate toward zero, so
            // 1.9992 hours gives 1. Floating error just under a whole unit is still pulled up to
            // that unit.
            int numbertodisplay;

            // Only the seconds scale, 86400, is above 72000. It rounds half away from zero, so 2.5
            // s gives 3 and -2.5 gives -3.
            if(scale>72000d)
            {
                if(serial<0)
                    numbertodisplay=(int)(serial*scale-0.5);
                else
                    numbertodisplay=(int)(serial*scale+0.5);
            }
            else
            {
                // round to milliseconds first
                numbertodisplay=(int)(System.Math.Round(serial*86400000d,0)/86400000d*scale);
            }


            // Sign and digits are written apart, so -5 with two digits gives "-05".
            int ir=System.Math.Abs(numbertodisplay);


			// append negative character
			if(numbertodisplay<0)
				output.Append('-');

			// write value
            string rs=ir.ToString();

            // append number leading by zeros

            for(int i=rs.Length;i<digits;i++)
                output.Append('0');
            output.Append(rs);
        }
    }
}
