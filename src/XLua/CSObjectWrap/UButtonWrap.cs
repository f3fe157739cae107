/*
 * Lets Lua scripts drive a UButton: forwarding pointer events, managing click listeners, and
 * reading or replacing its eight delegate fields. __Register fills the instance metatable with
 * seven method callbacks, eight getters and eight setters. It then registers a class table whose
 * only entry is the constructor. Each instance callback fetches the button from stack slot 1 with
 * FastGetCSObj, reads any argument from slot 2, calls the C# member, and returns how many values
 * it pushed. Getters push one value and setters push none. Every callback catches C# exceptions
 * and converts them to Lua errors, so failures surface in the calling script.
 */
using System;
using UnityEngine.UI;
using UnityEngine;

using XLua;
using LuaAPI = XLua.LuaDLL.Lua;
using RealStatePtr = System.IntPtr;
using LuaCSFunction = XLua.LuaDLL.lua_CSFunction;

namespace XLua.CSObjectWrap
{
    public class UButtonWrap
    {
        public static void __Register(RealStatePtr L)
        {
			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			// The 7, 8 and 8 sizes match the seven methods, eight getters and eight setters
			// registered next. Keep these counts in step when members are added or removed.
			Utils.BeginObjectRegister(typeof(UButton), L, translator, 0, 7, 8, 8, -1);
			
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "OnPointerEnter", _m_OnPointerEnter);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "OnPointerExit", _m_OnPointerExit);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "OnPointerDown", _m_OnPointerDown);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "OnPointerUp", _m_OnPointerUp);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "AddListener", _m_AddListener);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "RemoveListener", _m_RemoveListener);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "RemoveAllListeners", _m_RemoveAllListeners);
			
			// The getter and setter tables are keyed by the same eight field names, so each field
			// can be read and written from Lua under one name.
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "onClick", _g_get_onClick);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "onDoubleClick", _g_get_onDoubleClick);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "onLongClick", _g_get_onLongClick);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "onEnter", _g_get_onEnter);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "onExit", _g_get_onExit);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "onDown", _g_get_onDown);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "onPress", _g_get_onPress);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "onUp", _g_get_onUp);
            
			Utils.RegisterFunc(L, Utils.SETTER_IDX, "onClick", _s_set_onClick);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "onDoubleClick", _s_set_onDoubleClick);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "onLongClick", _s_set_onLongClick);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "onEnter", _s_set_onEnter);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "onExit", _s_set_onExit);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "onDown", _s_set_onDown);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "onPress", _s_set_onPress);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "onUp", _s_set_onUp);
            
			// The null entries leave the instance side without the extra hooks this call accepts;
			// only the tables filled above are installed.
			Utils.EndObjectRegister(typeof(UButton), L, translator, null, null, 
			    null, null, null);

			// No static functions follow, so the class table offers only construction through
			// __CreateInstance.
			Utils.BeginClassRegister(typeof(UButton), L, __CreateInstance, 1, 0, 0);
			Utils.EndClassRegister(typeof(UButton), L, translator);
        }

        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int __CreateInstance(RealStatePtr L)
        {
            
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                int gen_param_count = LuaAPI.lua_gettop(L);
                
                // A stack holding exactly one value is the only accepted shape. Any other count
                // falls through to the invalid-arguments error after the try block.
                if(gen_param_count == 1)
                {
                    UButton gen_ret = new UButton();
                    translator.Push(L, gen_ret);
                    return 1;
                }
                
            }
            catch(Exception gen_e) {
                // The exception's ToString goes into the Lua error text, so the script sees the
                // type, message and stack trace of the C# failure.
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return LuaAPI.luaL_error(L, "invalid arguments to UButton constructor!");
        }
        
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _m_OnPointerEnter(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                
                // Slot 1 holds the button the method was called on, so these callbacks expect
                // method-call syntax from Lua, where the object is passed first.
                UButton gen_to_be_invoked = (UButton)translator.FastGetCSObj(L, 1);
                // Slot 2 must convert to a PointerEventData. The event object is passed unchanged
                // to the button's own handler.
                UnityEngine.EventSystems.PointerEventData eventData = (UnityEngine.EventSystems.PointerEventData)translator.GetObject(L, 2, typeof(UnityEngine.EventSystems.PointerEventData));
                gen_to_be_invoked.OnPointerEnter( eventData );
                
                // Returning 0 tells Lua that the handler pushed no results.
                return 0;
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _m_OnPointerExit(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                
                // Same layout as OnPointerEnter: the button comes from slot 1 and the pointer
                // event from slot 2.
                UButton gen_to_be_invoked = (UButton)translator.FastGetCSObj(L, 1);
                UnityEngine.EventSystems.PointerEventData eventData = (UnityEngine.EventSystems.PointerEventData)translator.GetObject(L, 2, typeof(UnityEngine.EventSystems.PointerEventData));
                gen_to_be_invoked.OnPointerExit( eventData );
                
                return 0;
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _m_OnPointerDown(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                
                // Lets a script feed a press into the button as if it came from the event system,
                // with slot 2 supplying the PointerEventData.
                UButton gen_to_be_invoked = (UButton)translator.FastGetCSObj(L, 1);
                UnityEngine.EventSystems.PointerEventData eventData = (UnityEngine.EventSystems.PointerEventData)translator.GetObject(L, 2, typeof(UnityEngine.EventSystems.PointerEventData));
                gen_to_be_invoked.OnPointerDown( eventData );
                
                return 0;
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _m_OnPointerUp(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                
                // Release counterpart of OnPointerDown, with the same two-slot layout and no
                // return values.
                UButton gen_to_be_invoked = (UButton)translator.FastGetCSObj(L, 1);
                UnityEngine.EventSystems.PointerEventData eventData = (UnityEngine.EventSystems.PointerEventData)translator.GetObject(L, 2, typeof(UnityEngine.EventSystems.PointerEventData));
                gen_to_be_invoked.OnPointerUp( eventData );
                
                return 0;
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _m_AddListener(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                
                UButton gen_to_be_invoked = (UButton)translator.FastGetCSObj(L, 1);
                // GetDelegate turns the Lua value in slot 2 into a UButton.VoidDelegate, which the
                // button stores and calls later, outside this callback.
                UButton.VoidDelegate action = translator.GetDelegate<UButton.VoidDelegate>(L, 2);
                gen_to_be_invoked.AddListener( action );
                
                return 0;
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _m_RemoveListener(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                
                UButton gen_to_be_invoked = (UButton)translator.FastGetCSObj(L, 1);
                // The delegate is built from slot 2 the same way as in AddListener and then passed
                // to the button's RemoveListener.
                UButton.VoidDelegate action = translator.GetDelegate<UButton.VoidDelegate>(L, 2);
                gen_to_be_invoked.RemoveListener( action );
                
                return 0;
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _m_RemoveAllListeners(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                
                // Needs only the button in slot 1; no other argument is read.
                UButton gen_to_be_invoked = (UButton)translator.FastGetCSObj(L, 1);
                gen_to_be_invoked.RemoveAllListeners(  );
                
                return 0;
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _g_get_onClick(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // Getters take only the button from slot 1 and push the current value of one
                // delegate field.
                UButton gen_to_be_invoked = (UButton)translator.FastGetCSObj(L, 1);
                translator.Push(L, gen_to_be_invoked.onClick);
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            // The count of 1 is returned after the try block, so it applies only when the push
            // succeeded; an exception returns through luaL_error instead.
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _g_get_onDoubleClick(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                UButton gen_to_be_invoked = (UButton)translator.FastGetCSObj(L, 1);
                // Pushes the onDoubleClick delegate as the getter's single result.
                translator.Push(L, gen_to_be_invoked.onDoubleClick);
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _g_get_onLongClick(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                UButton gen_to_be_invoked = (UButton)translator.FastGetCSObj(L, 1);
                // Pushes the onLongClick delegate as the getter's single result.
                translator.Push(L, gen_to_be_invoked.onLongClick);
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _g_get_onEnter(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                UButton gen_to_be_invoked = (UButton)translator.FastGetCSObj(L, 1);
                // Pushes the onEnter delegate as the getter's single result.
                translator.Push(L, gen_to_be_invoked.onEnter);
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _g_get_onExit(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                UButton gen_to_be_invoked = (UButton)translator.FastGetCSObj(L, 1);
                // Pushes the onExit delegate as the getter's single result.
                translator.Push(L, gen_to_be_invoked.onExit);
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _g_get_onDown(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                UButton gen_to_be_invoked = (UButton)translator.FastGetCSObj(L, 1);
                // Pushes the onDown delegate as the getter's single result.
                translator.Push(L, gen_to_be_invoked.onDown);
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _g_get_onPress(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                UButton gen_to_be_invoked = (UButton)translator.FastGetCSObj(L, 1);
                // Pushes the onPress delegate as the getter's single result.
                translator.Push(L, gen_to_be_invoked.onPress);
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _g_get_onUp(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                UButton gen_to_be_invoked = (UButton)translator.FastGetCSObj(L, 1);
                // Pushes the onUp delegate as the getter's single result.
                translator.Push(L, gen_to_be_invoked.onUp);
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _s_set_onClick(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // Setters read the new value from slot 2, after the button in slot 1.
                UButton gen_to_be_invoked = (UButton)translator.FastGetCSObj(L, 1);
                // Plain assignment replaces the field's current delegate instead of adding to it.
                gen_to_be_invoked.onClick = translator.GetDelegate<UButton.VoidDelegate>(L, 2);
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            // A setter pushes nothing, so it reports 0 results.
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _s_set_onDoubleClick(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                UButton gen_to_be_invoked = (UButton)translator.FastGetCSObj(L, 1);
                // Replaces onDoubleClick with the delegate converted from slot 2.
                gen_to_be_invoked.onDoubleClick = translator.GetDelegate<UButton.VoidDelegate>(L, 2);
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _s_set_onLongClick(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                UButton gen_to_be_invoked = (UButton)translator.FastGetCSObj(L, 1);
                // Replaces onLongClick with the delegate converted from slot 2.
                gen_to_be_invoked.onLongClick = translator.GetDelegate<UButton.VoidDelegate>(L, 2);
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _s_set_onEnter(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                UButton gen_to_be_invoked = (UButton)translator.FastGetCSObj(L, 1);
                // Replaces onEnter with the delegate converted from slot 2.
                gen_to_be_invoked.onEnter = translator.GetDelegate<UButton.VoidDelegate>(L, 2);
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _s_set_onExit(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                UButton gen_to_be_invoked = (UButton)translator.FastGetCSObj(L, 1);
                // Replaces onExit with the delegate converted from slot 2.
                gen_to_be_invoked.onExit = translator.GetDelegate<UButton.VoidDelegate>(L, 2);
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _s_set_onDown(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                UButton gen_to_be_invoked = (UButton)translator.FastGetCSObj(L, 1);
                // Replaces onDown with the delegate converted from slot 2.
                gen_to_be_invoked.onDown = translator.GetDelegate<UButton.VoidDelegate>(L, 2);
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _s_set_onPress(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                UButton gen_to_be_invoked = (UButton)translator.FastGetCSObj(L, 1);
                // Replaces onPress with the delegate converted from slot 2.
                gen_to_be_invoked.onPress = translator.GetDelegate<UButton.VoidDelegate>(L, 2);
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _s_set_onUp(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                UButton gen_to_be_invoked = (UButton)translator.FastGetCSObj(L, 1);
                // Replaces onUp with the delegate converted from slot 2, in the same way as the
                // other seven setters.
                gen_to_be_invoked.onUp = translator.GetDelegate<UButton.VoidDelegate>(L, 2);
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
    }
}
