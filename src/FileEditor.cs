using System.IO;

/// <summary>
/// Reads and writes the save files; folders are made when missing.
/// </summary>
public class FileEditor
{
    public FileInfo[] GetFiles(string folder)
    {
        return Directory.CreateDirectory(folder).GetFiles();
    }

    public string Read(string folder, string file)
    {
        return File.ReadAllText(Path.Combine(folder, file));
    }

    public void Write(string text, string folder, string file)
    {
        Directory.CreateDirectory(folder);
        File.WriteAllText(Path.Combine(folder, file), text);
    }
}
