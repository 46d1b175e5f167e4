namespace Protocol
{
	/// <summary>
	/// Client and login-server message ids (1000 to 2000), the counterpart of ProCG; the numbers
	/// are those LoginScene sends and registers.
	/// </summary>
	public enum ProCL
	{
		CLIENT_REQUEST_LOGIN_ACCOUNT = 1003,	// C2LAccountLogin
		LOGIN_ACK_CLIENT_ACCOUNT = 1004,	// L2CAccountLoginResult
		CLIENT_REQUEST_LOGIN_GAME_LIST = 1008,	// C2LRequestGameList
		LOGIN_ACK_CLIENT_GAME_LIST = 1009,	// L2CAckGameList
		CLIENT_REQUEST_LOGIN_GUEST = 1010,	// C2LGuestLogin
		LOGIN_ACK_CLIENT_GUEST = 1011,	// L2CGuestLoginResult
		CLIENT_REQUEST_LOGIN_VERSION = 1014,	// C2LVersionId (named in the server's log of ids it ignores)
	}
}
