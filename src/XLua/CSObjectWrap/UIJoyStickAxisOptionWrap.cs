/*
 * Lets Lua code read and build UIJoyStick.AxisOption values. __Register publishes Both,
 * OnlyHorizontal and OnlyVertical plus a __CastFrom converter on the type's class table.
 * __CastFrom reads argument 1: a number is cast straight to the enum, a string must equal one of
 * the three names, and anything else raises a Lua error; on success the value is pushed via the
 * translator found for that Lua state.
 */
using UnityEngine;
using XLua;
using LuaAPI = XLua.LuaDLL.Lua;
using RealStatePtr = System.IntPtr;


namespace XLua.CSObjectWrap
{
    public class UIJoyStickAxisOptionWrap 
    {
        public static void __Register(RealStatePtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			// All zero counts mean AxisOption values expose no instance methods or properties to
			// Lua.
			Utils.BeginObjectRegister(typeof(global::UIJoyStick.AxisOption), L, translator, 0, 0, 0, 0, -1);
			
			Utils.EndObjectRegister(typeof(global::UIJoyStick.AxisOption), L, translator, null, null,
			    null, null, null);

		    // The count 4 matches the three constants plus __CastFrom registered below.
		    Utils.BeginClassRegister(typeof(global::UIJoyStick.AxisOption), L, null, 4, 0, 0);
			// CLS_IDX addresses the class table left on the stack by BeginClassRegister, so nothing may
			// be pushed between these calls.
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "Both", global::UIJoyStick.AxisOption.Both);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "OnlyHorizontal", global::UIJoyStick.AxisOption.OnlyHorizontal);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "OnlyVertical", global::UIJoyStick.AxisOption.OnlyVertical);
			
			
			
		    Utils.RegisterFunc(L, Utils.CLS_IDX, "__CastFrom", __CastFrom);
		    Utils.EndClassRegister(typeof(global::UIJoyStick.AxisOption), L, translator);
        }
		
		
		/// <summary>
		/// Marks this static method as a native callback so Lua can invoke it on ahead-of-time
		/// compiled platforms.
		/// </summary>
		[MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int __CastFrom(RealStatePtr L)
        {
            ObjectTranslator translator  = ObjectTranslatorPool.Instance.Find(L);
			LuaTypes lua_type = LuaAPI.lua_type(L, 1);
			if(lua_type == LuaTypes.LUA_TNUMBER)
			{
			    // No range check is made: 5 becomes (AxisOption)5 whether or not a member has that
			    // value.
			    translator.PushUIJoyStickAxisOption(L, (global::UIJoyStick.AxisOption)LuaAPI.xlua_tointeger(L, 1));
			}
            else if(lua_type == LuaTypes.LUA_TSTRING)
            {
                // Each name is compared against argument 1 in turn; a string that matches none
                // falls through to the error.
                if(LuaAPI.xlua_is_eq_str(L, 1, "Both"))
                {
                    translator.PushUIJoyStickAxisOption(L, global::UIJoyStick.AxisOption.Both);
                }
                
                else if(LuaAPI.xlua_is_eq_str(L, 1, "OnlyHorizontal"))
                {
                    translator.PushUIJoyStickAxisOption(L, global::UIJoyStick.AxisOption.OnlyHorizontal);
                }
                
                else if(LuaAPI.xlua_is_eq_str(L, 1, "OnlyVertical"))
                {
                    translator.PushUIJoyStickAxisOption(L, global::UIJoyStick.AxisOption.OnlyVertical);
                }
                else
                {
                    return LuaAPI.luaL_error(L, "invalid string for UIJoyStick.AxisOption!");
                }
                
            }
			else
			{
				// Tables, nil, booleans and other unsupported argument types stop here with a Lua
				// error naming the type received.
				return LuaAPI.luaL_error(L, "invalid lua type for UIJoyStick.AxisOption! Expect number or string, got + " + lua_type);
			}
			
			// The single pushed enum value is the function's one return value.
			return 1;
        }
        
		
		
    }
}
