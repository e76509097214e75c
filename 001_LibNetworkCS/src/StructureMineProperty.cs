/// <summary>
/// Int-backed values 1 to 3; zero has no name.
/// </summary>
public enum StructureMineProperty
{
    Mine1 = 1,
    Mine2 = 2,
    Mine3 = 3
}
