/*
 * Exposes SceneUnitInfo to Lua scripts through xLua. __Register builds the instance metatable with
 * eight methods, eight property getters and four setters, then registers a class table whose
 * constructor is __CreateInstance. Every callback follows the same path: find the ObjectTranslator
 * for the Lua state, read the target object from stack slot 1, read any arguments from slot 2
 * onward, call the C# member, and push any result. Each callback returns how many values it left
 * on the Lua stack. A C# exception is caught and turned into a Lua error carrying the exception
 * text, so it does not cross the native boundary unhandled.
 */
namespace XLua.CSObjectWrap {
    public class SceneUnitInfoWrap {
        public static void __Register(nint L) {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            System.Type type = typeof(SceneUnitInfo);
            // The counts 8, 8 and 4 match the methods, getters and setters registered below, and
            // the leading 0 matches the absence of extra metamethods. Adding or removing a
            // registration means changing the matching count too. Every object member must be
            // registered between this call and EndObjectRegister.
            Utils.BeginObjectRegister(type, L, translator, 0, 8, 8, 4, -1);
            // The string is the key scripts use, so obj:Refresh() in Lua routes to _m_Refresh.
            // Renaming a key changes the Lua API even if the C# wrapper name stays the same.
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "InitUnitInfo", _m_InitUnitInfo);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "GetTransformNode", _m_GetTransformNode);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "Refresh", _m_Refresh);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "RecoverShaders", _m_RecoverShaders);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "ReplaceShader", _m_ReplaceShader);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "ReplaceXRayShader", _m_ReplaceXRayShader);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "SetUIRenderMode", _m_SetUIRenderMode);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "SetNotRenderer", _m_SetNotRenderer);

            // Keys follow the field spelling on SceneUnitInfo, including enabledDynmicBone.
            // Animator, materials, renderers and bodyEffects get getters only, so no setter is
            // registered for assigning them from Lua.
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "enabledDynmicBone", _g_get_enabledDynmicBone);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "animator", _g_get_animator);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "materials", _g_get_materials);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "renderers", _g_get_renderers);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "bodyEffects", _g_get_bodyEffects);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "id", _g_get_id);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "type", _g_get_type);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "debug", _g_get_debug);


            Utils.RegisterFunc(L, Utils.SETTER_IDX, "enabledDynmicBone", _s_set_enabledDynmicBone);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "id", _s_set_id);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "type", _s_set_type);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "debug", _s_set_debug);

            // All optional hooks are passed as null, so the instance metatable gets no custom
            // index or newindex fallbacks from this wrapper.
            Utils.EndObjectRegister(type, L, translator, null, null,
                    null, null, null);

            // Only the constructor is installed on the class table; the two zeros register no
            // static getters or setters.
            Utils.BeginClassRegister(type, L, __CreateInstance, 1, 0, 0);
            Utils.EndClassRegister(type, L, translator);
        }

        /// <summary>
        /// The attribute lets ahead-of-time Mono and IL2CPP builds hand this static method to
        /// native Lua as a callback; every wrapper in this class carries it for that reason.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int __CreateInstance(nint L) {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);

                // Accepts only a bare call, where the class table is the sole value on the stack.
                // SceneUnitInfo() gives a top of 1 and pushes a new instance. SceneUnitInfo(5)
                // gives a top of 2, skips this branch and reaches the invalid-arguments error
                // below.
                if (LuaDLL.Lua.lua_gettop(L) == 1) {
                    SceneUnitInfo instance = new SceneUnitInfo();
                    translator.Push(L, instance);
                    return 1;
                }
            }
            catch (System.Exception e) {
                // e is concatenated whole, so the Lua error message includes the exception type,
                // message and C# stack trace.
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }
            return LuaDLL.Lua.luaL_error(L, "invalid arguments to SceneUnitInfo constructor!");
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _m_InitUnitInfo(nint L) {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // If slot 1 holds something other than a SceneUnitInfo, this cast throws and the
                // catch turns it into a Lua error. A null passes the cast but throws once a member
                // is used, which is caught the same way. Every wrapper below fetches its receiver
                // like this.
                SceneUnitInfo obj =
                 (SceneUnitInfo)translator.FastGetCSObj(L, 1);
                uint id = LuaDLL.Lua.xlua_touint(L, 2);
                uint type = LuaDLL.Lua.xlua_touint(L, 3);
                bool enabledDynmicBone = LuaDLL.Lua.lua_toboolean(L, 4);
                obj.InitUnitInfo(id, type, enabledDynmicBone);

                // Returns 0 because InitUnitInfo has no result to push.
                return 0;
            }
            catch (System.Exception e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _m_GetTransformNode(nint L) {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                SceneUnitInfo obj =
                 (SceneUnitInfo)translator.FastGetCSObj(L, 1);
                // nodeName is read from slot 2 without a type check. lua_tostring turns a Lua
                // number there into its string form.
                string nodeName = LuaDLL.Lua.lua_tostring(L, 2);
                UnityEngine.Transform result = obj.GetTransformNode(nodeName);
                translator.Push(L, result);
                // Returns 1 for the single Transform pushed above, whatever GetTransformNode
                // produced for that name.
                return 1;
            }
            catch (System.Exception e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _m_Refresh(nint L) {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                SceneUnitInfo obj =
                 (SceneUnitInfo)translator.FastGetCSObj(L, 1);
                // Only slot 1 is read, so any extra Lua arguments are ignored. Nothing is pushed,
                // so the call returns no values to the script.
                obj.Refresh();

                return 0;
            }
            catch (System.Exception e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _m_RecoverShaders(nint L) {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                SceneUnitInfo obj =
                 (SceneUnitInfo)translator.FastGetCSObj(L, 1);
                // Like Refresh, this reads only the receiver and leaves nothing on the stack.
                obj.RecoverShaders();

                return 0;
            }
            catch (System.Exception e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _m_ReplaceShader(nint L) {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                SceneUnitInfo obj =
                 (SceneUnitInfo)translator.FastGetCSObj(L, 1);
                // shaderName comes from slot 2 with the same string conversion as nodeName. No
                // check is made that a shader by that name exists before the call.
                string shaderName = LuaDLL.Lua.lua_tostring(L, 2);
                obj.ReplaceShader(shaderName);

                return 0;
            }
            catch (System.Exception e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _m_ReplaceXRayShader(nint L) {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                SceneUnitInfo obj =
                 (SceneUnitInfo)translator.FastGetCSObj(L, 1);
                // Follows Lua truthiness: nil or false give false, while any other value,
                // including 0 or an empty table, gives true.
                bool enable = LuaDLL.Lua.lua_toboolean(L, 2);
                obj.ReplaceXRayShader(enable);

                return 0;
            }
            catch (System.Exception e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _m_SetUIRenderMode(nint L) {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                SceneUnitInfo obj =
                 (SceneUnitInfo)translator.FastGetCSObj(L, 1);
                // Uses the same truthiness rule, so calling SetUIRenderMode with no argument
                // passes false.
                bool uiMode = LuaDLL.Lua.lua_toboolean(L, 2);
                obj.SetUIRenderMode(uiMode);

                return 0;
            }
            catch (System.Exception e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _m_SetNotRenderer(nint L) {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                SceneUnitInfo obj =
                 (SceneUnitInfo)translator.FastGetCSObj(L, 1);
                // A missing argument again reads as false, so SetNotRenderer() with no value
                // passes false to the object.
                bool notRender = LuaDLL.Lua.lua_toboolean(L, 2);
                obj.SetNotRenderer(notRender);

                return 0;
            }
            catch (System.Exception e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_enabledDynmicBone(nint L) {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                SceneUnitInfo obj =
                 (SceneUnitInfo)translator.FastGetCSObj(L, 1);
                // Getters return 1 after the try block rather than inside it, because the catch
                // path returns its own value. On success exactly one value is pushed.
                LuaDLL.Lua.lua_pushboolean(L, obj.enabledDynmicBone);
            }
            catch (System.Exception e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_animator(nint L) {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                SceneUnitInfo obj =
                 (SceneUnitInfo)translator.FastGetCSObj(L, 1);
                // Push picks the Lua representation from the runtime type of the value, so the
                // script receives a wrapped object or nil rather than a copy made here.
                translator.Push(L, obj.animator);
            }
            catch (System.Exception e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_materials(nint L) {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                SceneUnitInfo obj =
                 (SceneUnitInfo)translator.FastGetCSObj(L, 1);
                // The collection is pushed as one value through the translator. What Lua sees
                // depends on how the translator wraps the field's runtime type.
                translator.Push(L, obj.materials);
            }
            catch (System.Exception e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_renderers(nint L) {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                SceneUnitInfo obj =
                 (SceneUnitInfo)translator.FastGetCSObj(L, 1);
                translator.Push(L, obj.renderers);
            }
            catch (System.Exception e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_bodyEffects(nint L) {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                SceneUnitInfo obj =
                 (SceneUnitInfo)translator.FastGetCSObj(L, 1);
                translator.Push(L, obj.bodyEffects);
            }
            catch (System.Exception e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_id(nint L) {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                SceneUnitInfo obj =
                 (SceneUnitInfo)translator.FastGetCSObj(L, 1);
                // id and type are uint fields, so they use xLua's unsigned push and read helpers
                // instead of the signed integer ones.
                LuaDLL.Lua.xlua_pushuint(L, obj.id);
            }
            catch (System.Exception e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_type(nint L) {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                SceneUnitInfo obj =
                 (SceneUnitInfo)translator.FastGetCSObj(L, 1);
                // Same unsigned path as id; the value is pushed as stored, with no mapping to a
                // name.
                LuaDLL.Lua.xlua_pushuint(L, obj.type);
            }
            catch (System.Exception e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_debug(nint L) {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                SceneUnitInfo obj =
                 (SceneUnitInfo)translator.FastGetCSObj(L, 1);
                // Pushed as a real Lua boolean, so scripts can test it directly in a condition.
                LuaDLL.Lua.lua_pushboolean(L, obj.debug);
            }
            catch (System.Exception e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }


        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_enabledDynmicBone(nint L) {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                SceneUnitInfo obj =
                 (SceneUnitInfo)translator.FastGetCSObj(L, 1);
                // Setters take the receiver in slot 1 and the new value in slot 2, push nothing
                // and return 0. Assigning nil from Lua stores false here.
                obj.enabledDynmicBone = LuaDLL.Lua.lua_toboolean(L, 2);
            }
            catch (System.Exception e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_id(nint L) {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                SceneUnitInfo obj =
                 (SceneUnitInfo)translator.FastGetCSObj(L, 1);
                // xlua_touint converts slot 2 with no type or range check before the field is
                // overwritten. InitUnitInfo is not re-run, so only the field changes.
                obj.id = LuaDLL.Lua.xlua_touint(L, 2);
            }
            catch (System.Exception e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_type(nint L) {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                SceneUnitInfo obj =
                 (SceneUnitInfo)translator.FastGetCSObj(L, 1);
                // Same unsigned conversion as the id setter, and likewise nothing else on the
                // object is updated.
                obj.type = LuaDLL.Lua.xlua_touint(L, 2);
            }
            catch (System.Exception e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_debug(nint L) {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                SceneUnitInfo obj =
                 (SceneUnitInfo)translator.FastGetCSObj(L, 1);
                // Truthiness applies here as well: assigning 0 from Lua sets debug to true, since
                // only nil and false read as false.
                obj.debug = LuaDLL.Lua.lua_toboolean(L, 2);
            }
            catch (System.Exception e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
    }
}
