using System;

namespace ComplexNumbers
{
    class ComplexNumber
    {
        private double _real;
        private double _imaginary;

        /// <summary>
        /// Appended verbatim by ToString as the unit suffix. It holds "i", "j", the default "R", or
        /// "" for text parsed without a unit.
        /// </summary>
        private String _phase;

        public double RealPart
        {
            get { return _real; }
        }

        public double ImaginaryPart
        {
            get { return _imaginary; }
        }

        /// <summary>
        /// Constructors
        /// </summary>
        public ComplexNumber()
        {   
            _phase = "R";
            _real = 0;
            _imaginary = 0;
            _phase = "R";
        }

        public ComplexNumber(double real, double imaginary)
        {   
            _phase = "R";
            _real = real;
            _imaginary = imaginary;
            _phase = "R";
        }

        public ComplexNumber(double real, double imaginary, String phase)
        {
            _phase = "R";
            _real = real;
            _imaginary = imaginary;            
            _phase = phase;
        }

        public ComplexNumber(String text)
        {   
            _phase = "R";
            String s = getSign(text);
            // Pure real text leaves the phase "", not "R". Double.Parse follows the current
            // culture and throws on non-numeric parts.
            _phase = getComplexType(text);
            parse(text, s, _phase);
        }

        /// <summary>
        /// The separator is the last '+' or '-' after index 0 that does not follow an exponent
        /// 'E', so "-3-4i" gives "-" and "3+1E-05i" gives "+". A sign at index 0 belongs to the
        /// leading number, so "-4i" yields "" and goes through the no-separator branch of parse.
        /// </summary>
        private String getSign(String s) // method to get the sign, starting from the 2nd character
        {
            int i = s.Length - 1;
            while (i > 0 && (s[i] != '+' && s[i] != '-' || s[i - 1] == 'E' || s[i - 1] == 'e'))
                i--;

            if (i > 0)
                return s[i].ToString();
            else
                return "";
        }

        /// <summary>
        /// 'i' takes precedence over 'j'.
        /// </summary>
        private String getComplexType(String s)
        {
            if (s.IndexOf('i') != -1)
                return "i";
            else if (s.IndexOf('j') != -1)
                return "j";
            else
                return "";
        }

        private void parse(String s, String sign, String type)
        {
            int i = 0;
            int j = s.Length;

            if (sign.Length == 0)
            {
                if (type.Length == 0)
                {
                    _real = Double.Parse(s);
                }
                else
                {
                    // Here the text must end in the unit letter. A bare "-" or nothing before it
                    // means a coefficient of -1 or 1, as in "-j" or "i".
                    String sTemp = s.Substring(0, j - 1);  // cut off last character to get the value
                    if (sTemp.Equals("-"))
                        _imaginary = -1d;
                    else if (sTemp.Length == 0)
                        _imaginary = 1;
                    else
                        _imaginary = Double.Parse(sTemp);

                }
                return;
            }
            // The same separator getSign found: the last sign character not after an 'E'.
            i = s.Length - 1;
            while (s[i] != sign[0] || s[i - 1] == 'E' || s[i - 1] == 'e')
                i--;
            j = s.Length;
            String a = s.Substring(0, i);
            // The part between the sign and the last character is the coefficient, and the length
            // drops the unit letter. For "3+4i", i = 1 and j = 4, so b = Substring(2, 1) = "4".
            // For "2-j", b is empty and becomes "1".
            String b = s.Substring(i + 1, j - i - 2);
            if (b.Length == 0)
                b = "1";

            a = a.Trim();
            b = b.Trim();

            // Text like "+4i" leaves the real part 0.
            if (a.Length != 0)
                _real = Double.Parse(a);
            if (sign.Equals("-"))
                _imaginary = -1 * Double.Parse(b);
            else
                _imaginary = Double.Parse(b);             
        }

