/*
 * Holds the settings of a color ramp: three limit cells (source, primary and percent, created by
 * Create as CellData of kinds 1, 2 and 5) and three color stores for the low, middle and high
 * colors. Create fills in defaults, and CopyFrom carries everything into another workbook with row
 * and column offsets. The getters create missing limit cells on demand. Colors are kept as
 * ColorChoice values and converted to System.Drawing colors against the workbook when read.
 */
using System.Text;

namespace App.Charting.Styles
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class SeriesFormat
    {
        /// <summary>
        /// The color stores are set up here, while the limit cells stay null until Create, CopyFrom
        /// or a getter assigns them.
        /// </summary>
        internal SeriesFormat(Metadata7.Workbook2 workbook, App.Spreadsheet2.CellValue owner)
        {
            this.workbook = workbook;
            this.owner = owner;
            this.colorHigh = new Fills.ColorChoice(false);
            this.colorMid = new Fills.ColorChoice(false);
            this.colorLow = new Fills.ColorChoice(false);
        }
        /// <summary>
        /// Each source limit cell that exists is rebuilt as a new CellData owned by this format's
        /// owner, with its bytes converted from the source workbook's sheets to this one's. A null
        /// source cell leaves the matching field here untouched. The whole copy is skipped when
        /// atbg(13652) is true.
        /// </summary>
        internal void CopyFrom(SeriesFormat source, Display2.DisplayState state, int rowOffset, int columnOffset)
        {
            if (Config2.FeatureFlags.atbg(13652))
            {
            }
            else
            {
                if (source.sourceCell != null)
                {
                    this.sourceCell = new App.Charting.Data.CellData(this.owner);
                    this.sourceCell.CopyFrom(source.sourceCell, source.workbook.Worksheets(), this.workbook.Worksheets(), state, rowOffset, columnOffset);
                }
                if (source.percentCell != null)
                {
                    this.percentCell = new App.Charting.Data.CellData(this.owner);
                    this.percentCell.CopyFrom(source.percentCell, source.workbook.Worksheets(), this.workbook.Worksheets(), state, rowOffset, columnOffset);
                }
                if (source.primaryCell != null)
                {
                    this.primaryCell = new App.Charting.Data.CellData(this.owner);
                    this.primaryCell.CopyFrom(source.primaryCell, source.workbook.Worksheets(), this.workbook.Worksheets(), state, rowOffset, columnOffset);
                }
                // The colors are copied whether or not any limit cell was.
                this.colorMid.CopyFrom(source.colorMid);
                this.colorLow.CopyFrom(source.colorLow);
                this.colorHigh.CopyFrom(source.colorHigh);
            }
        }
        /// <summary>
        /// Builds a format with all three limit cells and default colors; unlike a lazily created
        /// one, the percent cell starts with the value 50.
        /// </summary>
        internal static App.Charting.Styles.SeriesFormat Create(Metadata7.Workbook2 workbook, App.Spreadsheet2.CellValue owner)
        {
            App.Charting.Styles.SeriesFormat format = default(App.Charting.Styles.SeriesFormat);
            Fills.ColorChoice color = default(Fills.ColorChoice);
            if (Config2.FeatureFlags.atbg(13656))
            {
            }
            else
            {
                format = new App.Charting.Styles.SeriesFormat(workbook, owner);
                format.primaryCell = new App.Charting.Data.CellData(owner, (btf.BtfKind)2, null);
                format.percentCell = new App.Charting.Data.CellData(owner, (btf.BtfKind)5, 50);
                format.sourceCell = new App.Charting.Data.CellData(owner, (btf.BtfKind)1, null);
                // One ColorChoice is reused for all three defaults. Each SetColor is followed by
                // CopyFrom into its store before the next SetColor overwrites it, so this order
                // matters.
                color = new Fills.ColorChoice(false);
                color.SetColor((ahc.ValueKind)2, Converters2.EnumTextMapper.ParseHexInt(Config2.FeatureFlags.atbh(272258)));
                format.GetLowStore().CopyFrom(color);
            }
            color.SetColor((ahc.ValueKind)2, Converters2.EnumTextMapper.ParseHexInt(Config2.FeatureFlags.atbh(272278)));
            format.GetMidStore().CopyFrom(color);
            color.SetColor((ahc.ValueKind)2, Converters2.EnumTextMapper.ParseHexInt(Config2.FeatureFlags.atbh(272298)));
            format.GetHighStore().CopyFrom(color);
            format.workbook = workbook;
            return format;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public App.Charting.Data.CellData GetPrimaryCell()
        {
            // Created on demand with kind 2 and no value, so this getter does not return null.
            if (this.primaryCell == null)
            {
                this.primaryCell = new App.Charting.Data.CellData(this.owner, (btf.BtfKind)2, null);
            }
            return this.primaryCell;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public App.Charting.Data.CellData GetPercentCell()
        {
            // A lazily created percent cell has a null value. It makes HasPercent return false
            // until a value or bytes are stored.
            if (this.percentCell == null)
            {
                this.percentCell = new App.Charting.Data.CellData(this.owner, (btf.BtfKind)5, null);
            }
            return this.percentCell;
        }
        /// <summary>
        /// Does not create the cell. GetBytes may encode the value first, and when the bytes are
        /// still null the answer falls back to whether GetValue returns an object.
        /// </summary>
        internal bool HasPercent()
        {
            if (this.percentCell != null)
            {
                if (this.percentCell.GetBytes() == null)
                {
                    return (null != this.percentCell.GetValue());
                }
                return true;
            }
            return false;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public App.Charting.Data.CellData GetSourceCell()
        {
            if (this.sourceCell == null)
            {
                this.sourceCell = new App.Charting.Data.CellData(this.owner, (btf.BtfKind)1, null);
            }
            return this.sourceCell;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public System.Drawing.Color GetColorLow()
        {
            // Converted through ToColor with the workbook on every read.
            return this.colorLow.ToColor(this.workbook);
        }
        [System.Runtime.CompilerServices.SpecialName]
        public void SetColorLow(System.Drawing.Color color)
        {
            // Stores the color's ARGB integer under value kind 2, the same kind Create uses for
            // its defaults.
            this.colorLow.SetColor((ahc.ValueKind)2, color.ToArgb());
        }
        [System.Runtime.CompilerServices.SpecialName]
        public System.Drawing.Color GetColorMid()
        {
            return this.colorMid.ToColor(this.workbook);
        }
        [System.Runtime.CompilerServices.SpecialName]
        public void SetColorMid(System.Drawing.Color color)
        {
            this.colorMid.SetColor((ahc.ValueKind)2, color.ToArgb());
        }
        [System.Runtime.CompilerServices.SpecialName]
        public System.Drawing.Color GetColorHigh()
        {
            return this.colorHigh.ToColor(this.workbook);
        }
        [System.Runtime.CompilerServices.SpecialName]
        public void SetColorHigh(System.Drawing.Color color)
        {
            this.colorHigh.SetColor((ahc.ValueKind)2, color.ToArgb());
        }
        /// <summary>
        /// Direct field access skips the lazy creation done by the getters, so these fields can be
        /// null.
        /// </summary>
        internal App.Charting.Data.CellData primaryCell;
        internal App.Charting.Data.CellData percentCell;
        internal App.Charting.Data.CellData sourceCell;

        /// <summary>
        /// The mid value as the readers and writers reach it: the stored field, null when there is
        /// none (GetPercentCell creates one).
        /// </summary>
        internal App.Charting.Data.CellData affa
        {
            get { return this.percentCell; }
            set { this.percentCell = value; }
        }
        internal Fills.ColorChoice colorLow;
        internal Fills.ColorChoice colorMid;
        internal Fills.ColorChoice colorHigh;
        private Metadata7.Workbook2 workbook;
        private App.Spreadsheet2.CellValue owner;
        [System.Runtime.CompilerServices.SpecialName]
        internal Fills.ColorChoice GetLowStore()
        {
            return this.colorLow;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal void SetLowStore(Fills.ColorChoice color)
        {
            this.colorLow = color;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal Fills.ColorChoice GetMidStore()
        {
            return this.colorMid;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal void SetMidStore(Fills.ColorChoice color)
        {
            this.colorMid = color;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal Fills.ColorChoice GetHighStore()
        {
            return this.colorHigh;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal void SetHighStore(Fills.ColorChoice color)
        {
            this.colorHigh = color;
        }
    }
}
