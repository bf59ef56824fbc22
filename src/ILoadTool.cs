/*
 * Contract for objects that restore their state from a binary reader.
 */
using System.IO;
using UnityEngine;

public interface ILoadTool
{
	void Read(BinaryReader reader);
}
