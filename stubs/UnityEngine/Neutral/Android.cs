// Stand-in for Unity's Android bridge (AndroidJavaObject, AndroidJavaClass, AndroidJNI): there is no Java VM here, every call answers its type's default value (an object answer is an empty object that answers the same way), unless a test has set what the device answers.
// Calls on a Java class whose native part a stand-in plays go to that stand-in (the store's billing plug-in:
// stubs/Billing); the activity plug-in hook hands out an object of the plug-in class asked for.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        readonly string className;

        // Only for tests, as a device would answer: a static field by "class.field" ("android.os.Build$VERSION.SDK_INT"),
        // a call by "method firstArgument" or "method" ("checkSelfPermission android.permission.CAMERA").
        public static readonly Dictionary<string, object> Device = new Dictionary<string, object>();

        static readonly Dictionary<string, Func<string, object[], object>> natives = new Dictionary<string, Func<string, object[], object>>
        {
            { Billing.Store.ClassName, Billing.Store.Call },
        };

        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        static T Answer<T>(string member, params string[] keys)
        {
            object set;
            foreach (var k in keys) if (Device.TryGetValue(k, out set)) return (T)set;
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(member) : default(T);
        }

        static T Called<T>(string methodName, object[] args) => args.Length > 0 ? Answer<T>(methodName, methodName + " " + args[0], methodName) : Answer<T>(methodName, methodName);

        T Native<T>(string methodName, object[] args)
        {
            Func<string, object[], object> native;
            if (natives.TryGetValue(className, out native)) return (T)native(methodName, args);
            return methodName == "getPluginInstanceForClass" ? Answer<T>((string)args[0]) : Called<T>(methodName, args);
        }

        public void Call(string methodName, params object[] args) { Native<object>(methodName, args); }
        public T Call<T>(string methodName, params object[] args) => Native<T>(methodName, args);
        public void CallStatic(string methodName, params object[] args) { }
        public T CallStatic<T>(string methodName, params object[] args) => Called<T>(methodName, args);
        public T GetStatic<T>(string fieldName) => Answer<T>(fieldName, className + "." + fieldName);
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
