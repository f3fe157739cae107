// The game's open-heap entry for XPathfinder: a node ID and its F cost.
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
