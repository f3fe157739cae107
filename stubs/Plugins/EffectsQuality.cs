// Replacement for BloomPro's EffectsQuality setting, with the values its Lua wrap names.
namespace BloomProNS
{
    public enum EffectsQuality
    {
        High,
        Normal,
        Fast,
        Fastest
    }
}