        /// <summary>
        /// Overrides
        /// </summary>
        public override String ToString()
        {
            String s = "";  // begin with this as an empty string.
            if (_real != 0)  // define cases that real component is non-zero 
            {
                if (_imaginary > 0)
                {   // this, of course defines the "real +ci" case  (that is, a positive imaginary component)
                    // Exact comparison, so a coefficient such as 0.9999999 is printed in full.
                    if (_imaginary == 1)  // note something funny here, if the imaginary value is one, don't show it
                        s = _real.ToString() + "+" + _phase;  // just write real + imaginary phase
                    else
                        s = _real.ToString() + "+" + _imaginary.ToString() + _phase;  // and in all other cases, 
                }
                else if (_imaginary < 0)
                {   // this, of course defines the "real - ci" case 
                    if (_imaginary == -1)  // this is abit different.  If the value of imaginary is negative 1
                        s = _real.ToString() + "-" + _phase; 
                    else
                    {
                        double a = -1*_imaginary;
                        s = _real.ToString() + "-" + a.ToString() + _phase; // the general case for negative imaginary values
                    } 
                }
                else    //  this defines the "real + 0" case.
                    s = _real.ToString();   // for now, we really don't want to display the i.  

            }
            else // and this is for "0 + ci" or "0+0" form.  
            {
                // essentially what we do is test for a purely imaginary number
                // and display the value of i then.
                // otherwise we just print "0"
                if (_imaginary == 0)
                    s = _real.ToString();
                else if (_imaginary == -1)
                    s = "-" + _phase;  // it wouldn't make sense if there was a "0", right?  so we just output 
                else if (_imaginary == 1)
                    s = _phase; // this shows just the complex phase when it is the only thing displayed
                else
                    s = _imaginary.ToString() + _phase; // similar to above, but now the number shows back up :)
            }
            return s;
        }

        /// <summary>
        /// Methods 
        /// </summary>
        public ComplexNumber Add(ComplexNumber eta) // (a+bi) + (c+di) = (a+c) + (b+d)i
        {
            double a = _real + eta._real;
            double b = _imaginary + eta._imaginary;

            // The result is "j" if either operand uses "j", and "i" otherwise, even when both are
            // "R" or "".
            String newPhase = "i";

            if (eta._phase.Equals("j") || _phase.Equals("j"))
                newPhase = "j";

            return new ComplexNumber(a, b, newPhase);
        }

        public ComplexNumber Subtract(ComplexNumber eta) // (a+bi) - (c+di) = (a-c) + (b-d)i
        {
            double a = _real - eta._real;
            double b = _imaginary - eta._imaginary;

            String newPhase = "i";

            if (eta._phase.Equals("j") || _phase.Equals("j"))
                newPhase = "j";

            return new ComplexNumber(a, b, newPhase);
        }

        public ComplexNumber Multiply(ComplexNumber eta)    // (a+bi) * (c+di) = (ac-bd) + (bc+ad)i
        {
            double a = _real * eta._real - _imaginary*eta._imaginary;
            double b = _real * eta._imaginary + _imaginary * eta._real;

            String newPhase = "i";

            if (eta._phase.Equals("j") || _phase.Equals("j"))
                newPhase = "j";

            return new ComplexNumber(a, b, newPhase);
        }

        public ComplexNumber Divide(ComplexNumber eta)  // ((a+bi)/(c+di)) = (a+bi)/(c+di) * (c-di)/(c-di) (because we shouldn't have an imaginary number in the denominator)
        {
            double a = 0;
            double b = 0;
            double d = 0;

            a = _real * eta._real + _imaginary*eta._imaginary;
            b = _imaginary * eta._real - _real * eta._imaginary;
            d = eta._real * eta._real + eta._imaginary * eta._imaginary;

            // No exception is raised for a zero divisor: double division gives Infinity or NaN.
            // Example: (1+2i)/(3+4i) gives a = 11, b = 2, d = 25, so 0.44+0.08i.
            a = a / d;
            b = b / d;

            String newPhase = "i";

            if (eta._phase.Equals("j") || _phase.Equals("j"))
                newPhase = "j";

            return new ComplexNumber(a, b, newPhase);
        }

