/// <summary>
/// File queries of the update and cache code.
/// </summary>
public static class FileTools
{
    public static bool IsExistFile(string path)
    {
        return !string.IsNullOrEmpty(path) && System.IO.File.Exists(path);
    }
}
