/*
 * Exposes the UnityEngine.Resolution struct to Lua. __Register gives instances a ToString method
 * plus width, height and refreshRate getters and setters, then registers a class table whose
 * constructor is __CreateInstance. Each callback looks up the ObjectTranslator for the Lua state
 * and copies the struct from stack slot 1 into a local variable. Because Resolution is a value
 * type, any callback that changes the copy must write it back with translator.Update, or the
 * Lua-side value keeps its old fields. C# exceptions are turned into Lua errors.
 */
using UnityEngine;
using System;

namespace XLua.CSObjectWrap
{
    public class UnityEngineResolutionWrap
    {
        public static void __Register(IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            System.Type type = typeof(UnityEngine.Resolution);
            // The counts here agree with the registrations below: one method, three getters and
            // three setters. Adding or removing a RegisterFunc call means changing these numbers
            // to match.
            Utils.BeginObjectRegister(type, L, translator, 0, 1, 3, 3, -1);
            
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "ToString", _m_ToString);
            
            
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "width", _g_get_width);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "height", _g_get_height);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "refreshRate", _g_get_refreshRate);
            
			
			Utils.RegisterFunc(L, Utils.SETTER_IDX, "width", _s_set_width);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "height", _s_set_height);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "refreshRate", _s_set_refreshRate);
            
			Utils.EndObjectRegister(type, L, translator, null, null,
			    null, null, null);

		    // Only the constructor is supplied to the class table; no static members are
		    // registered between this call and EndClassRegister.
		    Utils.BeginClassRegister(type, L, __CreateInstance, 1, 0, 0);
			
			Utils.EndClassRegister(type, L, translator);
        }

        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int __CreateInstance(IntPtr L)
        {
            
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // Only a stack of exactly one value is accepted. Any other count, such as a call
                // with arguments, skips the push and reaches the invalid-arguments error below.
                if(LuaDLL.Lua.lua_gettop(L) == 1)
                {
                    // A default-constructed Resolution is pushed, so width, height and refreshRate
                    // all start at zero.
                    translator.Push(L, new UnityEngine.Resolution());
                    return 1;
                }
                
            }
            catch(Exception e)
            {
                // luaL_error raises the Lua error itself; the returned int only satisfies the
                // callback signature.
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }
            return LuaDLL.Lua.luaL_error(L, "invalid arguments to UnityEngine.Resolution constructor!");
            
        }
        
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_ToString(IntPtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
                // Slot 1 is the receiver. Get copies the struct out, so work below is done on a
                // local value.
                UnityEngine.Resolution gen_to_be_invoked;translator.Get<UnityEngine.Resolution>(L, 1, out gen_to_be_invoked);
            
            
			
                {
                    
                    string gen_ret = gen_to_be_invoked.ToString(  );
                    LuaDLL.Lua.lua_pushstring(L, gen_ret);
                    // The unchanged copy is written back to slot 1 before returning the single
                    // string result.
                    translator.Update(L, 1, gen_to_be_invoked);
                    return 1;
                }
                
                
            
            }
            catch(Exception e)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }
            
        }
        
        
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_width(IntPtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
                UnityEngine.Resolution gen_to_be_invoked;translator.Get<UnityEngine.Resolution>(L, 1, out gen_to_be_invoked);
                // The field is pushed as a Lua integer, and the method reports one return value.
                LuaDLL.Lua.xlua_pushinteger(L, gen_to_be_invoked.width);
            } catch(Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_height(IntPtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
                UnityEngine.Resolution gen_to_be_invoked;translator.Get<UnityEngine.Resolution>(L, 1, out gen_to_be_invoked);
                // Same pattern as the width getter: read slot 1, push height, return 1.
                LuaDLL.Lua.xlua_pushinteger(L, gen_to_be_invoked.height);
            } catch(Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_refreshRate(IntPtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
                UnityEngine.Resolution gen_to_be_invoked;translator.Get<UnityEngine.Resolution>(L, 1, out gen_to_be_invoked);
                // refreshRate is pushed as an integer read from the local copy of slot 1.
                LuaDLL.Lua.xlua_pushinteger(L, gen_to_be_invoked.refreshRate);
            } catch(Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        
        
        
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_width(IntPtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
                UnityEngine.Resolution gen_to_be_invoked;translator.Get<UnityEngine.Resolution>(L, 1, out gen_to_be_invoked);
                // Slot 2 holds the value assigned in Lua, for example 1920 for `r.width = 1920`.
                // Update then stores the changed copy back into slot 1; without it, the assignment
                // would be lost.
                gen_to_be_invoked.width = LuaDLL.Lua.xlua_tointeger(L, 2);translator.Update(L, 1, gen_to_be_invoked);
            } catch(Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            // Setters return zero results to Lua.
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_height(IntPtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
                UnityEngine.Resolution gen_to_be_invoked;translator.Get<UnityEngine.Resolution>(L, 1, out gen_to_be_invoked);
                // The height is changed on the local copy and written back to slot 1 through
                // Update, just as the width setter does.
                gen_to_be_invoked.height = LuaDLL.Lua.xlua_tointeger(L, 2);translator.Update(L, 1, gen_to_be_invoked);
            } catch(Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_refreshRate(IntPtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
                UnityEngine.Resolution gen_to_be_invoked;translator.Get<UnityEngine.Resolution>(L, 1, out gen_to_be_invoked);
                // The new refreshRate comes from slot 2 as an integer. The changed copy is pushed
                // back into slot 1 so later reads in Lua see it.
                gen_to_be_invoked.refreshRate = LuaDLL.Lua.xlua_tointeger(L, 2);translator.Update(L, 1, gen_to_be_invoked);
            } catch(Exception gen_e) {
                // Errors from Get, xlua_tointeger or Update end up here and are reported as Lua
                // errors carrying the exception text.
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
		
		
		
    }
}
