/*
 * Guild war phase codes: None 0, Apply 1, Ready 2, Progress 3 and End 4, each with aliases. Rest
 * shares None's value 0.
 */
using System;

public enum GuildWarStateType :byte
{
    None        = 0,
    NONE        = None,
	Apply		= 1, // 신청단계
	REQUEST		= Apply,
	Seek		= Apply,
	Ready		= 2, // 준비단계
	READY		= Ready,
	Progress	= 3, // 전투단계
	Battle		= Progress,
	FIGHT		= Progress,
	End			= 4, // 전투끝
	END			= End,
	Result		= End,
	Rest		= None,
}
