[XLua.CSharpCallLua]
public delegate void PlayDashedAnimationCompleted();
