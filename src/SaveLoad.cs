/*
 * Writes, reads and checks save files by name under Application.persistentDataPath, storing whole
 * object graphs with BinaryFormatter.
 */
using UnityEngine;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

/// <summary>
/// Save files in Application.persistentDataPath, written and read with BinaryFormatter.
/// </summary>
public class SaveLoad
{
	/// <summary>
	/// File.Create replaces any save of the same name.
	/// </summary>
	public static void WriteSaveFile(string name, object data)
	{
		using (FileStream stream = File.Create(GetPath(name)))
		{
			new BinaryFormatter().Serialize(stream, data);
		}
	}
	
	/// <summary>
	/// OpenRead throws when the file is absent, which HasSaveFile can check first.
	/// </summary>
	public static object ReadSaveFile(string name)
	{
		using (FileStream stream = File.OpenRead(GetPath(name)))
		{
			return new BinaryFormatter().Deserialize(stream);
		}
	}
	
	public static bool HasSaveFile(string name)
	{
		return File.Exists(GetPath(name));
	}
	
	private static string GetPath(string name)
	{
		return Path.Combine(Application.persistentDataPath, name);
	}
}
