/// <summary>
/// One entry of the local resource list: a bundle's path, MD5 and size.
/// </summary>
public class ResItem
{
    public string path;
    public string md5;
    public int size;

    public void Update(string path, string md5, int size)
    {
        this.path = path;
        this.md5 = md5;
        this.size = size;
    }
}
