/*
 * Caches Lua source bytes per module name, reading each file from disk on its first request.
 * RemoveUsedLuaBytes drops the modules requested since the last clear, and RemoveAllLuaBytes drops
 * everything.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Reads the Lua modules under dataPath + ResUrl.LuaFilePrePath; "A.B" is "A/B.lua".
/// </summary>
public class LuaFileManager : Singleton<LuaFileManager>
{
    private Dictionary<string, byte[]> _luaBytes = new Dictionary<string, byte[]>();
    private HashSet<string> _usedModules = new HashSet<string>();

    public byte[] GetLuaBytes(string luaModule)
    {
        byte[] bytes;
        if (!_luaBytes.TryGetValue(luaModule, out bytes))
        {
            // For example, "battle.main" becomes dataPath + LuaFilePrePath + "battle/main.lua".
            string path = Application.dataPath + ResUrl.LuaFilePrePath + luaModule.Replace('.', '/') + ".lua";
            // A missing file gives null and is neither cached nor marked used, so a later call
            // checks the disk again.
            if (!File.Exists(path))
            {
                return null;
            }
            bytes = File.ReadAllBytes(path);
            _luaBytes[luaModule] = bytes;
        }
        _usedModules.Add(luaModule);
        return bytes;
    }

    public void RemoveUsedLuaBytes()
    {
        foreach (var module in _usedModules)
        {
            _luaBytes.Remove(module);
        }
        _usedModules.Clear();
    }

    public void RemoveAllLuaBytes()
    {
        _luaBytes.Clear();
        _usedModules.Clear();
    }
}
