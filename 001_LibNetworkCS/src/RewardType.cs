/*
 * Reward kinds 0 to 9 with a few aliases, such as Gem for Cash 0 and ArenaCoin for BattleStone 3.
 * Max 10 is the count.
 */
using System.Text;

public enum RewardType : byte
{
    Cash        	= 0,
    Gem				= Cash,
    Money       	= 1,
    Gold			= Money,
    Rune        	= 2,
    BattleStone 	= 3,
    ArenaCoin		= BattleStone,
    Exp         	= 4,
    Hero        	= 5,
    GuildMedal  	= 6,
    Worker      	= 7,
	Shield 			= 8,
    ChangeNickname  = 9,
    
    Max         	= 10,
}
