namespace Mapping
{
    internal class ContextMapper : bpa.PacketBase
    {
        private Geometry3.Extent BuildExtent(Owners.ActionKey key)
        {
            // Rows come from wal()/wap() and columns from wan()/war() of the key.
            Geometry3.Extent result = new Geometry3.Extent();
            result.RowStart = key.wal();
            result.ColumnStart = key.wan();
            result.RowEnd = key.wap();
            result.ColumnEnd = key.war();
            return result;
        }
    }
}
