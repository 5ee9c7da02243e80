// Stand-in for Unity's Android bridge: AndroidJavaClass finds the stand-in class of that Java name in this
// program, and AndroidJavaObject calls the methods of the object it wraps by name.
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        internal readonly object target;
        internal AndroidJavaObject(object target) { this.target = target; }

        public void Call(string methodName, params object[] args) => Invoke(methodName, args);
        public T Call<T>(string methodName, params object[] args) => (T)Invoke(methodName, args);

        object Invoke(string methodName, object[] args)
        {
            var m = target.GetType().GetMethods().First(x => x.Name == methodName && x.GetParameters().Length == (args?.Length ?? 0));
            return m.Invoke(target, args);
        }
    }

    public class AndroidJavaClass
    {
        readonly Type type;
        public AndroidJavaClass(string className) { type = typeof(AndroidJavaClass).Assembly.GetType(className, true); }

        public T GetStatic<T>(string fieldName)
        {
            const BindingFlags flags = BindingFlags.Public | BindingFlags.Static;
            object value = type.GetField(fieldName, flags)?.GetValue(null) ?? type.GetProperty(fieldName, flags)?.GetValue(null);
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(value) : (T)value;
        }
    }
}
