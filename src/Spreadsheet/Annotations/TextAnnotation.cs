/*
 * Holds one text annotation: a label, a kind of type Evaluation2.Cell, a list of items, a
 * visibility flag and an optional position made of a segment index and an anchor point. Hidden and
 * Visible are two views of the same stored flag. The position stays unset, with segment index -1,
 * until SetPosition is called.
 */
namespace Spreadsheet.Annotations {
    [System.Runtime.InteropServices.ComVisible(true)]
    public class TextAnnotation {
        private string label;
        private Evaluation2.Cell kind;
        private System.Collections.ArrayList items;
        /// <summary>
        /// -1 means no segment is set; HasSegment tests for exactly this value.
        /// </summary>
        internal int segmentIndex;
        internal System.Drawing.PointF anchor;
        private bool hidden;
        [System.Runtime.CompilerServices.SpecialName]
        public string GetLabel() {
            return label;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SetLabel(string value) {
            label = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public Evaluation2.Cell GetKind() {
            return kind;
        }
        
        [System.Runtime.CompilerServices.SpecialName]
        public void SetKind(Evaluation2.Cell value) {
            kind = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public System.Collections.ArrayList GetItems() {
            // Returns the stored list itself, so changes made through it show up in this
            // annotation.
            return items;
        }
        
        [System.Runtime.CompilerServices.SpecialName]
        public void SetItems(System.Collections.ArrayList value) {
            items = value;
        }
        
        internal void SetPosition(int index, System.Drawing.PointF point) {
            segmentIndex = index;
            anchor = point;
        }

        internal bool HasSegment() {
            // Only -1 counts as unset; another negative value such as -2 returns true.
            return segmentIndex != -1;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool GetHidden() {
            return hidden;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SetHidden(bool value) {
            hidden = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool GetVisible() {
            // Visible is always the negation of hidden, so SetVisible(false) and SetHidden(true)
            // leave the same state.
            return !hidden;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SetVisible(bool value) {
            hidden = !value;
        }
        
        public TextAnnotation() {
            this.segmentIndex = -1;
            this.anchor = default(System.Drawing.PointF);
        }
    }
}
