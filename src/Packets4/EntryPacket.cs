/*
 * Writes a packet with id 430 whose payload depends on a LinkTarget's kind: a path plus a list of
 * names, a two-byte dimension, a fixed marker, or a single path. WriteStringList caps the main
 * payload at 8224 bytes and moves the remaining names into continuation chunks held as
 * MessageWriter objects. SendTo then writes the main frame followed by each continuation in order.
 * One of the Write methods must run before SendTo, since SendTo reads Payload.
 */
namespace Packets4 {
    using System;
    using System.Collections;
    using App.Spreadsheet;
    using BinaryIo;
    using Links2;
    using MessageWriting;

    internal class EntryPacket : Network.Packets.PacketBase {
        /// <summary>
        /// Extra frames holding names that did not fit in the main payload; built only by
        /// WriteStringList and written by SendTo after the main frame.
        /// </summary>
        private ArrayList continuations;

        internal EntryPacket() {
            this.SetPacketId(430);
        }

        /// <summary>
        /// Picks the payload layout from the target's kind: path plus names for External, the
        /// dimension for Internal, four fixed bytes for AddIn, and the path alone for Dde and Ole.
        /// Other kinds leave Payload as it was. dimension is cast to ushort, so only its low 16
        /// bits are kept.
        /// </summary>
        internal void WriteEntry(LinkTarget env, int dimension) {
            switch (env.Kind) {
                case bvo.NameScope.External:
                    this.WriteStringList(env.EncodedPath, env.Names);
                    return;
                case bvo.NameScope.Internal:
                    this.WriteIdent((ushort)dimension);
                    return;
                case bvo.NameScope.AddIn:
                    this.WriteEnd();
                    return;
                case bvo.NameScope.Dde:
                case bvo.NameScope.Ole:
                    this.WriteString(env.EncodedPath);
                    return;
                default:
                    return;
            }
        }

        internal void WriteIdent(ushort dimension) {
            this.SetPayloadLength((short)4);
            this.Payload = new byte[4];
            // Bytes 0 and 1 hold dimension in BitConverter order (low byte first on little-endian
            // hosts); bytes 2 and 3 are fixed.
            this.Payload[0] = BitConverter.GetBytes(dimension)[0];
            this.Payload[1] = BitConverter.GetBytes(dimension)[1];
            this.Payload[2] = (byte)1;
            this.Payload[3] = (byte)4;
        }

        internal void WriteEnd() {
            this.SetPayloadLength((short)4);
            this.Payload = new byte[4];
            this.Payload[0] = (byte)1;
            this.Payload[2] = (byte)1;
            this.Payload[3] = (byte)58;
        }

        [Markup2.Flag(true)]
        internal void WriteString(string path) {
            // Layout: bytes 0 and 1 stay zero and bytes 2 and 3 hold the character count, of which
            // only the int's low two bytes are copied. Byte 4 is a flag, 0 when the byte count
            // equals the character count and 1 otherwise, and the bytes start at byte 5.
            byte[] bytes = WorkbookUtilities.ToAsciiBytes(path);
            this.SetPayloadLength((short)(5 + bytes.Length));
            this.Payload = new byte[(int)this.GetPayloadLength()];
            Array.Copy(BitConverter.GetBytes(path.Length), 0, this.Payload, 2, 2);
            this.Payload[4] = (byte)((path.Length == bytes.Length ? 0 : 1));
            Array.Copy(bytes, 0, this.Payload, 5, bytes.Length);
        }

