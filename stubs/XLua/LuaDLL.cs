// Replacement for XLua's LuaDLL.Lua, written from the wraps' calls: KeraLua's native Lua 5.4, plus the cjson and proto modules.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using LitJson;

namespace XLua
{
    public enum LuaTypes
    {
        LUA_TNONE = -1,
        LUA_TNIL = 0,
        LUA_TBOOLEAN = 1,
        LUA_TLIGHTUSERDATA = 2,
        LUA_TNUMBER = 3,
        LUA_TSTRING = 4,
        LUA_TTABLE = 5,
        LUA_TFUNCTION = 6,
        LUA_TUSERDATA = 7,
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class CSharpCallLuaAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class LuaCallCSharpAttribute : Attribute
    {
        public LuaCallCSharpAttribute(GenFlag flag = GenFlag.No)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type type)
        {
        }
    }
}

namespace XLua.LuaDLL
{
    public static unsafe class Lua
    {
        const string D = "lua54";
        const CallingConvention C = CallingConvention.Cdecl;
        public const int LUA_REGISTRYINDEX = -1001000;

        // Set by luaL_error: the dispatcher turns the pushed message into a Lua error on the Lua side.
        [ThreadStatic] internal static bool errorRaised;

        [DllImport(D, CallingConvention = C)] public static extern IntPtr luaL_newstate();
        [DllImport(D, CallingConvention = C)] public static extern void luaL_openlibs(IntPtr L);
        [DllImport(D, CallingConvention = C)] public static extern void lua_close(IntPtr L);
        [DllImport(D, CallingConvention = C)] public static extern int lua_gettop(IntPtr L);
        [DllImport(D, CallingConvention = C)] public static extern void lua_settop(IntPtr L, int idx);
        [DllImport(D, CallingConvention = C)] public static extern void lua_pushvalue(IntPtr L, int idx);
        [DllImport(D, CallingConvention = C)] public static extern void lua_rotate(IntPtr L, int idx, int n);
        [DllImport(D, CallingConvention = C)] public static extern int lua_absindex(IntPtr L, int idx);
        [DllImport(D, CallingConvention = C)] public static extern int lua_checkstack(IntPtr L, int n);
        [DllImport(D, CallingConvention = C, EntryPoint = "lua_type")] static extern int type_(IntPtr L, int idx);
        [DllImport(D, CallingConvention = C)] public static extern double lua_tonumberx(IntPtr L, int idx, IntPtr isnum);
        [DllImport(D, CallingConvention = C)] public static extern long lua_tointegerx(IntPtr L, int idx, IntPtr isnum);
        [DllImport(D, CallingConvention = C)] public static extern int lua_isinteger(IntPtr L, int idx);
        [DllImport(D, CallingConvention = C, EntryPoint = "lua_toboolean")] static extern int toboolean_(IntPtr L, int idx);
        [DllImport(D, CallingConvention = C)] public static extern IntPtr lua_tolstring(IntPtr L, int idx, out UIntPtr len);
        [DllImport(D, CallingConvention = C)] public static extern IntPtr lua_touserdata(IntPtr L, int idx);
        [DllImport(D, CallingConvention = C)] public static extern IntPtr lua_tothread(IntPtr L, int idx);
        [DllImport(D, CallingConvention = C)] public static extern IntPtr lua_topointer(IntPtr L, int idx);
        [DllImport(D, CallingConvention = C)] public static extern UIntPtr lua_rawlen(IntPtr L, int idx);
        [DllImport(D, CallingConvention = C)] public static extern void lua_pushnil(IntPtr L);
        [DllImport(D, CallingConvention = C)] public static extern void lua_pushnumber(IntPtr L, double n);
        [DllImport(D, CallingConvention = C)] public static extern void lua_pushinteger(IntPtr L, long n);
        [DllImport(D, CallingConvention = C)] static extern IntPtr lua_pushlstring(IntPtr L, byte* s, UIntPtr len);
        [DllImport(D, CallingConvention = C, EntryPoint = "lua_pushboolean")] static extern void pushboolean_(IntPtr L, int b);
        [DllImport(D, CallingConvention = C)] public static extern void lua_pushcclosure(IntPtr L, IntPtr fn, int n);
        [DllImport(D, CallingConvention = C)] public static extern void lua_pushlightuserdata(IntPtr L, IntPtr p);
        [DllImport(D, CallingConvention = C)] public static extern int lua_rawget(IntPtr L, int idx);
        [DllImport(D, CallingConvention = C)] public static extern int lua_rawgeti(IntPtr L, int idx, long n);
        [DllImport(D, CallingConvention = C)] public static extern void lua_rawset(IntPtr L, int idx);
        [DllImport(D, CallingConvention = C)] public static extern void lua_rawseti(IntPtr L, int idx, long n);
        [DllImport(D, CallingConvention = C)] public static extern void lua_createtable(IntPtr L, int narr, int nrec);
        [DllImport(D, CallingConvention = C)] public static extern IntPtr lua_newuserdatauv(IntPtr L, UIntPtr size, int nuv);
        [DllImport(D, CallingConvention = C)] public static extern int lua_setmetatable(IntPtr L, int idx);
        [DllImport(D, CallingConvention = C)] public static extern int lua_next(IntPtr L, int idx);
        [DllImport(D, CallingConvention = C)] public static extern int lua_pcallk(IntPtr L, int nargs, int nresults, int msgh, IntPtr ctx, IntPtr k);
        [DllImport(D, CallingConvention = C)] public static extern void lua_callk(IntPtr L, int nargs, int nresults, IntPtr ctx, IntPtr k);
        [DllImport(D, CallingConvention = C)] static extern int luaL_loadbufferx(IntPtr L, byte* buff, UIntPtr sz, byte[] name, IntPtr mode);
        [DllImport(D, CallingConvention = C)] public static extern int luaL_ref(IntPtr L, int t);
        [DllImport(D, CallingConvention = C)] public static extern void luaL_unref(IntPtr L, int t, int r);

