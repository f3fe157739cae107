/*
 * Builds and holds a grid of XNode tiles over a world rectangle, and runs A* searches over it for
 * callers that pass a callback. The grid can come from several sources: a serialized XAstarData
 * asset read in Awake, ImportAstarData, or the editor builders MakeAstarData and
 * MakeAstarDataByRaycast. ExportAstarData packs the grid back into flag bytes and heights.
 * FindPath snaps the start and end positions to pooled node copies, then repeatedly pops the
 * lowest-F id from the binary heap in sortedOpenList, moves that node from openList to closedList
 * and expands its neighbours until the end id is popped. All search state lives in fields shared
 * by every call, so searches must run one at a time, and one of the builders or ImportAstarData
 * must size the lists before FindPath is first called.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class XPathfinder : MonoBehaviour
{
    // Singleton objects
    static XPathfinder instance;
    public int sceneID;

    /// <summary>
    /// World-space edge length of one square tile. Every conversion between positions and grid
    /// indices multiplies or divides by it, so changing it without rebuilding the map misplaces
    /// every lookup.
    /// </summary>
    public float Tilesize = .5f;

    /// <summary>
    /// GetHeuristics multiplies grid distance by 10 + 10 * this value, with negatives treated as 0.
    /// The default 8 gives 90 per tile against step costs of 10 and 14, so the search runs greedy
    /// and the route is not guaranteed shortest.
    /// </summary>
    public int HeuristicAggression = 8; // How hard the pathfinder should try to find the best route
    /// <summary>
    /// Height given to tiles that have no sampled height. MakeAstarDataByRaycast also starts its
    /// casts 100 units above it.
    /// </summary>
    public float DefaultHeight = 2000f; // Default height of nodes at generation

    [HideInInspector]
    public XNode[,] Map;   // Map of all nodes
    [HideInInspector]
    public int numCols;
    [HideInInspector]
    public int numRows;

    /// <summary>
    /// Optional serialized map that Awake decodes. When it is unset, the map stays empty until a
    /// builder or ImportAstarData runs.
    /// </summary>
    public TextAsset mapAssetData;
    /// <summary>
    /// The y component holds world z. MakeAstarData and MakeAstarDataByRaycast truncate both
    /// corners to int before use.
    /// </summary>
    public Vector2 MapStartPosition; // Where the map begins
    public Vector2 MapEndPosition; // Where the map ends
    /// <summary>
    /// ImportAstarData forces this to true, so any inspector value is overridden for imported maps.
    /// </summary>
    public bool MoveDiagonal = true;  // Set to true to also check diagonal nodes or false if only up/down/left/right should be checked.

    /// <summary>
    /// Only MakeAstarDataByRaycast reads it, to decide whether the highest surface hit on a tile
    /// blocks that tile.
    /// </summary>
    public LayerMask notWalkableLayer;  // Layer on where the pathfinder looks for obstacles

    /// <summary>
    /// This will draw the map in the scene tab as you mark out a start position and end position
    /// Helps to see where the map goes if you cant see behind buildings etc
    /// </summary>
    public bool DrawMapInEditor;

    // Used for the pathfinding and to store lists
    int maxSearchRounds;    // Used for end node calculation. Will break if no path is found at a distance
    /// <summary>
    /// Keyed by node ID. It holds pooled per-search node copies carrying G, H, F and parent; a slot
    /// is set to null when its node moves to closedList.
    /// </summary>
    HashSetList<XNode>  openList;     // Used for holding all nodes waiting to be checked
    HashSetList<XNode> closedList;   // All nodes since been checked
    /// <summary>
    /// Binary min-heap on F stored in list order, where the children of index i sit at 2i+1 and
    /// 2i+2. Each open node's sortedIndex records its current position in this list.
    /// </summary>
    List<XNodeSearch> sortedOpenList = new List<XNodeSearch>();
    /// <summary>
    /// startNode and endNode are pooled copies made by FindClosestNode or FindEndNode. FindPath
    /// releases the previous endNode at the start of the next call.
    /// </summary>
    XNode startNode;                     // Pathfinders target position(This node will always be found)
    XNode endNode;                       // Position that pathfinder will try to reach(This node will not always be found which is when the closest routes will be checked by setting maxSearchRounds above 0)
    /// <summary>
    /// When the search loop ends, this is the open-list copy whose ID matches endNode, and its
    /// parent chain is walked back to build the path.
    /// </summary>
    XNode currentNode;                   // Used for holding current point on map theat is being checked on by pathfinder

    /// <summary>
    /// The setter lets other code replace the static reference directly, without going through
    /// Awake.
    /// </summary>
    public static XPathfinder Instance
    {
        get
        {
            return instance;
        }

        set
        {
            instance = value;
        }
    }


    /// <summary>
    /// Because of ExecuteInEditMode, this also runs in the editor when the component loads, so the
    /// asset map is rebuilt there as well.
    /// </summary>
    void Awake()
    {
        instance = this;
        // .map数据为静态文件
        if (mapAssetData != null)
        {
            // XAstarData.read consumes the stream fully before ImportAstarData builds nodes; the
            // stream then goes back to PoolManager.
            ByteArrayEx stream = new ByteArrayEx(10000000);
            stream.InitBytesArray(mapAssetData.bytes, mapAssetData.bytes.Length);
            XAstarData astarData = new XAstarData();
            astarData.read(stream);
            ImportAstarData(astarData);

            PoolManager<ByteArrayEx>.Release(stream);
        }
    }

    void OnDestroy()
    {
        // The guard keeps a second XPathfinder's destruction from clearing a reference that now
        // belongs to another instance.
        if (instance == this)
        {
            instance = null;
        }
    }

    /// <summary>
    /// Call this method any time you change the size of the map, creates new instances of list and makes sure arrays fits new map size
    /// </summary>
    public void MakeAstarData()
    {
        // Truncating the corners to int drops any fractional part of the bounds. For example,
        // corners (0,0) and (100,50) with Tilesize 0.5 give 200 columns and 100 rows.
        int tMapStartPositionX = (int)MapStartPosition.x;
        int tMapStartPositionZ = (int)MapStartPosition.y;
        int tMapEndPositionX = (int)MapEndPosition.x;
        int tMapEndPositionZ = (int)MapEndPosition.y;
        int tColms = (int)((tMapEndPositionX - tMapStartPositionX) / Tilesize);
        int tRows = (int)((tMapEndPositionZ - tMapStartPositionZ) / Tilesize);
        //备份现有地图
        numCols = tColms;
        numRows = tRows;
        // The old array is kept so tiles at the same column and row keep their walkable and
        // isSecurity values. Tiles beyond the old bounds, or on a first build, start blocked.
        var storeNodes = Map;
        Map = new XNode[tColms, tRows];

        int mapSize = (tColms) * (tRows);
        // Lists are rebuilt for the new tile count, because node IDs now run up to columns * rows
        // - 1.
        SetListsSize(mapSize);
        for (int z = 0; z < tRows; z++)
        {
            for (int x = 0; x < tColms; x++)
            {
                // Each node sits at its tile centre. In the 200-column example, column 3, row 2
                // lies at (1.75, 1.25) with ID 2 * 200 + 3 = 403.
                float tPositionX = (tMapStartPositionX + x * Tilesize + Tilesize / 2f);
                float tPositionZ = (tMapStartPositionZ + z * Tilesize + Tilesize / 2f);
                int id = (z * (tColms) + x);
              
                // 遍历之前的Map
                XNode tNode = GetStoreNode(x, z, storeNodes);
                if (tNode != null)
                {
                    // Heights are reset to DefaultHeight even for kept tiles, and only walkable
                    // and isSecurity carry over; isPK and the other flags start unset.
                    Map[x, z] = new XNode(x, z, DefaultHeight, id, tPositionX, tPositionZ, tNode.walkable, null);
                    Map[x, z].isSecurity = tNode.isSecurity;
                }
                else
                {
                    Map[x, z] = new XNode(x, z, DefaultHeight, id, tPositionX, tPositionZ, false, null);
                }
            }
        }
    }
    protected XNode GetStoreNode(int x, int z , XNode[,] nodes)
    {
        // Returns null for a null array or an out-of-range index, which lets a map grow without
        // reading past the old bounds.
        if (null == nodes || x < 0 || z < 0 || x > nodes.GetLength(0) - 1 || z > nodes.GetLength(1) - 1)
        {
            return null;
        }

        return nodes[x, z];
    }

    public void MakeAstarDataByRaycast()
    {
        // Unlike MakeAstarData, this ignores any previous map and decides walkability and height
        // per tile from physics hits alone.
        int tMapStartPositionX = (int)MapStartPosition.x;
        int tMapStartPositionZ = (int)MapStartPosition.y;
        int tMapEndPositionX = (int)MapEndPosition.x;
        int tMapEndPositionZ = (int)MapEndPosition.y;
        int tColms = (int)((tMapEndPositionX - tMapStartPositionX) / Tilesize);
        int tRows = (int)((tMapEndPositionZ - tMapStartPositionZ) / Tilesize);
        numCols = tColms;
        numRows = tRows;
        Map = new XNode[tColms, tRows];
        SetListsSize(tColms * tRows);

        for (int z = 0; z < tRows; z++)
        {
            for (int x = 0; x < tColms; x++)
            {
                float tPositionX = (tMapStartPositionX + x * Tilesize + Tilesize / 2f);
                float tPositionZ = (tMapStartPositionZ + z * Tilesize + Tilesize / 2f);
                int id = (z * (tColms) + x);

                
                RaycastHit[] hitArray;
                int layerMask = 1 << LayerMask.NameToLayer("Walkable") | 1 << LayerMask.NameToLayer("NotWalkable");

                // The cast starts 100 above DefaultHeight and runs 200 down, so only geometry
                // between DefaultHeight - 100 and DefaultHeight + 100 is sampled. The sphere
                // radius is a sixteenth of a tile.
                hitArray = Physics.SphereCastAll(
                    new Vector3(tPositionX, DefaultHeight + 100, tPositionZ),
                    Tilesize / 16,
                    Vector3.down,
                    200, layerMask);
                bool tIsDefault = true;
                float tMaxY = float.NegativeInfinity;
                float tMinWalkableY = float.MaxValue;
                //新生成的节点，不影响之前的
                foreach (RaycastHit hit in hitArray)
                {
                    int layerBit = 1 << hit.transform.gameObject.layer;
                    // A hit blocks when its layer bit is in notWalkableLayer. Whichever hit is
                    // highest replaces the node, so a walkable floor under a blocking roof ends up
                    // blocked at the roof's height.
                    if ((layerBit & notWalkableLayer) == layerBit)
                    {
                        if (hit.point.y > tMaxY)
                        {
                            Map[x, z] = new XNode(x, z, hit.point.y, id, tPositionX, tPositionZ, false, null);
                            tIsDefault = false;
                            tMaxY = hit.point.y;
                        }
                    }
                    else
                    {
                        if (hit.point.y > tMaxY)
                        {
                            Map[x, z] = new XNode(x, z, hit.point.y, id, tPositionX, tPositionZ, true, null);
                            tIsDefault = false;
                            tMaxY = hit.point.y;
                        }
                        // Tracks whether any walkable surface was hit at all, whatever lies above
                        // it.
                        tMinWalkableY = Mathf.Min(tMinWalkableY, hit.point.y);
                    }
                }
                // A tile with no hits stays blocked at DefaultHeight.
                if (tIsDefault)
                {
                    Map[x, z] = new XNode(x, z, DefaultHeight, id, tPositionX, tPositionZ, false, null);
                }
                else if (!Map[x, z].walkable)
                {
                    // When a blocking surface lies on top but a walkable one was hit beneath it,
                    // the tile stays blocked and its height falls back to DefaultHeight.
                    if (tMinWalkableY != float.MaxValue)
                    {
                        //可不可走 是平台问题  目前高度不写
                        Map[x, z].yCoord = DefaultHeight;
                    }
                }
            }
        }
    }
    public Vector3 GetHitGroundPoint(Vector3 hitPoint, out bool succ)
    {
        // Casts down from 2000 above the point over 2500 units against the Walkable and Default
        // layers. On a miss it returns the input unchanged with succ false, so callers must check
        // succ before trusting the height.
        Vector3 rayPos = new Vector3(hitPoint.x, hitPoint.y + 2000, hitPoint.z);
        RaycastHit hit;
        int layerMask = 1 << LayerMask.NameToLayer("Walkable")
            | 1 << LayerMask.NameToLayer("Default");
        if (Physics.Raycast(rayPos, Vector3.down, out hit, 2500, layerMask))
        {
            succ = true;
            return hit.point;
        }
        succ = false;
        return hitPoint;
    }
    /// <summary>
    /// 转换客户端地图数据
    /// </summary>
    public void ImportAstarData(XAstarData astarData)
    {
        // MapStartPosition comes from the data's offsets, while MapEndPosition is derived rather
        // than read. For example, offset 10 with 40 columns at Tilesize 0.5 ends at 30.
        MapStartPosition.x = astarData.offsetx;
        MapStartPosition.y = astarData.offsetz;
        float tMapStartPositionX = MapStartPosition.x;
        float tMapStartPositionZ = MapStartPosition.y;

        int tColms = astarData.width;
        int tRows = astarData.height;

        
        MapEndPosition.x = astarData.offsetx + tColms * Tilesize;
        MapEndPosition.y = astarData.offsetz + tRows * Tilesize;
        
        numCols = tColms;
        numRows = tRows;
        MoveDiagonal = true;

        int mapSize = (tColms) * (tRows);
        // Lists are sized before the branch, so even a cached node array gets lists fitting its
        // tile count.
        SetListsSize(mapSize);
        // Nodes are built once per XAstarData: the array is cached on astarData.Map and later
        // imports reuse the same node objects. Edits such as DynamicMapEdit therefore show up in
        // every XPathfinder that imported the same data object.
        if (astarData.Map == null)
        {
            Map = new XNode[tColms, tRows];

            float height;
            XNode node;
            for (int z = 0; z < tRows; z++)
            {
                for (int x = 0; x < tColms; x++)
                {
                    float tPositionX = (tMapStartPositionX + x * Tilesize + Tilesize / 2f);
                    float tPositionZ = (tMapStartPositionZ + z * Tilesize + Tilesize / 2f);
                    int id = (z * (tColms) + x);

                    // heights and tiles are read in row-major order by ID. A stored height of 0 is
                    // treated as missing and replaced with DefaultHeight.
                    height = astarData.heights[id];
                    node =  new XNode(x, z, height == 0 ? DefaultHeight : height, id, tPositionX, tPositionZ, false, null);
                    // The raw byte is kept on the node, and each bit is then tested on its own, so
                    // several flags can hold at once.
                    node.flag = astarData.tiles[id];

                    // Bit mapping: walkable sets walkable, safe sets isSecurity, interactSafe sets
                    // isPK, and vipZone sets isOnlyPlayerSecurity. ExportAstarData writes the bits
                    // back with the same mapping.
                    if ((astarData.tiles[id] & (byte)AStarTileFlag.walkable) == (byte)AStarTileFlag.walkable)
                    {
                        node.walkable = true;
                    }
                    if ((astarData.tiles[id] & (byte)AStarTileFlag.safe) == (byte)AStarTileFlag.safe)
                    {
                        node.isSecurity = true;
                    }
                    if ((astarData.tiles[id] & (byte)AStarTileFlag.interactSafe) == (byte)AStarTileFlag.interactSafe)
                    {
                        node.isPK = true;
                    }
                 
                    if ((astarData.tiles[id] & (byte)AStarTileFlag.vipZone) == (byte)AStarTileFlag.vipZone)
                    {
                        node.isOnlyPlayerSecurity = true;
                    }

                    Map[x, z] = node;
                }
            }
            astarData.Map = Map;
        }
        else
        {
            Map = astarData.Map;
        }
    }

    public XAstarData ExportAstarData(string astarName)
    {
        XAstarData astarData = new XAstarData();
        // astarName must be an integer string, because int.Parse throws FormatException otherwise.
        // Width and height are cast to ushort, so dimensions above 65535 wrap.
        astarData.id = int.Parse(astarName);
        astarData.width = (ushort)numCols;
        astarData.height = (ushort)numRows;
        astarData.offsetx = MapStartPosition.x;
        astarData.offsetz = MapStartPosition.y;

        // The tile list is emptied before refilling, so it ends up with exactly width * height
        // entries.
        astarData.tiles.Clear();
        
        byte walkableOr = (byte)AStarTileFlag.walkable;
        byte safeOr = (byte)AStarTileFlag.safe;
        byte interactSafeOr = (byte)AStarTileFlag.interactSafe;
        byte vipZoneOr = (byte)AStarTileFlag.vipZone;

        // Tiles are written row by row with the column changing fastest. This matches the id = z *
        // width + x order that ImportAstarData reads.
        for (int z = 0; z < astarData.height; z++)
        {
            for (int x = 0; x < astarData.width; x++)
            {
                XNode node = GetNode(x, z);
                byte tile = 0;
                // Each line clears one bit and then sets it from the node. Starting from 0, the
                // byte ends as the OR of the set flags; a walkable safe tile, for example, gets
                // walkable | safe.
                tile = (byte)(tile & ~walkableOr | (!node.walkable ? 0 : walkableOr));     
                tile = (byte)(tile & ~safeOr | (!node.isSecurity ? 0 : safeOr));
                tile = (byte)(tile & ~interactSafeOr | (!node.isPK ? 0 : interactSafeOr));
                tile = (byte)(tile & ~vipZoneOr | (!node.isOnlyPlayerSecurity ? 0 : vipZoneOr));
                astarData.tiles.Add(tile);
                astarData.heights.Add(node.yCoord);
            }
        }

        // The data is serialized into a fresh stream; the returned object carries the tiles and
        // heights either way.
        ByteArrayEx stream = new ByteArrayEx(10000000);
        astarData.write(stream);

        return astarData;
    }

    // Creates new instances of the two list types used for pathfinding
    void SetListsSize(int size)
    {
        // Both lists are keyed by node ID, which runs from 0 to size - 1, so the capacity must
        // match the tile count of the current Map.
        openList = new HashSetList<XNode>(size);
        closedList = new HashSetList<XNode>(size);
    }

    // Finds a path from start to end position
    // listMethod is the method reference of the unit that wants to follow a path
    public void FindPath(Vector3 startPos, Vector3 endPos, System.Action<List<Vector3>> listMethod, int cutNodeCount = 0)
    {
        // Each call first returns the previous endNode to the pool, then clears both lists and the
        // heap, so nothing from the last search leaks into this one.
        if (endNode != null)
        {
            PoolManager<XNode>.Release(endNode);
            endNode = null;
        }
        openList.Dispose();
        closedList.Dispose();
        PoolManager<XNodeSearch>.DiposeObjectList(sortedOpenList);

        //Make path - list of vector3 world position from node list
        var path = ListPool<Vector3>.Claim();

        // Set to false only when FindEndNode had to replace the end; it gates the trimming near
        // the end of this method.
        bool endPointWalkable = true;
        // It stays false, so both neighbour checks enter walkable tiles only and never tiles that
        // are blocked with a dynamicSetCount.
        bool insertBack = false;

        // The start uses box 0, so it needs a walkable tile exactly under startPos. The end uses
        // box 2, accepting the nearest walkable tile within two tiles in each direction.
        SetStartAndEndNode(startPos, endPos);

        // If the start tile is off the map or blocked, startNode is null and the else branch
        // reports an empty path.
        if (startNode != null) //If pathfinder was able to map out a path
        {
            // If endnode wasnt found a path to the closest position to it was returned and a new end Node position can be set
            if (endNode == null)
            {
                endPointWalkable = false;
                // Reached when the end tile is off the map or no walkable tile lies within two
                // tiles of it; FindEndNode then searches wider rings.
                FindEndNode(endPos);

                // If no closest node was found at end position, then return empty list
                if (endNode == null)
                {
                    maxSearchRounds = 0;
                    // The callback runs before the list is handed back to ListPool, so it should
                    // copy any points it needs to keep; the same holds for every callback below.
                    listMethod(path);
                    PoolManager<XNode>.Release(startNode);

                    ListPool<Vector3>.Release(path);
                    return;
                }
            }
            // The start must be in openList before BHInsertNode, because the insert writes its
            // sortedIndex through openList.
            openList.Add(startNode.ID, startNode);

            XNodeSearch search = PoolManager<XNodeSearch>.Get();
            search.Reset(startNode.ID, startNode.F);
            BHInsertNode(search);
            bool finished = false;
            while (!finished)
            {
                // An empty heap means every reachable tile was closed without reaching the end, so
                // the caller gets an empty path.
                if (sortedOpenList.Count == 0)
                {
                    print("Empty Openlist, closedList");
                    maxSearchRounds = 0;
                    listMethod(path);
                    ListPool<Vector3>.Release(path);
                    return;
                }
                // The popped node moves to closedList, and its open slot is nulled so that
                // OnOpenList reports false for it from then on.
                int id = BHGetLowest();
                currentNode = openList.Get(id);
                closedList.Add(currentNode.ID, currentNode);
                openList.Add(id, null);
                // IDs are compared rather than references, because endNode is a separate pooled
                // copy from the node held in openList.
                if (currentNode.ID == endNode.ID)
                {
                    finished = true;
                }
                else
                {
                    if (MoveDiagonal)
                        NeighbourCheck(insertBack);
                    else
                        NonDiagonalNeighborCheck(insertBack);
                }
            }
            //Loop the path

          
            var thenodes = ListPool <XNode >.Claim();
            // The walk stops at the start copy, whose parent is null, so thenodes runs from the
            // end to the first step and excludes the start tile. When start and end share a tile,
            // the list and the path are empty.
            while (currentNode.parent != null)
            {
                thenodes.Add(currentNode);
                currentNode = currentNode.parent;
            }
            
            // Drops up to cutNodeCount nodes from the end side but always keeps one. For example,
            // [E, A, B, C] with 2 drops E and A, leaving cutNode = B.
            XNode cutNode = endNode;
            while (thenodes.Count > 1 && cutNodeCount > 0)
            {
                thenodes.RemoveAt(0);
                cutNodeCount--;
                cutNode = thenodes[0];
            }

           
            //Reverse it since it made it from end to start
            thenodes.Reverse();
            
            //优化路线，消除骨骼动画Z形式抖动
            XPathOptimization.Floyd(thenodes);
            // Floyd has already run on the start-to-end order. Each remaining node becomes one
            // world point at its tile centre and stored height.
            for (int i = 0; i < thenodes.Count; i++)
            {
                XNode aNode = thenodes[i];
                path.Add(new Vector3(aNode.xCoord, aNode.yCoord, aNode.zCoord));
            }
            //放回到池中
                   
            ListPool<XNode>.Release(thenodes);

            // The exact start position, at the start tile's height, is put in front, because the
            // node list itself skips the start tile.
            XNode startNode_2 = GetNodeByWorldPoint(startPos.x, startPos.z);
            if (path.Count > 0 && startNode_2 != null && startNode_2.ID == startNode.ID)
            {
                path.Insert(0, new Vector3(startPos.x, startNode.yCoord, startPos.z));
            }

            XNode endNode_2 = GetNodeByWorldPoint(endPos.x, endPos.z);
            // The last tile centre is replaced with the exact end position only when the end
            // position's own tile is the final node. A cut path, or an end moved to a neighbour
            // tile, keeps the tile centre.
            if (path.Count > 0 && endNode_2 != null && endNode_2.ID == cutNode.ID)
            {
                path[path.Count - 1] = new Vector3(endPos.x, endNode_2.yCoord, endPos.z);
            }
            // Trimming happens only with at least three points and an end reached without
            // FindEndNode.
            if (path.Count > 2)
            {
                 
                if (endPointWalkable)
                {
                	
                    // The second-last point is dropped when the end is closer to the third-last
                    // point than the third-last is to the second-last. For example, distances 0.3
                    // against 0.5 leave the path going straight from the third-last point to the
                    // end.
                    if (Vector3.Distance(path[path.Count - 1], path[path.Count - 3]) < Vector3.Distance(path[path.Count - 3], path[path.Count - 2]))
                    {
                            path.RemoveAt(path.Count - 2);
                    }

                    // The first point is dropped when path[1] lies nearer startPos than path[0]
                    // does to path[1]. If path[0] is exactly startPos, the two distances are equal
                    // and nothing is removed.
                    if (Vector3.Distance(path[1], startPos) < Vector3.Distance(path[0], path[1]))
                    {
                        path.RemoveAt(0);
                    }
                }
            }

            maxSearchRounds = 0;
            listMethod(path);
        }
        else
        {
            maxSearchRounds = 0;
            listMethod(path);
        }
        ListPool<Vector3>.Release(path);
    }

    // Creates new start and end node based on input start and end position
    void SetStartAndEndNode(Vector3 start, Vector3 end)
    {
        // Both results are pooled copies, or null when nothing usable was found; FindPath handles
        // each null case separately.
        startNode = FindClosestNode(start, 0);
        endNode = FindClosestNode(end, 2);
    }

    // For other scripts to check if closest node to a input position is walkable, used for instance with mouse clicks in a RTS where clicking on star
    // 用户点击判断地图是否可以走
    public bool IsTheClosestNodeWalkable(Vector3 pos)
    {
        // Find closest node
        int pointX = MapStartPosition.x < 0 ? Mathf.FloorToInt((pos.x + Mathf.Abs(MapStartPosition.x)) / Tilesize) : Mathf.FloorToInt((pos.x - MapStartPosition.x) / Tilesize);
        // Both branches of each conditional compute the position minus MapStartPosition, since
        // adding |s| equals subtracting a negative s. For example, start x -10 and position x -9.3
        // at Tilesize 0.5 give floor(0.7 / 0.5) = 1.
        int pointZ = MapStartPosition.y < 0 ? Mathf.FloorToInt((pos.z + Mathf.Abs(MapStartPosition.y)) / Tilesize) : Mathf.FloorToInt((pos.z - MapStartPosition.y) / Tilesize);

        // Positions off the map count as not walkable; note that Map must already be built here.
        if (pointX < 0 || pointZ < 0 || pointX > Map.GetLength(0) - 1 || pointZ > Map.GetLength(1) - 1)
        {
            return false;
        }

        XNode goalNode = Map[pointX, pointZ];
        return goalNode.walkable;
    }

    public XNode GetNode(int x, int z)
    {
        // Safe for any index and before any map exists, returning null in both cases.
        if (null == Map || x < 0 || z < 0 || x > Map.GetLength(0) - 1 || z > Map.GetLength(1) - 1)
        {
            return null;
        }

        return Map[x, z];
    }

    public XNode GetNodeByWorldPoint(float x, float z)
    {
        // Uses the same conversion as FindClosestNode, but returns the Map node itself, so writes
        // to it change the map. Off-map positions give null.
        int xpoint = MapStartPosition.x < 0 ? Mathf.FloorToInt((x + Mathf.Abs(MapStartPosition.x)) / Tilesize) : Mathf.FloorToInt((x - MapStartPosition.x) / Tilesize);
        int zpoint = MapStartPosition.y < 0 ? Mathf.FloorToInt((z + Mathf.Abs(MapStartPosition.y)) / Tilesize) : Mathf.FloorToInt((z - MapStartPosition.y) / Tilesize);

        if (xpoint < 0 || zpoint < 0 || xpoint > Map.GetLength(0) - 1 || zpoint > Map.GetLength(1) - 1)
        {
            return null;
        }
        return Map[xpoint, zpoint];
    }

    /// <summary>
    /// Returns a fresh pooled copy with no parent, never the map node itself, so search state never
    /// lands in Map. Off-map positions return null. For a blocked tile it returns the nearest walkable
    /// tile in the box.
    /// </summary>
    XNode FindClosestNode(Vector3 pos, int around)
    {
        // The conversion rounds down, so a position exactly on a tile's lower edge belongs to that
        // tile.
        int pointX = MapStartPosition.x < 0 ? Mathf.FloorToInt((pos.x + Mathf.Abs(MapStartPosition.x)) / Tilesize) : Mathf.FloorToInt((pos.x - MapStartPosition.x) / Tilesize);
        int pointZ = MapStartPosition.y < 0 ? Mathf.FloorToInt((pos.z + Mathf.Abs(MapStartPosition.y)) / Tilesize) : Mathf.FloorToInt((pos.z - MapStartPosition.y) / Tilesize);

        if (pointX < 0 || pointZ < 0 || pointX > Map.GetLength(0) - 1 || pointZ > Map.GetLength(1) - 1)
        {
            return null;
        }
        XNode goalNode = Map[pointX, pointZ];
        if (goalNode.walkable)
        {
            XNode retNode = PoolManager<XNode>.Get();
            retNode.Reset(pointX, pointZ, goalNode.yCoord, goalNode.ID, goalNode.xCoord, goalNode.zCoord, goalNode.walkable, null);
            return retNode;
        }
        else
        {
            // Scans the (2 * around + 1) square box for the walkable tile at the smallest squared
            // grid distance, using the node's y field as its grid row. Ties keep the first tile in
            // the scan, and with around 0 the box holds only the blocked tile, so the result is
            // null.
            XNode best = null;
            for (int z = pointZ - around; z <= pointZ + around; z++)
            {
                for (int x = pointX - around; x <= pointX + around; x++)
                {
                    if (z > -1 && z < Map.GetLength(1) && x > -1 && x < Map.GetLength(0))
                    {
                        if (Map[x, z].walkable && (best == null || (x - pointX) * (x - pointX) + (z - pointZ) * (z - pointZ) < (best.x - pointX) * (best.x - pointX) + (best.y - pointZ) * (best.y - pointZ)))
                        {
                            best = Map[x, z];
                        }
                    }
                }
            }
            if (best != null)
            {
                XNode retNode = PoolManager<XNode>.Get();
                retNode.Reset(best.x, best.y, best.yCoord, best.ID, best.xCoord, best.zCoord, best.walkable, null);
                return retNode;
            }
        }
        return null;
    }

    void FindEndNode(Vector3 pos)
    {
        // Searches square rings of growing radius around the end tile until a ring holds a
        // walkable tile or maxSearchRounds reaches 10 / Tilesize. For example, Tilesize 0.5 allows
        // 20 rings; an off-map end leaves endNode null.
        int pointX = MapStartPosition.x < 0 ? Mathf.FloorToInt((pos.x + Mathf.Abs(MapStartPosition.x)) / Tilesize) : Mathf.FloorToInt((pos.x - MapStartPosition.x) / Tilesize);
        int pointZ = MapStartPosition.y < 0 ? Mathf.FloorToInt((pos.z + Mathf.Abs(MapStartPosition.y)) / Tilesize) : Mathf.FloorToInt((pos.z - MapStartPosition.y) / Tilesize);

        if (pointX < 0 || pointZ < 0 || pointX > Map.GetLength(0) - 1 || pointZ > Map.GetLength(1) - 1)
        {
            return;
        }

        XNode goalNode = Map[pointX, pointZ];

        List<XNode> nearestNodes = new List<XNode>();

        int i = 1;

        // Find the closest walkable node from end position and set that as goal. Break if nothing was found, return nothing
        while (nearestNodes.Count < 1 && maxSearchRounds < 10f/Tilesize)
        {
            nearestNodes = EndNodeNeighbourCheck(pointX, pointZ, i);
            i++;
            maxSearchRounds++;
        }

        if (nearestNodes.Count > 0)
        {
            // Picks the ring tile with the lowest weighted grid distance to the end tile, keeping
            // the first found on ties, and copies it into a pooled node so the search never writes
            // into Map.
            int bestMatch = 99999999;
            XNode finalNode = null;
            int dist;

            foreach (XNode node in nearestNodes)
            {
                dist = GetHeuristics(goalNode, node);
                if (dist < bestMatch)
                {
                    bestMatch = dist;
                    finalNode = node;
                }
            }
            endNode = PoolManager<XNode>.Get();
            endNode.Reset(finalNode.x, finalNode.y, finalNode.yCoord, finalNode.ID, finalNode.xCoord, finalNode.zCoord, finalNode.walkable, null);
        }
    }

    List<XNode> EndNodeNeighbourCheck(int x, int z, int r)
    {
        // Returns only walkable tiles on the border of the square of radius r. Interior cells are
        // skipped because earlier rings already covered them, so r = 1 yields at most 8 tiles and
        // r = 2 at most 16.
        List<XNode> retNodes = new List<XNode>();

        for (int i = z - r; i < z + r + 1; i++)
        {
            for (int j = x - r; j < x + r + 1; j++)
            {
                if (i > -1 && j > -1 && i < Map.GetLength(1) && j < Map.GetLength(0))
                {
                    if (i >= z - r + 1 && i <= z + r - 1 && j >= x - r + 1 && j <= x + r - 1)
                    {
                    }
                    else
                    {
                        if (Map[j, i].walkable)
                        {
                            retNodes.Add(Map[j, i]);
                        }
                    }
                }
            }
        }
        return retNodes;
    }

    // Gets the neighbours ot the currentNode which the pathfinder is on
    void NeighbourCheck(bool ignoreDynamicNotWalkNode = false)
    {
        // Expands all eight neighbours of currentNode. Node y holds the grid row, which is why it
        // is read into z.
        int x = currentNode.x;
        int z = currentNode.y;

        for (int nextY = z - 1; nextY < z + 2; nextY++)
        {
            for (int nextX = x - 1; nextX < x + 2; nextX++)
            {
                if (nextY > -1 && nextY < Map.GetLength(1) && nextX > -1 && nextX < Map.GetLength(0))
                {
                    if (nextY != z || nextX != x)
                    {
                        XNode nextNode = Map[nextX, nextY];

                        // A tile qualifies if it is walkable, or if the caller passed true and the
                        // tile has a positive dynamicSetCount.
                        if (nextNode.walkable || (ignoreDynamicNotWalkNode && nextNode.dynamicSetCount > 0)) //Check so that node isnt a blocking node
                        {
                            //check so that node isnt on closedlist.
                            if (!OnClosedList(nextNode.ID))
                            {
                                //If cell is not on openlist add it to openList, also set start node as parent and set costs
                                if (!OnOpenList(nextNode.ID))
                                {
                                    // First visit: a pooled copy records currentNode as its parent
                                    // and gets G = parent G + step cost, H from GetHeuristics, and
                                    // F = G + H.
                                    XNode newnode = PoolManager<XNode>.Get();
                                    newnode.Reset(nextNode.x, nextNode.y, nextNode.yCoord, nextNode.ID, nextNode.xCoord, nextNode.zCoord, nextNode.walkable, currentNode);
                                    newnode.H = GetHeuristics(nextNode.x, nextNode.y);  // Estimated movement cost to move from that given square on the grid to the final destination
                                    newnode.G = GetMovementCost(x, z, nextX, nextY) + currentNode.G;       // Movement cost to move from the starting point(startnode) to a given square on the grid. (Here taking into account which node is the parent)
                                    newnode.F = newnode.H + newnode.G;
                                    openList.Add(newnode.ID, newnode);


                                    var newSearch = PoolManager<XNodeSearch>.Get();
                                    newSearch.Reset(newnode.ID, newnode.F);
                                    BHInsertNode(newSearch);
                                }
                                else // Else if its on the open list, compare current g value (cost to reach that square on the grid from starting point) with openList's g value, if the g cost is less update F and G value for that node and parent. 
                                {
                                    // Revisit of an open tile: the cheaper route wins. BHSortNode
                                    // only sifts upward, which suffices here because F can only
                                    // drop on this path.
                                    XNode openNode = GetNodeFromOpenList(nextNode.ID);
                                    if (currentNode.G + GetMovementCost(x, z, nextX, nextY) < openList.Get(nextNode.ID).G)
                                    {
                                        openNode.parent = currentNode;
                                        openNode.G = currentNode.G + GetMovementCost(x, z, nextX, nextY);
                                        openNode.F = openNode.G + openNode.H;
                                        BHSortNode(openNode.ID, openNode.F);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    // Gets the neighbours ot the currentNode which the pathfinder is on
    void NonDiagonalNeighborCheck(bool ignoreDynamicNotWalkNode = false)
    {
        // Same flow as NeighbourCheck, but diagonal tiles are filtered out.
        int x = currentNode.x;
        int z = currentNode.y;

        for (int nextY = z - 1; nextY < z + 2; nextY++)
        {
            for (int nextX = x - 1; nextX < x + 2; nextX++)
            {
                if (nextY > -1 && nextY < Map.GetLength(1) && nextX > -1 && nextX < Map.GetLength(0))
                {
                    if (nextY != z || nextX != x)
                    {
                        // A cost below 14 keeps only the four orthogonal neighbours of the 3x3
                        // block.
                        if (GetMovementCost(x, z, nextX, nextY) < 14)
                        {
                            if (Map[nextX, nextY].walkable  || (ignoreDynamicNotWalkNode && Map[nextX, nextY].dynamicSetCount > 0)) //Check so that node isnt a blocking node
                            {
                                //check so that node isnt on closedlist.
                                if (!OnClosedList(Map[nextX, nextY].ID))
                                {
                                    //If cell is not on openlist add it to openList, also set start node as parent and set costs
                                    if (!OnOpenList(Map[nextX, nextY].ID))
                                    {
                                        XNode newnode = PoolManager<XNode>.Get();
                                        newnode.Reset(Map[nextX, nextY].x, Map[nextX, nextY].y, Map[nextX, nextY].yCoord, Map[nextX, nextY].ID, Map[nextX, nextY].xCoord, Map[nextX, nextY].zCoord, Map[nextX, nextY].walkable, currentNode);
                                        newnode.H = GetHeuristics(Map[nextX, nextY].x, Map[nextX, nextY].y);  // Estimated movement cost to move from that given square on the grid to the final destination
                                        newnode.G = GetMovementCost(x, z, nextX, nextY) + currentNode.G;       // Movement cost to move from the starting point(startnode) to a given square on the grid. (Here taking into account which node is the parent)
                                        newnode.F = newnode.H + newnode.G;
                                        openList.Add(newnode.ID, newnode);
                                        
                                        XNodeSearch newSearch = PoolManager<XNodeSearch>.Get();
                                        newSearch.Reset(newnode.ID, newnode.F);
                                        BHInsertNode(newSearch);
                                    }
                                    else // Else if its on the open list, compare current g value (cost to reach that square on the grid from starting point) with openList's g value, if the g cost is less update F and G value for that node and parent. 
                                    {
                                        XNode openNode = GetNodeFromOpenList(Map[nextX, nextY].ID);
                                        if (currentNode.G + GetMovementCost(x, z, nextX, nextY) < openList.Get(Map[nextX, nextY].ID).G)
                                        {
                                            openNode.parent = currentNode;
                                            openNode.G = currentNode.G + GetMovementCost(x, z, nextX, nextY);
                                            openNode.F = openNode.G + openNode.H;
                                            BHSortNode(openNode.ID, openNode.F);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    void ChangeFValue(int id, int F)
    {
        // Writes F on every heap entry with this id without moving it, unlike BHSortNode, which
        // also restores heap order.
        foreach (XNodeSearch ns in sortedOpenList)
        {
            if (ns.ID == id)
            {
                ns.F = F;
            }
        }
    }

    bool OnOpenList(int id)
    {
        // A null slot means the tile was either never added or has already been moved to
        // closedList.
        if (openList.Get(id) == null)
            return false;
        return true;
    }

    bool OnClosedList(int id)
    {
        // closedList slots are only ever filled during a search and are cleared by Dispose at the
        // next FindPath.
        if (closedList.Get(id) == null)
            return false;
        return true;
    }

    int GetHeuristics(int x, int y)
    {
        // Weighted Manhattan distance to endNode, so endNode must be set first. With aggression 8,
        // dx = 3 and dz = 2 give 3 * 90 + 2 * 90 = 450. Only aggression 0 with MoveDiagonal off
        // keeps the estimate no higher than the real cost.
        int aggression = HeuristicAggression < 0 ? 0 : HeuristicAggression;

        return (int)(Mathf.Abs(x - endNode.x) * (10f + 10f * aggression)) + (int)(Mathf.Abs(y - endNode.y) * (10f + 10f * aggression));
    }

    int GetHeuristics(XNode a, XNode b)
    {
        // Same weighting between two arbitrary nodes; FindEndNode uses it to rank ring tiles
        // against the end tile.
        int aggression = HeuristicAggression < 0 ? 0 : HeuristicAggression;

        return (int)(Mathf.Abs(a.x - b.x) * (10f + 10f * aggression)) + (int)(Mathf.Abs(a.y - b.y) * (10f + 10f * aggression));
    }

    /// <summary>
    /// 估值函数
    /// </summary>
    int GetMovementCost(int x, int y, int nextX, int nextY)
    {
        // Integer costs: 10 for a straight step and 14 for a diagonal, about 10 times the square
        // root of 2.
        if (x == nextX || y == nextY)
            return 10;
        return 14;
    }

    XNode GetNodeFromOpenList(int id)
    {
        // Returns the stored open copy, or null when the ID is not open.
        if (openList.Get(id) == null)
        {
            return null;
        }
        return openList.Get(id);
    }

    void BHInsertNode(XNodeSearch ns)
    {
        //Add node to list
        if (sortedOpenList.Count == 0)
        {
            // Precondition: the node must already be in openList, because its sortedIndex is
            // written through openList.Get.
            sortedOpenList.Add(ns);
            openList.Get(ns.ID).sortedIndex = 0;
            return;
        }
        else
        {
            sortedOpenList.Add(ns);
        }

        bool sorting = true;
        // Appends at the end and sifts up. For example, inserting F 10 into [20, 30, 25] lands at
        // index 3, swaps with parent 1 (30), then with root 0 (20).
        int i = sortedOpenList.Count - 1;
        openList.Get(ns.ID).sortedIndex = i;

        while (sorting)
        {

            // The division is on ints, so (i - 1) / 2 is already the floored parent index.
            int half = Mathf.FloorToInt((i - 1) / 2);
            //Top node was reached
            if (i == 0)
            {
                sorting = false;
                openList.Get(sortedOpenList[i].ID).sortedIndex = 0;
            }
            else if (sortedOpenList[i].F < sortedOpenList[half].F)
            {
                XNodeSearch temp = sortedOpenList[half];
                //swap
                sortedOpenList[half] = sortedOpenList[i];
                sortedOpenList[i] = temp;

                openList.Get(sortedOpenList[i].ID).sortedIndex = i;
                openList.Get(sortedOpenList[half].ID).sortedIndex = half;

                i = half; // set new node index
            }
            else
            {
                sorting = false;
            }
        }
    }
    void BHSortNode(int id, int F)
    {
                   
        bool sorting = true;
        // Decrease-key: the entry is found through the node's sortedIndex, given its new F, and
        // sifted up with the same steps as BHInsertNode.
        int i = openList.Get(id).sortedIndex;
        sortedOpenList[i].F = F;

        while (sorting)
        {

            int half = Mathf.FloorToInt((i - 1) / 2);
            //Top node was reached
            if (i == 0)
            {
                sorting = false;
                openList.Get(sortedOpenList[i].ID).sortedIndex = 0;
            }
            else if (sortedOpenList[i].F < sortedOpenList[half].F)
            {
                XNodeSearch temp = sortedOpenList[half];
                //swap
                sortedOpenList[half] = sortedOpenList[i];
                sortedOpenList[i] = temp;

                openList.Get(sortedOpenList[i].ID).sortedIndex = i;
                openList.Get(sortedOpenList[half].ID).sortedIndex = half;

                i = half; // set new node index
            }
            else
            {
                sorting = false;
            }
        }
    }
    int BHGetLowest()
    {
        // Pops the root ID and returns its XNodeSearch to the pool. It returns -1 on an empty
        // heap, which FindPath avoids by checking Count first.
        if (sortedOpenList.Count == 1)
        {
            int retVal = sortedOpenList[0].ID;
            var temp = sortedOpenList[0];
            sortedOpenList.RemoveAt(0);
            PoolManager<XNodeSearch>.Release(temp);
            return retVal;
        }
        else if (sortedOpenList.Count > 1)
        {
            int retVal = sortedOpenList[0].ID;
            var temp = sortedOpenList[0];
            // The last entry moves to the root and sifts down, swapping with the smaller child
            // each time.
            sortedOpenList[0] = sortedOpenList[sortedOpenList.Count - 1];
            sortedOpenList.RemoveAt(sortedOpenList.Count - 1);
            PoolManager<XNodeSearch> .Release( temp);
            openList.Get(sortedOpenList[0].ID).sortedIndex = 0;

            int i = 0;
            bool sorting = true;

            while (sorting)
            {
                int down = (i * 2) + 1;
                int down2 = (i * 2) + 2;
                int nextIndex = -1; ;

                if (down >= sortedOpenList.Count)
                    break;

                nextIndex = down;
                if (down2 < sortedOpenList.Count)
                {
                    if (sortedOpenList[down2].F < sortedOpenList[down].F)
                    {
                        nextIndex = down2;
                    }
                }
                // Stopping at an equal F saves a swap and leaves ties where they are.
                if (sortedOpenList[i].F <= sortedOpenList[nextIndex].F)
                    break;

                temp = sortedOpenList[i];
                sortedOpenList[i] = sortedOpenList[nextIndex];
                sortedOpenList[nextIndex] = temp;
                openList.Get(sortedOpenList[i].ID).sortedIndex = i;
                openList.Get(sortedOpenList[nextIndex].ID).sortedIndex = nextIndex;

                i = nextIndex;
            }
            return retVal;
        }
        return -1;
    }

    void OnDrawGizmos()
    {
        Color walkable = new Color(0, .8f, 0, .5f);
        Color obstacle = new Color(.8f, 0, 0, .5f);
        Color securityColor = new Color(.8f, .8f, .8f, .5f);
        Color safecolor = new Color(0, 0, 0, 1);

        // Because of ExecuteInEditMode, this also runs in the editor. Tiles are drawn only when
        // DrawMapInEditor is set and a map exists.
        Vector3 cubeSize = new Vector3(Tilesize, .5f, Tilesize);

        //Draw the nodemap and mark every Tilesize location with a cube
        if (DrawMapInEditor && Map != null)
        {
            XNode n;
            int z_Len = Map.GetLength(1);
            int x_Len = Map.GetLength(0);
            
            for (int z = 0; z < z_Len; z++)
            {
                for (int x = 0; x < x_Len; x++)
                {
                    n = Map[x, z];
                    // Walkable tiles are drawn as solid green cubes and blocked tiles as red
                    // wireframes. Walkable tiles also get nested wire markers at half, third and
                    // quarter size for isSecurity, isPK and isOnlyPlayerSecurity.
                    Gizmos.color = n.walkable ? walkable : obstacle;
                    if (n.walkable)
                    {
                        Gizmos.DrawCube(n.position, cubeSize);
                    }
                    else
                    {
                        Gizmos.DrawWireCube(n.position, cubeSize);
                    }

                    if (n.walkable && n.isSecurity)
                    {
                        Gizmos.color = safecolor;
                        Gizmos.DrawWireCube(Map[x, z].position, cubeSize / 2f);
                    }
                    if (n.walkable && n.isPK)
                    {
                        Gizmos.color = obstacle;
                        Gizmos.DrawWireCube(Map[x, z].position, cubeSize / 3f);
                    }
                    if (n.walkable && n.isOnlyPlayerSecurity)
                    {
                        Gizmos.color = securityColor;
                        Gizmos.DrawWireCube(Map[x, z].position, cubeSize / 4f);
                    }
                       
                }
            }
        }
    }

    void DrawMapLines()
    {
        //Draw the nodemap and mark every Tilesize location with a cube
        if (DrawMapInEditor && Map != null)
        {
            // Outlines each tile square at its stored height, in green when walkable and red
            // otherwise. The Gizmos calls draw only when made from a gizmo callback such as
            // OnDrawGizmos.
            XNode n;
            for (int z = 0; z < Map.GetLength(1); z++)
            {
                for (int x = 0; x < Map.GetLength(0); x++)
                {
                    n = Map[x, z];
                    Vector3 vPos = new Vector3(n.xCoord, n.yCoord, n.zCoord);
                    if (n.walkable)
                    {
                    	Gizmos.color = Color.green;
                    }
                    else
                    {
                    	Gizmos.color = Color.red;
                    }

                    Vector3 v1 = new Vector3(vPos.x - Tilesize/2f, vPos.y,vPos.z + Tilesize/2f);
                    Vector3 v2 = new Vector3(vPos.x + Tilesize/2f, vPos.y,vPos.z + Tilesize/2f);
                    Vector3 v3 = new Vector3(vPos.x - Tilesize/2f, vPos.y,vPos.z - Tilesize/2f);
                    Vector3 v4 = new Vector3(vPos.x + Tilesize/2f, vPos.y,vPos.z - Tilesize/2f);
                    
                    
                    Gizmos.DrawLine(v1,v2);
					Gizmos.DrawLine(v2,v4);
					Gizmos.DrawLine(v4,v3);
					Gizmos.DrawLine(v3,v1);
					
                    

                }
            }
        }
    }
    
    /// <summary>
    /// 动态地图，挂载Obj点
    /// </summary>
    public void DynamicMapEdit(List<Vector3> checkList, System.Action<List<Vector2>> listMethod)
    {
        // The callback receives the grid coordinates of the tiles that were just blocked. Pass the
        // same list to DynamicRedoMapEdit to open them again.
        listMethod(DynamicFindClosestNodes(checkList));
    }

    /// <summary>
    /// 地图从New状态改为 Redo状态
    /// </summary>
    public void DynamicRedoMapEdit(List<Vector2> ids)
    {
        // Each coordinate must be inside Map, since it is used directly as an index. Listed tiles
        // become walkable whatever they were before.
        int len = ids.Count;
        Vector2 id;
        for (int i = 0; i < len; i++)
        {
            id = ids[i];
            Map[(int)id.x, (int)id.y].walkable = true;
        }
    }

    List<Vector2> DynamicFindClosestNodes(List<Vector3> vList)
    {
        // Only tiles that were walkable are blocked and listed, so tiles that were already blocked
        // stay blocked after a redo. Two positions on the same tile list it once, because the
        // second one finds it already blocked.
        List<Vector2> idList = new List<Vector2>();
        int pointX, pointZ;
        foreach (var pos in vList)
        {
             pointX = MapStartPosition.x < 0 ? Mathf.FloorToInt((pos.x + Mathf.Abs(MapStartPosition.x)) / Tilesize) : 
                                                                Mathf.FloorToInt((pos.x - MapStartPosition.x) / Tilesize);
            
 			pointZ = MapStartPosition.y < 0 ? Mathf.FloorToInt((pos.z + Mathf.Abs(MapStartPosition.y)) / Tilesize) :
                                                                Mathf.FloorToInt((pos.z - MapStartPosition.y) / Tilesize);
             if (pointX >= 0 && pointX < Map.GetLength(0)
                 && pointZ >= 0 && pointZ < Map.GetLength(1)
                 && Map[pointX, pointZ].walkable)
             {
                 Map[pointX, pointZ].walkable = false;
                 idList.Add(new Vector2(pointX, pointZ));
             }
        }
        return idList;
    }
}
