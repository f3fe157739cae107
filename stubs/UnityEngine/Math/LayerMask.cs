// Stand-in for Unity's LayerMask: a bit mask of layers, and the layer name table (Unity's built-in layers plus the game's own, from src/LayerName.cs).
namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly string[] names = new string[32];

        static LayerMask()
        {
            string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };
            builtIn.CopyTo(names, 0);
            string[] game = { "UI3D", "Hide_UI", "Avatar", "Walkable", "NotWalkable", "Effect", "Actor", "MainRole", "NoRender", "SceneAreaSettings", "Npc", "HUD", "Occlusion" };
            game.CopyTo(names, 8);
        }

        int m_Mask;

        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static string LayerToName(int layer) => (uint)layer < 32 ? names[layer] ?? "" : "";
        public static int NameToLayer(string layerName) => string.IsNullOrEmpty(layerName) ? -1 : System.Array.IndexOf(names, layerName);
    }
}
