/// <summary>
/// TrServer resolves to 6000 − 1000 = 5000; TrEmpty1 is 9000 and TrEmpty2 is 10000.
/// </summary>
public enum TrGameGlobal 
{
	TrStep = 100,
	TrServer = TrGameStart - 1000,
	TrGameStart = 6000,
	TrEmpty1 = TrGameStart + 3000,
	TrEmpty2 = TrGameStart + 4000,
}
