/// <summary>
/// Rank award row: a rank string plus two item ids, each with a count string.
/// </summary>
public  struct stAwarDRank 
{
	    public string rank;
	    public uint itemid1;
	    public string num1;
	    public uint itemid2;
	    public string num2;
}
