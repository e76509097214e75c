
/// <summary>
/// Time reduction subject, from Structure 0 through Temple 4.
/// </summary>
public enum PcBuffTimeReduceProperty : byte
{
    Structure       = 0,
    Unit            = 1,
	Hero			= 2,
    Skill           = 3,
    Temple          = 4,
}
