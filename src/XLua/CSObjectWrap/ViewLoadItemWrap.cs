/*
 * Exposes ViewLoadItem to Lua through xLua. __Register puts Dispose and a getter and setter for
 * each of the five public fields on the instance side. The class table's only entry point is a
 * zero-argument constructor. Each callback fetches the ObjectTranslator for the Lua state and
 * reads self or a value from the Lua stack. It then calls into ViewLoadItem and turns any C#
 * exception into a Lua error prefixed "c# exception:". Fields set from Lua decide what Dispose
 * later unloads and destroys.
 */
using LuaAPI = XLua.LuaDLL.Lua;
using RealStatePtr = System.IntPtr;
using LuaCSFunction = XLua.LuaDLL.lua_CSFunction;

using XLua;

namespace XLua.CSObjectWrap
{
    using Utils = XLua.Utils;

    public class ViewLoadItemWrap
    {
        public static void __Register(RealStatePtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            System.Type type = typeof(ViewLoadItem);
            // The 1, 5 and 5 match the one method, five getters and five setters registered below.
            Utils.BeginObjectRegister(type, L, translator, 0, 1, 5, 5, -1);

            Utils.RegisterFunc(L, Utils.METHOD_IDX, "Dispose", _m_Dispose);

            Utils.RegisterFunc(L, Utils.GETTER_IDX, "_callBack", _g_get__callBack);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "_url", _g_get__url);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "uiController", _g_get_uiController);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "ui", _g_get_ui);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "loadFromCacheOrWebServer", _g_get_loadFromCacheOrWebServer);

            Utils.RegisterFunc(L, Utils.SETTER_IDX, "_callBack", _s_set__callBack);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "_url", _s_set__url);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "uiController", _s_set_uiController);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "ui", _s_set_ui);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "loadFromCacheOrWebServer", _s_set_loadFromCacheOrWebServer);

            Utils.EndObjectRegister(type, L, translator, null, null, null, null, null);

            // No static functions are registered, so Lua can only construct the type and use
            // instances.
            Utils.BeginClassRegister(type, L, __CreateInstance, 1, 0, 0);
            Utils.EndClassRegister(type, L, translator);
        }

        /// <summary>
        /// Slot 1 holds the called class table, so gettop == 1 means no arguments.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int __CreateInstance(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                if (LuaAPI.lua_gettop(L) == 1)
                {
                    ViewLoadItem item = new ViewLoadItem();
                    translator.Push(L, item);
                    return 1;
                }
            } catch (System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            // Reached when the constructor is given one or more arguments.
            return LuaAPI.luaL_error(L, "invalid arguments to ViewLoadItem constructor!");
        }

        /// <summary>
        /// Runs Dispose on self. Afterwards the _callBack, _url, uiController and ui getters return
        /// nil, while loadFromCacheOrWebServer keeps its value.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _m_Dispose(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // Dispose touches the bundle and GameObject only when ui is set, so a second call
                // does nothing beyond clearing already-null fields.
                ViewLoadItem self = (ViewLoadItem)translator.FastGetCSObj(L, 1);
                self.Dispose();
                return 0;
            } catch (System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
        }

        /// <summary>
        /// Returns the stored Action&lt;GameObject&gt; delegate, which Dispose clears.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _g_get__callBack(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ViewLoadItem self = (ViewLoadItem)translator.FastGetCSObj(L, 1);
                translator.Push(L, self._callBack);
            } catch (System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }

        /// <summary>
        /// _url is the value Dispose passes to AssetBundleManager.UnloadAssetBundle.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _g_get__url(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ViewLoadItem self = (ViewLoadItem)translator.FastGetCSObj(L, 1);
                LuaAPI.lua_pushstring(L, self._url);
            } catch (System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }

        /// <summary>
        /// Pushes the stored System.Type object.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _g_get_uiController(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ViewLoadItem self = (ViewLoadItem)translator.FastGetCSObj(L, 1);
                translator.Push(L, self.uiController);
            } catch (System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }

        /// <summary>
        /// ui is the GameObject that Dispose hands to GameUtility.Destroy; a non-null ui is what
        /// makes Dispose do that work.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _g_get_ui(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ViewLoadItem self = (ViewLoadItem)translator.FastGetCSObj(L, 1);
                translator.Push(L, self.ui);
            } catch (System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }

        /// <summary>
        /// Pushed as a Lua boolean; Dispose never resets it.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _g_get_loadFromCacheOrWebServer(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ViewLoadItem self = (ViewLoadItem)translator.FastGetCSObj(L, 1);
                LuaAPI.lua_pushboolean(L, self.loadFromCacheOrWebServer);
            } catch (System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }

        /// <summary>
        /// Converts the Lua value in slot 2 into an Action&lt;GameObject&gt; through the
        /// translator.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _s_set__callBack(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ViewLoadItem self = (ViewLoadItem)translator.FastGetCSObj(L, 1);
                self._callBack = translator.GetDelegate<System.Action<UnityEngine.GameObject>>(L, 2);
            } catch (System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }

        /// <summary>
        /// Changing _url before Dispose changes which bundle Dispose unloads.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _s_set__url(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ViewLoadItem self = (ViewLoadItem)translator.FastGetCSObj(L, 1);
                self._url = LuaAPI.lua_tostring(L, 2);
            } catch (System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }

        /// <summary>
        /// Slot 2 is read as a C# System.Type object.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _s_set_uiController(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ViewLoadItem self = (ViewLoadItem)translator.FastGetCSObj(L, 1);
                self.uiController = (System.Type)translator.GetObject(L, 2, typeof(System.Type));
            } catch (System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }

        /// <summary>
        /// Setting ui to a GameObject makes a later Dispose unload _url and destroy that object;
        /// setting nil turns both off.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _s_set_ui(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ViewLoadItem self = (ViewLoadItem)translator.FastGetCSObj(L, 1);
                self.ui = (UnityEngine.GameObject)translator.GetObject(L, 2, typeof(UnityEngine.GameObject));
            } catch (System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }

        /// <summary>
        /// lua_toboolean follows Lua truth rules: nil and false give false, and every other value,
        /// including 0, gives true.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _s_set_loadFromCacheOrWebServer(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ViewLoadItem self = (ViewLoadItem)translator.FastGetCSObj(L, 1);
                self.loadFromCacheOrWebServer = LuaAPI.lua_toboolean(L, 2);
            } catch (System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
    }
}
