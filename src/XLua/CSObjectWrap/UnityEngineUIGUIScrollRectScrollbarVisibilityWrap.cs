/*
 * Registers UnityEngine.UI.GUIScrollRect.ScrollbarVisibility with xLua so Lua can read and build
 * its values. __Register creates an object table with no members. It exposes Permanent, AutoHide
 * and AutoHideAndExpandViewport as class constants and adds __CastFrom beside them. __CastFrom
 * reads Lua argument 1: a number is cast directly and a matching name selects its member, while
 * anything else raises a Lua error. Both methods take the translator tied to the given Lua state,
 * which is the one used to push the results.
 */
using LuaAPI = XLua.LuaDLL.Lua;
using RealStatePtr = System.IntPtr;
using LuaCSFunction = XLua.LuaDLL.lua_CSFunction;

using System;
using UnityEngine;
using XLua;
namespace XLua.CSObjectWrap
{
    public class UnityEngineUIGUIScrollRectScrollbarVisibilityWrap 
    {
        public static void __Register(RealStatePtr L)
        {
			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			System.Type type = typeof(UnityEngine.UI.GUIScrollRect.ScrollbarVisibility);
			// Four zero counts: the enum has no methods, fields or properties to publish for its
			// instances.
			Utils.BeginObjectRegister(type, L, translator, 0, 0, 0, 0);

			Utils.EndObjectRegister(type, L, translator, null, null, 
			    null, null, null);

		    // Room for four class entries: the three visibility constants and __CastFrom.
		    Utils.BeginClassRegister(type, L, null, 4, 0, 0);
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "Permanent", UnityEngine.UI.GUIScrollRect.ScrollbarVisibility.Permanent);
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "AutoHide", UnityEngine.UI.GUIScrollRect.ScrollbarVisibility.AutoHide);
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "AutoHideAndExpandViewport", UnityEngine.UI.GUIScrollRect.ScrollbarVisibility.AutoHideAndExpandViewport);
			
            
			// Converter placed on the class table so Lua can turn numbers or names into this enum.
			Utils.RegisterFunc(L, Utils.CLS_IDX, "__CastFrom", __CastFrom);
            Utils.EndClassRegister(type, L, translator);
        }

        /// <summary>
        /// Marked as a native Lua callback so AOT builds can invoke it. The int returned counts
        /// pushed values.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int __CastFrom(RealStatePtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            LuaTypes lua_type = LuaAPI.lua_type(L, 1);
            
            if(lua_type == LuaTypes.LUA_TNUMBER)
            {
                // The number is cast without validation, since C# enums take any underlying value.
                // A number equal to a member's value yields that member, and other numbers yield
                // unnamed values.
                translator.PushUnityEngineUIGUIScrollRectScrollbarVisibility(L, (UnityEngine.UI.GUIScrollRect.ScrollbarVisibility)LuaAPI.xlua_tointeger(L, 1));
            }
            else if(lua_type == LuaTypes.LUA_TSTRING)
            {
                // Each of the three names is compared in turn, and the first that matches is
                // pushed.
                if (LuaAPI.xlua_is_eq_str(L, 1, "Permanent"))
                {
                    translator.PushUnityEngineUIGUIScrollRectScrollbarVisibility(L, UnityEngine.UI.GUIScrollRect.ScrollbarVisibility.Permanent);
                }
                else if (LuaAPI.xlua_is_eq_str(L, 1, "AutoHide"))
                {
                    translator.PushUnityEngineUIGUIScrollRectScrollbarVisibility(L, UnityEngine.UI.GUIScrollRect.ScrollbarVisibility.AutoHide);
                }
                else if (LuaAPI.xlua_is_eq_str(L, 1, "AutoHideAndExpandViewport"))
                {
                    translator.PushUnityEngineUIGUIScrollRectScrollbarVisibility(L, UnityEngine.UI.GUIScrollRect.ScrollbarVisibility.AutoHideAndExpandViewport);
                }
                else{
                    // A string matching none of the names ends in a Lua error from luaL_error.
                    return LuaAPI.luaL_error(L, "invalid string for UnityEngine.UI.GUIScrollRect.ScrollbarVisibility!");
                }
            }
            else
            {
                // Tables, booleans, nil and other non-number, non-string types are rejected with a
                // Lua error that names the type received.
                return LuaAPI.luaL_error(L, "invalid lua type for UnityEngine.UI.GUIScrollRect.ScrollbarVisibility! Expect number or string, got + " + lua_type);
            }
            // A single value, the pushed ScrollbarVisibility, is the result.
            return 1;
        }
    }
}
