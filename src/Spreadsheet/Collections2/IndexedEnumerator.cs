/*
 * Walks an EventList by index and reads the count again on every MoveNext and Current call.
 * Current returns null before the first MoveNext or past the end instead of throwing.
 */
namespace Spreadsheet.Collections2 {
    internal class IndexedEnumerator : System.Collections.IEnumerator {
        private App.Sequencing.EventList events;
        private int position;
        internal IndexedEnumerator(App.Sequencing.EventList list) {
            position = -1;
            events = list;
            position = -1;
        }
        
        public bool MoveNext() {
            // Example: with 2 events, three calls move the position to 0, 1 and 2, returning true,
            // true and false.
            position++;
            return position < events.EventCount();
        }
        
        public object Current {
            get {
                if (position >= 0 && position < events.EventCount()) return events.GetEventAt(position);
                return null;
            }
        }

        public void Reset() {
            position = -1;
        }
    }
}
