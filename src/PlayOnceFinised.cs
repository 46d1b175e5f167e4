[XLua.CSharpCallLua]
public delegate void PlayOnceFinised(object[] parms);