        public static LuaTypes lua_type(IntPtr L, int idx) => (LuaTypes)type_(L, idx);
        /// <summary>
        /// This is also true for LUA_TNONE (an index past the top), whereas XLua's version tests
        /// for LUA_TNIL only.
        /// </summary>
        public static bool lua_isnil(IntPtr L, int idx) => type_(L, idx) <= 0;
        public static bool lua_toboolean(IntPtr L, int idx) => toboolean_(L, idx) != 0;
        public static void lua_pushboolean(IntPtr L, bool b) => pushboolean_(L, b ? 1 : 0);
        public static double lua_tonumber(IntPtr L, int idx) => lua_tonumberx(L, idx, IntPtr.Zero);
        public static void xlua_pushinteger(IntPtr L, int n) => lua_pushinteger(L, n);
        public static void xlua_pushuint(IntPtr L, uint n) => lua_pushinteger(L, n);
        public static uint xlua_touint(IntPtr L, int idx) => (uint)tolong(L, idx);
        public static int xlua_tointeger(IntPtr L, int idx) => (int)tolong(L, idx);

        internal static long tolong(IntPtr L, int idx) => lua_isinteger(L, idx) != 0 ? lua_tointegerx(L, idx, IntPtr.Zero) : (long)lua_tonumberx(L, idx, IntPtr.Zero);

        public static int luaL_error(IntPtr L, string message)
        {
            lua_pushstring(L, message);
            errorRaised = true;
            return 1;
        }

        public static bool xlua_is_eq_str(IntPtr L, int idx, string str) => type_(L, idx) == (int)LuaTypes.LUA_TSTRING && lua_tostring(L, idx) == str;

        public static byte[] lua_tobytes(IntPtr L, int idx)
        {
            if (type_(L, idx) != (int)LuaTypes.LUA_TSTRING)
            {
                return null;
            }
            IntPtr p = lua_tolstring(L, idx, out UIntPtr len);
            byte[] b = new byte[(int)len];
            Marshal.Copy(p, b, 0, b.Length);
            return b;
        }

