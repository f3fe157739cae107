/*
 * Reads and writes whole files. Every writer goes through Write, which makes the parent folder,
 * runs the given action and turns any exception into a logged error and a false result.
 */
using System;
using System.IO;

/// <summary>
/// File helpers of the cache and voice code: each creates the missing folders and reports failure
/// by its result instead of throwing.
/// </summary>
public static class AppTools
{
    public static string FileToString(string path)
    {
        // A missing file gives null, not an empty string.
        return File.Exists(path) ? File.ReadAllText(path) : null;
    }

    public static bool WriteText(string path, string text)
    {
        return Write(path, () => File.WriteAllText(path, text));
    }

    public static bool Save(string path, byte[] bytes, int len)
    {
        return Write(path, () =>
        {
            // FileMode.Create truncates an existing file, so the file holds only the first len
            // bytes afterwards.
            using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write))
            {
                fs.Write(bytes, 0, len);
            }
        });
    }

    public static bool CreateBinFile(string path, byte[] bytes)
    {
        return Save(path, bytes, bytes.Length);
    }

    public static bool CreateFile(string path, byte[] bytes)
    {
        return Save(path, bytes, bytes.Length);
    }

    public static void DeleteFile(string path)
    {
        if (File.Exists(path))
        {
            File.Delete(path);
        }
    }

    public static void CreateDirectory(string path)
    {
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }
    }

    private static bool Write(string path, Action write)
    {
        try
        {
            string dir = Path.GetDirectoryName(path);
            // A bare file name such as "a.txt" has an empty folder part, so no folder is created
            // for it.
            if (!string.IsNullOrEmpty(dir))
            {
                CreateDirectory(dir);
            }
            write();
            return true;
        }
        catch (Exception e)
        {
            GLogger.Error("write {0} failed: {1}", path, e.Message);
            return false;
        }
    }
}
