/// <summary>
/// Login action states with explicit values 0 to 4, where dengLu_null is 0.
/// </summary>
public enum eloginActionState
{
    dengLu_null = 0,
    dengLu_Idle = 1,              //主城待机 
    dengLu_Pos = 2,                   //主城POs
    dengLu_PoseIdle = 3,  //主城POSE待机
    degnlu_HuiWei = 4
}
