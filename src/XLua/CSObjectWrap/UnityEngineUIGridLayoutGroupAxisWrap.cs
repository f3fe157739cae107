/*
 * Publishes UnityEngine.UI.GridLayoutGroup.Axis to Lua. The class table gets Horizontal, Vertical
 * and __CastFrom, and no instance members are registered. __CastFrom converts its first Lua
 * argument, an integer or one of the two names, into the enum and pushes it with the translator
 * for that Lua state; other input raises a Lua error.
 */
using UnityEngine;
using XLua;
using LuaAPI = XLua.LuaDLL.Lua;
using RealStatePtr = System.IntPtr;


namespace XLua.CSObjectWrap
{
    public class UnityEngineUIGridLayoutGroupAxisWrap 
    {
        public static void __Register(RealStatePtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			Utils.BeginObjectRegister(typeof(global::UnityEngine.UI.GridLayoutGroup.Axis), L, translator, 0, 0, 0, 0, -1);
			
			Utils.EndObjectRegister(typeof(global::UnityEngine.UI.GridLayoutGroup.Axis), L, translator, null, null,
			    null, null, null);

		    // The count 3 matches the two constants plus __CastFrom set below, all addressed
		    // through CLS_IDX before EndClassRegister.
		    Utils.BeginClassRegister(typeof(global::UnityEngine.UI.GridLayoutGroup.Axis), L, null, 3, 0, 0);
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "Horizontal", UnityEngine.UI.GridLayoutGroup.Axis.Horizontal);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "Vertical", UnityEngine.UI.GridLayoutGroup.Axis.Vertical);
			
			
			
		    Utils.RegisterFunc(L, Utils.CLS_IDX, "__CastFrom", __CastFrom);
		    Utils.EndClassRegister(typeof(global::UnityEngine.UI.GridLayoutGroup.Axis), L, translator);
        }
		
		
		[MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int __CastFrom(RealStatePtr L)
        {
            ObjectTranslator translator  = ObjectTranslatorPool.Instance.Find(L);
			LuaTypes lua_type = LuaAPI.lua_type(L, 1);
			if(lua_type == LuaTypes.LUA_TNUMBER)
			{
			    // The integer is cast unchecked, so 4 yields (Axis)4 even though only two names
			    // are registered.
			    translator.PushUnityEngineUIGridLayoutGroupAxis(L, (UnityEngine.UI.GridLayoutGroup.Axis)LuaAPI.xlua_tointeger(L, 1));
			}
            else if(lua_type == LuaTypes.LUA_TSTRING)
            {
                // Only the two member names are recognised; any other string reaches the error
                // branch.
                if(LuaAPI.xlua_is_eq_str(L, 1, "Horizontal"))
                {
                    translator.PushUnityEngineUIGridLayoutGroupAxis(L, UnityEngine.UI.GridLayoutGroup.Axis.Horizontal);
                }
                
                else if(LuaAPI.xlua_is_eq_str(L, 1, "Vertical"))
                {
                    translator.PushUnityEngineUIGridLayoutGroupAxis(L, UnityEngine.UI.GridLayoutGroup.Axis.Vertical);
                }
                else
                {
                    return LuaAPI.luaL_error(L, "invalid string for UnityEngine.UI.GridLayoutGroup.Axis!");
                }
                
            }
			else
			{
				// Any argument that is neither a number nor a string raises this Lua error instead
				// of pushing a value.
				return LuaAPI.luaL_error(L, "invalid lua type for UnityEngine.UI.GridLayoutGroup.Axis! Expect number or string, got + " + lua_type);
			}
			
			// One value, the converted Axis, is returned on the Lua stack.
			return 1;
        }
        
		
		
    }
}
