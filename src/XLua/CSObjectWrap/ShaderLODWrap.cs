/*
 * Publishes the ShaderLOD enum to Lua via xLua. __Register gives the type no instance members. It
 * registers its six levels, from Fastest to Fantastic, as class constants, along with a __CastFrom
 * converter. __CastFrom accepts either a Lua number or one of those six names and pushes the
 * matching ShaderLOD. Any other string or Lua type raises a Lua error. Both methods resolve the
 * translator from the Lua state passed in, so one translator serves registration and conversion
 * for that state.
 */
using LuaAPI = XLua.LuaDLL.Lua;
using RealStatePtr = System.IntPtr;
using LuaCSFunction = XLua.LuaDLL.lua_CSFunction;

using System;
using UnityEngine;
using XLua;
namespace XLua.CSObjectWrap
{
    public class ShaderLODWrap 
    {
        public static void __Register(RealStatePtr L)
        {
			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			System.Type type = typeof(ShaderLOD);
			// Zero instance methods, fields, getters and setters: a ShaderLOD value in Lua carries
			// no members of its own.
			Utils.BeginObjectRegister(type, L, translator, 0, 0, 0, 0);

			Utils.EndObjectRegister(type, L, translator, null, null, 
			    null, null, null);

		    // Seven entries are reserved: the six level constants plus __CastFrom.
		    Utils.BeginClassRegister(type, L, null, 7, 0, 0);
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "Fastest", ShaderLOD.Fastest);
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "Fast", ShaderLOD.Fast);
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "Simple", ShaderLOD.Simple);
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "Good", ShaderLOD.Good);
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "Beautiful", ShaderLOD.Beautiful);
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "Fantastic", ShaderLOD.Fantastic);
			
            
			// Gives Lua code a way to turn a stored number or a name back into a ShaderLOD.
			Utils.RegisterFunc(L, Utils.CLS_IDX, "__CastFrom", __CastFrom);
            Utils.EndClassRegister(type, L, translator);
        }

        /// <summary>
        /// The callback attribute is what lets native Lua invoke this static method under AOT
        /// compilation. The return value counts the values pushed.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int __CastFrom(RealStatePtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            LuaTypes lua_type = LuaAPI.lua_type(L, 1);
            
            if(lua_type == LuaTypes.LUA_TNUMBER)
            {
                // The cast takes the integer as-is: a C# enum holds any underlying value. A number
                // equal to a member's value gives that member, and any other number gives an
                // unnamed ShaderLOD without error.
                translator.PushShaderLOD(L, (ShaderLOD)LuaAPI.xlua_tointeger(L, 1));
            }
            else if(lua_type == LuaTypes.LUA_TSTRING)
            {
                // The six names are compared one after another, and the first match is pushed.
                if (LuaAPI.xlua_is_eq_str(L, 1, "Fastest"))
                {
                    translator.PushShaderLOD(L, ShaderLOD.Fastest);
                }
                else if (LuaAPI.xlua_is_eq_str(L, 1, "Fast"))
                {
                    translator.PushShaderLOD(L, ShaderLOD.Fast);
                }
                else if (LuaAPI.xlua_is_eq_str(L, 1, "Simple"))
                {
                    translator.PushShaderLOD(L, ShaderLOD.Simple);
                }
                else if (LuaAPI.xlua_is_eq_str(L, 1, "Good"))
                {
                    translator.PushShaderLOD(L, ShaderLOD.Good);
                }
                else if (LuaAPI.xlua_is_eq_str(L, 1, "Beautiful"))
                {
                    translator.PushShaderLOD(L, ShaderLOD.Beautiful);
                }
                else if (LuaAPI.xlua_is_eq_str(L, 1, "Fantastic"))
                {
                    translator.PushShaderLOD(L, ShaderLOD.Fantastic);
                }
                else{
                    // Unknown names raise a Lua error here. luaL_error produces the error, so
                    // nothing is pushed.
                    return LuaAPI.luaL_error(L, "invalid string for ShaderLOD!");
                }
            }
            else
            {
                return LuaAPI.luaL_error(L, "invalid lua type for ShaderLOD! Expect number or string, got + " + lua_type);
            }
            // One result, the converted ShaderLOD, goes back to Lua.
            return 1;
        }
    }
}
