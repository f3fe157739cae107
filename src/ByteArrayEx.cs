/*
 * Keeps bytes in an array that grows on demand. One position is shared by reads and writes, and a
 * length marks the furthest byte written. Writers append at the position through Write, which
 * reserves space first; readers go through Read, which checks bounds and advances.
 */
using System;

/// <summary>
/// A growable little-endian byte buffer.
/// </summary>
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
        // Capacity is at least 16 bytes, so a zero or negative request still gives a usable
        // buffer.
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

    // Moves past size bytes and gives the offset that they start at.
    private int Read(int size)
    {
        // Reading past mLength throws rather than returning stale bytes from the spare capacity.
        if (mPosition + size > mLength)
        {
            throw new IndexOutOfRangeException("ByteArrayEx: read past the end");
        }
        mPosition += size;
        return mPosition - size;
    }

    private void Write(byte[] bytes)
    {
        Reserve(mPosition + bytes.Length);
        Buffer.BlockCopy(bytes, 0, mBuffer, mPosition, bytes.Length);
        mPosition += bytes.Length;
        // A write that ends before mLength overwrites bytes in place and leaves the length
        // unchanged.
        mLength = Math.Max(mLength, mPosition);
    }

    private void Reserve(int size)
    {
        if (size > mBuffer.Length)
        {
            // Growth at least doubles: a 256-byte buffer asked for 300 becomes 512, and one asked
            // for 600 becomes 600.
            Array.Resize(ref mBuffer, Math.Max(size, mBuffer.Length * 2));
        }
    }

    public byte ReadByte()
    {
        return mBuffer[Read(1)];
    }

    public ushort ReadUShort()
    {
        return BitConverter.ToUInt16(mBuffer, Read(2));
    }

    public int ReadInt()
    {
        return BitConverter.ToInt32(mBuffer, Read(4));
    }

    public float ReadFloat()
    {
        return BitConverter.ToSingle(mBuffer, Read(4));
    }

    public void WriteByte(byte value)
    {
        Write(new byte[] { value });
    }

    public void WriteUShort(ushort value)
    {
        Write(BitConverter.GetBytes(value));
    }

    public void WriteInt(int value)
    {
        Write(BitConverter.GetBytes(value));
    }

    public void WriteFloat(float value)
    {
        Write(BitConverter.GetBytes(value));
    }
}