        public double Magnitude()
        {
            // The squares overflow to Infinity once a component exceeds about 1.3e154.
            return Math.Sqrt(_real * _real + _imaginary * _imaginary);
        }

        public ComplexNumber Log()     // Natural logarithm of complex number, results in a complex answer.  
        {
            double l = Math.Log(Math.Sqrt((_real * _real) + (_imaginary * _imaginary)));
            // The result is ln|z| + arg(z) times the unit. Example: ln(-1) = 0+πi. For zero, the
            // real part is -Infinity.
            return new ComplexNumber(l, Math.Atan2(_imaginary, _real), _phase); // note the use of Atan2 to capture the phase and also takes care of quadrant correction.
        }

        public ComplexNumber Sqrt() // Square root
        {
            double mag = Math.Sqrt(_real * _real + _imaginary * _imaginary); // calculate magnitude
            double phase = Math.Atan2(_imaginary, _real);  // get phase
            // This overwrites the empty phase of this instance, not just the result's. Sin, Cos,
            // Pow and Exp do the same.
            if (_phase.Length == 0) // by default, this is rectangular, although one might want to test this later
                _phase = "R";
            // Atan2 lies in (-π, π], so the halved angle keeps the real part at or above zero.
            // Example: sqrt(-4) gives mag 4 and phase π, so about 1.2e-16+2i, and ToString shows
            // that tiny real part.
            return new ComplexNumber(Math.Sqrt(mag) * Math.Cos(phase/2), Math.Sqrt(mag) * Math.Sin(phase/2), _phase);  // note that there is a specific way to solve this.  (a+bi) (1/2) = z^0.5(cos(f/2), isin(f/2))
            // note that we can just build that complex number and solve it as such.
        }

        public ComplexNumber Sin()    // Sine
        {
            if (_phase.Length == 0)
                _phase = "R";			
            return new ComplexNumber(Math.Sin(_real) * Math.Cosh(_imaginary), Math.Cos(_real) * Math.Sinh(_imaginary), _phase);  // simple as eulers equation 

        }

        public ComplexNumber Cos()    // Cosine
        {
            if (_phase.Length == 0)
                _phase = "R";
            double a = Math.Cos(_real) * Math.Cosh(_imaginary);
            double b = -(Math.Sin(_real) * Math.Sinh(_imaginary));
            return new ComplexNumber(a, b, _phase);   // simple as eulers equation 

        }

        public ComplexNumber Pow(double xp) // (A+iB) ^(X) = z^X(cos(t*X) + isin(t*X))
        {
            double z;
            double t;

            if (_phase.Length == 0)
                _phase = "R";

            z = Math.Sqrt(_real * _real + _imaginary * _imaginary);
            // Principal angle, so the result is the principal power. A zero base with a negative
            // exponent gives Infinity.
            t = Math.Atan2(_imaginary, _real);

            double newa = Math.Pow(z, xp) * Math.Cos(xp * t);
            double newb = Math.Pow(z, xp) * Math.Sin(xp * t);

            return new ComplexNumber(newa, newb, _phase);
        }

        public ComplexNumber Exp()    // e^(A+iB)
        {
            if (_phase.Length == 0)
                _phase = "R";
            double a = Math.Pow(Math.E, _real) * Math.Cos(_imaginary);
            double b = Math.Pow(Math.E, _real) * Math.Sin(_imaginary);

            return new ComplexNumber(a, b, _phase);

        }

        public double Argument()
        {
            // In radians, within (-π, π].
            return Math.Atan2(_imaginary, _real);	// just calculate it as such.  return type is radians.  
        }

        public ComplexNumber Conjugate() // calculates the complex conjugate of Z
        {
            return new ComplexNumber(_real, -_imaginary, _phase);
        }

    }
}
