/*
 * Makes the GeometryMeshRenderer.GeometryType enum usable from Lua under xLua. __Register leaves
 * the object table empty. It places the four members, CIRCLE, RECT, CENTER_RECT and SECTOR, as
 * constants on the class table, then adds __CastFrom. __CastFrom converts Lua argument 1, either a
 * number or one of those names, into an enum value and pushes it. Other input raises a Lua error.
 * Each method looks up the translator for the Lua state it is given, so registration and
 * conversion share that state's translator.
 */
using LuaAPI = XLua.LuaDLL.Lua;
using RealStatePtr = System.IntPtr;
using LuaCSFunction = XLua.LuaDLL.lua_CSFunction;

using System;
using UnityEngine;
using XLua;
namespace XLua.CSObjectWrap
{
    public class GeometryMeshRendererGeometryTypeWrap 
    {
        public static void __Register(RealStatePtr L)
        {
			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			System.Type type = typeof(GeometryMeshRenderer.GeometryType);
			// All counts are zero because enum values expose no methods, fields or properties to
			// Lua.
			Utils.BeginObjectRegister(type, L, translator, 0, 0, 0, 0);

			Utils.EndObjectRegister(type, L, translator, null, null, 
			    null, null, null);

		    // Five slots: four member constants and the __CastFrom function.
		    Utils.BeginClassRegister(type, L, null, 5, 0, 0);
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "CIRCLE", GeometryMeshRenderer.GeometryType.CIRCLE);
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "RECT", GeometryMeshRenderer.GeometryType.RECT);
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "CENTER_RECT", GeometryMeshRenderer.GeometryType.CENTER_RECT);
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "SECTOR", GeometryMeshRenderer.GeometryType.SECTOR);
			
            
			// Registered last on the class table, next to the constants.
			Utils.RegisterFunc(L, Utils.CLS_IDX, "__CastFrom", __CastFrom);
            Utils.EndClassRegister(type, L, translator);
        }

        /// <summary>
        /// Called from native Lua, so it must stay static and carry this attribute for AOT builds.
        /// The int result is the number of Lua return values.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int __CastFrom(RealStatePtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            LuaTypes lua_type = LuaAPI.lua_type(L, 1);
            
            if(lua_type == LuaTypes.LUA_TNUMBER)
            {
                // No range check happens here: a C# enum cast keeps any integer. A number that
                // matches a member's value yields that member, and other numbers pass through as
                // unnamed values.
                translator.PushGeometryMeshRendererGeometryType(L, (GeometryMeshRenderer.GeometryType)LuaAPI.xlua_tointeger(L, 1));
            }
            else if(lua_type == LuaTypes.LUA_TSTRING)
            {
                // Each name is checked in sequence, and the first match decides the pushed value.
                if (LuaAPI.xlua_is_eq_str(L, 1, "CIRCLE"))
                {
                    translator.PushGeometryMeshRendererGeometryType(L, GeometryMeshRenderer.GeometryType.CIRCLE);
                }
                else if (LuaAPI.xlua_is_eq_str(L, 1, "RECT"))
                {
                    translator.PushGeometryMeshRendererGeometryType(L, GeometryMeshRenderer.GeometryType.RECT);
                }
                else if (LuaAPI.xlua_is_eq_str(L, 1, "CENTER_RECT"))
                {
                    translator.PushGeometryMeshRendererGeometryType(L, GeometryMeshRenderer.GeometryType.CENTER_RECT);
                }
                else if (LuaAPI.xlua_is_eq_str(L, 1, "SECTOR"))
                {
                    translator.PushGeometryMeshRendererGeometryType(L, GeometryMeshRenderer.GeometryType.SECTOR);
                }
                else{
                    // A string naming no member ends here, with a Lua error raised by luaL_error
                    // rather than a return value.
                    return LuaAPI.luaL_error(L, "invalid string for GeometryMeshRenderer.GeometryType!");
                }
            }
            else
            {
                return LuaAPI.luaL_error(L, "invalid lua type for GeometryMeshRenderer.GeometryType! Expect number or string, got + " + lua_type);
            }
            // A successful conversion always leaves exactly one value for Lua.
            return 1;
        }
    }
}
