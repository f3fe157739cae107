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
        public static void __Register(RealStatePtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            Type type = typeof(LoadTaskItem);
            Utils.BeginObjectRegister(type, L, translator, 0, 5, 15, 15, -1);

            Utils.RegisterFunc(L, -3, "IsDone", _m_IsDone);
            Utils.RegisterFunc(L, -3, "Reset", _m_Reset);
            Utils.RegisterFunc(L, -3, "Progress", _m_Progress);
            Utils.RegisterFunc(L, -3, "Dispose", _m_Dispose);
            Utils.RegisterFunc(L, -3, "UnloadAssetBundles", _m_UnloadAssetBundles);

            Utils.RegisterFunc(L, -2, "OnAssetBundleLoadComplete", _g_get_OnAssetBundleLoadComplete);
            Utils.RegisterFunc(L, -2, "OnAssetBundleLoadItemComplete", _g_get_OnAssetBundleLoadItemComplete);
            Utils.RegisterFunc(L, -2, "OnAssetLoadProgress", _g_get_OnAssetLoadProgress);
            Utils.RegisterFunc(L, -2, "urls", _g_get_urls);
            Utils.RegisterFunc(L, -2, "sceneName", _g_get_sceneName);
            Utils.RegisterFunc(L, -2, "assetName", _g_get_assetName);
            Utils.RegisterFunc(L, -2, "assetType", _g_get_assetType);
            Utils.RegisterFunc(L, -2, "args", _g_get_args);
            Utils.RegisterFunc(L, -2, "additive", _g_get_additive);
            Utils.RegisterFunc(L, -2, "loadFromCacheOrWebServer", _g_get_loadFromCacheOrWebServer);
            Utils.RegisterFunc(L, -2, "prority", _g_get_prority);
            Utils.RegisterFunc(L, -2, "loadID", _g_get_loadID);
            Utils.RegisterFunc(L, -2, "subLoaders", _g_get_subLoaders);
            Utils.RegisterFunc(L, -2, "progressLoaders", _g_get_progressLoaders);
            Utils.RegisterFunc(L, -2, "isFinished", _g_get_isFinished);

            Utils.RegisterFunc(L, -1, "OnAssetBundleLoadComplete", _s_set_OnAssetBundleLoadComplete);
            Utils.RegisterFunc(L, -1, "OnAssetBundleLoadItemComplete", _s_set_OnAssetBundleLoadItemComplete);
            Utils.RegisterFunc(L, -1, "OnAssetLoadProgress", _s_set_OnAssetLoadProgress);
            Utils.RegisterFunc(L, -1, "urls", _s_set_urls);
            Utils.RegisterFunc(L, -1, "sceneName", _s_set_sceneName);
            Utils.RegisterFunc(L, -1, "assetName", _s_set_assetName);
            Utils.RegisterFunc(L, -1, "assetType", _s_set_assetType);
            Utils.RegisterFunc(L, -1, "args", _s_set_args);
            Utils.RegisterFunc(L, -1, "additive", _s_set_additive);
            Utils.RegisterFunc(L, -1, "loadFromCacheOrWebServer", _s_set_loadFromCacheOrWebServer);
            Utils.RegisterFunc(L, -1, "prority", _s_set_prority);
            Utils.RegisterFunc(L, -1, "loadID", _s_set_loadID);
            Utils.RegisterFunc(L, -1, "subLoaders", _s_set_subLoaders);
            Utils.RegisterFunc(L, -1, "progressLoaders", _s_set_progressLoaders);
            Utils.RegisterFunc(L, -1, "isFinished", _s_set_isFinished);

            Utils.EndObjectRegister(type, L, translator, null, null, null, null, null);

            Utils.BeginClassRegister(type, L, __CreateInstance, 2, 1, 1);
            Utils.RegisterFunc(L, -4, "GetID", _m_GetID_xlua_st_);
            Utils.RegisterFunc(L, -2, "ID", _g_get_ID);
            Utils.RegisterFunc(L, -1, "ID", _s_set_ID);
            Utils.EndClassRegister(type, L, translator);
        }

        private static LoadTaskItem GetSelf(ObjectTranslator translator, RealStatePtr L)
        {
            return (LoadTaskItem)translator.FastGetCSObj(L, 1);
        }

        private static int Error(RealStatePtr L, Exception e)
        {
            return LuaAPI.luaL_error(L, "c# exception:" + e);
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int __CreateInstance(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                if (LuaAPI.lua_gettop(L) == 1)
                {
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
                LuaAPI.xlua_pushinteger(L, LoadTaskItem.ID);
            }
            catch (Exception e)
            {
                return Error(L, e);
            }
            return 1;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _g_get_OnAssetBundleLoadComplete(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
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
                LoadTaskItem.ID = LuaAPI.xlua_tointeger(L, 1);
            }
            catch (Exception e)
            {
                return Error(L, e);
            }
            return 0;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _s_set_OnAssetBundleLoadComplete(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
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
