/*
 * Wraps file checks, whole-file byte reads and whole-file byte writes under the folder given at
 * construction, joining each name to that folder with Path.Combine.
 */
using System.IO;

/// <summary>
/// Reads and writes files under one root folder.
/// </summary>
public class FileIO
{
    private string rootPath;

    public FileIO(string rootPath)
    {
        this.rootPath = rootPath;
    }

    public bool HasFile(string name)
    {
        return File.Exists(Path.Combine(rootPath, name));
    }

    public byte[] ReadFile(string name)
    {
        return File.ReadAllBytes(Path.Combine(rootPath, name));
    }

    public void SaveFile(string name, byte[] bytes)
    {
        // Creating the folder first lets the very first save succeed.
        Directory.CreateDirectory(rootPath);
        File.WriteAllBytes(Path.Combine(rootPath, name), bytes);
    }
}
