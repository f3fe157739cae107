/*
 * Exposes TransformUtil's static helpers to Lua through xLua. __Register gives TransformUtil an
 * instance side with no members, and a class table holding a constructor callback plus
 * TravelNodeFirstStop, Foreach and FindNode. Each callback reads its arguments from fixed Lua
 * stack slots, calls the C# method and pushes one result. Every callback catches C# exceptions and
 * raises them as Lua errors, so none crosses the native boundary.
 */
using System;
using UnityEngine;

using XLua;
using LuaAPI = XLua.LuaDLL.Lua;
using RealStatePtr = System.IntPtr;
using LuaCSFunction = XLua.LuaDLL.lua_CSFunction;

namespace XLua.CSObjectWrap
{
    public class TransformUtilWrap
    {
        public static void __Register(RealStatePtr L)
        {
			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			// Zero counts and null entries give instances no methods, getters or setters, so an
			// instance made from Lua exposes no callable members.
			Utils.BeginObjectRegister(typeof(TransformUtil), L, translator, 0, 0, 0, 0, -1);
			Utils.EndObjectRegister(typeof(TransformUtil), L, translator, null, null, null, null, null);
		    
			// __CreateInstance is passed here so that calling the class table from Lua reaches the
			// constructor callback below.
			Utils.BeginClassRegister(typeof(TransformUtil), L, __CreateInstance, 4, 0, 0);
			Utils.RegisterFunc(L, Utils.CLS_IDX, "TravelNodeFirstStop", _m_TravelNodeFirstStop_xlua_st_);
			Utils.RegisterFunc(L, Utils.CLS_IDX, "Foreach", _m_Foreach_xlua_st_);
			Utils.RegisterFunc(L, Utils.CLS_IDX, "FindNode", _m_FindNode_xlua_st_);
            Utils.EndClassRegister(typeof(TransformUtil), L, translator);
        }

        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int __CreateInstance(RealStatePtr L)
        {
            
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                int gen_param_count = LuaAPI.lua_gettop(L);
                
                // Only a stack holding exactly one value builds an instance. Any other count skips
                // past the try block to the invalid-arguments error.
                if(gen_param_count == 1)
                {
                    TransformUtil gen_ret = new TransformUtil();
                    translator.Push(L, gen_ret);
                    return 1;
                }
                
            }
            catch(Exception gen_e) {
                // The exception is concatenated through its ToString, so the Lua error text
                // carries the exception type, message and stack trace.
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return LuaAPI.luaL_error(L, "invalid arguments to TransformUtil constructor!");
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _m_TravelNodeFirstStop_xlua_st_(RealStatePtr L)
        {
            try {
            
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // These are static calls, so the arguments start at slot 1 with no self object.
                // Slot 1 must convert to a Transform and slot 2 to an ON_WALK delegate built from
                // a Lua function.
                UnityEngine.Transform _target = (UnityEngine.Transform)translator.GetObject(L, 1, typeof(UnityEngine.Transform));
                TransformUtil.ON_WALK _fun = translator.GetDelegate<TransformUtil.ON_WALK>(L, 2);
                
                bool gen_ret = TransformUtil.TravelNodeFirstStop( _target, _fun );
                // The boolean from the C# call is pushed as a Lua boolean. Returning 1 tells Lua
                // how many results are on the stack.
                LuaAPI.lua_pushboolean(L, gen_ret);
                return 1;
                
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _m_Foreach_xlua_st_(RealStatePtr L)
        {
            try {
            
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // Same slot layout as TravelNodeFirstStop: the Transform comes from slot 1 and the
                // ON_WALK callback from slot 2.
                UnityEngine.Transform _target = (UnityEngine.Transform)translator.GetObject(L, 1, typeof(UnityEngine.Transform));
                TransformUtil.ON_WALK _fun = translator.GetDelegate<TransformUtil.ON_WALK>(L, 2);
                
                bool gen_ret = TransformUtil.Foreach( _target, _fun );
                LuaAPI.lua_pushboolean(L, gen_ret);
                return 1;
                
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _m_FindNode_xlua_st_(RealStatePtr L)
        {
            try {
            
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                UnityEngine.Transform _target = (UnityEngine.Transform)translator.GetObject(L, 1, typeof(UnityEngine.Transform));
                // lua_tostring reads slot 2 as text, so a Lua number given here is passed to
                // FindNode as its string form.
                string _name = LuaAPI.lua_tostring(L, 2);
                
                UnityEngine.Transform gen_ret = TransformUtil.FindNode( _target, _name );
                // The Transform found by FindNode is handed back to Lua through the translator as
                // the single result.
                translator.Push(L, gen_ret);
                return 1;
                
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
    }
}
