public enum SgTrDice : ushort
{
	/// <summary>
	/// Later codes count up implicitly from 1000, so inserting shifts every following code.
	/// </summary>
	eTrDice = 1000,
	eTrTrDiceWelcome,
	eCTrHeartbeatReq, // 하트비트.
	eCTrNak,
	eCTrNakMessageA,
	eCTrNakMessageW,
	eCTrTransmitBigTrReq,
	eCTrEchoReq, // 핑체크
	eCTrEchoAck, // 핑응답

	// Range markers the client uses to name the codes of this group (BEGIN + 1 .. END - 1).
	SG_TR_DICE_BEGIN = eTrDice - 1,
	SG_TR_DICE_END = eCTrEchoAck + 1,
};