        [Markup2.Flag(true)]
        internal void WriteStringList(string cwd, string[] argv) {
            // The main payload starts as 5 header bytes plus the path's bytes; each name then
            // needs 3 bytes (2 for its character count, 1 flag) plus its own bytes.
            byte[] cwdBytes = WorkbookUtilities.ToAsciiBytes(cwd);
            this.SetPayloadLength((short)(5 + cwdBytes.Length));
            byte[][] argBytes = new byte[argv.Length][];
            int splitIndex = -1;
            for (int index = 0; index < argv.Length; ++index) {
                argBytes[index] = WorkbookUtilities.ToAsciiBytes(argv[index]);
                // The first name that would push the payload past 8224 bytes sets splitIndex, and
                // no later name joins the main payload, even a short one. Example: a 10-byte path
                // with 4000-byte names gives 15, then 4018, then 8021; the third name would make
                // 12024, so splitIndex is 2.
                if (splitIndex == -1) {
                    int length = 3 + (argBytes[index] == null ? 0 : argBytes[index].Length);
                    if (this.GetPayloadLength() + length > 8224)
                        splitIndex = index;
                    else
                        this.SetPayloadLength((short)(this.GetPayloadLength() + (short)length));
                }
            }

            this.Payload = new byte[(int)this.GetPayloadLength()];
            // The leading count is the total number of names, including those moved to
            // continuations.
            Array.Copy(BitConverter.GetBytes((ushort)argv.Length), 0, this.Payload, 0, 2);
            Array.Copy(BitConverter.GetBytes((ushort)cwd.Length), 0, this.Payload, 2, 2);
            this.Payload[4] = (byte)(cwd.Length == cwdBytes.Length ? 0 : 1);
            Array.Copy(cwdBytes, 0, this.Payload, 5, cwdBytes.Length);
            int offset = 5 + cwdBytes.Length;
            int count = splitIndex == -1 ? argv.Length : splitIndex;
            for (int index = 0; index < count; ++index) {
                Array.Copy(BitConverter.GetBytes((ushort)argv[index].Length), 0, this.Payload, offset, 2);
                // A name with no bytes gets flag 0 and only its 3-byte prefix.
                if (argBytes[index] == null) {
                    this.Payload[offset + 2] = (byte)0;
                    offset += 3;
                } else {
                    this.Payload[offset + 2] = (byte)(argv[index].Length == argBytes[index].Length ? 0 : 1);
                    Array.Copy(argBytes[index], 0, this.Payload, offset + 3, argBytes[index].Length);
                    offset += 3 + argBytes[index].Length;
                }
            }

            if (splitIndex == -1)
                return;
            // Groups the remaining names into chunks of at most 8224 bytes. When the next name
            // would overflow, the names collected so far (splitIndex up to index - 1) are written
            // into a chunk of exactly pending bytes, and splitIndex moves past them.
            int pending = 0;
            this.continuations = new ArrayList();
            for (int index = splitIndex; index < argv.Length; ++index) {
                int length = 3 + (argBytes[index] == null ? 0 : argBytes[index].Length);
                if (pending + length > 8224) {
                    byte[] chunk = new byte[pending];
                    offset = 0;
                    for (; splitIndex < index; ++splitIndex) {
                        Array.Copy(BitConverter.GetBytes((ushort)argv[splitIndex].Length), 0, chunk, offset, 2);
                        if (argBytes[splitIndex] == null) {
                            chunk[offset + 2] = (byte)0;
                            offset += 3;
                        } else {
                            chunk[offset + 2] = (byte)(argv[splitIndex].Length == argBytes[splitIndex].Length ? 0 : 1);
                            Array.Copy(argBytes[splitIndex], 0, chunk, offset + 3, argBytes[splitIndex].Length);
                            offset += 3 + argBytes[splitIndex].Length;
                        }
                    }

                    MessageWriter writer = new MessageWriter();
                    writer.SetPayload(chunk);
                    this.continuations.Add((object)writer);
                    pending = 0;
                }

                pending += length;
            }

            // Whatever is left after the loop becomes the final continuation.
            if (pending != 0) {
                offset = 0;
                byte[] rest = new byte[pending];
                for (; splitIndex < argv.Length; ++splitIndex) {
                    Array.Copy(BitConverter.GetBytes((ushort)argv[splitIndex].Length), 0, rest, offset, 2);
                    if (argBytes[splitIndex] == null) {
                        rest[offset + 2] = (byte)0;
                        offset += 3;
                    } else {
                        rest[offset + 2] = (byte)(argv[splitIndex].Length == argBytes[splitIndex].Length ? 0 : 1);
                        Array.Copy(argBytes[splitIndex], 0, rest, offset + 3, argBytes[splitIndex].Length);
                        offset += 3 + argBytes[splitIndex].Length;
                    }
                }

                MessageWriter lastWriter = new MessageWriter();
                lastWriter.SetPayload(rest);
                this.continuations.Add((object)lastWriter);
            }
        }

        /// <summary>
        /// Frame: 2-byte packet id, 2-byte payload length, then Payload. Continuations follow in
        /// the order they were built, each written by its own MessageWriter.
        /// </summary>
        internal void SendTo(ByteStreamWriter stream) {
            byte[] buffer = new byte[this.Payload.Length + 4];
            Array.Copy(BitConverter.GetBytes(this.GetPacketId()), 0, buffer, 0, 2);
            Array.Copy(BitConverter.GetBytes(this.GetPayloadLength()), 0, buffer, 2, 2);
            Array.Copy(this.Payload, 0, buffer, 4, this.Payload.Length);

            stream.WriteBuffer(buffer);
            if (this.continuations != null && this.continuations.Count != 0) {
                for (int index = 0; index < this.continuations.Count; ++index) {
                    MessageWriter writer = (MessageWriter)this.continuations[index];
                    writer.WriteTo(stream);
                }
            }
        }
    }
}
