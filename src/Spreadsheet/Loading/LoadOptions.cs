/*
 * Load settings with public field-index and field-name arrays, a formula-import switch that starts
 * true and a second flag that starts false. The obsolete ImportFormulas property and the
 * Get/SetImportFormulas methods read and write the same field, so a change made through either
 * path is seen by the other.
 */
namespace Spreadsheet.Loading {
    [System.Runtime.InteropServices.ComVisible(true)]
    public class LoadOptions {
        /// <summary>
        /// Both arrays start null until a caller assigns them.
        /// </summary>
        public int[] FieldIndexes;
        public string[] FieldNames;
        private bool importFormulas;
        private bool secondaryFlag;
        [System.Obsolete("Use LoadDataOption.ImportFormula property instead."), System.ComponentModel.Browsable(false), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public bool ImportFormulas {
            get {
                return importFormulas;
            }
            
            set {
                importFormulas = value;
            }
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool GetImportFormulas() {
            return importFormulas;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SetImportFormulas(bool value) {
            importFormulas = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool GetSecondaryFlag() {
            return secondaryFlag;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SetSecondaryFlag(bool value) {
            secondaryFlag = value;
        }

        public LoadOptions() {
            importFormulas = true;
        }
    }
}
