// Stand-in for UnityEngine (Unity engine): AndroidJavaObject and AndroidJavaClass. There is no Android here:
// calls do nothing and Call<T>/Get<T>/GetStatic<T>/CallStatic<T> return default(T).
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args)
        {
        }

        public void Call(string methodName, params object[] args)
        {
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args) { return default(ReturnType); }

        public void CallStatic(string methodName, params object[] args)
        {
        }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { return default(ReturnType); }

        public FieldType Get<FieldType>(string fieldName) { return default(FieldType); }

        public void Set<FieldType>(string fieldName, FieldType val)
        {
        }

        public FieldType GetStatic<FieldType>(string fieldName) { return default(FieldType); }

        public void SetStatic<FieldType>(string fieldName, FieldType val)
        {
        }

        /// <summary>
        /// Both raw pointers are always IntPtr.Zero here, where Unity gives the JNI references of
        /// the Java object and its class.
        /// </summary>
        public IntPtr GetRawObject() { return IntPtr.Zero; }
        public IntPtr GetRawClass() { return IntPtr.Zero; }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
