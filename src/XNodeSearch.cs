/// <summary>
/// An open-heap entry of XPathfinder: a node ID and its F cost.
/// </summary>
public class XNodeSearch
{
    public int ID;
    public int F;

    public void Reset(int id, int f)
    {
        ID = id;
        F = f;
    }
}
