/*
 * Core xLua types: code-generation, hotfix and optimization flags, lazy member kinds, Lua stack
 * cast and check delegates, a raw-object wrapper, the native C function signature and template
 * token kinds.
 */
using System;

namespace XLua
{
    public enum GenFlag
    {
        No = 0,
        [Obsolete("use GCOptimizeAttribute instead")]
        GCOptimize = 1,
    }

    /// <summary>
    /// The values are powers of two, so several can be combined with |; Stateless is 0, meaning no
    /// flag is set.
    /// </summary>
    [Flags]
    public enum HotfixFlag
    {
        Stateless = 0,
        Stateful = 1,
        ValueTypeBoxing = 2,
        IgnoreProperty = 4,
        IgnoreNotPublic = 8,
        Inline = 16,
        IntKey = 32,
    }

    public enum LazyMemberTypes
    {
        Method = 0,
        FieldGet = 1,
        FieldSet = 2,
        PropertyGet = 3,
        PropertySet = 4,
        Event = 5,
    }

    public delegate object ObjectCast(IntPtr L, int idx, object target);
    public delegate bool ObjectCheck(IntPtr L, int idx);

    [Flags]
    public enum OptimizeFlag
    {
        Default = 0,
        PackAsTable = 1,
    }

    public interface RawObject
    {
        object Target { get; }
    }
}

namespace XLua.LuaDLL
{
    public delegate int lua_CSFunction(IntPtr L);
}

namespace XLua.TemplateEngine
{
    public enum TokenType
    {
        Code = 0,
        Eval = 1,
        Text = 2,
    }
}
