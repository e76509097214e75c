/*
 * Drives the creature's NavMeshAgent: moving, stopping, teleporting, speed and height, and
 * checking whether the creature has arrived. InitNavMeshAgent must run first, because it caches
 * the CreatureBase, the agent and the agent's transform. Several methods use the cached agent
 * without a null check. Speed is recomputed from the creature's buff state each time movement
 * starts, so buff changes take effect on the next destination.
 */
using UnityEngine;
using UnityEngine.AI;

public class CompNavMesh : MonoBehaviour
{
	private NavMeshAgent m_NavMeshAgent;
	private Transform m_NavMeshTransform;
	private CreatureBase m_CreatureBase;

	public Vector3 Velocity
	{
		get
		{
			// Before InitNavMeshAgent has cached the agent, the creature reports no velocity.
			if (m_NavMeshAgent == null)
			{
				return Vector3.zero;
			}
			return m_NavMeshAgent.velocity;
		}
	}

	public bool HasPath()
	{
		return m_NavMeshAgent.hasPath;
	}

	/// <summary>
	/// Guards calls such as Warp, ResetPath and SetDestination, which need an active agent placed
	/// on a NavMesh.
	/// </summary>
	public bool IsNavMeshValid()
	{
		if (m_NavMeshAgent == null)
		{
			return false;
		}
		if (!m_NavMeshAgent.isActiveAndEnabled)
		{
			return false;
		}
		if (!m_NavMeshAgent.isOnNavMesh)
		{
			return false;
		}
		return true;
	}

	public void InitNavMeshAgent()
	{
		m_CreatureBase = base.gameObject.GetComponent<CreatureBase>();
		m_NavMeshAgent = base.gameObject.GetComponent<NavMeshAgent>();
		m_NavMeshTransform = m_NavMeshAgent.transform;
		// The agent is enabled before the validity check because isActiveAndEnabled would
		// otherwise fail, and Warp is skipped if the spawn point is off the mesh.
		m_NavMeshAgent.enabled = true;
		if (IsNavMeshValid())
		{
			m_NavMeshAgent.Warp(m_CreatureBase.m_vMovePos);
		}
		NavMeshSpeedUpdate();
		// Turn rate and acceleration of 500 let the agent face and reach full speed almost at
		// once, and avoidance is off so agents do not steer around each other.
		m_NavMeshAgent.angularSpeed = 500f;
		m_NavMeshAgent.acceleration = 500f;
		m_NavMeshAgent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
		NavMeshBaseOffsetByMoveType();
	}

	public void NavMeshBaseOffsetByMoveType()
	{
		float baseOffset = 0f;
		// Table MoveType 2 during battle mode lifts the agent's model 4 units above the mesh
		// surface; everything else sits at 0.
		if (m_CreatureBase.m_Table.MoveType == 2 && Singleton<GameMgr>.Instance.IsGameProcMode(ProcGame.Step.BattleMode))
		{
			baseOffset = 4f;
		}
		m_NavMeshAgent.baseOffset = baseOffset;
	}

	public void NavMeshBaseOffset(float offset)
	{
		m_NavMeshAgent.baseOffset = offset;
	}

	public void NavMeshEnable(bool enable)
	{
		// Writes only when the state differs, e.g. enable true while currently disabled.
		if (m_NavMeshAgent.enabled == !enable)
		{
			m_NavMeshAgent.enabled = enable;
		}
	}

	public void NavMeshStart(bool start)
	{
		// Off the mesh nothing changes, not even a stop request, and only a message is logged.
		if (!m_NavMeshAgent.isOnNavMesh)
		{
			LogMgr.Message("CompNavMesh::NavMeshStart", base.gameObject.name + " NavMeshAgent.isOnNavMesh == false");
		}
		else if (start)
		{
			if (!m_NavMeshAgent.isActiveAndEnabled)
			{
				LogMgr.Message("CompNavMesh::NavMeshStart", base.gameObject.name + " NavMeshAgent.isActiveAndEnabled == false");
				return;
			}
			m_NavMeshAgent.isStopped = false;
		}
		else
		{
			m_NavMeshAgent.isStopped = true;
		}
	}

