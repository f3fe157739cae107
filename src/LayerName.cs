/*
 * Names the project's Unity layers as constants and converts layer names to indices, names and bit
 * masks through LayerMask.
 */
using UnityEngine;

public class LayerName {

    public const string DEFAULT = "Default";
    
    public const string UI = "UI";
    public const string UI3D = "UI3D";
    public const string HIDE_UI = "Hide_UI";
    public const string AVATAR = "Avatar";
    public const string WALKABLE = "Walkable";
    public const string NOTWALKABLE = "NotWalkable";
    public const string EFFECT = "Effect";
    public const string ACTOR = "Actor";
    public const string MAIN_ROLE = "MainRole";
    public const string NO_RENDER = "NoRender";
    public const string SceneAreaSettings = "SceneAreaSettings";
    public const string NPC = "Npc";
    public const string HUD = "HUD";
    public const string OCCLUSION = "Occlusion";


    /// <summary>
    /// Sets bit NameToLayer(name) for each name, so layers 5 and 8 give 32 | 256 = 288. A null or
    /// empty list gives 0, so GetInvertMask with no names gives ~0 = -1, with every bit set.
    /// </summary>
    public static int GetMask(params string[] layerNames)
    {
        if (layerNames == null || layerNames.Length == 0)
            return 0;
        int nMask = 1 << LayerMask.NameToLayer(layerNames[0]);
        for(int i=1; i<layerNames.Length; i++)
            nMask |= 1 << LayerMask.NameToLayer(layerNames[i]);
        return nMask;
    }	

    public static int GetInvertMask(params string[] layerNames)
    {
        return ~GetMask(layerNames);
    }

    public static int GetLayer(string layerName)
    {
        return LayerMask.NameToLayer(layerName);
    }
	
	public static string GetLayerName(int layer)
	{
		return LayerMask.LayerToName(layer);
	}
}
