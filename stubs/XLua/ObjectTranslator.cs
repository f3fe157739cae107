// Replacement for XLua's ObjectTranslator, ObjectTranslatorPool and Utils, written from the wraps' calls: C# objects as Lua userdata, reflection binding, Lua functions as delegates.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using XLua.LuaDLL;
using LuaAPI = XLua.LuaDLL.Lua;

namespace XLua
{
    public class ObjectTranslatorPool
    {
        public static readonly ObjectTranslatorPool Instance = new ObjectTranslatorPool();
        readonly Dictionary<IntPtr, ObjectTranslator> map = new Dictionary<IntPtr, ObjectTranslator>();

        internal void Add(IntPtr L, ObjectTranslator t)
        {
            map[L] = t;
        }

        internal void Remove(IntPtr L)
        {
            map.Remove(L);
        }

        public ObjectTranslator Find(IntPtr L)
        {
            if (map.TryGetValue(L, out ObjectTranslator t))
            {
                return t;
            }
            LuaAPI.lua_rawgeti(L, LuaAPI.LUA_REGISTRYINDEX, 1);
            IntPtr main = LuaAPI.lua_tothread(L, -1);
            LuaAPI.lua_settop(L, -2);
            map.TryGetValue(main, out t);
            return t;
        }
    }

    public static class Utils
    {
        public const int METHOD_IDX = -3;
        public const int GETTER_IDX = -2;
        public const int SETTER_IDX = -1;
        public const int CLS_IDX = -4;
        public const int CLS_GETTER_IDX = -2;
        public const int CLS_SETTER_IDX = -1;

        // Leaves meta, methods, getters, setters on the stack.
        public static void BeginObjectRegister(Type type, IntPtr L, ObjectTranslator translator, int meta_count, int method_count, int getter_count, int setter_count, int type_id = -1)
        {
            LuaAPI.lua_createtable(L, 0, meta_count + 8);
            LuaAPI.lua_pushvalue(L, -1);
            translator.metas[type] = LuaAPI.luaL_ref(L, LuaAPI.LUA_REGISTRYINDEX);
            LuaAPI.lua_createtable(L, 0, method_count);
            LuaAPI.lua_createtable(L, 0, getter_count);
            LuaAPI.lua_createtable(L, 0, setter_count);
        }

        public static void EndObjectRegister(Type type, IntPtr L, ObjectTranslator translator, lua_CSFunction csIndexer, lua_CSFunction csNewIndexer, Type base_type, lua_CSFunction arrayIndexer, lua_CSFunction arrayNewIndexer)
        {
            translator.FinishMeta(L, LuaAPI.lua_absindex(L, -4));
            LuaAPI.lua_settop(L, -5);
        }

        // Leaves the class table, its metatable, getters, setters on the stack.
        public static void BeginClassRegister(Type type, IntPtr L, lua_CSFunction creator, int class_field_count, int static_getter_count, int static_setter_count)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            LuaAPI.lua_createtable(L, 0, class_field_count + 1);
            LuaAPI.lua_pushstring(L, "UnderlyingSystemType");
            translator.Push(L, type);
            LuaAPI.lua_rawset(L, -3);
            LuaAPI.lua_createtable(L, 0, 3);
            if (creator != null)
            {
                LuaAPI.lua_pushstring(L, "__call");
                translator.PushCSFunction(L, creator);
                LuaAPI.lua_rawset(L, -3);
            }
            LuaAPI.lua_createtable(L, 0, static_getter_count);
            LuaAPI.lua_createtable(L, 0, static_setter_count);
        }

        public static void EndClassRegister(Type type, IntPtr L, ObjectTranslator translator)
        {
            int c = LuaAPI.lua_absindex(L, -4);
            translator.SetIndexers(L, c + 1, c, c + 2, c + 3, translator.sIndexRef, translator.sNewIndexRef, true);
            LuaAPI.lua_pushvalue(L, c + 1);
            LuaAPI.lua_setmetatable(L, c);
            LuaAPI.lua_pushvalue(L, c);
            translator.classes[type] = LuaAPI.luaL_ref(L, LuaAPI.LUA_REGISTRYINDEX);
            LuaAPI.lua_settop(L, -5);
        }

        public static void RegisterFunc(IntPtr L, int idx, string name, lua_CSFunction func)
        {
            idx = LuaAPI.lua_absindex(L, idx);
            LuaAPI.lua_pushstring(L, name);
            ObjectTranslatorPool.Instance.Find(L).PushCSFunction(L, func);
            LuaAPI.lua_rawset(L, idx);
        }

