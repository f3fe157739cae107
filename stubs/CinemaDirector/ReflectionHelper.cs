// Replacement for CinemaSuite's ReflectionHelper, written from its callers: property lookup that also finds non-public and inherited members.
using System;
using System.Reflection;

namespace CinemaSuite.Common
{
    public static class ReflectionHelper
    {
        public static PropertyInfo GetProperty(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                PropertyInfo info = t.GetProperty(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly);
                if (info != null)
                {
                    return info;
                }
            }
            return null;
        }
    }
}
