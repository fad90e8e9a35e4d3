using System;
using System.Buffers.Binary;
using System.Text;

namespace NetProto.Proto
{
    /// <summary>
    /// Growable byte buffer that message Pack methods write into and UnPack methods read from.
    /// Every number is big-endian (network order), as the message id in the UDP datagrams
    /// (TestZENDATO.ClassToByteArrary). A string is a UInt16 byte count followed by its UTF-8
    /// bytes; WriteBytes/ReadBytes frame a byte array with a UInt32 count. Reading past the end
    /// throws IndexOutOfRangeException.
    /// </summary>
    public class ByteArray : IDisposable
    {
        private byte[] buffer;
        private int length;
        private int position;

        /// <summary>
        /// Empty buffer for writing.
        /// </summary>
        public ByteArray()
        {
            buffer = new byte[64];
        }

        /// <summary>
        /// Wraps received bytes for reading from the start; the array is not copied.
        /// </summary>
        public ByteArray(byte[] data)
        {
            buffer = data ?? new byte[0];
            length = buffer.Length;
        }

        /// <summary>
        /// Number of bytes held.
        /// </summary>
        public int Length
        {
            get { return length; }
        }

        /// <summary>
        /// A copy of the bytes written so far.
        /// </summary>
        public byte[] Data()
        {
            byte[] result = new byte[length];
            Buffer.BlockCopy(buffer, 0, result, 0, length);
            return result;
        }

        public void Dispose()
        {
            buffer = new byte[0];
            length = 0;
            position = 0;
        }

        private Span<byte> Grow(int count)
        {
            if (length + count > buffer.Length)
            {
                byte[] bigger = new byte[Math.Max(buffer.Length * 2, length + count)];
                Buffer.BlockCopy(buffer, 0, bigger, 0, length);
                buffer = bigger;
            }
            Span<byte> span = new Span<byte>(buffer, length, count);
            length += count;
            return span;
        }

        private ReadOnlySpan<byte> Take(int count)
        {
            if (count < 0 || position + count > length)
            {
                throw new IndexOutOfRangeException("ByteArray: read of " + count + " bytes at " + position + " past end " + length);
            }
            ReadOnlySpan<byte> span = new ReadOnlySpan<byte>(buffer, position, count);
            position += count;
            return span;
        }

        public void WriteBoolean(bool value)
        {
            Grow(1)[0] = (byte)(value ? 1 : 0);
        }

        public void WriteByte(byte value)
        {
            Grow(1)[0] = value;
        }

        public void WriteUnsignedInt8(byte value)
        {
            Grow(1)[0] = value;
        }

        public void WriteInt8(sbyte value)
        {
            Grow(1)[0] = (byte)value;
        }

        public void WriteInt16(short value)
        {
            BinaryPrimitives.WriteInt16BigEndian(Grow(2), value);
        }

        public void WriteUnsignedInt16(ushort value)
        {
            BinaryPrimitives.WriteUInt16BigEndian(Grow(2), value);
        }

        public void WriteInt32(int value)
        {
            BinaryPrimitives.WriteInt32BigEndian(Grow(4), value);
        }

        public void WriteUnsignedInt(uint value)
        {
            BinaryPrimitives.WriteUInt32BigEndian(Grow(4), value);
        }

        public void WriteInt64(long value)
        {
            BinaryPrimitives.WriteInt64BigEndian(Grow(8), value);
        }

        public void WriteUnsignedInt64(ulong value)
        {
            BinaryPrimitives.WriteUInt64BigEndian(Grow(8), value);
        }

        public void WriteFloat(float value)
        {
            BinaryPrimitives.WriteSingleBigEndian(Grow(4), value);
        }

        /// <summary>
        /// UInt16 byte count, then UTF-8 bytes; null is written as an empty string. A string longer
        /// than 65535 UTF-8 bytes throws.
        /// </summary>
        public void WriteUTF(string value)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(value ?? string.Empty);
            if (bytes.Length > ushort.MaxValue)
            {
                throw new ArgumentException("ByteArray.WriteUTF: string longer than 65535 bytes");
            }
            WriteUnsignedInt16((ushort)bytes.Length);
            bytes.CopyTo(Grow(bytes.Length));
        }

        /// <summary>
        /// UInt32 byte count, then the bytes.
        /// </summary>
        public void WriteBytes(byte[] value)
        {
            WriteUnsignedInt((uint)value.Length);
            value.CopyTo(Grow(value.Length));
        }

        public bool ReadBoolean()
        {
            return Take(1)[0] != 0;
        }

        public byte ReadByte()
        {
            return Take(1)[0];
        }

        public byte ReadUnsignedInt8()
        {
            return Take(1)[0];
        }

        public sbyte ReadInt8()
        {
            return (sbyte)Take(1)[0];
        }

        public short ReadInt16()
        {
            return BinaryPrimitives.ReadInt16BigEndian(Take(2));
        }

        public ushort ReadUnsignedInt16()
        {
            return BinaryPrimitives.ReadUInt16BigEndian(Take(2));
        }

        public int ReadInt32()
        {
            return BinaryPrimitives.ReadInt32BigEndian(Take(4));
        }

        public uint ReadUnsignedInt32()
        {
            return BinaryPrimitives.ReadUInt32BigEndian(Take(4));
        }

        public long ReadInt64()
        {
            return BinaryPrimitives.ReadInt64BigEndian(Take(8));
        }

        public ulong ReadUnsignedInt64()
        {
            return BinaryPrimitives.ReadUInt64BigEndian(Take(8));
        }

        public float ReadFloat()
        {
            return BinaryPrimitives.ReadSingleBigEndian(Take(4));
        }

        /// <summary>
        /// Reads a string written by WriteUTF.
        /// </summary>
        public string ReadUTFBytes()
        {
            int count = ReadUnsignedInt16();
            return Encoding.UTF8.GetString(Take(count));
        }

        /// <summary>
        /// Reads a byte array written by WriteBytes.
        /// </summary>
        public byte[] ReadBytes()
        {
            uint count = ReadUnsignedInt32();
            if (count > (uint)(length - position))
            {
                throw new IndexOutOfRangeException("ByteArray.ReadBytes: count " + count + " past end");
            }
            return Take((int)count).ToArray();
        }
    }
}
