// Stand-in for the XLua plug-in: only the attributes src carries and LuaException. No Lua runs.
using System;

namespace XLua
{
    public enum GenFlag
    {
        No = 0
    }

    public enum HotfixFlag
    {
        Stateless = 0
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    public class LuaCallCSharpAttribute : Attribute
    {
        public LuaCallCSharpAttribute() { }
        public LuaCallCSharpAttribute(GenFlag gen) { Gen = gen; }
        public GenFlag Gen { get; set; }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    public class HotfixAttribute : Attribute
    {
        public HotfixAttribute() { }
        public HotfixAttribute(HotfixFlag flag) { Flag = flag; }
        public HotfixFlag Flag { get; set; }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    public class CSharpCallLuaAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    public class BlackListAttribute : Attribute
    {
    }

    /// <summary>
    /// Unlike XLua's LuaException, which takes a message, this one has only an empty constructor,
    /// so it carries the default message.
    /// </summary>
    public class LuaException : Exception
    {
    }
}