	public void NavMeshStop()
	{
		if (IsNavMeshValid())
		{
			m_NavMeshAgent.ResetPath();
			NavMeshStart(false);
		}
	}

	public void NavMeshForceToHall()
	{
		// Only an existing agent that is off the mesh is moved; it is disabled so the transform
		// can be set directly to a random hall edge point, then re-enabled from there.
		if (!(m_NavMeshAgent == null) && !m_NavMeshAgent.isOnNavMesh)
		{
			m_NavMeshAgent.enabled = false;
			m_CreatureBase.m_Transform.localPosition = GameMgr.PcOwn.GetHallStructure().GetRandEdgePos(false);
			m_NavMeshAgent.enabled = true;
		}
	}

	public void SetPos(Vector3 vPos)
	{
		// StopMove runs only when the Warp itself succeeded.
		if (IsNavMeshValid() && m_NavMeshAgent.Warp(vPos))
		{
			m_CreatureBase.StopMove();
		}
	}

	public bool NavMeshDestination(Vector3 vMovePos)
	{
		if (!m_NavMeshAgent.isOnNavMesh)
		{
			LogMgr.Message("CompNavMesh::NavMeshDestination", base.gameObject.name + " NavMeshAgent.isOnNavMesh == false");
			return false;
		}
		NavMeshSpeedUpdate();
		NavMeshStart(true);
		// A failed SetDestination is only logged, so the result is true whenever the agent is on
		// the mesh.
		if (!m_NavMeshAgent.SetDestination(vMovePos))
		{
			LogMgr.Message("CreatureBase::StartMove", "SetDestination() - failed!!! ID : {0}, Pos : {1}", m_CreatureBase.m_Info._ID, vMovePos);
		}
		return true;
	}

	public void NavMeshSpeedUpdate()
	{
		// Default speed is base speed times (1 + m_AdditionalSpeedPercent), e.g. 4 with 0.25 gives
		// 5; RushStun leaves updateRotation as it was.
		switch (m_CreatureBase.m_eBuffState)
		{
		case ObjectBase.ObjectBuffState.Knockback:
			m_NavMeshAgent.updateRotation = false;
			m_NavMeshAgent.speed = 20f;
			break;
		case ObjectBase.ObjectBuffState.RushStun:
			m_NavMeshAgent.speed = 50f;
			break;
		default:
			m_NavMeshAgent.updateRotation = true;
			m_NavMeshAgent.speed = m_CreatureBase.m_StatPoint.GetSpeed() + m_CreatureBase.m_StatPoint.GetSpeed() * m_CreatureBase.m_AdditionalSpeedPercent;
			break;
		}
	}

	public bool IsArrivedOnFSMBattleFollow()
	{
		if (!IsNavMeshValid())
		{
			// An unusable agent counts as arrived so callers do not wait on it.
			return true;
		}
		Vector3 vector = Vector3.zero;
		// A nonzero skill move position takes priority over the normal move position; height is
		// ignored, and 0.1 squared is about 0.32 units.
		vector = ((!(m_CreatureBase.m_vSkillMovePos == Vector3.zero)) ? (m_CreatureBase.m_vSkillMovePos - m_CreatureBase.m_Transform.localPosition) : (m_CreatureBase.m_vMovePos - m_CreatureBase.m_Transform.localPosition));
		vector.y = 0f;
		if (vector.sqrMagnitude < 0.1f)
		{
			return true;
		}
		// A destination equal to the current position also counts as arrived.
		if (m_NavMeshAgent.destination == m_CreatureBase.transform.localPosition)
		{
			return true;
		}
		return false;
	}

	public bool IsPathComplete()
	{
		if (m_NavMeshTransform == null)
		{
			return false;
		}
		Vector3 destination = m_NavMeshAgent.destination;
		destination.y = 0f;
		Vector3 localPosition = m_NavMeshTransform.localPosition;
		localPosition.y = 0f;
		// Arrived means within stopping distance on the XZ plane and either holding no path or no
		// longer moving.
		if (Vector3.Distance(destination, localPosition) <= m_NavMeshAgent.stoppingDistance && (!m_NavMeshAgent.hasPath || m_NavMeshAgent.velocity.sqrMagnitude == 0f))
		{
			return true;
		}
		return false;
	}
}
