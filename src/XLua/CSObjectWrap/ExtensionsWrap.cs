/*
 * Registers the Extensions type with xLua so that Lua sees a class table but cannot build
 * instances. No instance members or class members are added. The only hook is __CreateInstance,
 * which raises a Lua error whenever Lua code calls the class as a constructor.
 */
using LuaAPI = XLua.LuaDLL.Lua;
using RealStatePtr = System.IntPtr;
using LuaCSFunction = XLua.LuaDLL.lua_CSFunction;

using System;
using UnityEngine;
using XLua;
namespace XLua.CSObjectWrap
{
    public class ExtensionsWrap 
    {
        public static void __Register(RealStatePtr L)
        {
			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			System.Type type = typeof(Extensions);
			Utils.BeginObjectRegister(type, L, translator, 0, 0, 0, 0);

			Utils.EndObjectRegister(type, L, translator, null, null, 
			    null, null, null);

		    Utils.BeginClassRegister(type, L, __CreateInstance, 1, 0, 0);
			
			Utils.EndClassRegister(type, L, translator);
        }

        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int __CreateInstance(RealStatePtr L)
        {
            // Raising an error here turns a constructor call from Lua into a Lua error instead of
            // a created object.
            return LuaAPI.luaL_error(L, "Extensions does not have a constructor!");
        }
    }
}