        public static string lua_tostring(IntPtr L, int idx)
        {
            int t = type_(L, idx);
            if (t == (int)LuaTypes.LUA_TNUMBER)
            {
                lua_pushvalue(L, idx);
                string s = lua_tostring(L, -1);
                lua_settop(L, -2);
                return s;
            }
            if (t != (int)LuaTypes.LUA_TSTRING)
            {
                return null;
            }
            IntPtr p = lua_tolstring(L, idx, out UIntPtr len);
            return Encoding.UTF8.GetString((byte*)p, (int)len);
        }

        public static void lua_pushstring(IntPtr L, string s)
        {
            if (s == null)
            {
                lua_pushnil(L);
                return;
            }
            lua_pushbytes(L, Encoding.UTF8.GetBytes(s));
        }

        public static void lua_pushbytes(IntPtr L, byte[] b)
        {
            fixed (byte* p = b)
            {
                lua_pushlstring(L, p, (UIntPtr)b.Length);
            }
        }

        public static int luaL_loadbuffer(IntPtr L, byte[] buff, int offset, string name)
        {
            fixed (byte* p = buff)
            {
                return luaL_loadbufferx(L, p + offset, (UIntPtr)(buff.Length - offset), Encoding.UTF8.GetBytes(name + "\0"), IntPtr.Zero);
            }
        }

        public static int LoadCjson(IntPtr L)
        {
            ObjectTranslator t = ObjectTranslatorPool.Instance.Find(L);
            // The table holds only encode, decode and null. lua-cjson's module also offers new and
            // settings such as encode_sparse_array and encode_max_depth.
            lua_createtable(L, 0, 3);
            SetFunc(L, t, "encode", Encode);
            SetFunc(L, t, "decode", Decode);
            lua_pushstring(L, "null");
            lua_pushlightuserdata(L, IntPtr.Zero);
            lua_rawset(L, -3);
            return 1;
        }

        // Stand-in for the protobuf module: messages travel as JSON text of their Lua tables.
        public static int LoadProto(IntPtr L)
        {
            ObjectTranslator t = ObjectTranslatorPool.Instance.Find(L);
            lua_createtable(L, 0, 3);
            // load ignores its arguments and always reports success, so no schema is ever known.
            // encode and decode take only their last argument, so a leading message type name is
            // dropped. For example, encode("Msg", {id = 1}) gives the text {"id":1}, not protobuf
            // bytes.
            SetFunc(L, t, "load", l => { lua_pushboolean(l, true); return 1; });
            SetFunc(L, t, "encode", l => Encode(l, lua_gettop(l)));
            SetFunc(L, t, "decode", l => Decode(l, lua_gettop(l)));
            return 1;
        }

        static void SetFunc(IntPtr L, ObjectTranslator t, string name, lua_CSFunction f)
        {
            lua_pushstring(L, name);
            t.PushCSFunction(L, f);
            lua_rawset(L, -3);
        }

        static int Encode(IntPtr L) => Encode(L, 1);

        static int Decode(IntPtr L) => Decode(L, 1);

        static int Encode(IntPtr L, int idx)
        {
            JsonData d = ToJson(L, lua_absindex(L, idx), 0);
            lua_pushstring(L, d == null ? "null" : d.ToJson());
            return 1;
        }

        static int Decode(IntPtr L, int idx)
        {
            string s = lua_tostring(L, idx);
            if (s == null)
            {
                return luaL_error(L, "bad argument to decode: string expected");
            }
            lua_checkstack(L, 64);
            PushJson(L, JsonMapper.ToObject(s));
            return 1;
        }

