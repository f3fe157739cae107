using System.Collections.Generic;

/// <summary>
/// A walk map as stored in a map file. Binary, little-endian, in field order:
/// id int32, width uint16, height uint16, offsetx float32, offsetz float32,
/// then width * height tile bytes (AStarTileFlag bits) and width * height float32 heights, row by row (z * width + x).
/// </summary>
public class XAstarData
{
    public int id;
    public ushort width;
    public ushort height;
    public float offsetx;
    public float offsetz;
    public List<byte> tiles = new List<byte>();
    public List<float> heights = new List<float>();
    public XNode[,] Map;

    public void read(ByteArrayEx stream)
    {
        id = stream.ReadInt();
        width = stream.ReadUShort();
        height = stream.ReadUShort();
        offsetx = stream.ReadFloat();
        offsetz = stream.ReadFloat();
        int count = width * height;
        tiles.Clear();
        heights.Clear();
        for (int i = 0; i < count; i++)
        {
            tiles.Add(stream.ReadByte());
        }
        for (int i = 0; i < count; i++)
        {
            heights.Add(stream.ReadFloat());
        }
        Map = null;
    }

    public void write(ByteArrayEx stream)
    {
        stream.WriteInt(id);
        stream.WriteUShort(width);
        stream.WriteUShort(height);
        stream.WriteFloat(offsetx);
        stream.WriteFloat(offsetz);
        int count = width * height;
        for (int i = 0; i < count; i++)
        {
            stream.WriteByte(tiles[i]);
        }
        for (int i = 0; i < count; i++)
        {
            stream.WriteFloat(heights[i]);
        }
    }
}
