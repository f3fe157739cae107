/*
 * Makes GUIScrollRect.ScrollRectEvent constructible from Lua through xLua. __Register adds no
 * instance methods, getters or setters (all four counts are 0) and only installs __CreateInstance
 * on the class table.
 */
using RealStatePtr = System.IntPtr;
using System;
using XLua;
using XLua.LuaDLL;
using UnityEngine.UI;
using UnityEngine;

namespace XLua.CSObjectWrap
{
    public class UnityEngineUIGUIScrollRectScrollRectEventWrap
    {
        public static void __Register(RealStatePtr L)
        {
			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            System.Type type = typeof(UnityEngine.UI.GUIScrollRect.ScrollRectEvent);
			Utils.BeginObjectRegister(type, L, translator, 0, 0, 0, 0);
			
			
			
			Utils.EndObjectRegister(type, L, translator, null, null,
			    null, null, null);

		    Utils.BeginClassRegister(type, L, __CreateInstance, 1, 0, 0);
			
			
            Utils.EndClassRegister(type, L, translator);
        }
        
		
		
		
		[MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int __CreateInstance(RealStatePtr L)
        {
            
			try {
				ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				// Construction succeeds only when slot 1 is the sole stack value, that is, when no
				// arguments were given. Otherwise the call falls through to the invalid-arguments
				// error.
				if(LuaDLL.Lua.lua_gettop(L) == 1)
				{
					
					UnityEngine.UI.GUIScrollRect.ScrollRectEvent gen_ret = new UnityEngine.UI.GUIScrollRect.ScrollRectEvent();
					translator.Push(L, gen_ret);
                    
					return 1;
				}
				
			}
			catch(System.Exception gen_e) {
				// Exceptions from the constructor or from the push become a Lua error carrying the
				// exception text.
				return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
			}
            return LuaDLL.Lua.luaL_error(L, "invalid arguments to UnityEngine.UI.GUIScrollRect.ScrollRectEvent constructor!");
            
        }
        
		
        
		
        
		
        
        
        
		
        
		
        
		
        
		
        
        
        
		
		
		
		
		
	}
}
