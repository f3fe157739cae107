/*
 * Exposes NicerOutline components to Lua through xLua. __Register fills the instance metatable and
 * the class table, and each static callback below runs when Lua code touches the matching member.
 * Every callback finds the ObjectTranslator for the Lua state and reads the target object from
 * stack slot 1 and any argument from slot 2. It then either pushes one result and returns 1, or
 * returns 0 after a call or assignment. A C# exception thrown on the way is caught and raised as a
 * Lua error carrying the exception text.
 */
using RealStatePtr = System.IntPtr;
using System;
using XLua;
using XLua.LuaDLL;
using UnityEngine.UI;
using UnityEngine;

namespace XLua.CSObjectWrap
{
    public class UnityEngineUIExtensionsNicerOutlineWrap
    {
        public static void __Register(RealStatePtr L)
        {
			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            System.Type type = typeof(UnityEngine.UI.Extensions.NicerOutline);
			// The counts 1, 3 and 3 line up with the one method, three getters and three setters
			// registered before EndObjectRegister. Adding or removing a registration here means
			// changing them as well.
			Utils.BeginObjectRegister(type, L, translator, 0, 1, 3, 3);
			
			// A Lua call such as obj:ModifyMesh(vh) dispatches to _m_ModifyMesh.
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "ModifyMesh", _m_ModifyMesh);
			
			// Getters and setters share property names: reading obj.effectColor goes through the
			// getter table, and assigning to it goes through the setter table.
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "effectColor", _g_get_effectColor);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "effectDistance", _g_get_effectDistance);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "useGraphicAlpha", _g_get_useGraphicAlpha);
            
			Utils.RegisterFunc(L, Utils.SETTER_IDX, "effectColor", _s_set_effectColor);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "effectDistance", _s_set_effectDistance);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "useGraphicAlpha", _s_set_useGraphicAlpha);
            
			Utils.EndObjectRegister(type, L, translator, null, null,
			    null, null, null);

		    // Installs __CreateInstance as the constructor for the class table; no static members
		    // are added between the begin and end calls.
		    Utils.BeginClassRegister(type, L, __CreateInstance, 1, 0, 0);
			
			
            Utils.EndClassRegister(type, L, translator);
        }
        
		
		
		
		[MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int __CreateInstance(RealStatePtr L)
        {
            
			try {
				ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				// A count of 1 means only the value in slot 1 is on the stack, so no constructor
				// arguments were passed. Any other count skips construction and reaches the
				// invalid-arguments error below.
				if(LuaDLL.Lua.lua_gettop(L) == 1)
				{
					
					UnityEngine.UI.Extensions.NicerOutline gen_ret = new UnityEngine.UI.Extensions.NicerOutline();
					translator.Push(L, gen_ret);
                    
					// One result: the new object pushed onto the Lua stack.
					return 1;
				}
				
			}
			catch(System.Exception gen_e) {
				return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
			}
            return LuaDLL.Lua.luaL_error(L, "invalid arguments to UnityEngine.UI.Extensions.NicerOutline constructor!");
            
        }
        
		[MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _m_ModifyMesh(RealStatePtr L)
        {
            try {
            
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			
                // Slot 1 holds the receiver. If it is not a NicerOutline, the cast throws and the
                // catch turns that into a Lua error.
                UnityEngine.UI.Extensions.NicerOutline gen_to_be_invoked = (UnityEngine.UI.Extensions.NicerOutline)translator.FastGetCSObj(L, 1);
            
                
                {
                    // The argument in slot 2 is fetched as a VertexHelper and passed straight to
                    // ModifyMesh.
                    UnityEngine.UI.VertexHelper toFill = (UnityEngine.UI.VertexHelper)translator.GetObject(L, 2, typeof(UnityEngine.UI.VertexHelper));
                    
                    gen_to_be_invoked.ModifyMesh( toFill );
                    
                    
                    
                    // ModifyMesh returns nothing, so the callback reports no Lua results.
                    return 0;
                }
                
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_effectColor(RealStatePtr L)
        {
			try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			
			    UnityEngine.UI.Extensions.NicerOutline gen_to_be_invoked = (UnityEngine.UI.Extensions.NicerOutline)translator.FastGetCSObj(L, 1);
                // Color and Vector2 values go through the translator's type-specific push helpers
                // rather than the generic Push.
                translator.PushUnityEngineColor(L, gen_to_be_invoked.effectColor);
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            // Reached only when no exception was thrown; the single result is the pushed colour.
            return 1;
        }
        
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_effectDistance(RealStatePtr L)
        {
			try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			
			    UnityEngine.UI.Extensions.NicerOutline gen_to_be_invoked = (UnityEngine.UI.Extensions.NicerOutline)translator.FastGetCSObj(L, 1);
                translator.PushUnityEngineVector2(L, gen_to_be_invoked.effectDistance);
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_useGraphicAlpha(RealStatePtr L)
        {
			try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			
			    UnityEngine.UI.Extensions.NicerOutline gen_to_be_invoked = (UnityEngine.UI.Extensions.NicerOutline)translator.FastGetCSObj(L, 1);
                // Pushed as a native Lua boolean, not wrapped as an object.
                LuaDLL.Lua.lua_pushboolean(L, gen_to_be_invoked.useGraphicAlpha);
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_effectColor(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			
			    UnityEngine.UI.Extensions.NicerOutline gen_to_be_invoked = (UnityEngine.UI.Extensions.NicerOutline)translator.FastGetCSObj(L, 1);
                // Reads slot 2 as a Color; this is the right-hand side of a Lua assignment such as
                // obj.effectColor = c.
                UnityEngine.Color gen_value;translator.Get(L, 2, out gen_value);
				gen_to_be_invoked.effectColor = gen_value;
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            // Setters leave no results on the stack.
            return 0;
        }
        
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_effectDistance(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			
			    UnityEngine.UI.Extensions.NicerOutline gen_to_be_invoked = (UnityEngine.UI.Extensions.NicerOutline)translator.FastGetCSObj(L, 1);
                // Slot 2 must convert to a Vector2. If the conversion throws, the catch reports
                // it, and effectDistance keeps its old value.
                UnityEngine.Vector2 gen_value;translator.Get(L, 2, out gen_value);
				gen_to_be_invoked.effectDistance = gen_value;
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_useGraphicAlpha(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			
			    UnityEngine.UI.Extensions.NicerOutline gen_to_be_invoked = (UnityEngine.UI.Extensions.NicerOutline)translator.FastGetCSObj(L, 1);
                // Uses Lua truthiness: nil and false give false, and any other value gives true.
                // For example, obj.useGraphicAlpha = 0 turns the flag on.
                bool gen_value = LuaDLL.Lua.lua_toboolean(L, 2);
				gen_to_be_invoked.useGraphicAlpha = gen_value;
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
	}
}
