/*
 * Makes BodyPart.BodyPartState usable from Lua. Registration gives the type no instance members
 * and a class table with READY, FREEZE, RELEASE and a __CastFrom function. __CastFrom takes its
 * first Lua argument, either an integer or one of those three names, and pushes the matching enum
 * value through the state's translator.
 */
using UnityEngine;
using XLua;
using LuaAPI = XLua.LuaDLL.Lua;
using RealStatePtr = System.IntPtr;


namespace XLua.CSObjectWrap
{
    public class BodyPartBodyPartStateWrap 
    {
        public static void __Register(RealStatePtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			Utils.BeginObjectRegister(typeof(global::BodyPart.BodyPartState), L, translator, 0, 0, 0, 0, -1);
			
			Utils.EndObjectRegister(typeof(global::BodyPart.BodyPartState), L, translator, null, null,
			    null, null, null);

		    // The count 4 matches the three constants plus __CastFrom; the fields must be set
		    // before EndClassRegister closes the table.
		    Utils.BeginClassRegister(typeof(global::BodyPart.BodyPartState), L, null, 4, 0, 0);
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "READY", global::BodyPart.BodyPartState.READY);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "FREEZE", global::BodyPart.BodyPartState.FREEZE);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "RELEASE", global::BodyPart.BodyPartState.RELEASE);
			
			
			
		    Utils.RegisterFunc(L, Utils.CLS_IDX, "__CastFrom", __CastFrom);
		    Utils.EndClassRegister(typeof(global::BodyPart.BodyPartState), L, translator);
        }
		
		
		/// <summary>
		/// Lets native Lua code call this static method on ahead-of-time compiled platforms.
		/// </summary>
		[MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int __CastFrom(RealStatePtr L)
        {
            ObjectTranslator translator  = ObjectTranslatorPool.Instance.Find(L);
			LuaTypes lua_type = LuaAPI.lua_type(L, 1);
			if(lua_type == LuaTypes.LUA_TNUMBER)
			{
			    // Any integer is accepted and cast directly, so 9 becomes (BodyPartState)9 even
			    // with no named member for it.
			    translator.PushBodyPartBodyPartState(L, (global::BodyPart.BodyPartState)LuaAPI.xlua_tointeger(L, 1));
			}
            else if(lua_type == LuaTypes.LUA_TSTRING)
            {
                // Names are tested in order and the first match wins; any other string reaches the
                // error branch.
                if(LuaAPI.xlua_is_eq_str(L, 1, "READY"))
                {
                    translator.PushBodyPartBodyPartState(L, global::BodyPart.BodyPartState.READY);
                }
                
                else if(LuaAPI.xlua_is_eq_str(L, 1, "FREEZE"))
                {
                    translator.PushBodyPartBodyPartState(L, global::BodyPart.BodyPartState.FREEZE);
                }
                
                else if(LuaAPI.xlua_is_eq_str(L, 1, "RELEASE"))
                {
                    translator.PushBodyPartBodyPartState(L, global::BodyPart.BodyPartState.RELEASE);
                }
                else
                {
                    return LuaAPI.luaL_error(L, "invalid string for BodyPart.BodyPartState!");
                }
                
            }
			else
			{
				// Nil, booleans, tables and other non-number, non-string arguments end up here as
				// a Lua error.
				return LuaAPI.luaL_error(L, "invalid lua type for BodyPart.BodyPartState! Expect number or string, got + " + lua_type);
			}
			
			// Reached only after one of the push branches, so exactly one value is returned to
			// Lua.
			return 1;
        }
        
		
		
    }
}
