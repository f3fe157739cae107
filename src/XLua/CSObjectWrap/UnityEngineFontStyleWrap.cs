/*
 * Makes UnityEngine.FontStyle usable from Lua. __Register puts Normal, Bold, Italic and
 * BoldAndItalic in the class table, along with a __CastFrom function. From Lua, code calls
 * __CastFrom with a number or one of those names, and it pushes the matching enum value or raises
 * a Lua error. Both methods get their translator from the pool by Lua state.
 */
using System;
using XLua;
using LuaAPI = XLua.LuaDLL.Lua;
using RealStatePtr = System.IntPtr;
using LuaCSFunction = XLua.LuaDLL.lua_CSFunction;

namespace XLua.CSObjectWrap
{
    public class UnityEngineFontStyleWrap
    {
        public static void __Register(RealStatePtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            // The object-side registration gets zero counts and null member tables, so the enum's
            // Lua side lives only in the class table.
            Utils.BeginObjectRegister(typeof(UnityEngine.FontStyle), L, translator, 0, 0, 0, 0, -1);
            Utils.EndObjectRegister(typeof(UnityEngine.FontStyle), L, translator, null, null,
                null, null, null);

            // The count 5 matches the entries registered below: four named values plus __CastFrom.
            Utils.BeginClassRegister(typeof(UnityEngine.FontStyle), L, null, 5, 0, 0);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "Normal", UnityEngine.FontStyle.Normal);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "Bold", UnityEngine.FontStyle.Bold);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "Italic", UnityEngine.FontStyle.Italic);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "BoldAndItalic", UnityEngine.FontStyle.BoldAndItalic);
            Utils.RegisterFunc(L, Utils.CLS_IDX, "__CastFrom", __CastFrom);
            
            Utils.EndClassRegister(typeof(UnityEngine.FontStyle), L, translator);
        }

        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int __CastFrom(RealStatePtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            // The conversion depends only on the Lua type of argument 1.
            LuaTypes lua_type = LuaAPI.lua_type(L, 1);
            if(lua_type == LuaTypes.LUA_TNUMBER)
            {
                // The integer is cast without checking it against the names, so a value outside
                // the four names is still pushed as a FontStyle.
                translator.PushUnityEngineFontStyle(L, (UnityEngine.FontStyle)LuaAPI.xlua_tointeger(L, 1));
            }
            else if(lua_type == LuaTypes.LUA_TSTRING)
            {
                // The names are tested one by one in this order, and the first exact match is
                // pushed.
                if(LuaAPI.xlua_is_eq_str(L, 1, "Normal"))
                {
                    translator.PushUnityEngineFontStyle(L, UnityEngine.FontStyle.Normal);
                }
                else if(LuaAPI.xlua_is_eq_str(L, 1, "Bold"))
                {
                    translator.PushUnityEngineFontStyle(L, UnityEngine.FontStyle.Bold);
                }
                else if(LuaAPI.xlua_is_eq_str(L, 1, "Italic"))
                {
                    translator.PushUnityEngineFontStyle(L, UnityEngine.FontStyle.Italic);
                }
                else if(LuaAPI.xlua_is_eq_str(L, 1, "BoldAndItalic"))
                {
                    translator.PushUnityEngineFontStyle(L, UnityEngine.FontStyle.BoldAndItalic);
                }
                else
                {
                    // A string that matches none of the four names raises a Lua error instead of
                    // returning a value.
                    return LuaAPI.luaL_error(L, "invalid string for UnityEngine.FontStyle!");
                }
            } 
            else
            {
                // Values that are not numbers or strings are rejected here, and the error message
                // includes the Lua type that was received.
                return LuaAPI.luaL_error(L, "invalid lua type for UnityEngine.FontStyle! Expect number or string, got + " + lua_type);
            }
            
            // Tells Lua that one result, the pushed FontStyle, is on the stack.
            return 1;
        }
    }
}
