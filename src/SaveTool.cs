using System.IO;

/// <summary>
/// Writes save fields in binary; LoadTool reads them back in the same order.
/// </summary>
public static class SaveTool
{
    public static void Write(BinaryWriter writer, bool value)
    {
        writer.Write(value);
    }

    public static void Write(BinaryWriter writer, float value)
    {
        writer.Write(value);
    }

    /// <summary>
    /// Writes the elements only; the reader is told the count.
    /// </summary>
    public static void Write(BinaryWriter writer, float[] values)
    {
        foreach (float value in values)
        {
            writer.Write(value);
        }
    }

    public static void WriteStruct<T>(BinaryWriter writer, ref T data) where T : ISaveTool
    {
        data.Write(writer);
    }
}