        static JsonData ToJson(IntPtr L, int idx, int depth)
        {
            switch (lua_type(L, idx))
            {
                case LuaTypes.LUA_TBOOLEAN:
                    return new JsonData(lua_toboolean(L, idx));
                case LuaTypes.LUA_TNUMBER:
                    double n = lua_tonumber(L, idx);
                    if (lua_isinteger(L, idx) != 0 || (Math.Floor(n) == n && Math.Abs(n) < 1e15))
                    {
                        return new JsonData(tolong(L, idx));
                    }
                    return new JsonData(n);
                case LuaTypes.LUA_TSTRING:
                    return new JsonData(lua_tostring(L, idx));
                case LuaTypes.LUA_TTABLE:
                    // Tables nested more than 100 deep throw here, while lua-cjson's default
                    // encode depth limit is 1000.
                    if (depth > 100)
                    {
                        throw new Exception("Cannot serialise, excessive nesting");
                    }
                    var pairs = new List<KeyValuePair<object, JsonData>>();
                    bool array = true;
                    lua_checkstack(L, 4);
                    lua_pushnil(L);
                    while (lua_next(L, idx) != 0)
                    {
                        object key = lua_isinteger(L, -2) != 0 ? lua_tointegerx(L, -2, IntPtr.Zero) : (object)lua_tostring(L, -2);
                        array &= key is long;
                        pairs.Add(new KeyValuePair<object, JsonData>(key, ToJson(L, lua_gettop(L), depth + 1)));
                        lua_settop(L, -2);
                    }
                    var d = new JsonData();
                    if (array && pairs.Count > 0)
                    {
                        pairs.Sort((a, b) => ((long)a.Key).CompareTo((long)b.Key));
                        // An array needs keys of exactly 1..n, whereas lua-cjson also encodes a
                        // moderately sparse integer table as an array padded with null. For
                        // example, {[1] = "a", [3] = "b"} sorts to keys 1 and 3, the last key 3 is
                        // not the count 2, so it becomes {"1":"a","3":"b"} here but ["a",null,"b"]
                        // in lua-cjson.
                        array = (long)pairs[0].Key == 1 && (long)pairs[pairs.Count - 1].Key == pairs.Count;
                    }
                    if (array && pairs.Count > 0)
                    {
                        d.SetJsonType(JsonType.Array);
                        foreach (var p in pairs)
                        {
                            d.Add(p.Value);
                        }
                    }
                    else
                    {
                        d.SetJsonType(JsonType.Object);
                        foreach (var p in pairs)
                        {
                            d[Convert.ToString(p.Key, System.Globalization.CultureInfo.InvariantCulture)] = p.Value;
                        }
                    }
                    return d;
                case LuaTypes.LUA_TNIL:
                case LuaTypes.LUA_TNONE:
                // Every light userdata encodes as null here. lua-cjson writes null only for the
                // NULL pointer (cjson.null) and raises an error for any other light userdata.
                case LuaTypes.LUA_TLIGHTUSERDATA:
                    return null;
                default:
                    throw new Exception("Cannot serialise " + lua_type(L, idx));
            }
        }

        static void PushJson(IntPtr L, JsonData d)
        {
            if (d == null)
            {
                lua_pushlightuserdata(L, IntPtr.Zero);
                return;
            }
            IJsonWrapper w = d;
            switch (d.GetJsonType())
            {
                case JsonType.Object:
                    lua_createtable(L, 0, d.Count);
                    foreach (string k in d.Keys)
                    {
                        lua_pushstring(L, k);
                        PushJson(L, d[k]);
                        lua_rawset(L, -3);
                    }
                    break;
                case JsonType.Array:
                    lua_createtable(L, d.Count, 0);
                    for (int i = 0; i < d.Count; i++)
                    {
                        PushJson(L, d[i]);
                        lua_rawseti(L, -2, i + 1);
                    }
                    break;
                case JsonType.String:
                    lua_pushstring(L, w.GetString());
                    break;
                case JsonType.Int:
                    lua_pushinteger(L, w.GetInt());
                    break;
                case JsonType.Long:
                    lua_pushinteger(L, w.GetLong());
                    break;
                case JsonType.Double:
                    lua_pushnumber(L, w.GetDouble());
                    break;
                case JsonType.Boolean:
                    lua_pushboolean(L, w.GetBoolean());
                    break;
                default:
                    lua_pushlightuserdata(L, IntPtr.Zero);
                    break;
            }
        }
    }
}
