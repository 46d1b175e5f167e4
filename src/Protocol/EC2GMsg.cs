namespace Protocol
{
	/// <summary>
	/// Chat and player-detail requests of ChatRoomManager, numbered as the ProCG codes.
	/// </summary>
	public enum EC2GMsg
	{
		EC2GMsgReqPublicChat = (int)ProCG.CLIENT_REQUEST_GAME_PUBLIC_CHAT,
		EC2GMsgReqOtherDetailInfo = (int)ProCG.CLIENT_REQUEST_OTHER_PLAYER_DETAIL_INFO,
		EC2GMsgReqUnionChat = (int)ProCG.CLIENT_REQUEST_UNION_CHAT,
	}
}
