/*
 * Packs a frame descriptor into a 16-byte header held in lhs: addresses, hop, sequence and
 * timestamp as two-byte fields, then rotation, indent and three flag bytes. Alignment comes from
 * the frame's Extension when present, otherwise from its Payload style, and protection from
 * AuxFlags. Nothing is written unless the feature check succeeds.
 */
using System;

namespace App.PacketEncoding
{
    internal class PacketEncoder : bpa.PacketBase
    {
        internal PacketEncoder()
        {
            lht = 47;
        }
        internal void WriteHeader(App.Frames.FrameDescriptor frame)
        {
            if (Config2.FeatureFlags.atbg(18032))
            {
                // A fresh buffer is made per call, so byte 15 is always zero and bytes 10 and 11
                // stay zero when Extension is null; an unidentified frame gets 0xFFFF in place of
                // Address0.
                lhs = new byte[16];

                if (!frame.IsIdentified)
                {
                    lhs[0] = 0xFF;
                    lhs[1] = 0xFF;
                }
                else
                    Array.Copy(BitConverter.GetBytes(frame.Address0), 0, lhs,
                               0, 2);
                // Each field takes the first two bytes of BitConverter's four-byte output, which
                // on little-endian machines are the low 16 bits.
                Array.Copy(BitConverter.GetBytes(frame.Address1), 0, lhs, 2, 2);

                // Hops above 4 are stored one lower, so 6 becomes 5, while 4 stays 4.
                if (frame.Hop > 4)
                    Array.Copy(BitConverter.GetBytes(frame.Hop - 1), 0,
                               lhs, 4, 2);
                else
                    Array.Copy(BitConverter.GetBytes(frame.Hop), 0, lhs, 4, 2);
                Array.Copy(BitConverter.GetBytes(frame.Sequence), 0, lhs, 6, 2);
                Array.Copy(BitConverter.GetBytes(frame.Timestamp), 0, lhs, 8, 2);

                int flags = 0;
                Formatting3.CellStyle style = frame.Payload;

                if (frame.Extension != null)
                {
                    lhs[10] = (byte) frame.Extension.Elevation;
                    lhs[11] = (byte) frame.Extension.Offset;

                    // Byte 12 holds the horizontal alignment code in its low bits, the text
                    // alignment code from bit 3 up and 0x40 for wrap.
                    flags |= atu.Codec.EncodeHorizontalAlignment(frame.Extension.Start);
                    flags |= atu.Codec.EncodeTextAlignment(frame.Extension.End) << 3;

                    if (frame.Extension.Flipped)
                        flags |= 0x40;
                    lhs[12] = (byte) flags;
                    flags = 0;

                    // Byte 13 collects 1 for shrink to fit, 4 or 8 for reading order and then 0x10
                    // and 0x20 for protection.
                    if (frame.Extension.Reversed)
                        flags |= 1;
                    if (frame.Extension.Mode == jf.AlignmentKind.LeftToRight)
                        flags |= 4;
                    else if (frame.Extension.Mode == jf.AlignmentKind.RightToLeft)
                        flags |= 8;
                }
                else
                {
                    // Payload must be set when Extension is null; no wrap bit is written on this
                    // path.
                    rv.LineStyle horizontal = style.HorizontalAlignment();
                    rv.LineStyle text = style.TextAlignment();

                    flags |= atu.Codec.EncodeHorizontalAlignment(horizontal);
                    flags |= atu.Codec.EncodeTextAlignment(text) << 3;
                    lhs[12] = (byte) flags;
                    flags = 0;

                    if (style.ShrinkToFit())
                        flags |= 1;
                    if (style.ReadingOrder() == jf.AlignmentKind.LeftToRight)
                        flags |= 4;
                    else if (style.ReadingOrder() == jf.AlignmentKind.RightToLeft)
                        flags |= 8;
                }

                // Without AuxFlags the locked bit 0x10 is set, the same as the default of a new
                // StatusFlags.
                if (frame.AuxFlags != null)
                {
                    if (frame.AuxFlags.IsEnabled)
                        flags |= 0x10;
                    if (frame.AuxFlags.IsActive)
                        flags |= 0x20;
                }
                else
                    flags |= 0x10;
                lhs[13] = (byte) flags;
                flags = 0;

                // Identified frames set a bit for each true flag, while unidentified ones set it
                // for each false flag and add retry and more: an unidentified frame with only
                // IsFirst true gets 2|4|8|0x10|0x20 = 0x3E.
                if (frame.IsIdentified)
                {
                    if (frame.IsFirst)
                        flags |= 1;
                    if (frame.IsLast)
                        flags |= 2;
                    if (frame.IsSecure)
                        flags |= 4;
                    if (frame.IsAck)
                        flags |= 0x20;
                }
                else
                {
                    if (!frame.IsFirst)
                        flags |= 1;
                    if (!frame.IsLast)
                        flags |= 2;
                    if (!frame.IsSecure)
                        flags |= 4;
                    if (!frame.IsRetry)
                        flags |= 8;
                    if (!frame.IsMore)
                        flags |= 0x10;
                    if (!frame.IsAck)
                        flags |= 0x20;
                }
                lhs[14] = (byte) flags;
            }
        }
    }
}
