/*
 * Exposes GUITabBar objects to Lua scripts through xLua. __Register builds the metatable entries
 * that map Lua field names to the static callbacks here. Each callback finds the translator for
 * the Lua state, takes the GUITabBar from stack slot 1 and reads or writes one member. Getters
 * push one value and return 1, while setters read the new value from slot 2 and return 0. A thrown
 * C# exception becomes a Lua error carrying the exception text, so failures surface in the calling
 * script.
 */
namespace XLua.CSObjectWrap
{
    using System;
    using XLua;

    /// <summary>
    /// Holds only static callbacks and keeps no state of its own; per-state data comes from the
    /// translator looked up from L on each call.
    /// </summary>
    public class GUITabBarWrap
    {
        /// <summary>
        /// Must run against a Lua state before scripts can touch GUITabBar fields. The getter and
        /// setter counts given to BeginObjectRegister match the six getters and five setters
        /// registered below, so adding or removing a field means changing both.
        /// </summary>
        public static void __Register(nint L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            Type type = typeof(GUITabBar);
            Utils.BeginObjectRegister(type, L, translator, 0, 0, 6, 5, -1);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "buttonSelectedChange", _g_get_buttonSelectedChange);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "tabButtonCanSelected", _g_get_tabButtonCanSelected);
            // selectedButton gets a getter only, so Lua can read it but has no registered setter
            // to assign it.
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "selectedButton", _g_get_selectedButton);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "selectedIndex", _g_get_selectedIndex);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "buttonGroups", _g_get_buttonGroups);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "toggle", _g_get_toggle);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "buttonSelectedChange", _s_set_buttonSelectedChange);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "tabButtonCanSelected", _s_set_tabButtonCanSelected);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "selectedIndex", _s_set_selectedIndex);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "buttonGroups", _s_set_buttonGroups);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "toggle", _s_set_toggle);
            Utils.EndObjectRegister(type, L, translator, null, null, null, null, null);
            // __CreateInstance becomes the constructor that runs when Lua calls the GUITabBar
            // class.
            Utils.BeginClassRegister(type, L, __CreateInstance, 1, 0, 0);
            Utils.EndClassRegister(type, L, translator);
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        private static int __CreateInstance(nint L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // Only a stack of exactly one value reaches the constructor; passing any extra
                // argument skips it and ends in the invalid-arguments error below.
                if (LuaDLL.Lua.lua_gettop(L) == 1)
                {
                    GUITabBar obj = new GUITabBar();
                    translator.Push(L, obj);
                    return 1;
                }
            }
            catch (Exception e)
            {
                // luaL_error raises the Lua error and does not return normally; its result is
                // returned only to satisfy the signature.
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }
            return LuaDLL.Lua.luaL_error(L, "invalid arguments to GUITabBar constructor!");
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        private static int _g_get_buttonSelectedChange(nint L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // Slot 1 holds the object the field was indexed on; the cast throws if it is not a
                // GUITabBar, and the catch turns that into a Lua error.
                GUITabBar gen_to_be_invoked = (GUITabBar)translator.FastGetCSObj(L, 1);
                translator.Push(L, gen_to_be_invoked.buttonSelectedChange);
            }
            catch (Exception e)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }

            // One value, the field, is left on the stack for Lua.
            return 1;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        private static int _g_get_tabButtonCanSelected(nint L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                GUITabBar gen_to_be_invoked = (GUITabBar)translator.FastGetCSObj(L, 1);
                translator.Push(L, gen_to_be_invoked.tabButtonCanSelected);
            }
            catch (Exception e)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }

            return 1;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        private static int _g_get_selectedButton(nint L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                GUITabBar gen_to_be_invoked = (GUITabBar)translator.FastGetCSObj(L, 1);
                translator.Push(L, gen_to_be_invoked.selectedButton);
            }
            catch (Exception e)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }

            return 1;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        private static int _g_get_selectedIndex(nint L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                GUITabBar gen_to_be_invoked = (GUITabBar)translator.FastGetCSObj(L, 1);
                // The int field is pushed as a Lua integer, so scripts see a whole number rather
                // than a float.
                LuaDLL.Lua.xlua_pushinteger(L, gen_to_be_invoked.selectedIndex);
            }
            catch (Exception e)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }

            return 1;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        private static int _g_get_buttonGroups(nint L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                GUITabBar gen_to_be_invoked = (GUITabBar)translator.FastGetCSObj(L, 1);
                translator.Push(L, gen_to_be_invoked.buttonGroups);
            }
            catch (Exception e)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }

            return 1;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        private static int _g_get_toggle(nint L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                GUITabBar gen_to_be_invoked = (GUITabBar)translator.FastGetCSObj(L, 1);
                // Pushed as a real Lua boolean, so Lua tests on it behave like the C# value.
                LuaDLL.Lua.lua_pushboolean(L, gen_to_be_invoked.toggle);
            }
            catch (Exception e)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }

            return 1;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        private static int _s_set_buttonSelectedChange(nint L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                GUITabBar gen_to_be_invoked = (GUITabBar)translator.FastGetCSObj(L, 1);
                // The Lua value in slot 2 is converted into a GUITabBar.ButtonSelectedChange
                // delegate, so a Lua function assigned here is what C# calls through that field.
                gen_to_be_invoked.buttonSelectedChange = translator.GetDelegate<GUITabBar.ButtonSelectedChange>(L, 2);
            }
            catch (Exception e)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }

            // Setters push nothing, so they report zero results.
            return 0;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        private static int _s_set_tabButtonCanSelected(nint L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                GUITabBar gen_to_be_invoked = (GUITabBar)translator.FastGetCSObj(L, 1);
                // Same conversion as for buttonSelectedChange, but into the TabButtonCanSelected
                // delegate type.
                gen_to_be_invoked.tabButtonCanSelected = translator.GetDelegate<GUITabBar.TabButtonCanSelected>(L, 2);
            }
            catch (Exception e)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }

            return 0;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        private static int _s_set_selectedIndex(nint L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                GUITabBar gen_to_be_invoked = (GUITabBar)translator.FastGetCSObj(L, 1);
                // xlua_tointeger reads a Lua integer and the explicit cast narrows it to int; in
                // the default unchecked context a value beyond the int range keeps only its low 32
                // bits, so 4294967297 becomes 1.
                gen_to_be_invoked.selectedIndex = (int)LuaDLL.Lua.xlua_tointeger(L, 2);
            }
            catch (Exception e)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }

            return 0;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        private static int _s_set_buttonGroups(nint L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                GUITabBar gen_to_be_invoked = (GUITabBar)translator.FastGetCSObj(L, 1);
                // GetObject converts slot 2 to the requested list type and the cast checks the
                // result; a value of another type makes the cast throw, which the catch reports as
                // a Lua error.
                gen_to_be_invoked.buttonGroups = (System.Collections.Generic.List<GUITabButton>)translator.GetObject(L, 2, typeof(System.Collections.Generic.List<GUITabButton>));
            }
            catch (Exception e)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }

            return 0;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        private static int _s_set_toggle(nint L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                GUITabBar gen_to_be_invoked = (GUITabBar)translator.FastGetCSObj(L, 1);
                // lua_toboolean follows Lua truth rules: only nil and false give false, so
                // assigning 0 or an empty string from Lua sets toggle to true.
                gen_to_be_invoked.toggle = LuaDLL.Lua.lua_toboolean(L, 2);
            }
            catch (Exception e)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }

            return 0;
        }
    }
}
