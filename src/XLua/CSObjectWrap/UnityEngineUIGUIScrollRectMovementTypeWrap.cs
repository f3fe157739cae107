/*
 * Exposes UnityEngine.UI.GUIScrollRect.MovementType to Lua using xLua. __Register sets up an empty
 * object table for the enum. It then registers Unrestricted, Elastic and Clamped as class
 * constants and adds __CastFrom. __CastFrom maps Lua argument 1, given as a number or one of those
 * names, to a MovementType and pushes it. Other input raises a Lua error. The translator is found
 * per Lua state in both methods, so the values belong to that state.
 */
using LuaAPI = XLua.LuaDLL.Lua;
using RealStatePtr = System.IntPtr;
using LuaCSFunction = XLua.LuaDLL.lua_CSFunction;

using System;
using UnityEngine;
using XLua;
namespace XLua.CSObjectWrap
{
    public class UnityEngineUIGUIScrollRectMovementTypeWrap 
    {
        public static void __Register(RealStatePtr L)
        {
			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			System.Type type = typeof(UnityEngine.UI.GUIScrollRect.MovementType);
			// Enum values need no instance-side members, hence the four zero counts.
			Utils.BeginObjectRegister(type, L, translator, 0, 0, 0, 0);

			Utils.EndObjectRegister(type, L, translator, null, null, 
			    null, null, null);

		    // Four class entries: three movement constants and __CastFrom.
		    Utils.BeginClassRegister(type, L, null, 4, 0, 0);
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "Unrestricted", UnityEngine.UI.GUIScrollRect.MovementType.Unrestricted);
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "Elastic", UnityEngine.UI.GUIScrollRect.MovementType.Elastic);
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "Clamped", UnityEngine.UI.GUIScrollRect.MovementType.Clamped);
			
            
			// Lets Lua convert a number or a name into a MovementType through the class table.
			Utils.RegisterFunc(L, Utils.CLS_IDX, "__CastFrom", __CastFrom);
            Utils.EndClassRegister(type, L, translator);
        }

        /// <summary>
        /// Native Lua calls this through the attribute-marked static callback. It returns how many
        /// values were pushed.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int __CastFrom(RealStatePtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            LuaTypes lua_type = LuaAPI.lua_type(L, 1);
            
            if(lua_type == LuaTypes.LUA_TNUMBER)
            {
                // Any integer is accepted because a C# enum cast does no range check. A number
                // matching a member's value gives that member, and others give an unnamed
                // MovementType.
                translator.PushUnityEngineUIGUIScrollRectMovementType(L, (UnityEngine.UI.GUIScrollRect.MovementType)LuaAPI.xlua_tointeger(L, 1));
            }
            else if(lua_type == LuaTypes.LUA_TSTRING)
            {
                // Names are tested in order, and the first match is the one pushed.
                if (LuaAPI.xlua_is_eq_str(L, 1, "Unrestricted"))
                {
                    translator.PushUnityEngineUIGUIScrollRectMovementType(L, UnityEngine.UI.GUIScrollRect.MovementType.Unrestricted);
                }
                else if (LuaAPI.xlua_is_eq_str(L, 1, "Elastic"))
                {
                    translator.PushUnityEngineUIGUIScrollRectMovementType(L, UnityEngine.UI.GUIScrollRect.MovementType.Elastic);
                }
                else if (LuaAPI.xlua_is_eq_str(L, 1, "Clamped"))
                {
                    translator.PushUnityEngineUIGUIScrollRectMovementType(L, UnityEngine.UI.GUIScrollRect.MovementType.Clamped);
                }
                else{
                    // luaL_error raises a Lua error for a string outside the three names, so no
                    // value is returned to Lua.
                    return LuaAPI.luaL_error(L, "invalid string for UnityEngine.UI.GUIScrollRect.MovementType!");
                }
            }
            else
            {
                return LuaAPI.luaL_error(L, "invalid lua type for UnityEngine.UI.GUIScrollRect.MovementType! Expect number or string, got + " + lua_type);
            }
            // Exactly one converted value is returned.
            return 1;
        }
    }
}
