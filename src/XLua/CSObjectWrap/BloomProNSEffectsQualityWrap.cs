/*
 * Exposes the BloomProNS.EffectsQuality enum to Lua through xLua. __Register runs per Lua state.
 * It gives the type an empty object table, then fills the class table with the four named values
 * and a __CastFrom function. __CastFrom turns a Lua number or member name into an enum value
 * pushed back to Lua, and raises a Lua error for anything else. Both methods fetch the translator
 * bound to the same Lua state, so values they push belong to that state.
 */
using LuaAPI = XLua.LuaDLL.Lua;
using RealStatePtr = System.IntPtr;
using LuaCSFunction = XLua.LuaDLL.lua_CSFunction;

using System;
using UnityEngine;
using XLua;
namespace XLua.CSObjectWrap
{
    public class BloomProNSEffectsQualityWrap 
    {
        public static void __Register(RealStatePtr L)
        {
			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			System.Type type = typeof(BloomProNS.EffectsQuality);
			// The four zeros mean enum values carry no instance methods, getters or setters on the
			// Lua side, so the object part is only opened and closed.
			Utils.BeginObjectRegister(type, L, translator, 0, 0, 0, 0);

			Utils.EndObjectRegister(type, L, translator, null, null, 
			    null, null, null);

		    // The count of five covers the four values plus __CastFrom registered below. No
		    // creator function is passed here.
		    Utils.BeginClassRegister(type, L, null, 5, 0, 0);
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "High", BloomProNS.EffectsQuality.High);
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "Normal", BloomProNS.EffectsQuality.Normal);
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "Fast", BloomProNS.EffectsQuality.Fast);
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "Fastest", BloomProNS.EffectsQuality.Fastest);
			
            
			// Added after the constants so Lua code can call it on the class table to convert a
			// raw number or a name into this enum.
			Utils.RegisterFunc(L, Utils.CLS_IDX, "__CastFrom", __CastFrom);
            Utils.EndClassRegister(type, L, translator);
        }

        /// <summary>
        /// The attribute lets this static method be handed to native Lua as a callback under AOT
        /// builds. It reads Lua argument 1 and returns how many values it pushed.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int __CastFrom(RealStatePtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            LuaTypes lua_type = LuaAPI.lua_type(L, 1);
            
            if(lua_type == LuaTypes.LUA_TNUMBER)
            {
                // The integer is cast without checking that it names a member, since a C# enum
                // accepts any value of its underlying type. A number equal to a member's value
                // yields that member, and any other number still yields an unnamed value.
                translator.PushBloomProNSEffectsQuality(L, (BloomProNS.EffectsQuality)LuaAPI.xlua_tointeger(L, 1));
            }
            else if(lua_type == LuaTypes.LUA_TSTRING)
            {
                // Candidate names are tested in turn, and the first that matches is pushed.
                if (LuaAPI.xlua_is_eq_str(L, 1, "High"))
                {
                    translator.PushBloomProNSEffectsQuality(L, BloomProNS.EffectsQuality.High);
                }
                else if (LuaAPI.xlua_is_eq_str(L, 1, "Normal"))
                {
                    translator.PushBloomProNSEffectsQuality(L, BloomProNS.EffectsQuality.Normal);
                }
                else if (LuaAPI.xlua_is_eq_str(L, 1, "Fast"))
                {
                    translator.PushBloomProNSEffectsQuality(L, BloomProNS.EffectsQuality.Fast);
                }
                else if (LuaAPI.xlua_is_eq_str(L, 1, "Fastest"))
                {
                    translator.PushBloomProNSEffectsQuality(L, BloomProNS.EffectsQuality.Fastest);
                }
                else{
                    // luaL_error raises a Lua error with this message, so no value reaches the
                    // caller.
                    return LuaAPI.luaL_error(L, "invalid string for BloomProNS.EffectsQuality!");
                }
            }
            else
            {
                return LuaAPI.luaL_error(L, "invalid lua type for BloomProNS.EffectsQuality! Expect number or string, got + " + lua_type);
            }
            // One value, the pushed enum, is handed back to Lua.
            return 1;
        }
    }
}
