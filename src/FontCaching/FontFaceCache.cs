/*
 * Keeps the faces of one font family keyed by style and picks the nearest face for a requested
 * style. Add stores a face under the style it reports and replaces any earlier face with that
 * style. Find tries the exact style first, then a fixed list of fallbacks, and ends with the
 * Regular face or null.
 */
using System;
using System.Collections;
using System.Drawing;
using Config2;
using FontMetrics;
namespace FontCaching
{
    class FontFaceCache
    {
        readonly string familyName;

        /// <summary>
        /// Maps a FontStyle to a face. A missing key reads back as null, and Find relies on that at
        /// every step.
        /// </summary>
        readonly Hashtable faces;

        internal FontFaceCache(string familyName)
        {
            this.familyName = familyName;
            faces = new Hashtable();
        }

        internal void Add(TextMetrics2 face)
        {
            if (face == null)
                throw new NullReferenceException(FeatureFlags.GetString(572440));

            faces[face.Style()] = face;
        }

        internal TextMetrics2 Find(FontStyle style, bool exact)
        {
            TextMetrics2 face;

            face = (TextMetrics2)faces[style];
            if (face != null)
                return face;

            if (exact)
                return null;

            // Each fallback clears one flag from the requested style, not from the previous
            // fallback. For Bold|Italic with only Italic stored, clearing Italic gives Bold and
            // misses, then clearing Bold gives Italic and hits.
            FontStyle fallback;
            fallback = style & (~FontStyle.Underline);
            face = (TextMetrics2)faces[fallback];
            if (face != null)
                return face;

            fallback = style & (~FontStyle.Strikeout);
            face = (TextMetrics2)faces[fallback];
            if (face != null)
                return face;

            fallback = style & (~FontStyle.Italic);
            face = (TextMetrics2)faces[fallback];
            if (face != null)
                return face;

            fallback = style & (~FontStyle.Bold);
            face = (TextMetrics2)faces[fallback];
            if (face != null)
                return face;

            face = (TextMetrics2)faces[FontStyle.Bold];
            if (face != null)
                return face;

            face = (TextMetrics2)faces[FontStyle.Italic];
            if (face != null)
                return face;

            return (TextMetrics2)faces[FontStyle.Regular];
        }
    }
}
