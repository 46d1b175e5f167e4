/// <summary>
/// Version platforms with explicit values 0 to 5, where Local is 0.
/// </summary>
public enum eVersionPlatform 
{
    Local = 0,     
    Ceshi = 1,      //默认
    Yunying = 2,     
    Haiwai = 3 ,    
	HaiwaiMyCard= 4,	
	HaiwaiGoogle= 5,
}
