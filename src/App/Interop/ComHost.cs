/*
 * A COM-visible holder for a wf.PasteKind value and two flags; each property reads or writes its
 * own field with no checks or side effects.
 */
using System.Runtime.InteropServices;

namespace App.Interop {
    [ComVisible(true)]
    public class ComHost {
        private wf.PasteKind host;
        private bool isLoaded;
        private bool isReady;

        public wf.PasteKind Host {
            get { return this.host; }
            set { this.host = value; }
        }

        public bool IsLoaded {
            get { return this.isLoaded; }
            set { this.isLoaded = value; }
        }

        public bool IsReady {
            get { return this.isReady; }
            set { this.isReady = value; }
        }
    }
}
