/*
 * Exposes LoadTaskItem to Lua through xLua: __Register binds each instance method, each field's
 * getter and setter, the constructor, and the static GetID and ID to callbacks that work on the
 * Lua stack. Every instance callback finds the ObjectTranslator for the calling state, reads the
 * target item from stack slot 1 and any new value from slot 2, then calls straight into
 * LoadTaskItem. Getters and methods with a result push one value and return 1; setters and void
 * methods return 0. Any C# exception is caught and re-raised as a Lua error through Error.
 */
using System;
using System.Collections.Generic;
using XLua;
using LuaAPI = XLua.LuaDLL.Lua;
using RealStatePtr = System.IntPtr;
using LuaCSFunction = XLua.LuaDLL.lua_CSFunction;

namespace XLua.CSObjectWrap
{
    public class LoadTaskItemWrap
    {
        /// <summary>
        /// Runs once per Lua state before Lua code uses LoadTaskItem; it fills the instance
        /// registration first, then the class registration that holds the constructor and statics.
        /// </summary>
        public static void __Register(RealStatePtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            Type type = typeof(LoadTaskItem);
            // The 5, 15 and 15 equal the method, getter and setter registrations that follow; keep
            // them in step when members are added or removed.
            Utils.BeginObjectRegister(type, L, translator, 0, 5, 15, 15, -1);

            // Methods keep their C# names, so Lua calls them with colon syntax such as
            // item:IsDone(), which puts the item in slot 1.
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "IsDone", _m_IsDone);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "Reset", _m_Reset);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "Progress", _m_Progress);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "Dispose", _m_Dispose);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "UnloadAssetBundles", _m_UnloadAssetBundles);

            // Each field gets a getter and a setter under the same name, so reading item.urls and
            // assigning item.urls both route through these callbacks.
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "OnAssetBundleLoadComplete", _g_get_OnAssetBundleLoadComplete);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "OnAssetBundleLoadItemComplete", _g_get_OnAssetBundleLoadItemComplete);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "OnAssetLoadProgress", _g_get_OnAssetLoadProgress);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "urls", _g_get_urls);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "sceneName", _g_get_sceneName);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "assetName", _g_get_assetName);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "assetType", _g_get_assetType);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "args", _g_get_args);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "additive", _g_get_additive);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "loadFromCacheOrWebServer", _g_get_loadFromCacheOrWebServer);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "prority", _g_get_prority);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "loadID", _g_get_loadID);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "subLoaders", _g_get_subLoaders);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "progressLoaders", _g_get_progressLoaders);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "isFinished", _g_get_isFinished);

            Utils.RegisterFunc(L, Utils.SETTER_IDX, "OnAssetBundleLoadComplete", _s_set_OnAssetBundleLoadComplete);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "OnAssetBundleLoadItemComplete", _s_set_OnAssetBundleLoadItemComplete);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "OnAssetLoadProgress", _s_set_OnAssetLoadProgress);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "urls", _s_set_urls);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "sceneName", _s_set_sceneName);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "assetName", _s_set_assetName);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "assetType", _s_set_assetType);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "args", _s_set_args);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "additive", _s_set_additive);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "loadFromCacheOrWebServer", _s_set_loadFromCacheOrWebServer);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "prority", _s_set_prority);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "loadID", _s_set_loadID);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "subLoaders", _s_set_subLoaders);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "progressLoaders", _s_set_progressLoaders);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "isFinished", _s_set_isFinished);

            Utils.EndObjectRegister(type, L, translator, null, null, null, null, null);

            // Class-level registration: __CreateInstance serves calls on the class itself, and
            // GetID and ID live on the class table rather than on instances.
            Utils.BeginClassRegister(type, L, __CreateInstance, 2, 1, 1);
            Utils.RegisterFunc(L, Utils.CLS_IDX, "GetID", _m_GetID_xlua_st_);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "ID", _g_get_ID);
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "ID", _s_set_ID);
            Utils.EndClassRegister(type, L, translator);
        }

        /// <summary>
        /// Slot 1 holds the receiver for instance methods and field access; a value of another type
        /// makes the cast throw, which the caller's catch turns into a Lua error.
        /// </summary>
        private static LoadTaskItem GetSelf(ObjectTranslator translator, RealStatePtr L)
        {
            return (LoadTaskItem)translator.FastGetCSObj(L, 1);
        }

        /// <summary>
        /// Concatenating the exception uses its ToString, so the Lua error carries the message and
        /// stack trace; the int result is what the callback returns.
        /// </summary>
        private static int Error(RealStatePtr L, Exception e)
        {
            return LuaAPI.luaL_error(L, "c# exception:" + e);
        }

        /// <summary>
        /// The attribute marks this static method as callable from native Lua code on ahead-of-time
        /// compiled platforms.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int __CreateInstance(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // Only a stack height of exactly 1, as for a call with no arguments, builds an
                // item; any other height falls through to the error below.
                if (LuaAPI.lua_gettop(L) == 1)
                {
                    // The new item's lists are null until Reset runs, so IsDone returns false and
                    // Progress returns 0 before then.
                    LoadTaskItem instance = new LoadTaskItem();
                    translator.Push(L, instance);
                    return 1;
                }
            }
            catch (Exception e)
            {
                return Error(L, e);
            }
            return LuaAPI.luaL_error(L, "invalid arguments to LoadTaskItem constructor!");
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _m_GetID_xlua_st_(RealStatePtr L)
        {
            try
            {
                // Static call, so nothing is read from the stack; each call advances the shared
                // counter, e.g. two calls on a fresh counter return 0 then 1.
                LuaAPI.xlua_pushinteger(L, LoadTaskItem.GetID());
                return 1;
            }
            catch (Exception e)
            {
                return Error(L, e);
            }
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _m_IsDone(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // False here also covers an item whose subLoaders is null or empty, not only one
                // still loading.
                LuaAPI.lua_pushboolean(L, GetSelf(translator, L).IsDone());
                return 1;
            }
            catch (Exception e)
            {
                return Error(L, e);
            }
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _m_Reset(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // Reset swaps in new lists and clears every callback, so lists Lua fetched earlier
                // through the getters are no longer the item's own.
                GetSelf(translator, L).Reset();
                return 0;
            }
            catch (Exception e)
            {
                return Error(L, e);
            }
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _m_Progress(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // The float reaches Lua as a number; it is 0 when subLoaders is null or urls is
                // empty.
                LuaAPI.lua_pushnumber(L, GetSelf(translator, L).Progress());
                return 1;
            }
            catch (Exception e)
            {
                return Error(L, e);
            }
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _m_Dispose(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                GetSelf(translator, L).Dispose();
                return 0;
            }
            catch (Exception e)
            {
                return Error(L, e);
            }
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _m_UnloadAssetBundles(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // Bundles still loading are logged and skipped inside UnloadAssetBundles, so the
                // call completes without raising an error for them.
                GetSelf(translator, L).UnloadAssetBundles();
                return 0;
            }
            catch (Exception e)
            {
                return Error(L, e);
            }
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _g_get_ID(RealStatePtr L)
        {
            try
            {
                // Reads the counter without advancing it, unlike GetID.
                LuaAPI.xlua_pushinteger(L, LoadTaskItem.ID);
            }
            catch (Exception e)
            {
                return Error(L, e);
            }
            // The return sits after the try so a caught exception returns Error's value instead of
            // 1.
            return 1;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _g_get_OnAssetBundleLoadComplete(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // The delegate field is null after Reset until Lua or C# assigns a callback.
                translator.Push(L, GetSelf(translator, L).OnAssetBundleLoadComplete);
            }
            catch (Exception e)
            {
                return Error(L, e);
            }
            return 1;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _g_get_OnAssetBundleLoadItemComplete(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                translator.Push(L, GetSelf(translator, L).OnAssetBundleLoadItemComplete);
            }
            catch (Exception e)
            {
                return Error(L, e);
            }
            return 1;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _g_get_OnAssetLoadProgress(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                translator.Push(L, GetSelf(translator, L).OnAssetLoadProgress);
            }
            catch (Exception e)
            {
                return Error(L, e);
            }
            return 1;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _g_get_urls(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // Progress divides by the Count of this list, so its length shapes the progress
                // Lua sees.
                translator.Push(L, GetSelf(translator, L).urls);
            }
            catch (Exception e)
            {
                return Error(L, e);
            }
            return 1;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _g_get_sceneName(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                LuaAPI.lua_pushstring(L, GetSelf(translator, L).sceneName);
            }
            catch (Exception e)
            {
                return Error(L, e);
            }
            return 1;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _g_get_assetName(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                LuaAPI.lua_pushstring(L, GetSelf(translator, L).assetName);
            }
            catch (Exception e)
            {
                return Error(L, e);
            }
            return 1;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _g_get_assetType(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // assetType is a System.Type, so it is pushed as an object rather than as a
                // string.
                translator.Push(L, GetSelf(translator, L).assetType);
            }
            catch (Exception e)
            {
                return Error(L, e);
            }
            return 1;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _g_get_args(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // args is declared as object, so PushAny picks the Lua representation from the
                // runtime type of whatever was stored.
                translator.PushAny(L, GetSelf(translator, L).args);
            }
            catch (Exception e)
            {
                return Error(L, e);
            }
            return 1;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _g_get_additive(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                LuaAPI.lua_pushboolean(L, GetSelf(translator, L).additive);
            }
            catch (Exception e)
            {
                return Error(L, e);
            }
            return 1;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _g_get_loadFromCacheOrWebServer(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                LuaAPI.lua_pushboolean(L, GetSelf(translator, L).loadFromCacheOrWebServer);
            }
            catch (Exception e)
            {
                return Error(L, e);
            }
            return 1;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _g_get_prority(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // prority and loadID are ints pushed as Lua integers; Reset leaves both unchanged.
                LuaAPI.xlua_pushinteger(L, GetSelf(translator, L).prority);
            }
            catch (Exception e)
            {
                return Error(L, e);
            }
            return 1;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _g_get_loadID(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                LuaAPI.xlua_pushinteger(L, GetSelf(translator, L).loadID);
            }
            catch (Exception e)
            {
                return Error(L, e);
            }
            return 1;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _g_get_subLoaders(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // This is the loader list that IsDone, Progress and UnloadAssetBundles iterate.
                translator.Push(L, GetSelf(translator, L).subLoaders);
            }
            catch (Exception e)
            {
                return Error(L, e);
            }
            return 1;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _g_get_progressLoaders(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                translator.Push(L, GetSelf(translator, L).progressLoaders);
            }
            catch (Exception e)
            {
                return Error(L, e);
            }
            return 1;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _g_get_isFinished(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // Reset sets this flag back to false; IsDone computes its answer from subLoaders
                // and does not read it.
                LuaAPI.lua_pushboolean(L, GetSelf(translator, L).isFinished);
            }
            catch (Exception e)
            {
                return Error(L, e);
            }
            return 1;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _s_set_ID(RealStatePtr L)
        {
            try
            {
                // Static setter: with no receiver the new value sits in slot 1, not 2. Setting it
                // to 100 makes the next GetID return 100 and leave ID at 101.
                LoadTaskItem.ID = LuaAPI.xlua_tointeger(L, 1);
            }
            catch (Exception e)
            {
                return Error(L, e);
            }
            // Setters push nothing, so they return 0.
            return 0;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _s_set_OnAssetBundleLoadComplete(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // GetDelegate turns the Lua value in slot 2 into a LoaderManager.OnLoadComplete;
                // plain assignment replaces, rather than adds to, any delegate already stored.
                GetSelf(translator, L).OnAssetBundleLoadComplete = translator.GetDelegate<LoaderManager.OnLoadComplete>(L, 2);
            }
            catch (Exception e)
            {
                return Error(L, e);
            }
            return 0;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _s_set_OnAssetBundleLoadItemComplete(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // Same conversion for the per-item completion callback; the previous handler is
                // overwritten.
                GetSelf(translator, L).OnAssetBundleLoadItemComplete = translator.GetDelegate<LoaderManager.OnLoadItemComplete>(L, 2);
            }
            catch (Exception e)
            {
                return Error(L, e);
            }
            return 0;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _s_set_OnAssetLoadProgress(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // The progress callback is converted the same way and also replaces the old one.
                GetSelf(translator, L).OnAssetLoadProgress = translator.GetDelegate<LoaderManager.OnLoadProgress>(L, 2);
            }
            catch (Exception e)
            {
                return Error(L, e);
            }
            return 0;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _s_set_urls(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // Slot 2 must convert to List<string>; keep its entries in the same order as
                // subLoaders, since UnloadAssetBundles pairs them by index.
                GetSelf(translator, L).urls = (List<string>)translator.GetObject(L, 2, typeof(List<string>));
            }
            catch (Exception e)
            {
                return Error(L, e);
            }
            return 0;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _s_set_sceneName(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                GetSelf(translator, L).sceneName = LuaAPI.lua_tostring(L, 2);
            }
            catch (Exception e)
            {
                return Error(L, e);
            }
            return 0;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _s_set_assetName(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                GetSelf(translator, L).assetName = LuaAPI.lua_tostring(L, 2);
            }
            catch (Exception e)
            {
                return Error(L, e);
            }
            return 0;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _s_set_assetType(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // Slot 2 must hold a System.Type object; other values make the cast throw, which
                // is reported through Error.
                GetSelf(translator, L).assetType = (Type)translator.GetObject(L, 2, typeof(Type));
            }
            catch (Exception e)
            {
                return Error(L, e);
            }
            return 0;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _s_set_args(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // Asking for typeof(object) accepts any Lua value and stores its C# conversion.
                GetSelf(translator, L).args = translator.GetObject(L, 2, typeof(object));
            }
            catch (Exception e)
            {
                return Error(L, e);
            }
            return 0;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _s_set_additive(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // Lua truthiness applies: only nil and false give false, so assigning 0 sets
                // additive to true.
                GetSelf(translator, L).additive = LuaAPI.lua_toboolean(L, 2);
            }
            catch (Exception e)
            {
                return Error(L, e);
            }
            return 0;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _s_set_loadFromCacheOrWebServer(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // Same truthiness rule as for additive.
                GetSelf(translator, L).loadFromCacheOrWebServer = LuaAPI.lua_toboolean(L, 2);
            }
            catch (Exception e)
            {
                return Error(L, e);
            }
            return 0;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _s_set_prority(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // xlua_tointeger converts the Lua number in slot 2 to an int.
                GetSelf(translator, L).prority = LuaAPI.xlua_tointeger(L, 2);
            }
            catch (Exception e)
            {
                return Error(L, e);
            }
            return 0;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _s_set_loadID(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // Writing loadID leaves the static ID counter unchanged.
                GetSelf(translator, L).loadID = LuaAPI.xlua_tointeger(L, 2);
            }
            catch (Exception e)
            {
                return Error(L, e);
            }
            return 0;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _s_set_subLoaders(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // Replacing subLoaders changes what IsDone, Progress and UnloadAssetBundles
                // iterate; Progress still divides by urls.Count, so the two lists should be
                // replaced together.
                GetSelf(translator, L).subLoaders = (List<AssetBundleLoadOperation>)translator.GetObject(L, 2, typeof(List<AssetBundleLoadOperation>));
            }
            catch (Exception e)
            {
                return Error(L, e);
            }
            return 0;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _s_set_progressLoaders(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // The value must convert to a Dictionary keyed by string whose values are lists of
                // loaders.
                GetSelf(translator, L).progressLoaders = (Dictionary<string, List<AssetBundleLoadOperation>>)translator.GetObject(L, 2, typeof(Dictionary<string, List<AssetBundleLoadOperation>>));
            }
            catch (Exception e)
            {
                return Error(L, e);
            }
            return 0;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _s_set_isFinished(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // Writing isFinished changes only the flag; IsDone and Progress give the same
                // results either way.
                GetSelf(translator, L).isFinished = LuaAPI.lua_toboolean(L, 2);
            }
            catch (Exception e)
            {
                return Error(L, e);
            }
            return 0;
        }
    }
}
