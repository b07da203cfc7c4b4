namespace ReportModel
{
    using System.Collections;

    internal class ReportConfig
    {
        internal string FirstText;
        internal string SecondText;
        internal string ThirdText;
        internal string FourthText;
        internal string FifthText;
        internal ArrayList Items;
        internal clb.CellStyle ContentStyle;

        /// <summary>
        /// Items starts empty. The text fields and ContentStyle stay null until set.
        /// </summary>
        public ReportConfig()
        {
            this.Items = new ArrayList();
        }
    }
}
