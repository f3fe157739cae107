// Stand-in for Unity's Java bridge: there is no phone, so each call is logged; a result of type AndroidJavaObject is another stand-in, any other result is the type's default.
using System;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        readonly string className;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            Log("new", args);
        }

        internal AndroidJavaObject(string className, bool quiet)
        {
            this.className = className;
        }

        void Log(string member, object[] args)
        {
            Debug.Log("AndroidJava " + className + "." + member + "(" + string.Join(", ", (args ?? new object[0]).Select(a => a is AndroidJavaObject j ? j.className : a?.ToString() ?? "null")) + ")");
        }

        T Result<T>(string member, object[] args)
        {
            Log(member, args);
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                return (T)(object)new AndroidJavaObject(className + "." + member, true);
            }
            return default;
        }

        public void Call(string methodName, params object[] args) { Log(methodName, args); }
        public T Call<T>(string methodName, params object[] args) { return Result<T>(methodName, args); }
        public T GetStatic<T>(string fieldName) { return Result<T>(fieldName, null); }
        /// <summary>
        /// Dispose does nothing in this stub, whereas Unity's releases the reference it holds to
        /// the Java object.
        /// </summary>
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
