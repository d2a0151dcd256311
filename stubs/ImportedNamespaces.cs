// Stand-ins for two namespaces that the project's files only import, each holding one real type of
// its own: AOT (Unity's IL2CPP callback attribute) and UnityEngine.Rendering.
using System;

namespace AOT
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type type) { }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}
