namespace Protocol
{
	/// <summary>
	/// Home-position and VIP reward message ids (HomeScene, VIPMediator), numbered as the ProCG codes.
	/// </summary>
	public enum MessageID
	{
		// Other players' positions: the client asks for the players around it and the server
		// answers with the AOI broadcast.
		MSG_POS_HOMEPOS = (int)ProCG.GAME_SEND_CLIENT_AOI_BROADCAST,
		MSG_POS_GETHOMEPOS = (int)ProCG.CLIENT_REQUEST_ASYN_AROUND_PLAYER,
		MSG_C2G_GET_VIP_REACH_REWARD = (int)ProCG.CLIENT_REQUEST_GET_VIP_REACH_REWARD,
		MSG_G2C_GET_VIP_REACH_REWARD = (int)ProCG.GAME_ACK_CLIENT_GET_VIP_REACH_REWARD,
		MSG_C2G_GET_GIFT_VIP = (int)ProCG.CLIENT_REQUEST_GET_VIP_DAILY_REWARD,
		MSG_G2C_GET_GIFT_VIP = (int)ProCG.GAME_ACK_CLIENT_GET_VIP_DAILY_REWARD,
	}
}