        public static void RegisterObject(IntPtr L, ObjectTranslator translator, int idx, string name, object obj)
        {
            idx = LuaAPI.lua_absindex(L, idx);
            LuaAPI.lua_pushstring(L, name);
            translator.PushAny(L, obj);
            LuaAPI.lua_rawset(L, idx);
        }
    }

    public unsafe partial class ObjectTranslator
    {
        const int Magic = 0x58554131;
        static readonly lua_CSFunction dispatch = Dispatch, gc = Gc;
        static readonly IntPtr dispatchPtr = Marshal.GetFunctionPointerForDelegate(dispatch), gcPtr = Marshal.GetFunctionPointerForDelegate(gc);

        class Member
        {
            public MethodBase[] Methods;
            public FieldInfo Field;
            public PropertyInfo Prop;
            public Type Nested;
        }

        readonly LuaEnv env;
        internal IntPtr L;
        internal int wrapRef, indexRef, newindexRef, sIndexRef, sNewIndexRef;
        int oIndexRef, oNewIndexRef, toStringRef, eqRef, cacheRef;
        internal readonly List<lua_CSFunction> funcs = new List<lua_CSFunction>();
        internal readonly Dictionary<Type, int> metas = new Dictionary<Type, int>(), classes = new Dictionary<Type, int>();
        readonly HashSet<Type> wrapTried = new HashSet<Type>();
        readonly List<object> objs = new List<object>();
        readonly Stack<int> freeSlots = new Stack<int>();
        readonly Dictionary<object, int> reverse = new Dictionary<object, int>(new IdentityComparer());
        readonly Dictionary<(Type, string, bool), Member> members = new Dictionary<(Type, string, bool), Member>();
        readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        readonly Dictionary<(IntPtr, Type), WeakReference<Delegate>> delegates = new Dictionary<(IntPtr, Type), WeakReference<Delegate>>();
        int pruneAt = 256;
        static readonly Dictionary<Type, Func<LuaFunction, Delegate>> factories = new Dictionary<Type, Func<LuaFunction, Delegate>>();

        class IdentityComparer : IEqualityComparer<object>
        {
            public new bool Equals(object a, object b) => a is Enum ? a.Equals(b) : ReferenceEquals(a, b);

            public int GetHashCode(object o) => o is Enum ? o.GetHashCode() : RuntimeHelpers.GetHashCode(o);
        }

        public ObjectTranslator(LuaEnv env, IntPtr L)
        {
            this.env = env;
            this.L = L;
        }

        internal void Init(IntPtr L)
        {
            oIndexRef = RefFunc(L, ObjIndex);
            oNewIndexRef = RefFunc(L, ObjNewIndex);
            sIndexRef = RefFunc(L, StaticIndex);
            sNewIndexRef = RefFunc(L, StaticNewIndex);
            toStringRef = RefFunc(L, l => { object o = FastGetCSObj(l, 1); LuaAPI.lua_pushstring(l, o?.ToString() ?? o?.GetType().Name ?? "null"); return 1; });
            eqRef = RefFunc(L, Eq);
            LuaAPI.lua_createtable(L, 0, 0);
            LuaAPI.lua_createtable(L, 0, 1);
            LuaAPI.lua_pushstring(L, "__mode");
            LuaAPI.lua_pushstring(L, "v");
            LuaAPI.lua_rawset(L, -3);
            LuaAPI.lua_setmetatable(L, -2);
            cacheRef = LuaAPI.luaL_ref(L, LuaAPI.LUA_REGISTRYINDEX);
        }

        int RefFunc(IntPtr L, lua_CSFunction f)
        {
            PushCSFunction(L, f);
            return LuaAPI.luaL_ref(L, LuaAPI.LUA_REGISTRYINDEX);
        }

        // Every C# function reaches Lua as a Lua closure around this dispatcher: a Lua error is raised by the closure, never across C#.
        [MonoPInvokeCallback(typeof(lua_CSFunction))]
        static int Dispatch(IntPtr L)
        {
            try
            {
                ObjectTranslator t = ObjectTranslatorPool.Instance.Find(L);
                lua_CSFunction f = t.funcs[(int)LuaAPI.lua_tointegerx(L, LuaAPI.LUA_REGISTRYINDEX - 1, IntPtr.Zero)];
                LuaAPI.errorRaised = false;
                int n = f(L);
                if (!LuaAPI.errorRaised)
                {
                    LuaAPI.lua_checkstack(L, 2);
                    LuaAPI.lua_pushinteger(L, n);
                    LuaAPI.lua_rotate(L, -(n + 1), 1);
                    return n + 1;
                }
                LuaAPI.errorRaised = false;
            }
            catch (Exception e)
            {
                LuaAPI.lua_checkstack(L, 2);
                LuaAPI.lua_pushstring(L, "c# exception:" + (e is TargetInvocationException && e.InnerException != null ? e.InnerException : e));
            }
            LuaAPI.lua_pushinteger(L, -1);
            LuaAPI.lua_rotate(L, -2, 1);
            return 2;
        }

        [MonoPInvokeCallback(typeof(lua_CSFunction))]
        static int Gc(IntPtr L)
        {
            try
            {
                int i = UdIndex(L, 1);
                if (i >= 0)
                {
                    ObjectTranslatorPool.Instance.Find(L)?.Release(i);
                }
            }
            catch
            {
            }
            return 0;
        }

        internal void PushCSFunction(IntPtr L, lua_CSFunction f)
        {
            funcs.Add(f);
            LuaAPI.lua_rawgeti(L, LuaAPI.LUA_REGISTRYINDEX, wrapRef);
            LuaAPI.lua_pushinteger(L, funcs.Count - 1);
            LuaAPI.lua_pushcclosure(L, dispatchPtr, 1);
            LuaAPI.lua_callk(L, 1, 1, IntPtr.Zero, IntPtr.Zero);
        }

        static int UdIndex(IntPtr L, int idx)
        {
            if (LuaAPI.lua_type(L, idx) != LuaTypes.LUA_TUSERDATA || (ulong)LuaAPI.lua_rawlen(L, idx) != 8)
            {
                return -1;
            }
            int* p = (int*)LuaAPI.lua_touserdata(L, idx);
            return p[0] == Magic ? p[1] : -1;
        }

        void Release(int i)
        {
            object o = objs[i];
            if (o != null && reverse.TryGetValue(o, out int j) && j == i)
            {
                reverse.Remove(o);
            }
            objs[i] = null;
            freeSlots.Push(i);
        }

        public object FastGetCSObj(IntPtr L, int idx)
        {
            int i = UdIndex(L, idx);
            return i >= 0 ? objs[i] : null;
        }

        public void PushAny(IntPtr L, object o)
        {
            Push(L, o);
        }

        public void Push(IntPtr L, object o)
        {
            switch (o)
            {
                case null:
                    LuaAPI.lua_pushnil(L);
                    return;
                case string s:
                    LuaAPI.lua_pushstring(L, s);
                    return;
                case bool b:
                    LuaAPI.lua_pushboolean(L, b);
                    return;
                case byte[] bytes:
                    LuaAPI.lua_pushbytes(L, bytes);
                    return;
                case LuaBase lb:
                    lb.push(L);
                    return;
                case lua_CSFunction f:
                    PushCSFunction(L, f);
                    return;
                case IntPtr p:
                    LuaAPI.lua_pushlightuserdata(L, p);
                    return;
                case Enum:
                    PushObject(L, o);
                    return;
            }
            if (IsInteger(o.GetType()))
            {
                LuaAPI.lua_pushinteger(L, o is ulong u ? (long)u : Convert.ToInt64(o));
                return;
            }
            if (o is float || o is double || o is decimal)
            {
                LuaAPI.lua_pushnumber(L, Convert.ToDouble(o));
                return;
            }
            PushObject(L, o);
        }

        void PushObject(IntPtr L, object o)
        {
            Type t = o.GetType();
            bool cached = !t.IsValueType || t.IsEnum;
            if (cached && reverse.TryGetValue(o, out int i))
            {
                LuaAPI.lua_rawgeti(L, LuaAPI.LUA_REGISTRYINDEX, cacheRef);
                if (LuaAPI.lua_rawgeti(L, -1, i) == (int)LuaTypes.LUA_TUSERDATA)
                {
                    LuaAPI.lua_rotate(L, -2, 1);
                    LuaAPI.lua_settop(L, -2);
                    return;
                }
                LuaAPI.lua_settop(L, -3);
            }
            if (!metas.ContainsKey(t))
            {
                Register(L, t, false);
            }
            if (freeSlots.Count > 0)
            {
                i = freeSlots.Pop();
                objs[i] = o;
            }
            else
            {
                i = objs.Count;
                objs.Add(o);
            }
            int* p = (int*)LuaAPI.lua_newuserdatauv(L, (UIntPtr)8, 0);
            p[0] = Magic;
            p[1] = i;
            LuaAPI.lua_rawgeti(L, LuaAPI.LUA_REGISTRYINDEX, metas[t]);
            LuaAPI.lua_setmetatable(L, -2);
            if (cached)
            {
                reverse[o] = i;
                LuaAPI.lua_rawgeti(L, LuaAPI.LUA_REGISTRYINDEX, cacheRef);
                LuaAPI.lua_pushvalue(L, -2);
                LuaAPI.lua_rawseti(L, -2, i);
                LuaAPI.lua_settop(L, -2);
            }
        }

        // Runs the type's generated wrap when there is one; reflection covers the rest.
        void Register(IntPtr L, Type t, bool cls)
        {
            int top = LuaAPI.lua_gettop(L);
            try
            {
                if (wrapTried.Add(t) && !t.IsGenericType && t.FullName != null)
                {
                    Type w = typeof(ObjectTranslator).Assembly.GetType("XLua.CSObjectWrap." + t.FullName.Replace(".", "").Replace("+", "") + "Wrap");
                    w?.GetMethod("__Register", BindingFlags.Public | BindingFlags.Static)?.Invoke(null, new object[] { L });
                }
                if (!metas.ContainsKey(t))
                {
                    Utils.BeginObjectRegister(t, L, this, 0, 0, 0, 0);
                    Utils.EndObjectRegister(t, L, this, null, null, null, null, null);
                }
                if (cls && !classes.ContainsKey(t))
                {
                    Utils.BeginClassRegister(t, L, t.IsAbstract && t.IsSealed ? null : New, 0, 0, 0);
                    Utils.EndClassRegister(t, L, this);
                }
            }
            finally
            {
                LuaAPI.lua_settop(L, top);
            }
        }

        internal void SetIndexers(IntPtr L, int meta, int methods, int getters, int setters, int fbIndex, int fbNewIndex, bool isStatic)
        {
            LuaAPI.lua_pushstring(L, "__index");
            LuaAPI.lua_rawgeti(L, LuaAPI.LUA_REGISTRYINDEX, indexRef);
            LuaAPI.lua_pushvalue(L, methods);
            LuaAPI.lua_pushvalue(L, getters);
            LuaAPI.lua_rawgeti(L, LuaAPI.LUA_REGISTRYINDEX, fbIndex);
            LuaAPI.lua_callk(L, 3, 1, IntPtr.Zero, IntPtr.Zero);
            LuaAPI.lua_rawset(L, meta);
            LuaAPI.lua_pushstring(L, "__newindex");
            LuaAPI.lua_rawgeti(L, LuaAPI.LUA_REGISTRYINDEX, newindexRef);
            LuaAPI.lua_pushvalue(L, setters);
            LuaAPI.lua_rawgeti(L, LuaAPI.LUA_REGISTRYINDEX, fbNewIndex);
            LuaAPI.lua_pushboolean(L, isStatic);
            LuaAPI.lua_callk(L, 3, 1, IntPtr.Zero, IntPtr.Zero);
            LuaAPI.lua_rawset(L, meta);
        }

        internal void FinishMeta(IntPtr L, int meta)
        {
            SetIndexers(L, meta, meta + 1, meta + 2, meta + 3, oIndexRef, oNewIndexRef, false);
            LuaAPI.lua_pushstring(L, "__gc");
            LuaAPI.lua_pushcclosure(L, gcPtr, 0);
            LuaAPI.lua_rawset(L, meta);
            SetMeta(L, meta, "__tostring", toStringRef);
            SetMeta(L, meta, "__eq", eqRef);
        }

        static bool HasField(IntPtr L, int table, string name)
        {
            LuaAPI.lua_pushstring(L, name);
            bool has = LuaAPI.lua_rawget(L, table) != 0;
            LuaAPI.lua_settop(L, -2);
            return has;
        }

        static void SetMeta(IntPtr L, int meta, string name, int funcRef)
        {
            if (!HasField(L, meta, name))
            {
                LuaAPI.lua_pushstring(L, name);
                LuaAPI.lua_rawgeti(L, LuaAPI.LUA_REGISTRYINDEX, funcRef);
                LuaAPI.lua_rawset(L, meta);
            }
        }

        Type FindType(string name)
        {
            if (types.TryGetValue(name, out Type t))
            {
                return t;
            }
            LoadAssemblies();
            t = Type.GetType(name);
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (t != null)
                {
                    break;
                }
                t = a.GetType(name);
            }
            return types[name] = t;
        }

        static bool loaded;

        static void LoadAssemblies()
        {
            if (!loaded)
            {
                loaded = true;
                foreach (AssemblyName an in typeof(ObjectTranslator).Assembly.GetReferencedAssemblies())
                {
                    try
                    {
                        Assembly.Load(an);
                    }
                    catch
                    {
                    }
                }
            }
        }

        internal void PushClass(IntPtr L, Type t)
        {
            if (!classes.ContainsKey(t))
            {
                Register(L, t, true);
            }
            LuaAPI.lua_rawgeti(L, LuaAPI.LUA_REGISTRYINDEX, classes[t]);
        }

        // import(name) gives the class table of a type.
        internal int Import(IntPtr L)
        {
            Type t = FindType(LuaAPI.lua_tostring(L, 1));
            if (t == null)
            {
                return 0;
            }
            PushClass(L, t);
            return 1;
        }

        Type ClassType(IntPtr L, int idx)
        {
            if (LuaAPI.lua_type(L, idx) != LuaTypes.LUA_TTABLE)
            {
                return null;
            }
            LuaAPI.lua_pushstring(L, "UnderlyingSystemType");
            LuaAPI.lua_rawget(L, idx);
            Type t = FastGetCSObj(L, -1) as Type;
            LuaAPI.lua_settop(L, -2);
            return t;
        }

        Member Lookup(Type t, string name, bool isStatic)
        {
            if (members.TryGetValue((t, name, isStatic), out Member m))
            {
                return m;
            }
            BindingFlags bf = BindingFlags.Public | (isStatic ? BindingFlags.Static | BindingFlags.FlattenHierarchy : BindingFlags.Instance);
            m = new Member();
            MethodBase[] ms = t.GetMethods(bf).Where(x => x.Name == name && !x.IsGenericMethodDefinition).ToArray();
            if (ms.Length > 0)
            {
                m.Methods = ms;
            }
            else if ((m.Field = t.GetField(name, bf)) == null && (m.Prop = t.GetProperties(bf).FirstOrDefault(p => p.Name == name && p.GetIndexParameters().Length == 0)) == null && isStatic)
            {
                m.Nested = t.GetNestedType(name);
            }
            if (m.Prop != null)
            {
                // The property where it is first declared: a getter-only override still sets through the setter it inherits.
                m.Prop = m.Prop.GetAccessors()[0].GetBaseDefinition().DeclaringType.GetProperty(name, m.Prop.PropertyType);
            }
            return members[(t, name, isStatic)] = m;
        }

        lua_CSFunction MethodFunc(Type t, MethodBase[] ms, bool isStatic)
        {
            return l =>
            {
                object self = null;
                if (!isStatic)
                {
                    self = FastGetCSObj(l, 1);
                    if (self == null || !t.IsInstanceOfType(self))
                    {
                        return LuaAPI.luaL_error(l, "call " + t.Name + "." + ms[0].Name + " on an instance, with ':'");
                    }
                }
                return Invoke(l, ms, isStatic ? 1 : 2, self);
            };
        }

        // Instance side: (obj, key) -> value, plus true when the value (a method) may be cached in the type's method table.
        int ObjIndex(IntPtr L)
        {
            object o = FastGetCSObj(L, 1);
            if (o == null)
            {
                return 0;
            }
            Type t = o.GetType();
            if (LuaAPI.lua_type(L, 2) == LuaTypes.LUA_TSTRING)
            {
                Member m = Lookup(t, LuaAPI.lua_tostring(L, 2), false);
                if (m.Methods != null)
                {
                    PushCSFunction(L, MethodFunc(t, m.Methods, false));
                    LuaAPI.lua_pushboolean(L, true);
                    return 2;
                }
                if (m.Field != null || m.Prop != null)
                {
                    Push(L, m.Field != null ? m.Field.GetValue(o) : m.Prop.GetValue(o));
                    return 1;
                }
            }
            return 0;
        }

        int ObjNewIndex(IntPtr L)
        {
            object o = FastGetCSObj(L, 1);
            return SetMember(L, o?.GetType(), LuaAPI.lua_tostring(L, 2), o, false);
        }

        int SetMember(IntPtr L, Type t, string name, object o, bool isStatic)
        {
            Member m = t == null || name == null ? null : Lookup(t, name, isStatic);
            if (m?.Field != null && !m.Field.IsInitOnly && !m.Field.IsLiteral)
            {
                m.Field.SetValue(o, GetObject(L, 3, m.Field.FieldType));
            }
            else if (m?.Prop != null && m.Prop.CanWrite)
            {
                m.Prop.SetValue(o, GetObject(L, 3, m.Prop.PropertyType));
            }
            else
            {
                return LuaAPI.luaL_error(L, "cannot set " + t?.Name + "." + name);
            }
            return 0;
        }

        int StaticIndex(IntPtr L)
        {
            Type t = ClassType(L, 1);
            string name = LuaAPI.lua_type(L, 2) == LuaTypes.LUA_TSTRING ? LuaAPI.lua_tostring(L, 2) : null;
            if (t == null || name == null)
            {
                return 0;
            }
            Member m = Lookup(t, name, true);
            if (m.Methods != null)
            {
                PushCSFunction(L, MethodFunc(t, m.Methods, true));
            }
            else if (m.Field != null)
            {
                Push(L, m.Field.GetValue(null));
                if (!t.IsEnum)
                {
                    return 1;
                }
            }
            else if (m.Prop != null)
            {
                Push(L, m.Prop.GetValue(null));
                return 1;
            }
            else if (m.Nested != null)
            {
                PushClass(L, m.Nested);
            }
            else if (name == "__CastFrom" && t.IsEnum)
            {
                PushCSFunction(L, l => { Push(l, GetObject(l, 1, t)); return 1; });
            }
            else
            {
                return 0;
            }
            LuaAPI.lua_pushboolean(L, true);
            return 2;
        }

        int StaticNewIndex(IntPtr L)
        {
            return SetMember(L, ClassType(L, 1), LuaAPI.lua_tostring(L, 2), null, true);
        }

        int New(IntPtr L)
        {
            Type t = ClassType(L, 1);
            if (t.IsValueType && LuaAPI.lua_gettop(L) == 1)
            {
                Push(L, Activator.CreateInstance(t));
                return 1;
            }
            return Invoke(L, t.GetConstructors(), 2, null);
        }

        int Eq(IntPtr L)
        {
            object a = FastGetCSObj(L, 1), b = FastGetCSObj(L, 2);
            MethodBase op = a?.GetType().GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy)
                .FirstOrDefault(m => m.Name == "op_Equality" && Match(L, m.GetParameters(), 1, 2) != null);
            if (op != null)
            {
                return Invoke(L, new[] { op }, 1, null);
            }
            LuaAPI.lua_pushboolean(L, a == null ? b == null : a.Equals(b));
            return 1;
        }

        // Calls the first overload whose parameters accept the Lua arguments from index first on; returns the result, then ref/out values.
        internal int Invoke(IntPtr L, MethodBase[] ms, int first, object self)
        {
            int top = LuaAPI.lua_gettop(L);
            foreach (MethodBase m in ms)
            {
                ParameterInfo[] ps = m.GetParameters();
                object[] args = Match(L, ps, first, top);
                if (args == null)
                {
                    continue;
                }
                object r;
                try
                {
                    r = m is ConstructorInfo c ? c.Invoke(args) : m.Invoke(self, args);
                }
                catch (TargetInvocationException e) when (e.InnerException != null)
                {
                    return LuaAPI.luaL_error(L, "c# exception:" + e.InnerException);
                }
                LuaAPI.lua_checkstack(L, ps.Length + 4);
                int n = 0;
                if (!(m is MethodInfo mi) || mi.ReturnType != typeof(void))
                {
                    Push(L, r);
                    n++;
                }
                for (int i = 0; i < ps.Length; i++)
                {
                    if (ps[i].ParameterType.IsByRef)
                    {
                        Push(L, args[i]);
                        n++;
                    }
                }
                return n;
            }
            return LuaAPI.luaL_error(L, "invalid arguments to " + (ms.Length > 0 ? ms[0].DeclaringType.Name + "." + ms[0].Name : "constructor"));
        }

        object[] Match(IntPtr L, ParameterInfo[] ps, int a, int top)
        {
            object[] args = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++)
            {
                ParameterInfo p = ps[i];
                Type t = p.ParameterType;
                if (t.IsByRef)
                {
                    t = t.GetElementType();
                    if (p.IsOut)
                    {
                        args[i] = t.IsValueType ? Activator.CreateInstance(t) : null;
                        continue;
                    }
                }
                if (i == ps.Length - 1 && t.IsArray && p.IsDefined(typeof(ParamArrayAttribute)) && !(a == top && LuaAPI.lua_type(L, a) == LuaTypes.LUA_TTABLE))
                {
                    Type et = t.GetElementType();
                    Array arr = Array.CreateInstance(et, Math.Max(0, top - a + 1));
                    for (int j = 0; a <= top; a++, j++)
                    {
                        if (!Assignable(L, a, et))
                        {
                            return null;
                        }
                        arr.SetValue(GetObject(L, a, et), j);
                    }
                    args[i] = arr;
                    continue;
                }
                if (a > top)
                {
                    if (!p.HasDefaultValue)
                    {
                        return null;
                    }
                    args[i] = p.DefaultValue;
                    continue;
                }
                if (!Assignable(L, a, t))
                {
                    return null;
                }
                args[i] = GetObject(L, a++, t);
            }
            return a > top ? args : null;
        }

        static bool IsInteger(Type t)
        {
            switch (Type.GetTypeCode(t))
            {
                case TypeCode.SByte:
                case TypeCode.Byte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                case TypeCode.Char:
                    return true;
            }
            return false;
        }

        public bool Assignable<T>(IntPtr L, int idx)
        {
            return Assignable(L, idx, typeof(T));
        }

        public bool Assignable(IntPtr L, int idx, Type t)
        {
            if (t.IsByRef)
            {
                t = t.GetElementType();
            }
            if (t == typeof(object))
            {
                return true;
            }
            Type u = Nullable.GetUnderlyingType(t) ?? t;
            switch (LuaAPI.lua_type(L, idx))
            {
                case LuaTypes.LUA_TNIL:
                case LuaTypes.LUA_TNONE:
                    return !t.IsValueType || u != t;
                case LuaTypes.LUA_TNUMBER:
                    if (u.IsEnum || IsInteger(u))
                    {
                        double d = LuaAPI.lua_tonumber(L, idx);
                        return LuaAPI.lua_isinteger(L, idx) != 0 || Math.Floor(d) == d;
                    }
                    return u == typeof(float) || u == typeof(double) || u == typeof(decimal);
                case LuaTypes.LUA_TSTRING:
                    return u == typeof(string) || u == typeof(byte[]);
                case LuaTypes.LUA_TBOOLEAN:
                    return u == typeof(bool);
                case LuaTypes.LUA_TTABLE:
                    return t == typeof(LuaTable) || (t == typeof(Type) && ClassType(L, idx) != null) || t.IsArray
                        || (t.IsGenericType && (typeof(IList).IsAssignableFrom(t) || typeof(IDictionary).IsAssignableFrom(t)))
                        || (u.IsValueType && !u.IsPrimitive && !u.IsEnum);
                case LuaTypes.LUA_TFUNCTION:
                    return t == typeof(LuaFunction) || typeof(Delegate).IsAssignableFrom(t);
                case LuaTypes.LUA_TUSERDATA:
                    return u.IsInstanceOfType(FastGetCSObj(L, idx));
                case LuaTypes.LUA_TLIGHTUSERDATA:
                    return t == typeof(IntPtr);
            }
            return false;
        }

        public object GetObject(IntPtr L, int idx, Type t)
        {
            idx = LuaAPI.lua_absindex(L, idx);
            if (t.IsByRef)
            {
                t = t.GetElementType();
            }
            Type u = Nullable.GetUnderlyingType(t) ?? t;
            switch (LuaAPI.lua_type(L, idx))
            {
                case LuaTypes.LUA_TNUMBER:
                    return ToNumber(L, idx, u);
                case LuaTypes.LUA_TSTRING:
                    if (u == typeof(byte[]))
                    {
                        return LuaAPI.lua_tobytes(L, idx);
                    }
                    string s = LuaAPI.lua_tostring(L, idx);
                    if (u.IsEnum)
                    {
                        return Enum.Parse(u, s);
                    }
                    return u == typeof(string) || u == typeof(object) ? s : Convert.ChangeType(s, u, System.Globalization.CultureInfo.InvariantCulture);
                case LuaTypes.LUA_TBOOLEAN:
                    return LuaAPI.lua_toboolean(L, idx);
                case LuaTypes.LUA_TTABLE:
                    return FromTable(L, idx, t);
                case LuaTypes.LUA_TFUNCTION:
                    if (typeof(Delegate).IsAssignableFrom(t) && t != typeof(Delegate) && t != typeof(MulticastDelegate))
                    {
                        return MakeDelegate(L, idx, t);
                    }
                    LuaAPI.lua_pushvalue(L, idx);
                    return new LuaFunction(LuaAPI.luaL_ref(L, LuaAPI.LUA_REGISTRYINDEX), env);
                case LuaTypes.LUA_TUSERDATA:
                    return FastGetCSObj(L, idx);
                case LuaTypes.LUA_TLIGHTUSERDATA:
                    return LuaAPI.lua_touserdata(L, idx);
            }
            return t.IsValueType && u == t ? Activator.CreateInstance(t) : null;
        }

        static object ToNumber(IntPtr L, int idx, Type t)
        {
            if (t.IsEnum)
            {
                return Enum.ToObject(t, LuaAPI.tolong(L, idx));
            }
            switch (Type.GetTypeCode(t))
            {
                case TypeCode.SByte: return (sbyte)LuaAPI.tolong(L, idx);
                case TypeCode.Byte: return (byte)LuaAPI.tolong(L, idx);
                case TypeCode.Int16: return (short)LuaAPI.tolong(L, idx);
                case TypeCode.UInt16: return (ushort)LuaAPI.tolong(L, idx);
                case TypeCode.Int32: return (int)LuaAPI.tolong(L, idx);
                case TypeCode.UInt32: return (uint)LuaAPI.tolong(L, idx);
                case TypeCode.Int64: return LuaAPI.tolong(L, idx);
                case TypeCode.UInt64: return (ulong)LuaAPI.tolong(L, idx);
                case TypeCode.Char: return (char)LuaAPI.tolong(L, idx);
                case TypeCode.Single: return (float)LuaAPI.lua_tonumber(L, idx);
                case TypeCode.Double: return LuaAPI.lua_tonumber(L, idx);
                case TypeCode.Decimal: return (decimal)LuaAPI.lua_tonumber(L, idx);
                case TypeCode.String: return LuaAPI.lua_tostring(L, idx);
                case TypeCode.Boolean: return LuaAPI.lua_tonumber(L, idx) != 0;
            }
            return LuaAPI.lua_isinteger(L, idx) != 0 ? LuaAPI.lua_tointegerx(L, idx, IntPtr.Zero) : (object)LuaAPI.lua_tonumber(L, idx);
        }

        object FromTable(IntPtr L, int idx, Type t)
        {
            if (t == typeof(Type))
            {
                return ClassType(L, idx);
            }
            if (t.IsArray || (t.IsGenericType && typeof(IList).IsAssignableFrom(t)))
            {
                Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                int n = (int)LuaAPI.lua_rawlen(L, idx);
                IList list = t.IsArray ? Array.CreateInstance(et, n) : (IList)Activator.CreateInstance(t);
                for (int i = 0; i < n; i++)
                {
                    LuaAPI.lua_rawgeti(L, idx, i + 1);
                    object v = GetObject(L, -1, et);
                    LuaAPI.lua_settop(L, -2);
                    if (t.IsArray)
                    {
                        list[i] = v;
                    }
                    else
                    {
                        list.Add(v);
                    }
                }
                return list;
            }
            bool dict = t.IsGenericType && typeof(IDictionary).IsAssignableFrom(t);
            if (dict || (t.IsValueType && !t.IsPrimitive && !t.IsEnum))
            {
                object o = Activator.CreateInstance(t);
                Type[] ga = dict ? t.GetGenericArguments() : null;
                LuaAPI.lua_checkstack(L, 4);
                LuaAPI.lua_pushnil(L);
                while (LuaAPI.lua_next(L, idx) != 0)
                {
                    if (dict)
                    {
                        ((IDictionary)o)[GetObject(L, -2, ga[0])] = GetObject(L, -1, ga[1]);
                    }
                    else if (LuaAPI.lua_type(L, -2) == LuaTypes.LUA_TSTRING)
                    {
                        string k = LuaAPI.lua_tostring(L, -2);
                        FieldInfo f = t.GetField(k);
                        PropertyInfo p = f == null ? t.GetProperty(k) : null;
                        if (f != null)
                        {
                            f.SetValue(o, GetObject(L, -1, f.FieldType));
                        }
                        else if (p != null && p.CanWrite)
                        {
                            p.SetValue(o, GetObject(L, -1, p.PropertyType));
                        }
                    }
                    LuaAPI.lua_settop(L, -2);
                }
                return o;
            }
            LuaAPI.lua_pushvalue(L, idx);
            return new LuaTable(LuaAPI.luaL_ref(L, LuaAPI.LUA_REGISTRYINDEX), env);
        }

        Delegate MakeDelegate(IntPtr L, int idx, Type t)
        {
            var key = (LuaAPI.lua_topointer(L, idx), t);
            if (delegates.TryGetValue(key, out WeakReference<Delegate> w) && w.TryGetTarget(out Delegate d))
            {
                return d;
            }
            if (!factories.TryGetValue(t, out Func<LuaFunction, Delegate> f))
            {
                factories[t] = f = Factory(t);
            }
            LuaAPI.lua_pushvalue(L, idx);
            LuaFunction fn = new LuaFunction(LuaAPI.luaL_ref(L, LuaAPI.LUA_REGISTRYINDEX), env);
            d = f(fn);
            if (delegates.Count >= pruneAt)
            {
                foreach (var k in delegates.Where(p => !p.Value.TryGetTarget(out _)).Select(p => p.Key).ToList())
                {
                    delegates.Remove(k);
                }
                pruneAt = Math.Max(256, delegates.Count * 2);
            }
            delegates[key] = new WeakReference<Delegate>(d);
            return d;
        }

        // Builds fn => (params) => { results = fn.Call(args, rtypes); ref params = results[..]; return results[0]; } for the delegate type.
        static Func<LuaFunction, Delegate> Factory(Type t)
        {
            MethodInfo inv = t.GetMethod("Invoke");
            ParameterInfo[] ps = inv.GetParameters();
            ParameterExpression fn = Expression.Parameter(typeof(LuaFunction), "fn");
            ParameterExpression res = Expression.Variable(typeof(object[]), "res");
            ParameterExpression[] prms = ps.Select(p => Expression.Parameter(p.ParameterType, p.Name)).ToArray();
            var rtypes = new List<Type>();
            if (inv.ReturnType != typeof(void))
            {
                rtypes.Add(inv.ReturnType);
            }
            var body = new List<Expression>();
            NewArrayExpression args = Expression.NewArrayInit(typeof(object), ps.Where(p => !p.IsOut).Select(p => Expression.Convert(prms[p.Position], typeof(object))));
            var assigns = new List<Expression>();
            foreach (ParameterInfo p in ps.Where(p => p.ParameterType.IsByRef))
            {
                Type et = p.ParameterType.GetElementType();
                assigns.Add(Expression.Assign(prms[p.Position], Expression.Convert(Expression.ArrayIndex(res, Expression.Constant(rtypes.Count)), et)));
                rtypes.Add(et);
            }
            MethodInfo call = typeof(LuaFunction).GetMethod("Call", BindingFlags.NonPublic | BindingFlags.Instance);
            body.Add(Expression.Assign(res, Expression.Call(fn, call, args, Expression.Constant(rtypes.ToArray()))));
            body.AddRange(assigns);
            body.Add(inv.ReturnType == typeof(void) ? Expression.Empty() : Expression.Convert(Expression.ArrayIndex(res, Expression.Constant(0)), inv.ReturnType));
            LambdaExpression inner = Expression.Lambda(t, Expression.Block(inv.ReturnType, new[] { res }, body), prms);
            return Expression.Lambda<Func<LuaFunction, Delegate>>(Expression.Convert(inner, typeof(Delegate)), fn).Compile();
        }

        public T GetDelegate<T>(IntPtr L, int idx) where T : class
        {
            return GetObject(L, idx, typeof(T)) as T;
        }

        public void Get<T>(IntPtr L, int idx, out T v)
        {
            object o = GetObject(L, idx, typeof(T));
            v = o is T x ? x : default(T);
        }

        public void Update(IntPtr L, int idx, object obj)
        {
            int i = UdIndex(L, idx);
            if (i >= 0)
            {
                objs[i] = obj;
            }
        }
    }
}
