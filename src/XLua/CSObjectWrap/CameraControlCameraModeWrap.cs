/*
 * Exposes the CameraControl.CameraMode enum to Lua. __Register builds a class table that holds the
 * Follow and Fixed values and a __CastFrom function. __CastFrom reads a Lua number or string from
 * stack slot 1, converts it to the enum and pushes the result. Both methods get the translator for
 * the given Lua state from the pool.
 */
using System;
using XLua;
using LuaAPI = XLua.LuaDLL.Lua;
using RealStatePtr = System.IntPtr;
using LuaCSFunction = XLua.LuaDLL.lua_CSFunction;

namespace XLua.CSObjectWrap
{
    public class CameraControlCameraModeWrap
    {
        public static void __Register(RealStatePtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            // The object-side pass is opened and closed with zero counts and null members, so only
            // the class table below gets entries.
            Utils.BeginObjectRegister(typeof(CameraControl.CameraMode), L, translator, 0, 0, 0, 0, -1);
            Utils.EndObjectRegister(typeof(CameraControl.CameraMode), L, translator, null, null,
                null, null, null);

            // The count 3 equals the entries added before EndClassRegister: the two named values
            // plus __CastFrom.
            Utils.BeginClassRegister(typeof(CameraControl.CameraMode), L, null, 3, 0, 0);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "Follow", CameraControl.CameraMode.Follow);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "Fixed", CameraControl.CameraMode.Fixed);
            Utils.RegisterFunc(L, Utils.CLS_IDX, "__CastFrom", __CastFrom);
            
            Utils.EndClassRegister(typeof(CameraControl.CameraMode), L, translator);
        }

        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int __CastFrom(RealStatePtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            // Only argument 1 is read, and its Lua type picks the conversion branch.
            LuaTypes lua_type = LuaAPI.lua_type(L, 1);
            if(lua_type == LuaTypes.LUA_TNUMBER)
            {
                // Any integer is cast as it is, so a number with no matching name still becomes a
                // CameraMode value.
                translator.PushCameraControlCameraMode(L, (CameraControl.CameraMode)LuaAPI.xlua_tointeger(L, 1));
            }
            else if(lua_type == LuaTypes.LUA_TSTRING)
            {
                // A string must equal one of the registered names exactly; any other string falls
                // through to the error below.
                if(LuaAPI.xlua_is_eq_str(L, 1, "Follow"))
                {
                    translator.PushCameraControlCameraMode(L, CameraControl.CameraMode.Follow);
                }
                else if(LuaAPI.xlua_is_eq_str(L, 1, "Fixed"))
                {
                    translator.PushCameraControlCameraMode(L, CameraControl.CameraMode.Fixed);
                }
                else
                {
                    return LuaAPI.luaL_error(L, "invalid string for CameraControl.CameraMode!");
                }
            } 
            else
            {
                // Nil, booleans, tables and every other non-number, non-string value end here and
                // raise a Lua error.
                return LuaAPI.luaL_error(L, "invalid lua type for CameraControl.CameraMode! Expect number or string, got + " + lua_type);
            }
            
            // One value, the converted enum, was pushed by whichever branch ran.
            return 1;
        }
    }
}
