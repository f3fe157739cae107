// The game's growable little-endian byte buffer, with the readers and writers XAstarData uses.
using System;
using System.Buffers.Binary;

public class ByteArrayEx
{
    private byte[] mBuffer;
    private int mLength;
    private int mPosition;

    public ByteArrayEx() : this(256)
    {
    }

    public ByteArrayEx(int capacity)
    {
        mBuffer = new byte[Math.Max(capacity, 16)];
    }

    // Copies the first len bytes in and rewinds, ready to read.
    public void InitBytesArray(byte[] bytes, int len)
    {
        mPosition = 0;
        mLength = 0;
        Reserve(len);
        Buffer.BlockCopy(bytes, 0, mBuffer, 0, len);
        mLength = len;
    }

    public byte[] ToArray()
    {
        byte[] bytes = new byte[mLength];
        Buffer.BlockCopy(mBuffer, 0, bytes, 0, mLength);
        return bytes;
    }

    private Span<byte> Read(int size)
    {
        if (mPosition + size > mLength)
        {
            throw new IndexOutOfRangeException("ByteArrayEx: read past the end");
        }
        mPosition += size;
        return new Span<byte>(mBuffer, mPosition - size, size);
    }

    private Span<byte> Write(int size)
    {
        Reserve(mPosition + size);
        mPosition += size;
        mLength = Math.Max(mLength, mPosition);
        return new Span<byte>(mBuffer, mPosition - size, size);
    }

    private void Reserve(int size)
    {
        if (size > mBuffer.Length)
        {
            Array.Resize(ref mBuffer, Math.Max(size, mBuffer.Length * 2));
        }
    }

    public byte ReadByte()
    {
        return Read(1)[0];
    }

    public ushort ReadUShort()
    {
        return BinaryPrimitives.ReadUInt16LittleEndian(Read(2));
    }

    public int ReadInt()
    {
        return BinaryPrimitives.ReadInt32LittleEndian(Read(4));
    }

    public float ReadFloat()
    {
        return BinaryPrimitives.ReadSingleLittleEndian(Read(4));
    }

    public void WriteByte(byte value)
    {
        Write(1)[0] = value;
    }

    public void WriteUShort(ushort value)
    {
        BinaryPrimitives.WriteUInt16LittleEndian(Write(2), value);
    }

    public void WriteInt(int value)
    {
        BinaryPrimitives.WriteInt32LittleEndian(Write(4), value);
    }

    public void WriteFloat(float value)
    {
        BinaryPrimitives.WriteSingleLittleEndian(Write(4), value);
    }
}
