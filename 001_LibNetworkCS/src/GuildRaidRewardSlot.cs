
/// <summary>
/// Three raid reward slots, 0 to 2, with Max 3 as the slot count.
/// </summary>
public enum GuildRaidRewardSlot : byte
{
	Slot0		= 0,
	Slot1		= 1,
	Slot2		= 2,
	
	Max			= 3,
}
