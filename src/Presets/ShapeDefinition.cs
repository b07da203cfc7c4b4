/*
 * Holds the geometry of one preset shape and evaluates its guide formulas. The constructor stores
 * the arrays it is given. When text boxes or connection sites are absent, it substitutes shared
 * defaults laid out on a 21600-unit square. EvaluateGuide computes one formula from three
 * operands. Each operand is a literal, another formula evaluated recursively, zero or the
 * definition's width or height, or an entry of the caller's adjust array. Through maxflag it
 * reports which of the zero, width or height values it used, so that ShapeRenderer.ScaleGuide can
 * rescale the result for shapes that are not square.
 */
using System;
using System.Drawing;
namespace Presets
{
	/// <summary>
	/// Geometry of a preset shape: path, guide formulas, adjust values and text boxes.
	/// </summary>
	internal sealed class ShapeDefinition
	{
		/// <summary>
		/// ShapeRenderer treats any X or Y that has its sign bit set and is below -0x40000000 as a
		/// guide reference rather than a coordinate; the low 16 bits give the formula index.
		/// </summary>
		public		Point[]                 pathPoints;					//vertices of shape
		/// <summary>
		/// Each command keeps its kind in the top four bits and a count or flags in the rest;
		/// ShapeRenderer.NextPath reads them in order and consumes pathPoints as it goes.
		/// </summary>
		public		ushort[]                segmentCommands;			//commands with point of vertices
		public		mi.PathCommand[]        guideFormulas;				//set of equations
		public		int[]		   adjustValues;		//default adjust values
		public		cpn.TextRectangle[]     textRects;					//text boxes
		/// <summary>
		/// These follow the same guide-reference encoding as pathPoints, and ShapeRenderer resolves
		/// them before scaling.
		/// </summary>
		public		int                     width, height;				//width and heights actually for angle scaling
		public		Point[]                 connectionSites;			//connection sites
		private		static cpn.TextRectangle[]        defaultTextRects
			= new cpn.TextRectangle[]{new cpn.TextRectangle(0,0,21600,21600)};		//default shape bounds
		public		bqi.AdjustHandle[]    adjustHandles;
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pts"></param>
        /// <param name="ops"></param>
        /// <param name="exprs"></param>
        /// <param name="adjusts"></param>
        /// <param name="texts"></param>
        /// <param name="w"></param>
        /// <param name="h"></param>
        /// <param name="atw"></param>
        /// <param name="ath"></param>
        /// <param name="guides"></param>
		internal ShapeDefinition(Point[] pts, ushort[] ops, mi.PathCommand[] exprs, int[] adjusts, cpn.TextRectangle[] texts, int w, int h,
            int atw, int ath, Point[] guides) : this (pts,   ops,  exprs,  adjusts,  texts,  w,  h,
            atw, ath,  guides, null)
        {
        }

