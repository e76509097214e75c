// The battle's seeded randomness (BattleRandom): the seed the client sends with the ready request replays the fight.
using System.Collections.Generic;
using Xunit;

public class BattleRandomTests
{
    static List<float> Draws(int seed, bool extraDamageDraws)
    {
        BattleRandom r = new BattleRandom();
        r.SetRandomSeed(seed);
        List<float> d = new List<float>();
        for (int i = 0; i < 20; i++)
        {
            if (extraDamageDraws) r.GetDamageRand();
            d.Add(r.GetPosRand()); d.Add(r.GetDeltaRand()); d.Add(r.GetRangeRand(12)); d.Add(r.GetBulletRand());
            d.Add(r.GetDegreeRand()); d.Add(r.GetHitRangeRand(3f));
        }
        return d;
    }

    [Fact]
    public void SameSeed_GivesTheSameDrawsTwice_AndOtherSeedsDiffer()
    {
        Assert.Equal(Draws(4242, false), Draws(4242, false));
        Assert.NotEqual(Draws(4242, false), Draws(4243, false));
    }

    [Fact]
    public void DrawsFromOneStream_DoNotShiftTheOthers()
    {
        // Damage rolls depend on what the fight does; the movement and bullet streams must not move with them.
        Assert.Equal(Draws(77, false), Draws(77, true));
    }
}
