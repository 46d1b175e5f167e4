// Stand-in for the Unity engine: the Java bridge. There is no Java VM on this platform, so every call throws.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        readonly string m_ClassName;

        public AndroidJavaObject(string className, params object[] args) { m_ClassName = className; }

        protected Exception NoJava(string member)
        {
            return new NotSupportedException("AndroidJavaObject " + m_ClassName + "." + member + ": there is no Java VM on this platform");
        }

        public void Call(string methodName, params object[] args) { throw NoJava(methodName); }
        public T Call<T>(string methodName, params object[] args) { throw NoJava(methodName); }
        public T CallStatic<T>(string methodName, params object[] args) { throw NoJava(methodName); }
        public T GetStatic<T>(string fieldName) { throw NoJava(fieldName); }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
