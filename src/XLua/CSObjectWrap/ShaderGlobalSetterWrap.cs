/*
 * Exposes ShaderGlobalSetter to Lua through xLua: __Register builds the instance metatable with
 * ten methods, twenty-one property getters and twenty property setters, then a class table holding
 * a constructor and a static Instance property. Each callback is a static native-callable function
 * that finds the ObjectTranslator for the calling Lua state, reads the target object from stack
 * slot 1 and any value from slot 2, and forwards to the real C# member. Getters push one value and
 * return 1, while methods and setters push nothing and return 0. Every callback wraps its work in
 * a try/catch that turns any C# exception into a Lua error carrying the exception text, so
 * failures surface in the calling script instead of crossing the native boundary.
 */
using System;
using XLua;
using UnityEngine;
using RealStatePtr = System.IntPtr;
using LuaAPI = XLua.LuaDLL.Lua;

namespace XLua.CSObjectWrap
{
    /// <summary>
    /// Holds no state of its own; every callback looks up the translator again from the state
    /// pointer, so the same functions serve any Lua state that has this type registered.
    /// </summary>
    public class ShaderGlobalSetterWrap
    {
        /// <summary>
        /// Must run once per Lua state before scripts touch ShaderGlobalSetter; the object
        /// registration block has to be closed by EndObjectRegister before BeginClassRegister
        /// starts, because the two blocks fill different tables.
        /// </summary>
        public static void __Register(RealStatePtr L)
        {
            // The translator is tied to this particular Lua state and is the bridge used below to
            // convert between Lua values and C# objects.
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            System.Type type = typeof(ShaderGlobalSetter);
            // Everything registered from here until EndObjectRegister lands in the metatable that
            // instances of ShaderGlobalSetter get when they are pushed into Lua.
            Utils.BeginObjectRegister(type, L, translator, 0, 10, 21, 20, -1);

            // Each name here becomes callable from Lua as obj:Name(...), with obj arriving in
            // stack slot 1; only CameraFocusPositionUpdate takes a further argument.
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "Start", _m_Start);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "Update", _m_Update);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "ApplyShaderSettings", _m_ApplyShaderSettings);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "ResetShaderSettings", _m_ResetShaderSettings);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "ApplyLightMap", _m_ApplyLightMap);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "ApplyUILightSettings", _m_ApplyUILightSettings);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "ResetUILightSettings", _m_ResetUILightSettings);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "ApplyXRaySettings", _m_ApplyXRaySettings);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "ResetXRaySettings", _m_ResetXRaySettings);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "CameraFocusPositionUpdate", _m_CameraFocusPositionUpdate);

            // Property reads from Lua (obj.name) dispatch on these names; mainLightForward appears
            // only in this group, so it can be read but has no matching setter below.
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "mainLightForward", _g_get_mainLightForward);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "updatePerFrame", _g_get_updatePerFrame);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "lightmapScale", _g_get_lightmapScale);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "shaderLOD", _g_get_shaderLOD);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "pointLightOffset", _g_get_pointLightOffset);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "debug", _g_get_debug);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "lambertRemapMin", _g_get_lambertRemapMin);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "lambertRemapMax", _g_get_lambertRemapMax);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "snowColor", _g_get_snowColor);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "snowlineSharpness", _g_get_snowlineSharpness);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "snowIntensity", _g_get_snowIntensity);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "rainIntensity", _g_get_rainIntensity);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "dropletsMap", _g_get_dropletsMap);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "dropletsAnimSpeed", _g_get_dropletsAnimSpeed);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "dissolveEdgeWidth", _g_get_dissolveEdgeWidth);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "dissolveEdgeHardness", _g_get_dissolveEdgeHardness);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "xRayColor", _g_get_xRayColor);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "xRayAtten", _g_get_xRayAtten);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "xRayInten", _g_get_xRayInten);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "roleAmbientColor", _g_get_roleAmbientColor);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "desaturate", _g_get_desaturate);

            // Property writes from Lua (obj.name = v) dispatch here; the list mirrors the getters
            // except mainLightForward, which is therefore read-only from scripts.
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "updatePerFrame", _s_set_updatePerFrame);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "lightmapScale", _s_set_lightmapScale);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "shaderLOD", _s_set_shaderLOD);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "pointLightOffset", _s_set_pointLightOffset);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "debug", _s_set_debug);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "lambertRemapMin", _s_set_lambertRemapMin);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "lambertRemapMax", _s_set_lambertRemapMax);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "snowColor", _s_set_snowColor);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "snowlineSharpness", _s_set_snowlineSharpness);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "snowIntensity", _s_set_snowIntensity);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "rainIntensity", _s_set_rainIntensity);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "dropletsMap", _s_set_dropletsMap);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "dropletsAnimSpeed", _s_set_dropletsAnimSpeed);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "dissolveEdgeWidth", _s_set_dissolveEdgeWidth);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "dissolveEdgeHardness", _s_set_dissolveEdgeHardness);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "xRayColor", _s_set_xRayColor);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "xRayAtten", _s_set_xRayAtten);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "xRayInten", _s_set_xRayInten);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "roleAmbientColor", _s_set_roleAmbientColor);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "desaturate", _s_set_desaturate);

            // No extra metamethods or custom index and newindex handlers are supplied, so lookups
            // fall back entirely on the tables filled above.
            Utils.EndObjectRegister(type, L, translator, null, null, null, null, null);

            // __CreateInstance becomes the function run when scripts call the class table, for
            // example ShaderGlobalSetter().
            Utils.BeginClassRegister(type, L, __CreateInstance, 1, 1, 1);
            // Instance is static, so its getter and setter are registered on the class table
            // rather than on instances and never read a self object.
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "Instance", _g_get_Instance);
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "Instance", _s_set_Instance);
            Utils.EndClassRegister(type, L, translator);
        }

        /// <summary>
        /// Constructor callback: it builds a new ShaderGlobalSetter and hands it to Lua only for
        /// the one accepted argument count, otherwise it raises an argument error.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int __CreateInstance(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // Exactly one stack value is accepted; with two or more values, or none, the
                // branch is skipped and control reaches the invalid-arguments error after the try
                // block.
                if (LuaAPI.lua_gettop(L) == 1)
                {
                    ShaderGlobalSetter created = new ShaderGlobalSetter();
                    // Pushing through the translator gives the Lua side a userdata bound to the
                    // instance metatable built in __Register, so the methods and properties above
                    // are immediately usable on it.
                    translator.Push(L, created);
                    return 1;
                }
            }
            catch (System.Exception e)
            {
                // luaL_error raises a Lua error and does not return normally; the return statement
                // only satisfies the C# signature. The full exception text, including its stack
                // trace, is appended to the message.
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            // Reached only when no exception was thrown and the argument count did not match, so
            // scripts can tell a bad call from a failure inside the constructor by the message
            // prefix.
            return LuaAPI.luaL_error(L, "invalid arguments to ShaderGlobalSetter constructor!");
        }

        /// <summary>
        /// Lua-callable wrapper for Start; takes only the self object and returns nothing to Lua.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _m_Start(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // FastGetCSObj fetches the C# object behind slot 1; if slot 1 holds some other
                // type the cast throws, and if it yields null the call on the next line throws,
                // both ending in the catch below as a Lua error.
                ShaderGlobalSetter target = (ShaderGlobalSetter)translator.FastGetCSObj(L, 1);
                target.Start();
                // Returning 0 tells Lua that no results were pushed, so obj:Start() evaluates to
                // nothing.
                return 0;
            }
            catch (System.Exception e)
            {
                // Same conversion used by every callback here: the C# exception becomes a Lua
                // error string beginning with c# exception:.
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
        }

        /// <summary>
        /// Lua-callable wrapper for Update; like Start it reads only slot 1, so any extra arguments
        /// a script passes are ignored.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _m_Update(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // The self object must be the value before the colon in obj:Update(); calling with
                // a dot and no object leaves slot 1 empty and ends in a Lua error through the
                // catch.
                ShaderGlobalSetter target = (ShaderGlobalSetter)translator.FastGetCSObj(L, 1);
                target.Update();
                return 0;
            }
            catch (System.Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
        }

        /// <summary>
        /// Lua-callable wrapper for ApplyShaderSettings; no parameters beyond self and no results.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _m_ApplyShaderSettings(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ShaderGlobalSetter target = (ShaderGlobalSetter)translator.FastGetCSObj(L, 1);
                target.ApplyShaderSettings();
                return 0;
            }
            catch (System.Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
        }

        /// <summary>
        /// Lua-callable wrapper for ResetShaderSettings; it forwards to the C# method on the object
        /// in slot 1 and pushes nothing back.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _m_ResetShaderSettings(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ShaderGlobalSetter target = (ShaderGlobalSetter)translator.FastGetCSObj(L, 1);
                target.ResetShaderSettings();
                return 0;
            }
            catch (System.Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
        }

        /// <summary>
        /// Lua-callable wrapper for ApplyLightMap; arguments after slot 1 are not read.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _m_ApplyLightMap(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ShaderGlobalSetter target = (ShaderGlobalSetter)translator.FastGetCSObj(L, 1);
                target.ApplyLightMap();
                return 0;
            }
            catch (System.Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
        }

        /// <summary>
        /// Lua-callable wrapper for ApplyUILightSettings; any exception from the C# side is
        /// reported to the script rather than swallowed.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _m_ApplyUILightSettings(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ShaderGlobalSetter target = (ShaderGlobalSetter)translator.FastGetCSObj(L, 1);
                target.ApplyUILightSettings();
                return 0;
            }
            catch (System.Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
        }

        /// <summary>
        /// Lua-callable wrapper for ResetUILightSettings, following the same self-only pattern as
        /// the other parameterless methods.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _m_ResetUILightSettings(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ShaderGlobalSetter target = (ShaderGlobalSetter)translator.FastGetCSObj(L, 1);
                target.ResetUILightSettings();
                return 0;
            }
            catch (System.Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
        }

        /// <summary>
        /// Lua-callable wrapper for ApplyXRaySettings; the self object is taken from slot 1 and
        /// nothing is returned to Lua.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _m_ApplyXRaySettings(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ShaderGlobalSetter target = (ShaderGlobalSetter)translator.FastGetCSObj(L, 1);
                target.ApplyXRaySettings();
                return 0;
            }
            catch (System.Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
        }

        /// <summary>
        /// Lua-callable wrapper for ResetXRaySettings, again reading only the self object.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _m_ResetXRaySettings(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ShaderGlobalSetter target = (ShaderGlobalSetter)translator.FastGetCSObj(L, 1);
                target.ResetXRaySettings();
                return 0;
            }
            catch (System.Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
        }

        /// <summary>
        /// Lua-callable wrapper for CameraFocusPositionUpdate, the only registered method that
        /// reads an argument beyond self.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _m_CameraFocusPositionUpdate(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ShaderGlobalSetter target = (ShaderGlobalSetter)translator.FastGetCSObj(L, 1);
                Vector3 pos;
                // The position is read from slot 2 as a Vector3 through the translator's
                // value-type conversion; a call such as obj:CameraFocusPositionUpdate(v) puts obj
                // in slot 1 and v in slot 2.
                translator.Get(L, 2, out pos);
                target.CameraFocusPositionUpdate(pos);
                // Nothing is pushed back, so the script gets no result even though a vector was
                // passed in.
                return 0;
            }
            catch (System.Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
        }

        /// <summary>
        /// Getter for mainLightForward; the value is pushed as a Vector3 through the translator's
        /// dedicated Vector3 path.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_mainLightForward(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ShaderGlobalSetter target = (ShaderGlobalSetter)translator.FastGetCSObj(L, 1);
                // The translator has a dedicated push for Vector3 rather than the generic object
                // push used for dropletsMap.
                translator.PushUnityEngineVector3(L, target.mainLightForward);
            }
            catch (System.Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            // Reached only when the push succeeded, since the catch returns on its own; 1 means
            // one value is left on the stack as the property's result.
            return 1;
        }

        /// <summary>
        /// Class-level getter for the static Instance; unlike the instance getters it never reads
        /// slot 1, so ShaderGlobalSetter.Instance works without any object.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_Instance(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // Uses the generic object push, so the script receives whatever the static
                // property currently holds.
                translator.Push(L, ShaderGlobalSetter.Instance);
            }
            catch (System.Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }

        /// <summary>
        /// Getter for updatePerFrame; the C# bool maps directly to a Lua true or false.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_updatePerFrame(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ShaderGlobalSetter target = (ShaderGlobalSetter)translator.FastGetCSObj(L, 1);
                LuaAPI.lua_pushboolean(L, target.updatePerFrame);
            }
            catch (System.Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }

        /// <summary>
        /// Getter for lightmapScale; lua_pushnumber takes the float as a double, so a stored 1.5f
        /// reads back in Lua as exactly 1.5, while values such as 0.1f show their float rounding.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_lightmapScale(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ShaderGlobalSetter target = (ShaderGlobalSetter)translator.FastGetCSObj(L, 1);
                LuaAPI.lua_pushnumber(L, target.lightmapScale);
            }
            catch (System.Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }

        /// <summary>
        /// Getter for shaderLOD; the value goes through the translator's ShaderLOD-specific push,
        /// matching the Get used by the setter for the same property.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_shaderLOD(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ShaderGlobalSetter target = (ShaderGlobalSetter)translator.FastGetCSObj(L, 1);
                translator.PushShaderLOD(L, target.shaderLOD);
            }
            catch (System.Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }

        /// <summary>
        /// Getter for pointLightOffset, pushed as a Lua number widened from the float field.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_pointLightOffset(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ShaderGlobalSetter target = (ShaderGlobalSetter)translator.FastGetCSObj(L, 1);
                LuaAPI.lua_pushnumber(L, target.pointLightOffset);
            }
            catch (System.Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }

        /// <summary>
        /// Getter for debug, pushed as a Lua boolean.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_debug(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ShaderGlobalSetter target = (ShaderGlobalSetter)translator.FastGetCSObj(L, 1);
                LuaAPI.lua_pushboolean(L, target.debug);
            }
            catch (System.Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }

        /// <summary>
        /// Getter for lambertRemapMin, pushed as a Lua number; it is paired with lambertRemapMax
        /// below, and neither wrapper checks one against the other.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_lambertRemapMin(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ShaderGlobalSetter target = (ShaderGlobalSetter)translator.FastGetCSObj(L, 1);
                LuaAPI.lua_pushnumber(L, target.lambertRemapMin);
            }
            catch (System.Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }

        /// <summary>
        /// Getter for lambertRemapMax, pushed as a Lua number; the value is read as stored, with no
        /// clamping here.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_lambertRemapMax(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ShaderGlobalSetter target = (ShaderGlobalSetter)translator.FastGetCSObj(L, 1);
                LuaAPI.lua_pushnumber(L, target.lambertRemapMax);
            }
            catch (System.Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }

        /// <summary>
        /// Getter for snowColor; the Color goes through the translator's Color-specific push rather
        /// than the generic object path.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_snowColor(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ShaderGlobalSetter target = (ShaderGlobalSetter)translator.FastGetCSObj(L, 1);
                translator.PushUnityEngineColor(L, target.snowColor);
            }
            catch (System.Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }

        /// <summary>
        /// Getter for snowlineSharpness, pushed as a Lua number.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_snowlineSharpness(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ShaderGlobalSetter target = (ShaderGlobalSetter)translator.FastGetCSObj(L, 1);
                LuaAPI.lua_pushnumber(L, target.snowlineSharpness);
            }
            catch (System.Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }

        /// <summary>
        /// Getter for snowIntensity, pushed as a Lua number; any range rule is left to the C#
        /// class, not this wrapper.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_snowIntensity(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ShaderGlobalSetter target = (ShaderGlobalSetter)translator.FastGetCSObj(L, 1);
                LuaAPI.lua_pushnumber(L, target.snowIntensity);
            }
            catch (System.Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }

        /// <summary>
        /// Getter for rainIntensity, pushed as a Lua number.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_rainIntensity(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ShaderGlobalSetter target = (ShaderGlobalSetter)translator.FastGetCSObj(L, 1);
                LuaAPI.lua_pushnumber(L, target.rainIntensity);
            }
            catch (System.Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }

        /// <summary>
        /// Getter for dropletsMap; the Texture2D reference goes through the generic object push, so
        /// the script receives the same texture object the C# field refers to.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_dropletsMap(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ShaderGlobalSetter target = (ShaderGlobalSetter)translator.FastGetCSObj(L, 1);
                translator.Push(L, target.dropletsMap);
            }
            catch (System.Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }

        /// <summary>
        /// Getter for dropletsAnimSpeed, pushed as a Lua number.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_dropletsAnimSpeed(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ShaderGlobalSetter target = (ShaderGlobalSetter)translator.FastGetCSObj(L, 1);
                LuaAPI.lua_pushnumber(L, target.dropletsAnimSpeed);
            }
            catch (System.Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }

        /// <summary>
        /// Getter for dissolveEdgeWidth, pushed as a Lua number.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_dissolveEdgeWidth(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ShaderGlobalSetter target = (ShaderGlobalSetter)translator.FastGetCSObj(L, 1);
                LuaAPI.lua_pushnumber(L, target.dissolveEdgeWidth);
            }
            catch (System.Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }

        /// <summary>
        /// Getter for dissolveEdgeHardness, pushed as a Lua number.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_dissolveEdgeHardness(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ShaderGlobalSetter target = (ShaderGlobalSetter)translator.FastGetCSObj(L, 1);
                LuaAPI.lua_pushnumber(L, target.dissolveEdgeHardness);
            }
            catch (System.Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }

        /// <summary>
        /// Getter for xRayColor, pushed with the same Color conversion as snowColor and
        /// roleAmbientColor.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_xRayColor(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ShaderGlobalSetter target = (ShaderGlobalSetter)translator.FastGetCSObj(L, 1);
                translator.PushUnityEngineColor(L, target.xRayColor);
            }
            catch (System.Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }

        /// <summary>
        /// Getter for xRayAtten, pushed as a Lua number.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_xRayAtten(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ShaderGlobalSetter target = (ShaderGlobalSetter)translator.FastGetCSObj(L, 1);
                LuaAPI.lua_pushnumber(L, target.xRayAtten);
            }
            catch (System.Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }

        /// <summary>
        /// Getter for xRayInten, pushed as a Lua number.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_xRayInten(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ShaderGlobalSetter target = (ShaderGlobalSetter)translator.FastGetCSObj(L, 1);
                LuaAPI.lua_pushnumber(L, target.xRayInten);
            }
            catch (System.Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }

        /// <summary>
        /// Getter for roleAmbientColor, pushed through the Color-specific conversion.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_roleAmbientColor(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ShaderGlobalSetter target = (ShaderGlobalSetter)translator.FastGetCSObj(L, 1);
                translator.PushUnityEngineColor(L, target.roleAmbientColor);
            }
            catch (System.Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }

        /// <summary>
        /// Getter for desaturate, pushed as a Lua number widened from the float field.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_desaturate(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ShaderGlobalSetter target = (ShaderGlobalSetter)translator.FastGetCSObj(L, 1);
                LuaAPI.lua_pushnumber(L, target.desaturate);
            }
            catch (System.Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }

        /// <summary>
        /// Class-level setter for the static Instance; an assignment ShaderGlobalSetter.Instance =
        /// x reaches this function with the new value in slot 1, since there is no self object to
        /// occupy that slot.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_Instance(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // GetObject is asked for a ShaderGlobalSetter specifically, and the result is cast
                // to that type, so a value of another type ends in the catch as a Lua error
                // instead of replacing Instance.
                ShaderGlobalSetter.Instance = (ShaderGlobalSetter)translator.GetObject(L, 1, typeof(ShaderGlobalSetter));
            }
            catch (System.Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            // Setters push nothing and return 0.
            return 0;
        }

        /// <summary>
        /// Setter for updatePerFrame; slot 1 is the object and slot 2 the assigned value.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_updatePerFrame(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ShaderGlobalSetter target = (ShaderGlobalSetter)translator.FastGetCSObj(L, 1);
                // lua_toboolean follows Lua truth rules: only nil and false give false, so
                // assigning 0 or an empty string sets the field to true.
                target.updatePerFrame = LuaAPI.lua_toboolean(L, 2);
            }
            catch (System.Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }

        /// <summary>
        /// Setter for lightmapScale; the value is read as a Lua number and stored as a float.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_lightmapScale(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ShaderGlobalSetter target = (ShaderGlobalSetter)translator.FastGetCSObj(L, 1);
                // lua_tonumber gives 0 for values that are neither numbers nor numeric strings, so
                // assigning a non-numeric value sets the field to 0 with no error, while "2"
                // becomes 2. The double is then narrowed to float, so 0.1 is stored as the nearest
                // float.
                target.lightmapScale = (float)LuaAPI.lua_tonumber(L, 2);
            }
            catch (System.Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }

        /// <summary>
        /// Setter for shaderLOD; unlike the number fields it goes through the translator's typed
        /// Get for ShaderLOD.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_shaderLOD(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ShaderGlobalSetter target = (ShaderGlobalSetter)translator.FastGetCSObj(L, 1);
                ShaderLOD value;
                // The value is filled in by the translator's ShaderLOD conversion of slot 2 before
                // being stored; any exception it throws is reported to Lua by the catch.
                translator.Get(L, 2, out value);
                target.shaderLOD = value;
            }
            catch (System.Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }

        /// <summary>
        /// Setter for pointLightOffset; non-numeric input becomes 0 through lua_tonumber, and the
        /// double is narrowed to float.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_pointLightOffset(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ShaderGlobalSetter target = (ShaderGlobalSetter)translator.FastGetCSObj(L, 1);
                target.pointLightOffset = (float)LuaAPI.lua_tonumber(L, 2);
            }
            catch (System.Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }

        /// <summary>
        /// Setter for debug; Lua truth rules apply as for updatePerFrame, so only nil or false turn
        /// it off.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_debug(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ShaderGlobalSetter target = (ShaderGlobalSetter)translator.FastGetCSObj(L, 1);
                target.debug = LuaAPI.lua_toboolean(L, 2);
            }
            catch (System.Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }

        /// <summary>
        /// Setter for lambertRemapMin; the value is stored directly, with nothing keeping it below
        /// lambertRemapMax.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_lambertRemapMin(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ShaderGlobalSetter target = (ShaderGlobalSetter)translator.FastGetCSObj(L, 1);
                target.lambertRemapMin = (float)LuaAPI.lua_tonumber(L, 2);
            }
            catch (System.Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }

        /// <summary>
        /// Setter for lambertRemapMax; a non-numeric assignment stores 0, the same fallback as the
        /// other number setters.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_lambertRemapMax(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ShaderGlobalSetter target = (ShaderGlobalSetter)translator.FastGetCSObj(L, 1);
                target.lambertRemapMax = (float)LuaAPI.lua_tonumber(L, 2);
            }
            catch (System.Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }

        /// <summary>
        /// Setter for snowColor; the Color is read from slot 2 by the translator's typed Get before
        /// the field is assigned.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_snowColor(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ShaderGlobalSetter target = (ShaderGlobalSetter)translator.FastGetCSObj(L, 1);
                Color value;
                // Reading into a local first keeps the field untouched if the conversion throws,
                // because the assignment on the next line is then never reached.
                translator.Get(L, 2, out value);
                target.snowColor = value;
            }
            catch (System.Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }

        /// <summary>
        /// Setter for snowlineSharpness, converted from a Lua number to float.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_snowlineSharpness(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ShaderGlobalSetter target = (ShaderGlobalSetter)translator.FastGetCSObj(L, 1);
                target.snowlineSharpness = (float)LuaAPI.lua_tonumber(L, 2);
            }
            catch (System.Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }

        /// <summary>
        /// Setter for snowIntensity, converted from a Lua number to float, with no range check.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_snowIntensity(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ShaderGlobalSetter target = (ShaderGlobalSetter)translator.FastGetCSObj(L, 1);
                target.snowIntensity = (float)LuaAPI.lua_tonumber(L, 2);
            }
            catch (System.Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }

        /// <summary>
        /// Setter for rainIntensity; for example assigning 0.75 stores 0.75f, and assigning a table
        /// stores 0.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_rainIntensity(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ShaderGlobalSetter target = (ShaderGlobalSetter)translator.FastGetCSObj(L, 1);
                target.rainIntensity = (float)LuaAPI.lua_tonumber(L, 2);
            }
            catch (System.Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }

        /// <summary>
        /// Setter for dropletsMap; the value is fetched as a Texture2D object from slot 2.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_dropletsMap(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ShaderGlobalSetter target = (ShaderGlobalSetter)translator.FastGetCSObj(L, 1);
                // GetObject is asked for a Texture2D and its result is cast to that type, so a
                // value of a different type raises a Lua error through the catch instead of being
                // stored.
                target.dropletsMap = (Texture2D)translator.GetObject(L, 2, typeof(Texture2D));
            }
            catch (System.Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }

        /// <summary>
        /// Setter for dropletsAnimSpeed, converted from a Lua number to float.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_dropletsAnimSpeed(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ShaderGlobalSetter target = (ShaderGlobalSetter)translator.FastGetCSObj(L, 1);
                target.dropletsAnimSpeed = (float)LuaAPI.lua_tonumber(L, 2);
            }
            catch (System.Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }

        /// <summary>
        /// Setter for dissolveEdgeWidth, converted from a Lua number to float.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_dissolveEdgeWidth(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ShaderGlobalSetter target = (ShaderGlobalSetter)translator.FastGetCSObj(L, 1);
                target.dissolveEdgeWidth = (float)LuaAPI.lua_tonumber(L, 2);
            }
            catch (System.Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }

        /// <summary>
        /// Setter for dissolveEdgeHardness, converted from a Lua number to float.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_dissolveEdgeHardness(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ShaderGlobalSetter target = (ShaderGlobalSetter)translator.FastGetCSObj(L, 1);
                target.dissolveEdgeHardness = (float)LuaAPI.lua_tonumber(L, 2);
            }
            catch (System.Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }

        /// <summary>
        /// Setter for xRayColor, using the same typed Color read as snowColor.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_xRayColor(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ShaderGlobalSetter target = (ShaderGlobalSetter)translator.FastGetCSObj(L, 1);
                Color value;
                translator.Get(L, 2, out value);
                target.xRayColor = value;
            }
            catch (System.Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }

        /// <summary>
        /// Setter for xRayAtten; non-numeric input stores 0.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_xRayAtten(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ShaderGlobalSetter target = (ShaderGlobalSetter)translator.FastGetCSObj(L, 1);
                target.xRayAtten = (float)LuaAPI.lua_tonumber(L, 2);
            }
            catch (System.Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }

        /// <summary>
        /// Setter for xRayInten; non-numeric input stores 0, and the double is narrowed to float.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_xRayInten(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ShaderGlobalSetter target = (ShaderGlobalSetter)translator.FastGetCSObj(L, 1);
                target.xRayInten = (float)LuaAPI.lua_tonumber(L, 2);
            }
            catch (System.Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }

        /// <summary>
        /// Setter for roleAmbientColor; the Color is converted from slot 2 before the field is
        /// written.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_roleAmbientColor(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ShaderGlobalSetter target = (ShaderGlobalSetter)translator.FastGetCSObj(L, 1);
                Color value;
                translator.Get(L, 2, out value);
                target.roleAmbientColor = value;
            }
            catch (System.Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }

        /// <summary>
        /// Setter for desaturate; the value is read as a Lua number, narrowed to float and stored
        /// without clamping, so 1.25 is kept as 1.25f.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_desaturate(RealStatePtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ShaderGlobalSetter target = (ShaderGlobalSetter)translator.FastGetCSObj(L, 1);
                target.desaturate = (float)LuaAPI.lua_tonumber(L, 2);
            }
            catch (System.Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
    }
}
