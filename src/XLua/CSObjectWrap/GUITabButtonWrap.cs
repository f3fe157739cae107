/*
 * Exposes GUITabButton objects to Lua through xLua. __Register maps one method and eleven fields,
 * each with a getter and a setter, onto the static callbacks here, and __CreateInstance serves as
 * the Lua-side constructor. Every callback finds the translator for the Lua state and takes the
 * GUITabButton from stack slot 1; setters and SetActiveSelf read further arguments from slots 2
 * and up. Primitives cross through direct Lua stack calls, Color and Vector3 through dedicated
 * translator routines, and GameObject, Sprite and Image through the translator's generic object
 * conversion. Any C# exception becomes a Lua error with the exception text.
 */
namespace XLua.CSObjectWrap
{
    using System;
    using XLua;

    /// <summary>
    /// Holds only static callbacks; all per-state data comes from the translator found from L on
    /// each call.
    /// </summary>
    public class GUITabButtonWrap
    {
        /// <summary>
        /// Must run before Lua code can use GUITabButton members. The counts handed to
        /// BeginObjectRegister match what follows: one method, eleven getters and eleven setters.
        /// Adding a field therefore means adding both registrations and raising both counts.
        /// </summary>
        public static void __Register(nint L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            Type type = typeof(GUITabButton);
            Utils.BeginObjectRegister(type, L, translator, 0, 1, 11, 11, -1);
            // Registered under METHOD_IDX, so Lua calls it with colon syntax, which places the
            // button in slot 1 as _m_SetActiveSelf expects.
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "SetActiveSelf", _m_SetActiveSelf);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "selected", _g_get_selected);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "contentPanel", _g_get_contentPanel);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "selectedSprite", _g_get_selectedSprite);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "selectedColor", _g_get_selectedColor);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "selectedImageColor", _g_get_selectedImageColor);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "iconImage", _g_get_iconImage);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "selectedIcon", _g_get_selectedIcon);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "data", _g_get_data);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "selectedWidth", _g_get_selectedWidth);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "setNativeSize", _g_get_setNativeSize);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "selectedOffset", _g_get_selectedOffset);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "selected", _s_set_selected);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "contentPanel", _s_set_contentPanel);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "selectedSprite", _s_set_selectedSprite);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "selectedColor", _s_set_selectedColor);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "selectedImageColor", _s_set_selectedImageColor);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "iconImage", _s_set_iconImage);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "selectedIcon", _s_set_selectedIcon);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "data", _s_set_data);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "selectedWidth", _s_set_selectedWidth);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "setNativeSize", _s_set_setNativeSize);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "selectedOffset", _s_set_selectedOffset);
            Utils.EndObjectRegister(type, L, translator, null, null, null, null, null);
            // Registers __CreateInstance as what runs when Lua calls the GUITabButton class.
            Utils.BeginClassRegister(type, L, __CreateInstance, 1, 0, 0);
            Utils.EndClassRegister(type, L, translator);
        }

        /// <summary>
        /// Lua-side constructor taking no arguments; it builds the button with new and pushes it as
        /// the single result.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        private static int __CreateInstance(nint L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // Exactly one stack value is accepted; a call with any extra argument falls
                // through to the invalid-arguments error, because no form with parameters exists.
                if (LuaDLL.Lua.lua_gettop(L) == 1)
                {
                    GUITabButton obj = new GUITabButton();
                    translator.Push(L, obj);
                    return 1;
                }
            }
            catch (Exception e)
            {
                // luaL_error raises the error inside Lua and does not return normally, so the
                // returned value only satisfies the signature.
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }
            return LuaDLL.Lua.luaL_error(L, "invalid arguments to GUITabButton constructor!");
        }

        /// <summary>
        /// Reads the GameObject from slot 2 and the flag from slot 3, calls SetActiveSelf on the
        /// button in slot 1 and gives Lua no values back.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        private static int _m_SetActiveSelf(nint L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                GUITabButton gen_to_be_invoked = (GUITabButton)translator.FastGetCSObj(L, 1);
                // A slot 2 value that converts to something other than a GameObject makes the cast
                // throw, which the catch reports as a Lua error.
                UnityEngine.GameObject _obj = (UnityEngine.GameObject)translator.GetObject(L, 2, typeof(UnityEngine.GameObject));
                // lua_toboolean applies Lua truth rules: a missing third argument reads as none
                // and gives false, while 0 gives true.
                bool _bSelfState = LuaDLL.Lua.lua_toboolean(L, 3);

                gen_to_be_invoked.SetActiveSelf(_obj, _bSelfState);

                // Nothing is pushed, so the call yields no values in Lua.
                return 0;
            }
            catch (Exception e)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }
        }
        
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        private static int _g_get_selected(nint L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                GUITabButton gen_to_be_invoked = (GUITabButton)translator.FastGetCSObj(L, 1);
                // Each getter reads the field on the object in slot 1, pushes exactly one value
                // and returns 1 as the result count.
                LuaDLL.Lua.lua_pushboolean(L, gen_to_be_invoked.selected);
            }
            catch (Exception e)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }

            return 1;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        private static int _g_get_contentPanel(nint L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                GUITabButton gen_to_be_invoked = (GUITabButton)translator.FastGetCSObj(L, 1);
                // Reference-typed fields go through the translator's generic Push, unlike the
                // struct fields below, which use type-specific push routines.
                translator.Push(L, gen_to_be_invoked.contentPanel);
            }
            catch (Exception e)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }

            return 1;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        private static int _g_get_selectedSprite(nint L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                GUITabButton gen_to_be_invoked = (GUITabButton)translator.FastGetCSObj(L, 1);
                translator.Push(L, gen_to_be_invoked.selectedSprite);
            }
            catch (Exception e)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }

            return 1;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        private static int _g_get_selectedColor(nint L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                GUITabButton gen_to_be_invoked = (GUITabButton)translator.FastGetCSObj(L, 1);
                // selectedColor is a struct and reaches this call as a copy. Editing the pushed
                // value in Lua leaves the field unchanged until the whole color is assigned back
                // through the setter.
                translator.PushUnityEngineColor(L, gen_to_be_invoked.selectedColor);
            }
            catch (Exception e)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }

            return 1;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        private static int _g_get_selectedImageColor(nint L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                GUITabButton gen_to_be_invoked = (GUITabButton)translator.FastGetCSObj(L, 1);
                // Same struct copy as selectedColor, so edits in Lua need a reassignment to reach
                // selectedImageColor.
                translator.PushUnityEngineColor(L, gen_to_be_invoked.selectedImageColor);
            }
            catch (Exception e)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }

            return 1;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        private static int _g_get_iconImage(nint L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                GUITabButton gen_to_be_invoked = (GUITabButton)translator.FastGetCSObj(L, 1);
                translator.Push(L, gen_to_be_invoked.iconImage);
            }
            catch (Exception e)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }

            return 1;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        private static int _g_get_selectedIcon(nint L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                GUITabButton gen_to_be_invoked = (GUITabButton)translator.FastGetCSObj(L, 1);
                // selectedIcon holds a Sprite just like selectedSprite, and both are read through
                // the generic Push.
                translator.Push(L, gen_to_be_invoked.selectedIcon);
            }
            catch (Exception e)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }

            return 1;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        private static int _g_get_data(nint L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                GUITabButton gen_to_be_invoked = (GUITabButton)translator.FastGetCSObj(L, 1);
                // The string is pushed as a Lua string, so a script reading data gets back the
                // text the setter stored.
                LuaDLL.Lua.lua_pushstring(L, gen_to_be_invoked.data);
            }
            catch (Exception e)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }

            return 1;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        private static int _g_get_selectedWidth(nint L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                GUITabButton gen_to_be_invoked = (GUITabButton)translator.FastGetCSObj(L, 1);
                // The float widens to a Lua number without loss; the setter's narrowing back is
                // where precision can drop.
                LuaDLL.Lua.lua_pushnumber(L, gen_to_be_invoked.selectedWidth);
            }
            catch (Exception e)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }

            return 1;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        private static int _g_get_setNativeSize(nint L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                GUITabButton gen_to_be_invoked = (GUITabButton)translator.FastGetCSObj(L, 1);
                // setNativeSize is exposed as a plain boolean field; this wrapper only reads and
                // stores the flag and resizes nothing itself.
                LuaDLL.Lua.lua_pushboolean(L, gen_to_be_invoked.setNativeSize);
            }
            catch (Exception e)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }

            return 1;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        private static int _g_get_selectedOffset(nint L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                GUITabButton gen_to_be_invoked = (GUITabButton)translator.FastGetCSObj(L, 1);
                // selectedOffset goes through the Vector3-specific routine. As with the colors,
                // Lua receives a copy of the struct, so changing x, y or z in Lua needs a full
                // reassignment to reach the field.
                translator.PushUnityEngineVector3(L, gen_to_be_invoked.selectedOffset);
            }
            catch (Exception e)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }

            return 1;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        private static int _s_set_selected(nint L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                GUITabButton gen_to_be_invoked = (GUITabButton)translator.FastGetCSObj(L, 1);
                // Lua truth rules apply: nil and false clear selected, and any other value, 0
                // included, sets it.
                gen_to_be_invoked.selected = LuaDLL.Lua.lua_toboolean(L, 2);
            }
            catch (Exception e)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }

            // Zero return count, because an assignment in Lua expects no result from the setter.
            return 0;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        private static int _s_set_contentPanel(nint L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                GUITabButton gen_to_be_invoked = (GUITabButton)translator.FastGetCSObj(L, 1);
                // Slot 2 is converted to a GameObject through the translator and cast; a value of
                // another type makes the cast throw into the catch.
                gen_to_be_invoked.contentPanel = (UnityEngine.GameObject)translator.GetObject(L, 2, typeof(UnityEngine.GameObject));
            }
            catch (Exception e)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }

            return 0;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        private static int _s_set_selectedSprite(nint L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                GUITabButton gen_to_be_invoked = (GUITabButton)translator.FastGetCSObj(L, 1);
                // A Lua value that converts to another type fails this cast and surfaces as a Lua
                // error carrying the C# exception.
                gen_to_be_invoked.selectedSprite = (UnityEngine.Sprite)translator.GetObject(L, 2, typeof(UnityEngine.Sprite));
            }
            catch (Exception e)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }

            return 0;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        private static int _s_set_selectedColor(nint L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                GUITabButton gen_to_be_invoked = (GUITabButton)translator.FastGetCSObj(L, 1);
                UnityEngine.Color gen_value;
                // The Lua value in slot 2 is decoded into a local Color and then assigned whole,
                // replacing all four channels of the field at once.
                translator.Get(L, 2, out gen_value);
                gen_to_be_invoked.selectedColor = gen_value;
            }
            catch (Exception e)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }

            return 0;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        private static int _s_set_selectedImageColor(nint L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                GUITabButton gen_to_be_invoked = (GUITabButton)translator.FastGetCSObj(L, 1);
                UnityEngine.Color gen_value;
                translator.Get(L, 2, out gen_value);
                // Same decoding as selectedColor, applied to selectedImageColor.
                gen_to_be_invoked.selectedImageColor = gen_value;
            }
            catch (Exception e)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }

            return 0;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        private static int _s_set_iconImage(nint L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                GUITabButton gen_to_be_invoked = (GUITabButton)translator.FastGetCSObj(L, 1);
                // The slot 2 value must convert to UnityEngine.UI.Image; any other type fails the
                // cast and becomes a Lua error.
                gen_to_be_invoked.iconImage = (UnityEngine.UI.Image)translator.GetObject(L, 2, typeof(UnityEngine.UI.Image));
            }
            catch (Exception e)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }

            return 0;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        private static int _s_set_selectedIcon(nint L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                GUITabButton gen_to_be_invoked = (GUITabButton)translator.FastGetCSObj(L, 1);
                // selectedIcon takes a Sprite, using the same conversion as selectedSprite above.
                gen_to_be_invoked.selectedIcon = (UnityEngine.Sprite)translator.GetObject(L, 2, typeof(UnityEngine.Sprite));
            }
            catch (Exception e)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }

            return 0;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        private static int _s_set_data(nint L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                GUITabButton gen_to_be_invoked = (GUITabButton)translator.FastGetCSObj(L, 1);
                // lua_tostring reads slot 2 as text; under Lua's conversion rules a number such as
                // 12 arrives as the string "12".
                gen_to_be_invoked.data = LuaDLL.Lua.lua_tostring(L, 2);
            }
            catch (Exception e)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }

            return 0;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        private static int _s_set_selectedWidth(nint L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                GUITabButton gen_to_be_invoked = (GUITabButton)translator.FastGetCSObj(L, 1);
                // lua_tonumber yields a double that the cast narrows to float, so 0.1 is stored as
                // the nearest float, about 0.100000001. Under standard Lua rules, a value that is
                // not a number reads as 0.
                gen_to_be_invoked.selectedWidth = (float)LuaDLL.Lua.lua_tonumber(L, 2);
            }
            catch (Exception e)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }

            return 0;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        private static int _s_set_setNativeSize(nint L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                GUITabButton gen_to_be_invoked = (GUITabButton)translator.FastGetCSObj(L, 1);
                // Lua truth rules decide the flag: nil or false clear it, and every other value
                // sets it.
                gen_to_be_invoked.setNativeSize = LuaDLL.Lua.lua_toboolean(L, 2);
            }
            catch (Exception e)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }

            return 0;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        private static int _s_set_selectedOffset(nint L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                GUITabButton gen_to_be_invoked = (GUITabButton)translator.FastGetCSObj(L, 1);
                UnityEngine.Vector3 gen_value;
                // Decodes slot 2 into a local Vector3, then replaces all three components of
                // selectedOffset in one assignment.
                translator.Get(L, 2, out gen_value);
                gen_to_be_invoked.selectedOffset = gen_value;
            }
            catch (Exception e)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }

            // Setters leave nothing on the stack and report zero results.
            return 0;
        }
    }
}