        internal ShapeDefinition(Point[] pts, ushort[] ops, mi.PathCommand[] exprs, int[] adjusts, cpn.TextRectangle[] texts, int w, int h,
            int atw, int ath, Point[] guides, bqi.AdjustHandle[] hotspots)
        {
            //path description
            pathPoints = pts;
            segmentCommands = ops;

            guideFormulas = exprs;             //equation descriptions
            // Stored by reference; ShapeRenderer clones the array so that per-shape changes do not
            // reach this shared definition.
            adjustValues = adjusts;            //default adjust values

            // A null value is replaced by one static array, so every definition built without text
            // boxes shares the same instance.
            if (texts == null)      //text description
                texts = defaultTextRects;
            textRects = texts;

            width = w;
            height = h;               //preset coordinate system sizes

            // The defaults are the four edge midpoints of the 21600 square.
            if (guides == null)    //default connection sites
                connectionSites = defaultConnectionSites;
            else
                connectionSites = guides;

            // This stays null when the shorter constructor is used.
            adjustHandles = hotspots;
        }
        /// <summary>
        /// Recursive evaluation of expression (equation)
        /// </summary>
        /// <param name="nEq"></param>
        /// <param name="ad"></param>
        /// <param name="maxflag"></param>
        /// <returns></returns>
        internal float EvaluateGuide(short nEq, int[] ad, ref byte maxflag)
        {
            // Callers reach this method only through ShapeRenderer.ScaleGuide, for values that
            // carry the guide encoding.
            if (guideFormulas == null)
                throw new System.ApplicationException(Config2.FeatureFlags.atbh(16730));

            // The low byte of flag selects the operation, and bits 13 to 15 mark which of the
            // three operands are references rather than literals.
            int flag = guideFormulas[nEq].ihd;

            // fml keeps the raw operand codes for decoding. core starts as their literal values,
            // so constant operands keep their number unchanged.
            int[] fml = {guideFormulas[nEq].ihe, guideFormulas[nEq].ihf, guideFormulas[nEq].ihg};
            double[] core = {guideFormulas[nEq].ihe, guideFormulas[nEq].ihf, guideFormulas[nEq].ihg};

            //eval if possible parts
            for (int i = 0; i < 3; i++)
            {
                // For example, a flag of 0x2000 resolves only operand 0 and leaves operands 1 and
                // 2 as literals.
                if ((flag & (0x1 << (13 + i))) == 0)  //value is a constant
                    continue;

                // Bit 0x0400 marks a reference to another formula, whose index is the low byte:
                // 0x0403 evaluates formula 3 first. The same maxflag is passed down, so bits set
                // by nested formulas reach the caller.
                if ((fml[i] & 0x0400) != 0)    //Equation => recursion!
                    core[i] = EvaluateGuide((short) (fml[i] & 0x00FF), ad, ref maxflag);
                else
                    switch (fml[i])
                {
                    // Codes 0x0140 and 0x0141 yield 0, and 0x0142 and 0x0143 yield width and
                    // height. Each sets its own maxflag bit (0x01, 0x04, 0x02, 0x08): ScaleGuide
                    // reads 0x01 and 0x02 when the shape is wider than tall, and 0x04 and 0x08
                    // otherwise.
                    case 0x0140:
                        core[i] = 0;
                        maxflag |= 0x01;break;
                    case 0x0141:
                        core[i] = 0;
                        maxflag |= 0x04; break;
                    case 0x0142:
                        core[i] = width;
                        maxflag |= 0x02; break;
                    case 0x0143:
                        core[i] = height;
                        maxflag |= 0x08; break;
                    // Any other reference code turns into 0.
                    default:
                        core[i] = 0;
                        break;
                    case 0x0147:
                    case 0x0148:
                    case 0x0149:
                    case 0x014A:
                    case 0x014B:
                    case 0x014C:
                    case 0x014D:
                    case 0x014E:
                    case 0x014F:
                    case 0x0150:
                        try
                        {
                            // 0x0147 equals 327, so codes 0x0147 to 0x0150 read ad[0] to ad[9];
                            // 0x0149, for example, reads ad[2]. An index past the end of ad leaves
                            // core[i] holding the raw code.
                            core[i] = ad[fml[i]-327];
                        }
                        catch (IndexOutOfRangeException)
                        {
                        }
                        break;
                }
            }

            //final value
            switch ((flag & 0xFF))
            {
                // With the third operand at 0 this gives the hypotenuse, so 3 and 4 give 5.
                // Otherwise it gives sqrt(c²−a²), and when a is 0 it uses b in a's place.
                case 0x80:
                    if (core[2] == 0)
                        core[0] = System.Math.Sqrt(core[0]*core[0] + core[1]*core[1]);
                    else
                    {
                        if (core[0]==0) core[0] = core[1];
                        core[0] = System.Math.Sqrt(core[2]*core[2] - core[0]*core[0]);
                    }
                    break;
                // 0x81 and 0x82 combine the cosine and sine of c with the offsets of a and b from
                // 10800. c is first multiplied by pi/1800 to turn it into radians.
                case 0x81:
                    core [2] *= 0.0017453292519943296;
                    core[0] = 10800d + System.Math.Cos(core[2])*(core[0]-10800) + System.Math.Sin(core[2])*(core[1]-10800);
                    break;
                case 0x82:
                    core [2] *= 0.0017453292519943296;
                    core[0] = 10800d - System.Math.Sin(core[2])*(core[0]-10800) + System.Math.Cos(core[2])*(core[1]-10800);
                    break;
                // Computes a+b−c: for 100, 50 and 30 the result is 120.
                case 0x00:
                    core[0] += core[1] - core[2];
                    break;
                // Computes a*b/c, but a zero b skips the multiplication and a zero c skips the
                // division, so 10, 0, 0 gives 10.
                case 0x01:
                    if (core[1]!=0) core[0] = core[0]*core[1];
                    if (core[2]!=0) core[0] = core[0]/core[2]; else {};
                    break;
                // Gives the average of a and b. Cases 0x03 to 0x06 then give abs(a), min(a,b),
                // max(a,b), and b if a>0 else c.
                case 0x02:
                    core[0] = (core[0] + core[1])/2; 
                    break;
                case 0x03: 
                    core[0] = System.Math.Abs(core[0]);
                    break;
                case 0x04:
                    if (core[0]>core[1]) core[0] = core[1];else {};
                    break;
                case 0x05:
                    if (core[0]<core[1]) core[0] = core[1];else {};
                    break;
                case 0x06:
                    if (core[0]>0) core[0] = core[1];
                    else core[0] = core[2];
                    break;
                // Gives the length of the three-component vector.
                case 0x07:
                    core[0] = System.Math.Sqrt(core[0]*core[0] + core[1]*core[1] + core[2]*core[2]);
                    break;
                // Gives the angle of (a,b) in degrees, multiplied by 65536: for (1,1) this is
                // 45*65536 = 2949120.
                case 0x08:
                    core[0] = bci.AngleConverter.RadiansToDegrees(Math.Atan2(core[1], core[0]))*65536d;
                    break;
                // b is read as degrees times 65536, so a=1000 with b=90*65536 gives 1000.
                case 0x09:
                    core[0] *= System.Math.Sin(bci.AngleConverter.DegreesToRadians(core[1])/65536d);
                    break;
                case 0x0A:
                    core[0] *= System.Math.Cos(bci.AngleConverter.DegreesToRadians(core[1])/65536d);
                    break;
                // Scales a by the cosine or sine of the direction of the point (b,c).
                case 0x0B:
                    core[0] *= System.Math.Cos(System.Math.Atan2(core[2], core[1]));
                    break;
                case 0x0C:
                    core[0] *= System.Math.Sin(System.Math.Atan2(core[2], core[1]));
                    break;

                case 0x0D:
                    core[0] = Math.Sqrt(core[0]);
                    break;

                // Adds the difference b−c, multiplied by 65536, to a.
                case 0x0E:
                    core[0] = core[0] + (core[1]-core[2])*65536d;
                    break;
                // Gives c*sqrt(1−(a/b)²), so a=3, b=5, c=10 gives 8. A zero b leaves a unchanged.
                case 0x0F:
                    if (core[1]!=0)
                    {
                        core[0] = core[0]/core[1];
                        core[0] = core[2]*Math.Sqrt(1d - core[0]*core[0]);
                    }
                    else {};
                    break;
                // Math.Tan receives b as radians, without the 65536 or pi/1800 scaling used by the
                // other angle cases.
                case 0x10:
                    core[0] = core[0]*Math.Tan(core[1]);
                    break;
            }
            // Any operation code not listed above returns operand a unchanged, narrowed to float.
            return (float) core[0];

        }

        static readonly int[]  zeroValues = new int[1];

		static readonly int[]       values1400 = {1400};
		static readonly int[]       values1800 = {1800};
        static readonly int[]       values2500 = {2500};
		static readonly int[]       values2700 = {2700};
        static readonly int[]       values3600 = {3600};
		static readonly int[]       values3700 = {3700};
        static readonly int[] values5400 = { 5400 };
		static readonly int[]       values8100 = {8100};
        static readonly int[] values10800 = { 10800 };
		static readonly int[]       values16200And5400 = {16200, 5400};
		/// <summary>
		/// Holds 270 shifted left 16 bits, the same fixed-point form that
		/// ShapeRenderer.AdjustCallout divides by 65536.
		/// </summary>
		static readonly int[]       angle270Values = {(0x010E<<16) , 0x0000};
        
        /// <summary>
        /// Used by the constructor whenever no connection sites are passed.
        /// </summary>
        static readonly Point[] defaultConnectionSites = {new Point(10800, 0), new Point(0, 10800), new Point(10800, 21600), new Point(21600, 10800)};
    }
}
