/*
 * Each Read takes the next value from the stream, so any mismatch with SaveTool's writes in order
 * or type shifts every later field. Arrays are stored without a length, so the caller passes
 * count.
 */
using System.IO;

/// <summary>
/// Reads save fields written by SaveTool, in the same order.
/// </summary>
public static class LoadTool
{
    public static void Read(BinaryReader reader, out bool value)
    {
        value = reader.ReadBoolean();
    }

    public static void Read(BinaryReader reader, out float value)
    {
        value = reader.ReadSingle();
    }

    public static void Read(BinaryReader reader, ref float[] values, int count)
    {
        values = new float[count];
        for (int i = 0; i < count; ++i)
        {
            values[i] = reader.ReadSingle();
        }
    }

    public static void ReadStruct<T>(BinaryReader reader, ref T data) where T : ILoadTool
    {
        data.Read(reader);
    }
}
