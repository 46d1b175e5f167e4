public enum eXRayAndBackLightVertexShaderName
{
    _MainTex = 1,           //主贴图
    _BlendColor,        //描边颜色   
    _BlendVal,          //描边宽度　
    _BlendPower,        //描边强度
    _Outline,
}
