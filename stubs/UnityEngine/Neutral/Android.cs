// Stand-in for Unity's Android bridge (AndroidJavaObject, AndroidJavaClass, AndroidJNI): there is no Java VM here, every call answers its type's default value (an object answer is an empty object that answers the same way), unless a test has set what the device answers.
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

        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        static T Answer<T>(string member, params string[] keys)
        {
            object set;
            foreach (var k in keys) if (Device.TryGetValue(k, out set)) return (T)set;
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(member) : default(T);
        }

        static T Called<T>(string methodName, object[] args) => args.Length > 0 ? Answer<T>(methodName, methodName + " " + args[0], methodName) : Answer<T>(methodName, methodName);

        public void Call(string methodName, params object[] args) { }
        public T Call<T>(string methodName, params object[] args) => Called<T>(methodName, args);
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
