// Replacement for CinemaDirector's RevertInfo, written from its callers: a recorded member value that Revert sets back by reflection.
using System;
using System.Reflection;
using UnityEngine;

namespace CinemaDirector
{
    public class RevertInfo
    {
        const BindingFlags Flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        public object Instance { get; private set; }
        public string MemberName { get; private set; }
        public object Value { get; private set; }

        public RevertInfo(MonoBehaviour monoBehaviour, object obj, string memberName, object value)
        {
            Instance = obj;
            MemberName = memberName;
            Value = value;
        }

        public void Revert()
        {
            if (Instance == null)
            {
                return;
            }
            Type type = Instance.GetType();
            PropertyInfo property = type.GetProperty(MemberName, Flags);
            if (property != null)
            {
                property.SetValue(Instance, Value, null);
                return;
            }
            FieldInfo field = type.GetField(MemberName, Flags);
            if (field != null)
            {
                field.SetValue(Instance, Value);
                return;
            }
            type.GetMethod(MemberName, Flags, null, new[] { Value?.GetType() ?? typeof(object) }, null)?.Invoke(Instance, new[] { Value });
        }
    }
}
