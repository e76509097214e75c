using System;

public enum GuildWarStateType :byte
{
    /// <summary>
    /// None is zero, so a default-initialised value means no war state.
    /// </summary>
    None        = 0,
	Apply		= 1, // 신청단계
	Ready		= 2, // 준비단계
	Progress	= 3, // 전투단계
	End			= 4, // 전투끝
}
