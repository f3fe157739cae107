namespace XLua.CSObjectWrap {
    public class SceneUnitInfoWrap {
        public static void __Register(nint iL) {
            ObjectTranslator cobjectTranslator = ObjectTranslatorPool.Instance.Find(iL);
            System.Type clsType = typeof(SceneUnitInfo);
            Utils.BeginObjectRegister(clsType, iL, cobjectTranslator, 0, 8, 8, 4, -1);
            Utils.RegisterFunc(iL, Utils.METHOD_IDX, "InitUnitInfo", _m_InitUnitInfo);
            Utils.RegisterFunc(iL, Utils.METHOD_IDX, "GetTransformNode", _m_GetTransformNode);
            Utils.RegisterFunc(iL, Utils.METHOD_IDX, "Refresh", _m_Refresh);
            Utils.RegisterFunc(iL, Utils.METHOD_IDX, "RecoverShaders", _m_RecoverShaders);
            Utils.RegisterFunc(iL, Utils.METHOD_IDX, "ReplaceShader", _m_ReplaceShader);
            Utils.RegisterFunc(iL, Utils.METHOD_IDX, "ReplaceXRayShader", _m_ReplaceXRayShader);
            Utils.RegisterFunc(iL, Utils.METHOD_IDX, "SetUIRenderMode", _m_SetUIRenderMode);
            Utils.RegisterFunc(iL, Utils.METHOD_IDX, "SetNotRenderer", _m_SetNotRenderer);

            Utils.RegisterFunc(iL, Utils.GETTER_IDX, "enabledDynmicBone", _g_get_enabledDynmicBone);
            Utils.RegisterFunc(iL, Utils.GETTER_IDX, "animator", _g_get_animator);
            Utils.RegisterFunc(iL, Utils.GETTER_IDX, "materials", _g_get_materials);
            Utils.RegisterFunc(iL, Utils.GETTER_IDX, "renderers", _g_get_renderers);
            Utils.RegisterFunc(iL, Utils.GETTER_IDX, "bodyEffects", _g_get_bodyEffects);
            Utils.RegisterFunc(iL, Utils.GETTER_IDX, "id", _g_get_id);
            Utils.RegisterFunc(iL, Utils.GETTER_IDX, "type", _g_get_type);
            Utils.RegisterFunc(iL, Utils.GETTER_IDX, "debug", _g_get_debug);


            Utils.RegisterFunc(iL, Utils.SETTER_IDX, "enabledDynmicBone", _s_set_enabledDynmicBone);
            Utils.RegisterFunc(iL, Utils.SETTER_IDX, "id", _s_set_id);
            Utils.RegisterFunc(iL, Utils.SETTER_IDX, "type", _s_set_type);
            Utils.RegisterFunc(iL, Utils.SETTER_IDX, "debug", _s_set_debug);

            Utils.EndObjectRegister(clsType, iL, cobjectTranslator, null, null,
                    null, null, null);

            Utils.BeginClassRegister(clsType, iL, __CreateInstance, 1, 0, 0);
            Utils.EndClassRegister(clsType, iL, cobjectTranslator);
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int __CreateInstance(nint iL) {
            try {
                ObjectTranslator cobjectTranslator = ObjectTranslatorPool.Instance.Find(iL);

                if (LuaDLL.Lua.lua_gettop(iL) == 1) {
                    SceneUnitInfo cobjresult0 = new SceneUnitInfo();
                    cobjectTranslator.Push(iL, cobjresult0);
                    return 1;
                }
            }
            catch (System.Exception cobjexception0) {
                return LuaDLL.Lua.luaL_error(iL, "c# exception:" + cobjexception0);
            }
            return LuaDLL.Lua.luaL_error(iL, "invalid arguments to SceneUnitInfo constructor!");
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _m_InitUnitInfo(nint iL) {
            try {
                ObjectTranslator cobjectTranslator = ObjectTranslatorPool.Instance.Find(iL);
                SceneUnitInfo obj =
                 (SceneUnitInfo)cobjectTranslator.FastGetCSObj(iL, 1);
                uint cobjparam0 = LuaDLL.Lua.xlua_touint(iL, 2);
                uint cobjparam1 = LuaDLL.Lua.xlua_touint(iL, 3);
                bool cobjparam2 = LuaDLL.Lua.lua_toboolean(iL, 4);
                obj.InitUnitInfo(cobjparam0, cobjparam1, cobjparam2);

                return 0;
            }
            catch (System.Exception cobjexception0) {
                return LuaDLL.Lua.luaL_error(iL, "c# exception:" + cobjexception0);
            }
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _m_GetTransformNode(nint iL) {
            try {
                ObjectTranslator cobjectTranslator = ObjectTranslatorPool.Instance.Find(iL);
                SceneUnitInfo obj =
                 (SceneUnitInfo)cobjectTranslator.FastGetCSObj(iL, 1);
                string cobjparam0 = LuaDLL.Lua.lua_tostring(iL, 2);
                UnityEngine.Transform cobjresult0 = obj.GetTransformNode(cobjparam0);
                cobjectTranslator.Push(iL, cobjresult0);
                return 1;
            }
            catch (System.Exception cobjexception0) {
                return LuaDLL.Lua.luaL_error(iL, "c# exception:" + cobjexception0);
            }
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _m_Refresh(nint iL) {
            try {
                ObjectTranslator cobjectTranslator = ObjectTranslatorPool.Instance.Find(iL);
                SceneUnitInfo obj =
                 (SceneUnitInfo)cobjectTranslator.FastGetCSObj(iL, 1);
                obj.Refresh();

                return 0;
            }
            catch (System.Exception cobjexception0) {
                return LuaDLL.Lua.luaL_error(iL, "c# exception:" + cobjexception0);
            }
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _m_RecoverShaders(nint iL) {
            try {
                ObjectTranslator cobjectTranslator = ObjectTranslatorPool.Instance.Find(iL);
                SceneUnitInfo obj =
                 (SceneUnitInfo)cobjectTranslator.FastGetCSObj(iL, 1);
                obj.RecoverShaders();

                return 0;
            }
            catch (System.Exception cobjexception0) {
                return LuaDLL.Lua.luaL_error(iL, "c# exception:" + cobjexception0);
            }
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _m_ReplaceShader(nint iL) {
            try {
                ObjectTranslator cobjectTranslator = ObjectTranslatorPool.Instance.Find(iL);
                SceneUnitInfo obj =
                 (SceneUnitInfo)cobjectTranslator.FastGetCSObj(iL, 1);
                string cobjparam0 = LuaDLL.Lua.lua_tostring(iL, 2);
                obj.ReplaceShader(cobjparam0);

                return 0;
            }
            catch (System.Exception cobjexception0) {
                return LuaDLL.Lua.luaL_error(iL, "c# exception:" + cobjexception0);
            }
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _m_ReplaceXRayShader(nint iL) {
            try {
                ObjectTranslator cobjectTranslator = ObjectTranslatorPool.Instance.Find(iL);
                SceneUnitInfo obj =
                 (SceneUnitInfo)cobjectTranslator.FastGetCSObj(iL, 1);
                bool cobjparam0 = LuaDLL.Lua.lua_toboolean(iL, 2);
                obj.ReplaceXRayShader(cobjparam0);

                return 0;
            }
            catch (System.Exception cobjexception0) {
                return LuaDLL.Lua.luaL_error(iL, "c# exception:" + cobjexception0);
            }
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _m_SetUIRenderMode(nint iL) {
            try {
                ObjectTranslator cobjectTranslator = ObjectTranslatorPool.Instance.Find(iL);
                SceneUnitInfo obj =
                 (SceneUnitInfo)cobjectTranslator.FastGetCSObj(iL, 1);
                bool cobjparam0 = LuaDLL.Lua.lua_toboolean(iL, 2);
                obj.SetUIRenderMode(cobjparam0);

                return 0;
            }
            catch (System.Exception cobjexception0) {
                return LuaDLL.Lua.luaL_error(iL, "c# exception:" + cobjexception0);
            }
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _m_SetNotRenderer(nint iL) {
            try {
                ObjectTranslator cobjectTranslator = ObjectTranslatorPool.Instance.Find(iL);
                SceneUnitInfo obj =
                 (SceneUnitInfo)cobjectTranslator.FastGetCSObj(iL, 1);
                bool cobjparam0 = LuaDLL.Lua.lua_toboolean(iL, 2);
                obj.SetNotRenderer(cobjparam0);

                return 0;
            }
            catch (System.Exception cobjexception0) {
                return LuaDLL.Lua.luaL_error(iL, "c# exception:" + cobjexception0);
            }
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_enabledDynmicBone(nint iL) {
            try {
                ObjectTranslator cobjectTranslator = ObjectTranslatorPool.Instance.Find(iL);
                SceneUnitInfo obj =
                 (SceneUnitInfo)cobjectTranslator.FastGetCSObj(iL, 1);
                LuaDLL.Lua.lua_pushboolean(iL, obj.enabledDynmicBone);
            }
            catch (System.Exception cobjexception0) {
                return LuaDLL.Lua.luaL_error(iL, "c# exception:" + cobjexception0);
            }
            return 1;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_animator(nint iL) {
            try {
                ObjectTranslator cobjectTranslator = ObjectTranslatorPool.Instance.Find(iL);
                SceneUnitInfo obj =
                 (SceneUnitInfo)cobjectTranslator.FastGetCSObj(iL, 1);
                cobjectTranslator.Push(iL, obj.animator);
            }
            catch (System.Exception cobjexception0) {
                return LuaDLL.Lua.luaL_error(iL, "c# exception:" + cobjexception0);
            }
            return 1;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_materials(nint iL) {
            try {
                ObjectTranslator cobjectTranslator = ObjectTranslatorPool.Instance.Find(iL);
                SceneUnitInfo obj =
                 (SceneUnitInfo)cobjectTranslator.FastGetCSObj(iL, 1);
                cobjectTranslator.Push(iL, obj.materials);
            }
            catch (System.Exception cobjexception0) {
                return LuaDLL.Lua.luaL_error(iL, "c# exception:" + cobjexception0);
            }
            return 1;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_renderers(nint iL) {
            try {
                ObjectTranslator cobjectTranslator = ObjectTranslatorPool.Instance.Find(iL);
                SceneUnitInfo obj =
                 (SceneUnitInfo)cobjectTranslator.FastGetCSObj(iL, 1);
                cobjectTranslator.Push(iL, obj.renderers);
            }
            catch (System.Exception cobjexception0) {
                return LuaDLL.Lua.luaL_error(iL, "c# exception:" + cobjexception0);
            }
            return 1;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_bodyEffects(nint iL) {
            try {
                ObjectTranslator cobjectTranslator = ObjectTranslatorPool.Instance.Find(iL);
                SceneUnitInfo obj =
                 (SceneUnitInfo)cobjectTranslator.FastGetCSObj(iL, 1);
                cobjectTranslator.Push(iL, obj.bodyEffects);
            }
            catch (System.Exception cobjexception0) {
                return LuaDLL.Lua.luaL_error(iL, "c# exception:" + cobjexception0);
            }
            return 1;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_id(nint iL) {
            try {
                ObjectTranslator cobjectTranslator = ObjectTranslatorPool.Instance.Find(iL);
                SceneUnitInfo obj =
                 (SceneUnitInfo)cobjectTranslator.FastGetCSObj(iL, 1);
                LuaDLL.Lua.xlua_pushuint(iL, obj.id);
            }
            catch (System.Exception cobjexception0) {
                return LuaDLL.Lua.luaL_error(iL, "c# exception:" + cobjexception0);
            }
            return 1;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_type(nint iL) {
            try {
                ObjectTranslator cobjectTranslator = ObjectTranslatorPool.Instance.Find(iL);
                SceneUnitInfo obj =
                 (SceneUnitInfo)cobjectTranslator.FastGetCSObj(iL, 1);
                LuaDLL.Lua.xlua_pushuint(iL, obj.type);
            }
            catch (System.Exception cobjexception0) {
                return LuaDLL.Lua.luaL_error(iL, "c# exception:" + cobjexception0);
            }
            return 1;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_debug(nint iL) {
            try {
                ObjectTranslator cobjectTranslator = ObjectTranslatorPool.Instance.Find(iL);
                SceneUnitInfo obj =
                 (SceneUnitInfo)cobjectTranslator.FastGetCSObj(iL, 1);
                LuaDLL.Lua.lua_pushboolean(iL, obj.debug);
            }
            catch (System.Exception cobjexception0) {
                return LuaDLL.Lua.luaL_error(iL, "c# exception:" + cobjexception0);
            }
            return 1;
        }


        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_enabledDynmicBone(nint iL) {
            try {
                ObjectTranslator cobjectTranslator = ObjectTranslatorPool.Instance.Find(iL);
                SceneUnitInfo obj =
                 (SceneUnitInfo)cobjectTranslator.FastGetCSObj(iL, 1);
                obj.enabledDynmicBone = LuaDLL.Lua.lua_toboolean(iL, 2);
            }
            catch (System.Exception cobjexception0) {
                return LuaDLL.Lua.luaL_error(iL, "c# exception:" + cobjexception0);
            }
            return 0;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_id(nint iL) {
            try {
                ObjectTranslator cobjectTranslator = ObjectTranslatorPool.Instance.Find(iL);
                SceneUnitInfo obj =
                 (SceneUnitInfo)cobjectTranslator.FastGetCSObj(iL, 1);
                obj.id = LuaDLL.Lua.xlua_touint(iL, 2);
            }
            catch (System.Exception cobjexception0) {
                return LuaDLL.Lua.luaL_error(iL, "c# exception:" + cobjexception0);
            }
            return 0;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_type(nint iL) {
            try {
                ObjectTranslator cobjectTranslator = ObjectTranslatorPool.Instance.Find(iL);
                SceneUnitInfo obj =
                 (SceneUnitInfo)cobjectTranslator.FastGetCSObj(iL, 1);
                obj.type = LuaDLL.Lua.xlua_touint(iL, 2);
            }
            catch (System.Exception cobjexception0) {
                return LuaDLL.Lua.luaL_error(iL, "c# exception:" + cobjexception0);
            }
            return 0;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_debug(nint iL) {
            try {
                ObjectTranslator cobjectTranslator = ObjectTranslatorPool.Instance.Find(iL);
                SceneUnitInfo obj =
                 (SceneUnitInfo)cobjectTranslator.FastGetCSObj(iL, 1);
                obj.debug = LuaDLL.Lua.lua_toboolean(iL, 2);
            }
            catch (System.Exception cobjexception0) {
                return LuaDLL.Lua.luaL_error(iL, "c# exception:" + cobjexception0);
            }
            return 0;
        }
    }
}
