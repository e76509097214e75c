/*
 * Supplies repeatable random values for battle logic through seven separate seed counters. Each
 * getter builds a new System.Random from its own counter, takes one draw, then increments that
 * counter, so the same starting seed and call count give the same value. Since the counters
 * advance separately, calling one getter never changes what another returns.
 */
using System;
using UnityEngine;
using Random = System.Random;

public class BattleRandom
{
    /// <summary>
    /// 몬스터 동선관련 Delta값을 계산하기 위한 Random
    /// </summary>
    Random m_PosRand;
    Random m_DeltaRand;
    Random m_RangeRand;
    
	Random m_DamageRand;

	Random m_BulletRand;

	/// <summary>
    /// 경로, 레인 고정 Random
    /// </summary>
	Random m_DegreeRand;

    /// <summary>
    /// 제자리, 전진, 후퇴 고정 Random
    /// </summary>
	Random m_HitRangeRand;

    int m_nPosRandSeed;

    int m_nDeltaRandSeed;

    int m_nRangeRand;

    int m_nDamageRandSeed;

    int m_nBulletRandSeed;

    int m_nDegreeRand;

    int m_nHitRangeRand;

	public BattleRandom()
	{
	}

    /// <summary>
    /// Every counter gets the same seed, and calling this again restarts all seven streams.
    /// </summary>
    public void SetRandomSeed( int nSeed )
    {
		m_nPosRandSeed = nSeed;
		m_nDeltaRandSeed = nSeed;
		m_nRangeRand = nSeed;
		m_nDamageRandSeed = nSeed;
		m_nBulletRandSeed = nSeed;
		m_nDegreeRand = nSeed;
		m_nHitRangeRand = nSeed;
    }

    //------------------------------------
    // 몬스터 동선 관련
    public float GetPosRand()
    {
        m_PosRand = new Random( m_nPosRandSeed );
        // The upper bound is exclusive, so the draw is -100 to 100 and the result lies in [-1, 1],
        // e.g. 37 becomes 0.37.
        float nRan = m_PosRand.Next(-100, 100 + 1 );

        ++m_nPosRandSeed;

        return (nRan * 0.01f);
    }

    public float GetDeltaRand()
    {
        m_DeltaRand = new Random( m_nDeltaRandSeed );
        float nRan = (float)m_DeltaRand.NextDouble();

        ++m_nDeltaRandSeed;

        return nRan;
    }

    public int GetRangeRand( int nRange )
    {
        m_RangeRand = new Random( m_nRangeRand );
        // Returns 0 to nRange-1; an nRange of 0 gives 0.
        int nRan = m_RangeRand.Next( nRange );

        ++m_nRangeRand;

        return nRan;
    }

    // 크리티컬 확률
	public int GetDamageRand()
	{
		m_DamageRand = new Random( m_nDamageRandSeed );
		// Draws from 0 to 100 inclusive.
		int nRan = m_DamageRand.Next( 100 + 1 );

		++m_nDamageRandSeed;

        return nRan;
	}

    // 총알 동선 관련
	public float GetBulletRand()
	{
		m_BulletRand = new Random( m_nBulletRandSeed );
		float nRan = (float)m_BulletRand.NextDouble();

		++m_nBulletRandSeed;

		return nRan;
	}

	public float GetDegreeRand()
	{
		m_DegreeRand = new Random( m_nDegreeRand );
		// Whole degrees from 0 to 359; 360 is never returned.
		float nRan = m_DegreeRand.Next( 0, 360 + 0);

		++m_nDegreeRand;

		return nRan;
	}

	public float GetHitRangeRand( float nRange )
    {
		m_HitRangeRand = new Random( m_nHitRangeRand );
        float nRan = (float)m_HitRangeRand.NextDouble();

        ++m_nHitRangeRand;

		// Scales a [0, 1) draw, e.g. 0.25 with nRange 8 gives 2.
		return nRange * nRan;
    }
}
