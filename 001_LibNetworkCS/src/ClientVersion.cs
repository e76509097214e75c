/*
 * Holds a season, major and minor client version, defaulting to 0, 3 and 11.
 */
using System;

public class ClientVersion
{
	public ClientVersion() { }

	public void CopyMember(ClientVersion o)
	{
		_Season = o._Season;
		_Major = o._Major;
		_Minor = o._Minor;
	}

	public UInt32 _Season = 0;
	public UInt32 _Major = 3;
	public UInt32 _Minor = 11;
};
