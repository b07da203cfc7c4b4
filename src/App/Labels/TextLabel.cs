/*
 * Holds a label's text, font and colour together with its kind, layout bounds and measured text
 * size. Bounds, kind and size can also be reached through ref-returning properties, so layout code
 * can change them in place. The constructor turns a Text label that has no text into Auto.
 */
using cfd;
using System.Drawing;

namespace App.Labels
{
    class TextLabel
    {
        internal RectangleF bounds;

        internal LabelKind kind;

        internal SizeF textSize;

        private Font font;

        private string text;

        private Color textColor;

        /// <summary>
        /// The same fields by the names the label layout uses: bounds, kind and measured size.
        /// </summary>
        internal ref RectangleF actr => ref bounds;

        internal ref LabelKind acts => ref kind;

        internal ref SizeF actt => ref textSize;

        internal TextLabel(string text, Font font, Color textColor, LabelKind kind)
        {
            bounds = new RectangleF(0f, 0f, 0f, 0f);
            this.text = "";
            this.text = text;
            this.font = font;
            this.textColor = textColor;
            this.kind = kind;
            // Kinds other than Text are kept as given, even when the text is empty.
            if (kind == LabelKind.Text)
            {
                if (text == null || text == "")
                {
                    this.kind = LabelKind.Auto;
                }
            }
        }

        public string GetText()
        {
            return text;
        }

        /// <summary>
        /// Changing the text later does not repeat the constructor's Text-to-Auto check, so kind
        /// stays as it was.
        /// </summary>
        public void SetText(string value)
        {
            text = value;
        }

        public Font GetFont()
        {
            return font;
        }

        public Color GetTextColor()
        {
            return textColor;
        }
    }
}
