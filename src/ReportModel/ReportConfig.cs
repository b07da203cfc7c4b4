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
        /// <summary>The chart part's path in the package (set by the drawing importer).</summary>
        internal string ChartPath;
        /// <summary>The chart's user-shapes part path in the package (set by the drawing importer).</summary>
        internal string UserShapesPath;
        /// <summary>
        /// Raw chart style markup read from the part; the chart XML writer copies it verbatim
        /// (LayoutXmlWriter.WriteHeader). Setting a chart style index clears it.
        /// </summary>
        internal string apbt;
        /// <summary>
        /// A stored raw trailer of the chart part, written verbatim after the chart
        /// (LayoutXmlWriter.WriteTrailer); it must be well-formed markup.
        /// </summary>
        internal string apbu;

        /// <summary>
        /// Items starts empty. The text fields and ContentStyle stay null until set.
        /// </summary>
        public ReportConfig()
        {
            this.Items = new ArrayList();
        }
    }
}
