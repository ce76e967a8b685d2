using System.IO;
using UnityEngine;

/// <summary>
/// Reads and writes whole files under Application.persistentDataPath.
/// </summary>
public class FileUtils
{
    public static readonly FileUtils Instance = new FileUtils();

    /// <summary>
    /// The file's bytes, or null when there is no such file.
    /// </summary>
    public byte[] ReadFileWithBinary(string fileName)
    {
        string path = Application.persistentDataPath + "/" + fileName;
        if (!File.Exists(path))
        {
            return null;
        }
        return File.ReadAllBytes(path);
    }

    public void WriteFileWithBinary(string fileName, byte[] bytes)
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllBytes(Application.persistentDataPath + "/" + fileName, bytes);
    }
}
