/*
 * Describes one frame's header fields, its optional alignment and protection settings and the
 * style PacketEncoder falls back to when Extension is null. IsSameAs compares frames by addresses,
 * hop, sequence, timestamp and those two optional parts.
 */
namespace App.Frames
{
    internal class FrameDescriptor
    {
        internal int Kind;
        internal bool IsIdentified;
        internal App.Channels.ChannelInfo Extension;
        internal App.Options2.StatusFlags AuxFlags;
        internal int Address1;
        internal int Hop;
        internal int Sequence;
        internal int Timestamp;
        internal int Address0;
        internal int Reserved;
        internal bool HasExtra;
        internal bool IsFirst;
        internal bool IsLast;
        internal bool IsMore;
        internal bool IsRetry;
        internal bool IsSecure;
        internal bool IsAck;
        internal Formatting3.CellStyle Payload;

        internal Keys.ItemRef Context;
        internal bool IsSameAs(FrameDescriptor other)
        {
            // When the feature check succeeds, no two frames compare equal, not even a frame with
            // itself.
            if (Config2.FeatureFlags.atbg(18040))
                return false;
            // Kind, the boolean flags, Payload and Context take no part in the comparison.
            if (Address1 != other.Address1 ||
                Hop != other.Hop ||
                Sequence != other.Sequence ||
                Timestamp != other.Timestamp ||
                Address0 != other.Address0)
                return false;

            // Two null parts match, one null part does not, and two present parts are compared
            // field by field.
            if (Extension != null)
            {
                if (other.Extension == null)
                    return false;

                if (!Extension.MatchesDetails(other.Extension))
                    return false;
            }
            else if (other.Extension != null)
                return false;

            if (AuxFlags != null)
            {
                if (other.AuxFlags == null)
                    return false;

                if (!AuxFlags.MatchesFlags(other.AuxFlags))
                    return false;
            }
            else if (other.AuxFlags != null)
                return false;
            return true;
        }
    }
}
