/*
 * Builds in-memory zip archives from "name" or "name=text" specs. Bundle writes one under the
 * streaming assets path so loaders can open it as a bundle.
 */
using System.IO;
using System.IO.Compression;
using System.Text;
using UnityEngine;

// Writes small zip bundles for the asset-loading tests.
public abstract class BundleTest : EngineTest
{
    protected static byte[] Zip(params string[] entries)
    {
        var ms = new MemoryStream();
        using (var zip = new ZipArchive(ms, ZipArchiveMode.Create))
        {
            foreach (string entry in entries)
            {
                int eq = entry.IndexOf('=');
                string name = eq < 0 ? entry : entry.Substring(0, eq);
                // Entries ending in .png get a real 4x2 PNG whatever follows '='. "a.txt" gives an
                // empty entry, and "a.txt=hi" gives the two UTF-8 bytes.
                byte[] data = name.EndsWith(".png") ? Png() : Encoding.UTF8.GetBytes(eq < 0 ? "" : entry.Substring(eq + 1));
                using (Stream s = zip.CreateEntry(name).Open())
                {
                    s.Write(data, 0, data.Length);
                }
            }
        }
        // Read only after the archive is disposed, because ZipArchive writes its central directory
        // on dispose; ToArray still works on the closed MemoryStream.
        return ms.ToArray();
    }

    protected static byte[] Png()
    {
        return new Texture2D(4, 2).EncodeToPNG();
    }

    // A bundle under the streaming assets; entries are "file" or "file=text".
    protected string Bundle(string name, params string[] entries)
    {
        string path = Path.Combine(Application.streamingAssetsPath, name);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllBytes(path, Zip(entries));
        return name;
    }
}
