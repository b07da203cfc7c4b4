/*
 * Holds one parsed shape entry: a shape type limited to a fixed set of names, raw style text,
 * position strings, flags and numeric settings that start at -1 to mean unset. A reader fills the
 * fields from markup. ApplyTo then pushes the style pairs, and any positive pitch, pan, speed and
 * gain, onto a picture element's settings.
 */
using System;
using Codes3;
using Errors2;
using Imaging;
using Spreadsheet.Import;

namespace App.Markup.Model
{
    internal class ConfigEntry
    {
        /// <summary>
        /// Kept private so that it changes only through SetName, which checks the value against the
        /// accepted shape names.
        /// </summary>
        private string _type;
        internal string               source;
        internal string               parameters;
        internal string               target;
        internal bool                 enabled;
        internal bool                 hasSchedule;
        internal bool                 muted;
        internal bool                 loop;
        internal double               gain;
        internal double               pitch;
        internal double               pan;
        internal double               speed;
        internal double               offset;
        internal double               delay;

        /// <summary>
        /// Numeric settings start at -1. ApplyTo applies only values above zero, so a setting stays
        /// unapplied unless the reader supplied a positive value. Both flags default to true.
        /// </summary>
        public ConfigEntry()
        {
            enabled = true;
            hasSchedule = true;
            gain = -1;
            pitch = -1;
            pan = -1;
            speed = -1;
            offset = -1;
            delay = -1;
        }

        internal string GetName()
        {return _type;}

        internal void SetName(string value)
        {
            // Accepts only the listed shape names, matched case-sensitively. Any other value,
            // including null, falls to the default branch and throws, leaving _type unchanged.
            switch(value)
            {
                case "line":
                case "straightConnector1":
                case "rect":
                case "bentConnector2":
                case "bentConnector3":
                case "bentConnector4":
                case "bentConnector5":
                case "curvedConnector2":
                case "curvedConnector3":
                case "curvedConnector4":
                case "curvedConnector5":
                case "flowChartAlternateProcess":
                case "flowChartCollate":
                case "flowChartConnector":
                case "flowChartDecision":
                case "flowChartDelay":
                case "flowChartDisplay":
                case "flowChartDocument":
                    _type = value;
                    break;
                default:
                    throw new FormulaException(ErrorCode.ConvLib, "Invalid shape name");
            }
        }

        /// <summary>
        /// Applies the style parameters and the numeric settings to the element
        /// </summary>
        internal void ApplyTo(PictureElement element, int shapeCount)
        {
            // Style pairs are applied before the numeric settings. A setting of 0 or below, such
            // as the -1 default, is skipped, so zero cannot be set through this method.
            if(parameters != null)
                ApplyParameters(parameters, element, shapeCount);
            if(pitch > 0)
                element.GetSettings().SetPitch(pitch);
            if(pan > 0)
                element.GetSettings().SetPan(pan);
            if(speed > 0)
                element.GetSettings().SetSpeed(speed);
            if(gain > 0)
                element.GetSettings().SetGain(gain);
        }

        /// <summary>
        /// Populates the drawing object with any style
        /// attributes that are needed
        /// </summary>
        internal static void ApplyParameters(string style, bwf.DrawingObject g, int shapeCount)
        {
            // The string "color:a;stroke:b" yields two pairs. A segment with no colon or with
            // several colons, such as the empty segment after a trailing ';', does not split into
            // two parts and is ignored, as are unknown keys. Keys are trimmed, but values are
            // passed on as written.
            string[] s = style.Split(';');
            foreach(string datum in s)
            {
                string[] t = datum.Split(':');
                if(t.Length == 2)
                    switch(t[0].Trim())
                {
                    case "color":
                        g.SetColor(SheetXmlImporter.ParseLength(t[1], "Shape fill color", shapeCount));
                        break;
                    case "stroke":
                        g.SetStroke(SheetXmlImporter.ParseLength(t[1], "Shape line color", shapeCount));
                        break;
                }
            }
        }
    }
}
