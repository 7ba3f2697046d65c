// Stand-in for Unity's Android bridge (AndroidJavaObject, AndroidJavaClass, AndroidJNI): there is no Java VM here, every call answers its type's default value (an object answer is an empty object that answers the same way).
// Calls on a Java class whose native part a stand-in plays go to that stand-in (the store's billing plug-in:
// stubs/Billing); the activity plug-in hook hands out an object of the plug-in class asked for.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        readonly string className;

        static readonly Dictionary<string, Func<string, object[], object>> natives = new Dictionary<string, Func<string, object[], object>>
        {
            { Billing.Store.ClassName, Billing.Store.Call },
        };

        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        static T Answer<T>(string member) => typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(member) : default(T);

        T Native<T>(string methodName, object[] args)
        {
            Func<string, object[], object> native;
            if (natives.TryGetValue(className, out native)) return (T)native(methodName, args);
            return methodName == "getPluginInstanceForClass" ? Answer<T>((string)args[0]) : Answer<T>(methodName);
        }

        public void Call(string methodName, params object[] args) { Native<object>(methodName, args); }
        public T Call<T>(string methodName, params object[] args) => Native<T>(methodName, args);
        public void CallStatic(string methodName, params object[] args) { }
        public T CallStatic<T>(string methodName, params object[] args) => Answer<T>(methodName);
        public T GetStatic<T>(string fieldName) => Answer<T>(fieldName);
        public void Dispose() { }
        public override string ToString() => className;
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public static class AndroidJNI
    {
        public static IntPtr ExceptionOccurred() => IntPtr.Zero;
        public static void ExceptionDescribe() { }
        public static void ExceptionClear() { }
    }
}
