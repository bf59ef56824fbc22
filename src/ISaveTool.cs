/*
 * Contract for objects that write their state to a binary writer.
 */
using System.IO;
using UnityEngine;

public interface ISaveTool
{
	void Write(BinaryWriter writer);
}
