/*
 * Exposes the BaseUnitProxy.State enum to Lua as a class table holding its named values and a
 * __CastFrom converter. __Register builds that table for one Lua state, and Lua code then calls
 * __CastFrom to turn a number or a member name into an enum value, which is pushed through the
 * translator bound to the same state.
 */
using UnityEngine;
using XLua;
using LuaAPI = XLua.LuaDLL.Lua;
using RealStatePtr = System.IntPtr;


namespace XLua.CSObjectWrap
{
    public class BaseUnitProxyStateWrap 
    {
        public static void __Register(RealStatePtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			// The zero counts register no instance methods, getters, setters or meta entries, so
			// State values get no members of their own here.
			Utils.BeginObjectRegister(typeof(global::BaseUnitProxy.State), L, translator, 0, 0, 0, 0, -1);
			
			Utils.EndObjectRegister(typeof(global::BaseUnitProxy.State), L, translator, null, null,
			    null, null, null);

		    // The count 3 matches the fields set below: two constants plus __CastFrom.
		    Utils.BeginClassRegister(typeof(global::BaseUnitProxy.State), L, null, 3, 0, 0);
			// CLS_IDX relies on the stack layout BeginClassRegister leaves, so push nothing
			// before EndClassRegister.
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ACTIVE", global::BaseUnitProxy.State.ACTIVE);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "DEACTIVE", global::BaseUnitProxy.State.DEACTIVE);
			
			
			
		    Utils.RegisterFunc(L, Utils.CLS_IDX, "__CastFrom", __CastFrom);
		    Utils.EndClassRegister(typeof(global::BaseUnitProxy.State), L, translator);
        }
		
		
		[MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int __CastFrom(RealStatePtr L)
        {
            ObjectTranslator translator  = ObjectTranslatorPool.Instance.Find(L);
			LuaTypes lua_type = LuaAPI.lua_type(L, 1);
			if(lua_type == LuaTypes.LUA_TNUMBER)
			{
			    // A number is cast without a range check, so 7 yields (State)7 even when no member
			    // has that value.
			    translator.PushBaseUnitProxyState(L, (global::BaseUnitProxy.State)LuaAPI.xlua_tointeger(L, 1));
			}
            else if(lua_type == LuaTypes.LUA_TSTRING)
            {
                if(LuaAPI.xlua_is_eq_str(L, 1, "ACTIVE"))
                {
                    translator.PushBaseUnitProxyState(L, global::BaseUnitProxy.State.ACTIVE);
                }
                
                else if(LuaAPI.xlua_is_eq_str(L, 1, "DEACTIVE"))
                {
                    translator.PushBaseUnitProxyState(L, global::BaseUnitProxy.State.DEACTIVE);
                }
                else
                {
                    return LuaAPI.luaL_error(L, "invalid string for BaseUnitProxy.State!");
                }
                
            }
			else
			{
				return LuaAPI.luaL_error(L, "invalid lua type for BaseUnitProxy.State! Expect number or string, got + " + lua_type);
			}
			
			// One result, the pushed enum value, is left on the Lua stack.
			return 1;
        }
        
		
		
    }
}
