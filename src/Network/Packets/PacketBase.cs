using System;
using System.Text;

namespace Network.Packets
{
    /// <summary>
    /// Abstract packet holding a 16-bit packet id, a 16-bit payload length and the payload bytes,
    /// which WriteTo serializes as a 4-byte header followed by the payload.
    /// </summary>
    abstract class PacketBase
    {
        /// <summary>
        /// 命令类型
        /// </summary>
        protected cnu.AlgorithmKind Opcode = (cnu.AlgorithmKind)5;
        /// <summary>
        /// 数据域
        /// </summary>
        protected Byte[] Payload;

        //命令长度
        short _nCL;
        short _nPH;

        protected PacketBase()
        {
        }

        /// <summary>
        /// 命令长度
        /// </summary>
        internal short GetPayloadLength()
        {
            return _nCL;
        }

        /// <summary>
        /// Sets only the stored length; Payload is left unchanged, so the length in the header can
        /// differ from the actual payload size.
        /// </summary>
        internal void SetPayloadLength(short value)
        {
            _nCL = value;
        }

        /// <summary>
        /// 数据域
        /// </summary>
        internal byte[] GetPayload()
        {
            // Returns the stored array itself, so changes by the caller affect this packet.
            return Payload;
        }

        internal short GetPacketId()
        {
            return _nPH;
        }

        internal void SetPacketId(short value)
        {
            _nPH = value;
        }

        internal virtual void WriteTo(BinaryIo.ByteStreamWriter stream)
        {
            byte[] byBuffer = null;
            // The header holds the id at bytes 0-1 and the length at bytes 2-3, both in machine
            // byte order from BitConverter; a 10-byte payload gives a 14-byte buffer.
            if (Payload != null && Payload.Length > 0)
            {
                byBuffer = new byte[Payload.Length + 4];
                Array.Copy(BitConverter.GetBytes(_nPH), 0, byBuffer, 0, 2);
                Array.Copy(BitConverter.GetBytes(_nCL), 0, byBuffer, 2, 2);
                // Copies Payload.Length bytes, not _nCL, so the body always matches the array.
                Array.Copy(Payload, 0, byBuffer, 4, Payload.Length);
            }
            else
            {
                // A null or empty payload still writes the 4-byte header.
                byBuffer = new byte[4];
                Array.Copy(BitConverter.GetBytes(_nPH), 0, byBuffer, 0, 2);
                Array.Copy(BitConverter.GetBytes(_nCL), 0, byBuffer, 2, 2);
            }

            stream.WriteBuffer(byBuffer);
        }

        internal void WriteToStream(BinaryIo.ByteStreamWriter stream)
        {
            // Calls the virtual WriteTo, so any subclass override runs.
            this.WriteTo(stream);
        }
        /// <summary>
        /// 设置命令数据域
        /// </summary>
        internal void SetPayload(byte[] byDM)
        {
            this.Payload = byDM;
            if (byDM != null)
            {
                _nCL = (short)byDM.Length;
            }
            else
            {
                _nCL = 0;
            }
        }
        /// <summary>
        /// 把传入实例赋给当前实例
        /// </summary>
        internal void CopyFrom(PacketBase mds)
        {
            // Copies only the length and payload; the packet id and Opcode are not copied.
            SetPayloadLength(mds.GetPayloadLength());
            Payload = new byte[GetPayloadLength()];
            // A source with a null payload leaves a zero-filled array of the copied length.
            if (mds.Payload != null)
            {
                Array.Copy(mds.Payload, Payload, GetPayloadLength());
            }
        }

    }
}
