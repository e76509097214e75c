/*
 * Keeps a grid of structure IDs, with -1 for an empty tile, and uses it to place new structures,
 * drag existing ones, swap two structures and commit the result to the server. Grid_Init sets the
 * cell and world sizes and allocates three maps of the same size: the live map, a backup for trial
 * edits, and a gather map that can be filled separately and copied over the live map. Building
 * runs BuildReadyStructure, then the async OnCreateBuildingLoadComplete, then CheckBuildStructure
 * and SendBuildStructure, which gives the placeholder a pooled temporary ID. Moving runs
 * MoveStructure or MoveStructureDragOut, then per-frame UpdateStructurePosition, then
 * MoveStructureComplete or MovePrevPosStructure. These steps share m_MovingStructure, m_PrevPos,
 * the swap fields and m_BuildModeStep.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

//////////////////////////////////////// BuildMgr // 건설 관리자 //
public class BuildMgr : MonoBehaviour 
{
	//////////////////////////////// Grid Option // 격자 설정 //
	[HideInInspector]
	public float m_fGridCellSize;
	[HideInInspector]
	public float m_fGridCellSizeHalf;
	/// <summary>
	/// Row count: it sizes the first dimension of every tile map and maps to world X. As a byte it
	/// is at most 255.
	/// </summary>
	[HideInInspector]
	public byte m_uGridRows;
	[HideInInspector]
	public byte m_uGridCols;
	/// <summary>
	/// Half the row and column counts. Adding them to a centred world coordinate puts index 0 at
	/// minus half the world size, so the grid is centred on the origin.
	/// </summary>
	[HideInInspector]
	public float m_fGridRowsHalf;
	[HideInInspector]
	public float m_fGridColsHalf;
	/// <summary>
	/// World extent in units: rows times cell size on X, columns times cell size on Z. GetNearPoint
	/// clamps against its half. With 40 rows and a cell size of 2, x is 80 and the half is 40.
	/// </summary>
	[HideInInspector]
	public Vector2 m_vWorldSize;
	[HideInInspector]
	public Vector2 m_vWorldSizeHalf;

	//////////////////////////////// Grid Control // 격자 관리 //
	int[,] m_arrTileMap;
	/// <summary>
	/// GetSwapPos copies the whole live map here before its trial edits and copies it back on both
	/// exits, so the live map ends unchanged.
	/// </summary>
	int[,] m_arrTileMapPrev;	// 건물 등 일시적 이동제어용
	/// <summary>
	/// Independent map of the same size. SetGridSquareGather writes to it, IsBuildableGather reads
	/// it, and TileMapCopyFromGather overwrites the live map with it.
	/// </summary>
	int[,] m_arrTileMapGather;
	/// <summary>
	/// (-1,-1) means no position is stored, for m_PrevPos, m_LastBuiltPos and the swap positions.
	/// It is tested with Equals. It is a static field, not a readonly one, so every instance sees
	/// the same value.
	/// </summary>
	public static Vector2 GRID_NULL_VALUE = new Vector2(-1, -1);

	//////////////// 인접되는 주위 격자 인덱스 // index of neighboring grid //
	private const int CHECKPOS_MAX = 13;
	/// <summary>
	/// Tried in order around the swap goal: the goal cell, its four orthogonal neighbours, the four
	/// diagonals, then the four cells two steps out on each axis.
	/// </summary>
	private static readonly Vector2[] ms_arrPosIndex = 
	{
		new Vector2( 0,  0),
		new Vector2( 1,  0),
		new Vector2( 0,  1),
		new Vector2(-1,  0),
		new Vector2( 0, -1),
		new Vector2( 1,  1),
		new Vector2( 1, -1),
		new Vector2(-1, -1),
		new Vector2(-1,  1),
		new Vector2( 2,  0),
		new Vector2( 0,  2),
		new Vector2(-2,  0),
		new Vector2( 0, -2),
	};

	//////////////////////////////// Structure Action Mode // 편집 모드 설정 //
	public enum BuildModeStep
	{
		/// <summary>
		/// Set by BuildReadyStructure while a new structure is being placed. StepEdit is set when
		/// an existing structure is moved, and StepNone means idle.
		/// </summary>
		StepBuild,
		StepEdit,
		StepNone,
	}
	/// <summary>
	/// ID of the placeholder for an unsent new structure. SetGridSquare ignores writes with this
	/// ID, so the preview never marks tiles as taken. IsTempID also counts it as temporary.
	/// </summary>
	public const ushort NEW_STRUCTURE_ID = 65534;
	/// <summary>
	/// Temporary IDs count down from here: slot i gets 65533 - i, so slot 0 is 65533 and slot 4 is
	/// 65529.
	/// </summary>
	public const ushort POOL_STRUCTURE_ID = 65533;
	/// <summary>
	/// The slot index is sent to the server as the temporary index, and FailedToBuild receives it
	/// back. A zero entry marks a free slot for GetEmptyIndex.
	/// </summary>
	public ushort[] m_SentStructureIDArr = new ushort[255]; // using index to ID variable // 보낸 건물 정보의 임시 ID
	/// <summary>
	/// Mirrors the non-zero slot IDs so IsTempID is a hash lookup instead of an array scan.
	/// </summary>
	public HashSet<ushort> m_SentStructureIDSet = new HashSet<ushort>(); // using hash to ID variable // 보낸 건물 정보의 임시 ID 해시
	/// <summary>
	/// Changed only through ChangeBuildModeStep in this class. UpdateStructurePosition,
	/// ProcessMoveStructure and CoMoveStructure do nothing while it is StepNone.
	/// </summary>
	private BuildModeStep m_BuildModeStep = BuildModeStep.StepNone;
		
	//////////////////////////////// Structure Move // 건물 이동  //
	private Vector2 m_LastBuiltPos = GRID_NULL_VALUE;
	/// <summary>
	/// Grid index where the current move began. ProcessMoveStructure or CoMoveStructure records it
	/// only while it is null, so it survives frames of dragging. Complete or cancel sets it back to
	/// null. It is also the goal a swap partner is sent to.
	/// </summary>
	private Vector2 m_PrevPos = GRID_NULL_VALUE;
	/// <summary>
	/// Where GetSwapPos decided the swap partner should go. MoveStructureComplete moves the partner
	/// here.
	/// </summary>
	private Vector2 m_SwapGoalPos = GRID_NULL_VALUE;
	/// <summary>
	/// The swap partner's original index. On commit its cells are cleared, and CheckSwapStructure
	/// moves the partner back here.
	/// </summary>
	private Vector2 m_SwapPrevPos = GRID_NULL_VALUE;
	/// <summary>
	/// Called with the structure ID after MoveStructureComplete sends a move or swap to the server.
	/// </summary>
	public MoveCompleted m_MoveCompletedDelegate = null;
	public delegate void MoveCompleted(UInt16 id);

	//////////////////////////////// Structure Child // 건물 참조  //
	public StructureBase m_BuildingStructure;
	/// <summary>
	/// The structure being dragged. During a build it is the same object as m_BuildingStructure.
	/// </summary>
	private StructureBase m_MovingStructure;
	/// <summary>
	/// Non-null only after CheckSwapable succeeds, meaning the current drop position would swap
	/// with this structure.
	/// </summary>
	private StructureBase m_SwapStructure;
	/// <summary>
	/// CoMoveStructure polls this each frame. Once it is true, the loop commits through
	/// MoveStructureComplete and stops.
	/// </summary>
	public bool m_bMoveComplete = false;

	//////////////////////////////// Tribe Race Grid Box // 종족 격자 표시 //
	public GameObject m_StructureProp;
	/// <summary>
	/// Renderer inside the grid prop. SetShowGridBox tints it green or red for buildable or
	/// blocked.
	/// </summary>
	public MeshRenderer m_GridRenderer; 
    public UpDownAnimation m_UpDwonAnimation;
	
	/////////////////////////////// Ancient Tower // 고대 타워 //
	private ushort m_TargetAncientTowerTID = 65535;
	/// <summary>
	/// 65535 means no structure is marked. DestroyStructure returns early on it and resets to it
	/// when done.
	/// </summary>
	private ushort m_DestroyStructurID = 65535;

	//////////////////////////////// Option // 기타  //
	public bool m_bUseQuickDisposition; // 빠른 배치 // quick placement


	////////////////////////////////////////////// Function // 격자 //
	//////////////////////////////////////////////////////////////////////////////// InitGrid // 격자 초기화 //
	public bool Grid_Init(byte uGridRows, byte uGridCols)
	{
		// Cell size comes from the game settings, and all derived sizes are recomputed on each
		// call.
		m_fGridCellSize = GameMgr.GameSetting.GridCellSize;
		m_fGridCellSizeHalf = m_fGridCellSize * 0.5F;
		m_uGridRows = uGridRows;
		m_uGridCols = uGridCols;
		m_fGridRowsHalf = m_uGridRows * 0.5F;
		m_fGridColsHalf = m_uGridCols * 0.5F;
		m_vWorldSize.x = uGridRows * m_fGridCellSize;
		m_vWorldSize.y = uGridCols * m_fGridCellSize;
		m_vWorldSizeHalf = m_vWorldSize * 0.5F;

        // The maps are allocated only on the first call. Later calls update the size fields but
        // keep the existing arrays and their contents.
        if (null == m_arrTileMap)
        {
            m_arrTileMap = new int[uGridRows, uGridCols];
            m_arrTileMapPrev = new int[uGridRows, uGridCols];
            m_arrTileMapGather = new int[uGridRows, uGridCols];
            for (int nX = 0; nX < uGridRows; ++nX)
            {
                for (int nZ = 0; nZ < uGridCols; ++nZ)
                {
                    // -1 is the empty marker. IsBuildable, IsBuildableGather and TileMapClear all
                    // test or write against it.
                    m_arrTileMap[nX, nZ] = m_arrTileMapPrev[nX, nZ] = m_arrTileMapGather[nX, nZ] = -1;
                }
            }
        }
		// Always reports success.
		return(true);
	}


	//////////////////////////////////////////////////////////////////////////////// GetGridIndex // 격자 인덱스 얻기 //
	public void GetGridIndex(float posX, float posZ, byte SizeX, byte SizeZ, out byte outGridX, out byte outGridZ)
	{
		// Half the footprint in world units turns the structure's centre into its lower corner
		// before dividing by the cell size. With cell 2, 40 rows (half 20), size 3 and posX 3, the
		// result is (3-3)/2+20 = 20.
		float handicapX = SizeX * m_fGridCellSizeHalf;
		float handicapZ = SizeZ * m_fGridCellSizeHalf;
		// The rounded value is cast to byte, so results outside 0..255 wrap in the default
		// unchecked context.
		outGridX = (byte)Mathf.RoundToInt((posX - handicapX) / m_fGridCellSize + m_fGridRowsHalf);
		outGridZ = (byte)Mathf.RoundToInt((posZ - handicapZ) / m_fGridCellSize + m_fGridColsHalf);
	}

	//////////////////////////////////////////////////////////////////////////////// GetGridPos // 격자 위치 얻기 //
	public Vector3 ConvertGridToCoord(float posX, float posZ, byte GridX, byte GridZ)
	{
		// Inverse of GetGridIndex. posX/posZ receive the grid index and GridX/GridZ the footprint
		// size, as callers pass them. For index 20 with size 3 the result is (20-20)*2+3 = 3,
		// which maps back to index 20.
		float handicapX = GridX * m_fGridCellSizeHalf;
		float handicapZ = GridZ * m_fGridCellSizeHalf;
		// Index minus half the count, times the cell size, gives the lower corner. Half the
		// footprint is then added back to reach the centre. Y is always 0.
		float vX = (posX - m_fGridRowsHalf) * m_fGridCellSize + handicapX;
		float vZ = (posZ - m_fGridColsHalf) * m_fGridCellSize + handicapZ;
		return new Vector3(vX, 0, vZ);
	}

	//////////////////////////////////////////////////////////////////////////////// SetGridSquare // 사각 격자 설정 //
	public void SetGridSquare(ushort posX, ushort posZ, ushort sizeX, ushort sizeZ, int nID=-1)
	{
		// Writes nID into the in-grid part of the rectangle and skips cells off the grid. The
		// default -1 clears cells. A write with NEW_STRUCTURE_ID changes nothing, so the
		// placeholder never marks tiles. Bounds are compared as int, so posX + sizeX cannot
		// overflow the ushort counter test.
		for (ushort i = posX; i < posX + sizeX; i++)
		{
			for (ushort j = posZ; j < posZ + sizeZ; j++)
			{
				if (i < m_uGridRows && j < m_uGridCols)
				{
					if (NEW_STRUCTURE_ID != nID)
					{
						m_arrTileMap[i, j] = nID;
					}
				}
			}
		}
	}

	//////////////////////////////////////////////////////////////////////////////// FindEmptyGrid // 비어있는 격자 찾기
	public bool FindEmptyGrid(ref byte posX, ref byte posZ, byte gridX, byte gridZ, int nID=-1, bool swap=false)
	{
		// Searches outward from the start position. In swap mode the distance starts at 0, so the
		// start itself is tried first. On success it writes the new position into posX/posZ. On
		// failure they are left unchanged.
		byte distance = (byte)(swap ? 0 : 1);
		// Largest start index at which the footprint still fits. With 40 rows and gridX 3 this is
		// 37.
		ushort marginRow = (ushort)(m_uGridRows - gridX);
		ushort marginCol = (ushort)(m_uGridCols - gridZ);
		// The search widens until the distance passes either margin, so a 3x3 footprint on a 40x40
		// grid tries distances up to 37.
		while (distance <= marginRow && distance <= marginCol)
		{
			byte newBasePosX = 0;
			byte newBasePosZ = 0;
			// +X side. At each distance the four sides are tried in the order +X, +Z, -X, -Z, and
			// the first buildable spot wins.
			if (posX + distance <= marginRow) // 로우(가로) 세로 건물 // Empty-Gird-Buildable // row horizontal-vertical building Check //
			{
				newBasePosX = (byte)(posX + distance);
				newBasePosZ = (byte)(posZ);
				if (IsBuildable(newBasePosX, newBasePosZ, gridX, gridZ, nID))
				{
					posX = newBasePosX;
					return(true);
				}
				// From the +X base, Z offsets are tried alternately. With posX 10, posZ 10 and
				// distance 2, the tested cells are (12,10), (12,11), (12,12) and (12,9). Each bool
				// guard keeps negative or out-of-margin offsets from being used.
				for (int delta = 0; delta < distance; ++delta)
				{
					if (CheckDerivedPos(posZ + delta + 1 <= marginCol, newBasePosX, (byte)(posZ + delta + 1), ref posX, ref posZ, gridX, gridZ, nID)) { return true; }
					if (CheckDerivedPos(delta > 0 && posZ >= delta,    newBasePosX, (byte)(posZ - delta)    , ref posX, ref posZ, gridX, gridZ, nID)) { return true; }
				}
			}

			// +Z side, fanning out over X offsets: first -1, -2, and so on, then +1, +2, and so
			// on.
			if (posZ + distance < marginCol) // 컬럼(세로) 가로 건물 // Empty-Gird-Buildable // col vertical-horizontal building Check //
			{
				newBasePosX = (byte)posX;
				newBasePosZ = (byte)(posZ + distance);
				if (IsBuildable(newBasePosX, newBasePosZ, gridX, gridZ, nID))
				{
					posZ = newBasePosZ;
					return(true);
				}

				for (int delta = 0; delta < distance; ++delta)
				{
					if (CheckDerivedPos(posX >= delta + 1,        (byte)(posX - (delta + 1)), newBasePosZ, ref posX, ref posZ, gridX, gridZ, nID)) { return true; }
					if (CheckDerivedPos(delta > 0 && posX + delta <= marginRow, (byte)(posX + delta)      , newBasePosZ, ref posX, ref posZ, gridX, gridZ, nID)) { return true; }
				}
			}

			// -X side. Requiring posX >= distance keeps the shifted index from going below zero
			// before the byte cast.
			if (posX >= distance) // 로우(가로) 세로 건물 // Empty-Gird-Buildable // row horizontal-vertical building Check //
			{
				newBasePosX = (byte)(posX - distance);
				newBasePosZ = (byte)(posZ);
				if (IsBuildable(newBasePosX, newBasePosZ, gridX, gridZ, nID))
				{
					posX = newBasePosX;
					return(true);
				}
				for (int delta = 0; delta < distance; ++delta)
				{
					if (CheckDerivedPos(posZ >= delta + 1,       newBasePosX, (byte)(posZ - (delta + 1)), ref posX, ref posZ, gridX, gridZ, nID)) { return true; }
					if (CheckDerivedPos(delta > 0 && posZ + delta <= marginCol, newBasePosX, (byte)(posZ + delta)      , ref posX, ref posZ, gridX, gridZ, nID)) { return true; }
				}
			}

			// -Z side, fanning out over X with the + offsets first.
			if (posZ >= distance) // 컬럼(세로) 가로 건물 // Empty-Gird-Buildable // col vertical-horizontal building // Check //
			{
				newBasePosX = (byte)posX;
				newBasePosZ = (byte)(posZ - distance);
				if (IsBuildable(newBasePosX, newBasePosZ, gridX, gridZ, nID))
				{
					posZ = newBasePosZ;
					return(true);
				}

				for (int delta = 0; delta < distance; ++delta)
				{
					if (CheckDerivedPos(posX + delta + 1 <= marginRow, (byte)(posX + delta + 1), (byte)newBasePosZ, ref posX, ref posZ, gridX, gridZ, nID)) { return true; }
					if (CheckDerivedPos(delta > 0 && posX >= delta   , (byte)(posX - delta)    , (byte)newBasePosZ, ref posX, ref posZ, gridX, gridZ, nID)) { return true; }
				}
			}
			// Grows the ring by one cell per pass.
			++distance;
		}
		// No spot within the margins fits the footprint.
		return(false);
	}
	//////////////////////////////////////////////////////////////////////////////// CheckDerivedPos // 파생 위치 체크 //
	private bool CheckDerivedPos(bool bCondition, byte newBaseX, byte newBaseZ, ref byte posX, ref byte posZ, byte gridX, byte gridZ, int nID=-1)
	{
		// The caller computes the bounds guard but builds the byte arguments before this call. A
		// false guard therefore discards any wrapped coordinate before IsBuildable sees it.
		if (false == bCondition) { return(false); }
		if (false == IsBuildable(newBaseX, newBaseZ, gridX, gridZ, nID)) { return(false); }
		// Both coordinates are written only when the candidate is buildable.
		posX = newBaseX;
		posZ = newBaseZ;
		return(true);
	}

	//////////////////////////////////////////////////////////////////////////////// Buildable // 건설가능여부 //
	public bool IsBuildable(ushort posX, ushort posZ, byte gridX, byte gridZ, int nID=-1)
	{
		// A cell is free if it is empty or already holds nID, so a moving structure is not blocked
		// by its own old cells. A zero-size footprint skips the loops and counts as buildable.
		int nX=0, nZ=0;
		for (nX = posX; nX < posX + gridX; ++nX)
		{
			for (nZ = posZ; nZ < posZ + gridZ; ++nZ)
			{
				// Any cell off the grid rejects the whole footprint, whereas SetGridSquare only
				// skips such cells.
				if (nX >= m_uGridRows || nZ >= m_uGridCols) { return(false); }
				if (m_arrTileMap[nX, nZ] != -1 && m_arrTileMap[nX, nZ] != nID) // 건물이 어딘가 다른곳에 차지한 격자가 있다면 짓을 수 없어! // anywhere else on the building grid can not build !
				{
					return(false);// 못지어~ // can not build ~
				}
			}
		}
		return(true);// 지어도 된다~ // can build ~ 
	}

	//////////////////////////////////////////////////////////////////////////////// CheckSwappable // 스왑 체크 //
	// 이동 건물에 맞는 스왑 건물을 조건을 체크
	// check for swap building requirements that match the moving building
	public bool CheckSwapable(StructureBase structure, ushort goalPosX, ushort goalPosZ)
	{
		// A null structure returns before the swap fields are reset, so any earlier partner stays
		// in place.
		if (null == structure) { return(false); }

		// Resetting here means any failed check below leaves no partner from a previous frame.
		m_SwapStructure = null;
		m_SwapGoalPos = GRID_NULL_VALUE;

		ushort curPosX = structure.m_StructureInfo._IdxX;
		ushort curPosZ = structure.m_StructureInfo._IdxZ;
		byte curGridX = structure.m_Table.GridX;
		byte curGridZ = structure.m_Table.GridZ;

		// Rect takes (x, y, width, height) in grid units. Its Contains includes the minimum edge
		// and excludes the maximum edge, which matches cell indices.
		Rect gridRect = new Rect(curPosX, curPosZ, curGridX, curGridZ);

		// Finds the first cell under the footprint holding another structure's ID. The outer break
		// stops the X loop once one is found.
		int targetID = -1;
		for (int x = curPosX; x < curPosX + curGridX; x++)
		{
			if (targetID != -1) { break; }
			for (int z = curPosZ; z < curPosZ + curGridZ; z++)
			{
				if (x >= m_uGridRows || z >= m_uGridCols) { continue; }
				if (m_arrTileMap[x, z] != -1 && m_arrTileMap[x, z] != structure.m_StructureInfo._ID)
				{
					targetID = m_arrTileMap[x, z];
					break;
				}
			}
		}

		StructureBase swapStructure = null;
		// If no other ID was found, targetID is still -1 and the cast gives 65535, so the lookup
		// result decides whether the check continues.
		if (false == GameMgr.PcOwn.GetStructure((ushort)targetID, out swapStructure))
		{
			return(false);
		}

		// 스왑대상 건물이 잠겨있으면 넘어가자
		// skip if the swap targeted building is locked
		if (BitMask.IsSet<int>((int)swapStructure.m_Table.Option, 1))
		{
			return(false);
		}

		ushort targetPosX = swapStructure.m_StructureInfo._IdxX;
		ushort targetPosZ = swapStructure.m_StructureInfo._IdxZ;
		byte targetGridX = swapStructure.m_Table.GridX;
		byte targetGridZ = swapStructure.m_Table.GridZ;

		Rect targetRect = new Rect(targetPosX, targetPosZ, targetGridX, targetGridZ);

		// A swap is allowed only if one footprint lies wholly inside the other. Moving 2x2 at
		// (5,5) against a 3x3 at (4,4): columns and rows 5..6 fall in [4,7), so the check passes.
		bool bCanSwapCheck = false;
		{
			bool bAllInside = true;
			for (int x = curPosX; x < curPosX + curGridX; x++)
			{
				if (false == bAllInside) { break; }
				for (int z = curPosZ; z < curPosZ + curGridZ; z++)
				{
					// Off-grid cells are skipped, so only the on-grid part of the footprint is
					// compared.
					if (x >= m_uGridRows || z >= m_uGridCols) { continue; }
					if (false == targetRect.Contains(new Vector2(x, z)))
					{
						bAllInside = false;
						break;
					}
				}
			}

			if (bAllInside == true)
			{
				bCanSwapCheck = true;
			}
		}

		// The reverse test: the target's cells must all lie inside the moving footprint.
		if (bCanSwapCheck == false)
		{
			bool bAllInside = true;
			for (int x = targetPosX; x < targetPosX + targetGridX; x++)
			{
				if (false == bAllInside) { break; }
				for (int z = targetPosZ; z < targetPosZ + targetGridZ; z++)
				{
					if (x >= m_uGridRows || z >= m_uGridCols) { continue; }
					if (false == gridRect.Contains(new Vector2(x, z)))
					{
						bAllInside = false;
						break;
					}
				}
			}

			if (bAllInside == true)
			{
				bCanSwapCheck = true;
			}
		}

		if (bCanSwapCheck == false)
		{
			return false;
		}

		// Any third structure under the moving footprint rules out the swap.
		for (int x = curPosX; x < curPosX + curGridX; x++)
		{
			for (int z = curPosZ; z < curPosZ + curGridZ; z++)
			{
				if (x >= m_uGridRows || z >= m_uGridCols) { continue; }
				if (m_arrTileMap[x, z] != -1 && m_arrTileMap[x, z] != targetID && m_arrTileMap[x, z] != structure.m_StructureInfo._ID)
				{
					return(false);
				}
			}
		}

		//////////////////////////////////////////////////////////////////////////////// Find Grid For Swap // 스왑을 위한 격자찾기 //
		ushort findGridX = 0;
		ushort findGridZ = 0;
		//////////////////////////// FindSwapPos-Buildable // 스왑가능위치찾기 //
		if (false == GetSwapPos(goalPosX, goalPosZ, swapStructure, out findGridX, out findGridZ))
		{
			return(false);
		}

		// The swap fields are stored only after every check has passed.
		m_SwapPrevPos.x = targetPosX;
		m_SwapPrevPos.y = targetPosZ;
		m_SwapGoalPos.x = findGridX;
		m_SwapGoalPos.y = findGridZ;
		m_SwapStructure = swapStructure;
		return(true);
	}

	//////////////////////////////////////////////////////////////////////////////// GetSwapPos // 스왑 위치 얻기 //
	public bool GetSwapPos(ushort goalPosX, ushort goalPosZ, StructureBase swapStructure, out ushort findPosX, out ushort findPosZ)
	{
		// 65535 is returned for both outputs when no spot is found.
		findPosX = 65535;
		findPosZ = 65535;

		// Reads the mover from m_MovingStructure, not from the structure CheckSwapable received.
		if (null == swapStructure || null == m_MovingStructure) { return(false); }

		ushort posX = m_MovingStructure.m_StructureInfo._IdxX;
		ushort posZ = m_MovingStructure.m_StructureInfo._IdxZ;
		byte gridX = m_MovingStructure.m_Table.GridX;
		byte gridZ = m_MovingStructure.m_Table.GridZ;
		int row = m_arrTileMap.GetLength(0);
		int col = m_arrTileMap.GetLength(1);

		// 백업 해놓기 // backup on ready
		for (int i = 0; i < row; ++i)
		{
			for (int j = 0; j < col; ++j)
			{
				m_arrTileMapPrev[i, j] = m_arrTileMap[i, j];
			}
		}

		// Trial layout: the mover's start cells are cleared, then its ID is written at its current
		// index. The partner test therefore sees the start cells as free and the new ones as
		// taken.
		SetGridSquare((ushort)m_PrevPos.x, (ushort)m_PrevPos.y, gridX, gridZ);
		SetGridSquare(posX, posZ, gridX, gridZ, (int)(m_MovingStructure.m_StructureInfo._ID));

		// 주위 설정 // setting on around
		for (int i = 0; i < CHECKPOS_MAX; ++i)
		{
			// With goal (5,5) the tries run (5,5), (6,5), (5,6), (4,5), (5,4), (6,6) and onward.
			// Starts off the grid are skipped, and IsBuildable rejects footprints that spill over
			// the edge.
			int idxX = (int)(goalPosX + ms_arrPosIndex[i].x);
			int idxZ = (int)(goalPosZ + ms_arrPosIndex[i].y);

			if (idxX >= m_uGridRows || idxX < 0 || idxZ >= m_uGridCols || idxZ < 0)
			{
				continue;
			}

			// Passing the partner's own ID lets its current cells count as free for itself.
			if (true == IsBuildable((ushort)idxX, (ushort)idxZ, swapStructure.m_Table.GridX, swapStructure.m_Table.GridZ, swapStructure.m_StructureInfo._ID))
			{
				findPosX = (ushort)idxX;
				findPosZ = (ushort)idxZ;

				// 건설가능위치를 찾았으니 복귀하자 // comeback on found buildable position
				for (int x = 0; x < row; ++x)
				{
					for (int z = 0; z < col; ++z)
					{
						m_arrTileMap[x, z] = m_arrTileMapPrev[x, z];
					}
				}

				return(true);
			}
		}

		// 복귀(못찾았을 경우) // Comeback (you couldn't find it)
		for (int f = 0; f < row; ++f)
		{
			for (int g = 0; g < col; ++g)
			{
				m_arrTileMap[f, g] = m_arrTileMapPrev[f, g];
			}
		}
		return(false);
	}

	//////////////////////////////////////////////////////////////////////////////// CheckSwapStructure // 건물 스왑 체크 //
	// 이동편집중 이동불가일 경우 데이터 복원
	// on data restore when move move edit immovable
	public void CheckSwapStructure()
	{
		// Runs only while both a mover and a swap partner exist. It checks whether the containment
		// found by CheckSwapable still holds at the current positions.
		if (null == m_MovingStructure || null == m_SwapStructure) { return; }

		ushort posX = m_MovingStructure.m_StructureInfo._IdxX;
		ushort posZ = m_MovingStructure.m_StructureInfo._IdxZ;
		byte gridX = m_MovingStructure.m_Table.GridX;
		byte gridZ = m_MovingStructure.m_Table.GridZ;

		Rect gridRect = new Rect(posX, posZ, gridX, gridZ);

		ushort targetPosX = (byte)m_SwapPrevPos.x;
		ushort targetPosZ = (byte)m_SwapPrevPos.y;

		byte targetGridX = m_SwapStructure.m_Table.GridX;
		byte targetGridZ = m_SwapStructure.m_Table.GridZ;

		Rect targetRect = new Rect(targetPosX, targetPosZ, targetGridX, targetGridZ);

		// The smaller footprint is chosen by X width only, and a tie picks the mover. That
		// footprint's cells are tested against the other structure's rectangle.
		bool bUseGridRect = gridX <= targetGridX;
		ushort basePosX = bUseGridRect ? posX : targetPosX;
		ushort basePosZ = bUseGridRect ? posZ : targetPosZ;
		byte baseGridX = bUseGridRect ? gridX : targetGridX;
		byte baseGridZ = bUseGridRect ? gridZ : targetGridZ;

		Rect baseRect = bUseGridRect ? targetRect : gridRect;

		{
			bool bAllInside = true;
			for (int x = basePosX; x < basePosX + baseGridX; x++)
			{
				if (false == bAllInside) { break; }
				for (int z = basePosZ; z < basePosZ + baseGridZ; z++)
				{
					// An off-grid cell ends the method with no change.
					if (x >= m_uGridRows || z >= m_uGridCols) { return; }
					if (false == baseRect.Contains(new Vector2(x, z)))
					{
						bAllInside = false;
						break;
					}
				}
			}

			if (false == bAllInside)
			{
				// Without the swap flag this also writes the partner's ID back onto its original
				// cells and moves the selection marker there. Clearing m_SwapStructure then ends
				// the swap.
				UpdateStructurePos
				(
					m_SwapStructure,
					(byte)m_SwapPrevPos.x,
					(byte)m_SwapPrevPos.y,
					targetGridX,
					targetGridZ,
					m_SwapStructure.m_StructureInfo._ID
				);

				m_SwapStructure = null;
			}
		}
	}

	//////////////////////////////////////////////////////////////////////////////// TileMapClear // 타일맵 클리어 //
	public void TileMapClear()
	{
		// Clears every live cell to empty.
		int rows = m_arrTileMap.GetLength(0);
		int columns = m_arrTileMap.GetLength(1);
		for (int i = 0; i < rows; ++i)
		{
			for (int j = 0; j < columns; ++j)
			{
				m_arrTileMap[i, j] = -1;
			}
		}
	}
	/// <summary>
	/// Uses the live map's dimensions, which match the gather map because Grid_Init allocates all
	/// three maps with the same size.
	/// </summary>
	public void TileMapClearGather()
	{
		int rows = m_arrTileMap.GetLength(0);
		int columns = m_arrTileMap.GetLength(1);
		for (int i = 0; i < rows; ++i)
		{
			for (int j = 0; j < columns; ++j)
			{
				m_arrTileMapGather[i, j] = -1;
			}
		}
	}
	/// <summary>
	/// Same as SetGridSquare on the gather map, except there is no NEW_STRUCTURE_ID exception, so
	/// any ID is written.
	/// </summary>
	public void SetGridSquareGather(ushort posX, ushort posZ, ushort sizeX, ushort sizeZ, int nID=-1)
	{
		for (ushort i = posX; i < posX + sizeX; i++)
		{
			for (ushort j = posZ; j < posZ + sizeZ; j++)
			{
				if (i < m_uGridRows && j < m_uGridCols)
				{
					m_arrTileMapGather[i, j] = nID;
				}
			}
		}
	}
	/// <summary>
	/// Same occupancy rule as IsBuildable, applied to the gather map.
	/// </summary>
	public bool IsBuildableGather(ushort posX, ushort posZ, byte gridX, byte gridZ, int nID=-1)
	{
		for (int i = posX; i < posX + gridX; i++)
		{
			for (int j = posZ; j < posZ + gridZ; j++)
			{
				if (i >= m_uGridRows || j >= m_uGridCols) { return(false); }
				if (m_arrTileMapGather[i, j] != -1 && m_arrTileMapGather[i, j] != nID)
				{
					return(false);// 못지어~ // 건물이 어딘가 다른곳에 차지한 격자가 있다면 짓을 수 없어! // can not build ~ // anywhere else on the building grid can not build !
				}
			}
		}
		return(true);// 지어도 된다~ // 빌드 가능해~ // you can build ~ // get build possibility ~
	}
	/// <summary>
	/// Overwrites the whole live map. Anything not in the gather map is lost.
	/// </summary>
	public void TileMapCopyFromGather()
	{
		int rows = m_arrTileMap.GetLength(0);
		int columns = m_arrTileMap.GetLength(1);
		for (int i = 0; i < rows; ++i)
		{
			for (int j = 0; j < columns; ++j)
			{
				m_arrTileMap[i, j] = m_arrTileMapGather[i, j];
			}
		}
	}
	/// <summary>
	/// Scans the full map and clears every cell with the ID, without needing the structure's
	/// position or size.
	/// </summary>
	public bool TileMapRemoveStructure(int targetID)
	{
		bool bRemoved = false;
		int rows = m_arrTileMap.GetLength(0);
		int columns = m_arrTileMap.GetLength(1);
		for (int i = 0; i < rows; ++i)
		{
			for (int j = 0; j < columns; ++j)
			{
				if (m_arrTileMap[i, j] == targetID)
				{
					m_arrTileMap[i, j] = -1;
					bRemoved = true;
				}
			}
		}
		return(bRemoved); // 발견되면 true 반환 // return true if discovered
	}
	//////////////////////////////////////////////////////////////////////////////// GetStructureMoveStartPos // 건물 이동 시작 위치 얻기 //
	public Vector2 StructureMoveStartPos
	{
		// GRID_NULL_VALUE when no move is in progress.
		get { return m_PrevPos; }
	}

	//////////////////////////////////////////////////////////////////////////////// MovingStructure // 이동하는 건물 //
	public StructureBase MovingStructure
	{
		get { return m_MovingStructure; }
	}
		
	/// <summary>
	/// Unity callback. Destroys the grid prop that SetShowGridBox loads lazily.
	/// </summary>
	public void OnDestroy()
	{
		m_GridRenderer = null;
		if (m_StructureProp != null)
		{
			Destroy(m_StructureProp);
		}
	}

	////////////////////////////////////////////// Function // 편집 모드 //
	//////////////////////////////////////////////////////////////////////////////// ChangeBuildModeStep // 건물모드 단계 변경! //
	public void ChangeBuildModeStep(BuildModeStep buildModeStep)
	{
		// Setting the same step again is a no-op and is not logged.
		if (m_BuildModeStep == buildModeStep) { return; }
		m_BuildModeStep = buildModeStep;
		Debug.LogFormat("changed {0} step on BuillMgr.ChangeBuildModeStep()", buildModeStep.ToString());
		return;
	}

	//////////////////////////////////////////////////////////////////////////////// BuildReadyStructure // 건설 준비 건물 //
	public void BuildReadyStructure(uint StructureTID, ushort targetAncientTowerTID=65535)
	{
		// Build mode is entered before the placeholder exists.
		ChangeBuildModeStep(BuildModeStep.StepBuild);

		// Kept for SendBuildStructure, which passes it to the server. The default is 65535.
		m_TargetAncientTowerTID = targetAncientTowerTID;

		//////////////////////////////////////////////////////////////////////////////// Get Table Data // 테이블 정보 얻기 //
		TableObjectData structureTable = GameMgr.TableObject.Get(StructureTID);
		Vector3 hitPoint = Vector3.zero;
		// The first build starts at the screen-centre terrain hit, or at the origin on a miss.
		// Later builds start at the last built index, converted with the new structure's
		// footprint.
		if (m_LastBuiltPos.Equals(GRID_NULL_VALUE))
		{
			hitPoint = ((GameMgr.Input.GetRaycastCenter(InputMgr.s_LayerMaskTerrain) == false) ? Vector3.zero : GameMgr.Input.m_RaycastHit.point);
		}
		else
		{
			hitPoint = ConvertGridToCoord(m_LastBuiltPos.x, m_LastBuiltPos.y, structureTable.GridX, structureTable.GridZ);
		}

		//////////////////////////////////////////////////////////////////////////////// Find Grid On Raycast // 레이캐스트위 격자 찾기 //
		// 격자가 홀수면 짝수가되고, 짝수면 홀수가 되는곳을 계산하는 값을 구한다.
		GetNearPoint(ref hitPoint, structureTable.GridX, structureTable.GridZ, GlobalType.AlignType.Center);
		//////////////////////////////////////////////////////////////////////////////// Send Create Building To Structure List // 구조체 리스트에 건물 생성 보내기 //
		StructureInfo newStructureInfo = new StructureInfo();
		// The placeholder ID is never written to the grid and is replaced by a temporary ID on
		// send.
		newStructureInfo._ID = NEW_STRUCTURE_ID;
		newStructureInfo._TID = StructureTID;
		newStructureInfo._MasterID = GameMgr.PcOwn.PcNo;
		GetGridIndex(hitPoint.x, hitPoint.z, structureTable.GridX, structureTable.GridZ, out newStructureInfo._IdxX, out newStructureInfo._IdxZ);

		// Kind-specific setup. Ancient towers get their upgrade level. STRUCT_PROLE ignores the
		// snapped position and uses the camp count as X and 0 as Z.
		if (structureTable.Kind == (byte)GlobalType.StructureKind.ANCIENT_TOWER)
		{
			newStructureInfo._Lv = GameMgr.PcOwn.GetUpgradeLv(UpgradeType.Base, StructureTID);
		}

		else if (structureTable.Kind == (byte)GlobalType.StructureKind.STRUCT_PROLE)
		{ 
			newStructureInfo._IdxX = (byte)(GameMgr.PcOwn.GetRegisteredStructureCampCount());
			newStructureInfo._IdxZ = 0;
		}

		// During the default tutorial the position comes from the tutorial data, overriding every
		// earlier choice.
		if (GameMgr.Tutorial.IsPlayTutorial(TutorialMgr.TutorialKind.Default))
		{
			GameMgr.Tutorial.SetBuildStructureStep(TutorialMgr.BuildStructureStep.SelectdBuildStructure);
			newStructureInfo._IdxX = (byte)GameMgr.Tutorial.m_CurTutorialInfo.m_TutorialData.PosX;
			newStructureInfo._IdxZ = (byte)GameMgr.Tutorial.m_CurTutorialInfo.m_TutorialData.PosZ;
		}

		// Creation completes asynchronously in OnCreateBuildingLoadComplete.
		GameMgr.PcOwn.CreateStructure(newStructureInfo,OnCreateBuildingLoadComplete);

	}

	//////////////////////////////////////////////////////////////////////////////// UpdateStructurePos // 건물 위치 업데이트 //
	public bool UpdateStructurePos(Vector3 vecPos)
	{
		// Moves the transform and the selection marker, then recomputes the grid index into the
		// structure's info. The tile map is not touched.
		m_MovingStructure.SetPos(vecPos);
		GameMgr.Object.SetSelectPosition(vecPos);
		byte oldPosX = m_MovingStructure.m_StructureInfo._IdxX; 
		byte oldPosZ = m_MovingStructure.m_StructureInfo._IdxZ;
		GetGridIndex(vecPos.x, vecPos.z, m_MovingStructure.m_Table.GridX, m_MovingStructure.m_Table.GridZ, out m_MovingStructure.m_StructureInfo._IdxX, out m_MovingStructure.m_StructureInfo._IdxZ);
		// Reports whether the index changed, so UpdateStructurePosition can skip its checks while
		// the pointer stays inside one cell.
		return(oldPosX != m_MovingStructure.m_StructureInfo._IdxX || oldPosZ != m_MovingStructure.m_StructureInfo._IdxZ);
	}

	public void UpdateStructurePos(StructureBase structure, byte px, byte pz, byte gx, byte gz, ushort key, bool swapStructure=false)
	{
		// Places a structure at a grid index. With swapStructure true, only the transform and
		// index change. Otherwise the selection marker moves and key is written into the tiles.
		Vector3 vecPos = ConvertGridToCoord(px, pz, gx, gz);
		structure.SetPos(vecPos);
		structure.m_StructureInfo._IdxX = px;
		structure.m_StructureInfo._IdxZ = pz;

		if (false == swapStructure)
		{
			GameMgr.Object.SetSelectPosition(vecPos);
			SetGridSquare(px, pz, gx, gz, key);
		}
	}

	//////////////////////////////////////////////////////////////////////////////// SetNormalMode // 일반 모드 설정 //
	public void BackToNormalMode()
	{
		// Resets the build step and the game step together.
		ChangeBuildModeStep(BuildModeStep.StepNone);
		GameMgr.ProcGame.SetCurStep(ProcGame.Step.NormalMode);
	}

		//////////////////////////////////////////////////////////////////////////////// UpdateMoveStructure // 이동 구조체 업데이트 //
	bool UpdateStructurePosition(bool bCheckSwap=true)
	{
		// One drag update: raycast, snap, move, then recolour the grid box.
		if (null == m_MovingStructure) { return false; }

		// Quick placement follows the screen-centre ray, and normal dragging follows the pointer
		// ray.
		bool bHit = m_bUseQuickDisposition ? 
			GameMgr.Input.GetRaycastCenter(InputMgr.s_LayerMaskTerrain) : 
			GameMgr.Input.GetRaycast(InputMgr.s_LayerMaskTerrain);

		if (bHit)
		{
			Vector3 hitPoint = GameMgr.Input.m_RaycastHit.point;
			GetNearPoint(ref hitPoint, m_MovingStructure.m_Table.GridX, m_MovingStructure.m_Table.GridZ, GlobalType.AlignType.Center);
			// If the cell did not change, the buildability tests and recolouring are skipped.
			if (false == UpdateStructurePos(hitPoint)) { return(false); }

			bool bBuildable = false;
			// Swaps are considered only for existing structures, only when bCheckSwap is set and
			// only outside quick placement. CoMoveStructure passes false.
			if (bCheckSwap && m_MovingStructure.m_StructureInfo._ID != NEW_STRUCTURE_ID && false == m_bUseQuickDisposition)
			{
				bBuildable = CheckSwapable(m_MovingStructure, (byte)m_PrevPos.x, (byte)m_PrevPos.y);
			}

			// Without a partner, the plain footprint test decides whether the drop is allowed.
			if (null == m_SwapStructure)
			{
				bBuildable = IsBuildable(m_MovingStructure.m_StructureInfo._IdxX, m_MovingStructure.m_StructureInfo._IdxZ, m_MovingStructure.m_Table.GridX, m_MovingStructure.m_Table.GridZ, m_MovingStructure.m_StructureInfo._ID);
			}

			SetShowGridBox(true, bBuildable);

			// The confirm button is driven here only in build mode.
			if (m_BuildModeStep == BuildModeStep.StepBuild)
			{
				m_MovingStructure.m_StructureHUD.m_refStructureBuildConfirmMenuOKBtn.isEnabled = bBuildable;
			}
			return(true);
		}
		return(false);
	}

	public void MoveStructureComplete(bool bAvoidOverlapped=false)
	{
		// Does nothing without a mover or while the mover is invisible, and also when option bit 2
		// is set.
		if (null == m_MovingStructure || m_MovingStructure.IsInvisibleState) { return; }

		if (BitMask.IsSet<int>((int)m_MovingStructure.m_Table.Option, 2)) { return; }

		// 스왑일 경우를 검사한 후 스왑 데이터를 위치를 맞추고 매니저에게 인계
		// 전달받지 않으면, 곧바로 위치복원
		bool bBuildable = true;
		// For a swap, the partner is moved to its goal on screen and in its info but not yet in
		// the map. bBuildable stays true.
		if (null != m_SwapStructure)
		{
			UpdateStructurePos(m_SwapStructure, (byte)m_SwapGoalPos.x, (byte)m_SwapGoalPos.y, m_SwapStructure.m_Table.GridX, m_SwapStructure.m_Table.GridZ, m_SwapStructure.m_StructureInfo._ID, true);
			string path = GlobalValue.s_RegenEffect[(int)m_SwapStructure.m_Table.Race];
			GameMgr.Effect.LoadEffect(EffectMgr.Type.Common, path, m_SwapStructure.m_Transform.localPosition, m_SwapStructure.GetWidth() / 6.8f, 3.0f);
			GameMgr.Effect.LoadEffect(EffectMgr.Type.Common, path, m_MovingStructure.m_Transform.localPosition, m_MovingStructure.GetWidth() / 6.8f, 3.0f);
		}
		else
		{ 
			bBuildable = IsBuildable(m_MovingStructure.m_StructureInfo._IdxX, m_MovingStructure.m_StructureInfo._IdxZ, m_MovingStructure.m_Table.GridX, m_MovingStructure.m_Table.GridZ, m_MovingStructure.m_StructureInfo._ID);
		}
		
		// A blocked drop first tries a nearby spot if asked. Otherwise it snaps back to the start,
		// unless a touch began on an object. It then returns with the mover and m_PrevPos still
		// set, so a later update can retry.
		bool bManualOverlapAvoid = false;
		if (false == bBuildable) 
		{
			if (true == bAvoidOverlapped)
			{
				bManualOverlapAvoid = AvoidOverlappedPoint();
			}

			if (false == bManualOverlapAvoid)
			{
				if (!(GameMgr.ProcGame.m_TouchStartObject))
				{
					UpdateStructurePos(m_MovingStructure, (byte)m_PrevPos.x, (byte)m_PrevPos.y, m_MovingStructure.m_Table.GridX, m_MovingStructure.m_Table.GridZ, m_MovingStructure.m_StructureInfo._ID);
				}
				return; // 업데이트 새로하기를 기다리자... // please wait again... 
			}
		}

		// Old cells are cleared before the new ones are written, because the footprints can
		// overlap. Moving a 2x2 from (5,5) to (6,5): clearing columns 5..6 and then writing 6..7
		// keeps column 6, while the reverse order would erase it.
		if( false == m_PrevPos.Equals(GRID_NULL_VALUE))
		{
			SetGridSquare((ushort)m_PrevPos.x, (ushort)m_PrevPos.y, m_MovingStructure.m_Table.GridX, m_MovingStructure.m_Table.GridZ, -1);
			m_PrevPos = GRID_NULL_VALUE;
		}
		
		// The partner's info is captured before m_SwapStructure is cleared below, so the server
		// message can still use it.
		StructureInfo swapStructureInfo = null;
		if (null != m_SwapStructure)
		{
			swapStructureInfo = m_SwapStructure.m_StructureInfo;

			if (false == m_SwapPrevPos.Equals(GRID_NULL_VALUE))
			{
				SetGridSquare((ushort)m_SwapPrevPos.x, (ushort)m_SwapPrevPos.y, m_SwapStructure.m_Table.GridX, m_SwapStructure.m_Table.GridZ, -1);
				m_SwapPrevPos = GRID_NULL_VALUE;
			}
		}

		SetGridSquare(m_MovingStructure.m_StructureInfo._IdxX, m_MovingStructure.m_StructureInfo._IdxZ, m_MovingStructure.m_Table.GridX, m_MovingStructure.m_Table.GridZ, m_MovingStructure.m_StructureInfo._ID);
		if (null != m_SwapStructure)
		{
			SetGridSquare(m_SwapStructure.m_StructureInfo._IdxX, m_SwapStructure.m_StructureInfo._IdxZ, m_SwapStructure.m_Table.GridX, m_SwapStructure.m_Table.GridZ, m_SwapStructure.m_StructureInfo._ID);
			m_SwapStructure = null;
		}

		SetShowGridBox(false);

		// In edit mode during normal play the move or swap is sent and normal mode resumes. In map
		// edit mode only the step and the grid overlay reset. In build mode nothing follows the
		// grid writes.
		bool bEditMode = GameMgr.ProcGame.IsMode(ProcGame.Step.MapEditMode);
		if (m_BuildModeStep == BuildModeStep.StepEdit)
		{
			if (false == bEditMode)
			{
				// 변경된 건물 위치 정보 전송! // send changed building location information !
				StructureInfo movingStructureInfo = m_MovingStructure.m_StructureInfo;
				UInt16 movingStructureID = movingStructureInfo._ID;
				byte movingPosX = movingStructureInfo._IdxX;
				byte movingPosZ = movingStructureInfo._IdxZ;
				if (null != swapStructureInfo)
				{
					GameMgr.Network.SendStructureSwap(2, movingStructureID, movingPosX, movingPosZ, swapStructureInfo._ID, swapStructureInfo._IdxX, swapStructureInfo._IdxZ);
				}
				else
				{
					GameMgr.Network.SendStructureMove(2, movingStructureID, movingPosX, movingPosZ);
				}

				BackToNormalMode();
				m_MovingStructure.ShowSelectMenu();

				// UInt16.MaxValue is skipped for the callbacks.
				if (UInt16.MaxValue != movingStructureID)
				{
					if (null != m_MoveCompletedDelegate)
					{
						m_MoveCompletedDelegate(movingStructureID);
					}

					GameMgr.Worker.OnStructureMoveCompleted(movingStructureID);
				}
			}
			else
			{
				ChangeBuildModeStep(BuildModeStep.StepNone);
				GameMgr.Terrain.SetGrid(false);
			}

			// References are dropped only in edit mode. Build mode keeps them for
			// SendBuildStructure.
			m_MovingStructure = null;
			m_SwapStructure = null;
		}
	}

	public void MovePrevPosStructure(ObjectBase touchStartObject)
	{
		// Cancels a move. It is ignored when the touch began on the mover itself or when no start
		// position was stored.
		if (null == m_MovingStructure || (m_MovingStructure == touchStartObject) ) { return; }
		if (BitMask.IsSet<int>((int)m_MovingStructure.m_Table.Option, 2)) { return; }
		if (true == m_PrevPos.Equals(GRID_NULL_VALUE)) { return; }

		// Writes the mover's ID back onto its start cells, undoing the drag.
		UpdateStructurePos(m_MovingStructure, (byte)m_PrevPos.x, (byte)m_PrevPos.y, m_MovingStructure.m_Table.GridX, m_MovingStructure.m_Table.GridZ, m_MovingStructure.m_StructureInfo._ID);
		m_PrevPos = GRID_NULL_VALUE;
		
		bool bEditMode = GameMgr.ProcGame.IsMode(ProcGame.Step.MapEditMode);
		SetShowGridBox(false);

		if (m_BuildModeStep == BuildModeStep.StepEdit)
		{
			if (false == bEditMode)
			{
				BackToNormalMode();
			}
			else
			{
				ChangeBuildModeStep(BuildModeStep.StepNone);
				GameMgr.Terrain.SetGrid(false);
			}
			GameMgr.ObjectSelector.Unselect();

			m_MovingStructure = null;
			m_SwapStructure = null;
		}
	}

	//////////////////////////////////////////////////////////////////////////////// SetShowGridBox // 격자 틀 보이기 설정 //
	void SetShowGridBox(bool bShow, bool bEnable = true)
	{
		// Only regular structures get a grid box. Gather structures are skipped.
		if (m_MovingStructure == null) { return; }

		if (m_MovingStructure.IsStructure() == false || m_MovingStructure.IsGatherStructure()) { return; }

		// The prop is loaded once and reused for every later structure.
		if (null == m_StructureProp)
		{
			// 종족별 건설중 그리드 프롭 // buildgrud propp by race //
			m_StructureProp = GameMgr.Resource.LoadPrefab("Prefab/GameObject/", "StructureProp", ResourceMgr.Type.Max);
			m_StructureProp.name = "StructureProp";
			m_GridRenderer = m_StructureProp.transform.Find("StructureGrid").GetComponent<MeshRenderer>();
			m_UpDwonAnimation = m_StructureProp.GetComponent<UpDownAnimation>();
			m_UpDwonAnimation.enabled = false;
		}

		if (bShow)
		{
			// The prop is reparented, scaled to the structure's grid size and moved onto the
			// structure.
			if (m_StructureProp.transform.parent != m_MovingStructure)
			{
				m_StructureProp.transform.parent = m_MovingStructure.m_Transform;
				float GridScale = m_MovingStructure.m_fScaledGridX * m_MovingStructure.m_fInverseScale;
                m_StructureProp.transform.localScale = new Vector3(GridScale, 1.0f, GridScale);
				m_StructureProp.transform.position = m_MovingStructure.m_Transform.position; // 위치 보정 // correct position
			}

			m_GridRenderer.material.color = bEnable == true ? GlobalValue.GREEN_Alpha : GlobalValue.RED_Alpha;
			if (m_MovingStructure.m_StructureHUD != null)
			{
				if (null != m_MovingStructure.m_StructureHUD.m_refStructureBuildConfirmMenuOKBtn)
				{
					m_MovingStructure.m_StructureHUD.m_refStructureBuildConfirmMenuOKBtn.isEnabled = bEnable;
				}
			}
		}

		// The colour is set only when shown. Hiding deactivates the prop and stops its animation.
		m_StructureProp.SetActive(bShow);
		m_UpDwonAnimation.enabled = bShow;
	}

	//////////////////////////////////////////////////////////////////////////////// AvoidOverlappedPoint // 겹침 위치 피하기 //
	public bool AvoidOverlappedPoint()
	{
		// null 체크 // null-check
		if (false == m_MovingStructure) { return(false); }

		// 근처 겹치지 않는 위치 찾기 // find near not overlapping location
		if (true == FindEmptyGrid(ref m_MovingStructure.m_StructureInfo._IdxX, ref m_MovingStructure.m_StructureInfo._IdxZ, m_MovingStructure.m_Table.GridX, m_MovingStructure.m_Table.GridZ, m_MovingStructure.m_StructureInfo._ID))
		{
			// 격자 시작좌표로 부터 건물 위치 구하기 // building location from gird start coord
			Vector3 buildingPos = ConvertGridToCoord(m_MovingStructure.m_StructureInfo._IdxX, m_MovingStructure.m_StructureInfo._IdxZ, m_MovingStructure.m_Table.GridX, m_MovingStructure.m_Table.GridZ);
			// FindEmptyGrid has already written the new index into the structure's info. The
			// centre is rebuilt from it, and UpdateStructurePos derives the same index back. The
			// map is not changed.
			UpdateStructurePos(buildingPos);
			return(true);
		}
		return(false);
	}

	//////////////////////////////////////////////////////////////////////////////// GetNearPoint // 근처 포인트 얻기 //
	public void GetNearPoint(ref Vector3 hitPoint, ushort SizeX = 0, ushort SizeZ = 0, GlobalType.AlignType _AnchorType = GlobalType.AlignType.Center)
	{
		// Snaps a world point so the footprint's edges fall on cell borders. Sizes and cell size
		// are read through GameMgr.Build, while the clamp uses this instance's world size.
		float handicapX = SizeX * GameMgr.Build.m_fGridCellSize * 0.5F;
		float handicapZ = SizeZ * GameMgr.Build.m_fGridCellSize * 0.5F;
		// If the footprint and grid parity match, the centre must sit on a multiple of the cell
		// size. Otherwise it sits half a cell off. With 40 rows and size 3, deltaX is half a cell.
		bool rowEven = (SizeX % 2 == GameMgr.Build.m_uGridRows % 2);
		bool colEven = (SizeZ % 2 == GameMgr.Build.m_uGridCols % 2);
		float deltaX = rowEven ? 0 : GameMgr.Build.m_fGridCellSize * 0.5F;
		float deltaZ = colEven ? 0 : GameMgr.Build.m_fGridCellSize * 0.5F;
		float baseX = hitPoint.x, baseZ = hitPoint.z;
		// Edge anchors shift the base by half the footprint before snapping.
		if (BitMask.IsSet<GlobalType.AlignType>(_AnchorType, GlobalType.AlignType.Left)) { baseX += handicapX; }
		else if (BitMask.IsSet<GlobalType.AlignType>(_AnchorType, GlobalType.AlignType.Right)) { baseX -= handicapX; }
		if (BitMask.IsSet<GlobalType.AlignType>(_AnchorType, GlobalType.AlignType.Top)) { baseZ += handicapZ; }
		else if (BitMask.IsSet<GlobalType.AlignType>(_AnchorType, GlobalType.AlignType.Bottom)) { baseZ -= handicapZ; }
		float v1, v2;
		// C# % keeps the dividend's sign, so this truncates toward zero. With cell 2, size 3 and x
		// 4.7: 4.7 - 0.7 + 1 = 5, which is index 21 and maps back to 5.
		v1 = baseX - (baseX % GameMgr.Build.m_fGridCellSize) + deltaX;
		v2 = baseZ - (baseZ % GameMgr.Build.m_fGridCellSize) + deltaZ;
		// For the even case the lower or next multiple is picked by distance. For 4.7 the
		// candidates are 4 and 6, and 4 wins (0.7 against 1.3).
		if (rowEven)
		{
			float value1 = (baseX + GameMgr.Build.m_fGridCellSize);
			float value2 = (v1 + GameMgr.Build.m_fGridCellSize);
			bool cond2 = (baseX < 0) ? Mathf.Abs(v1 - value1) < Mathf.Abs(value2 - value1) : Mathf.Abs(baseX - v1) < Mathf.Abs(baseX - value2);
			v1 = (cond2 ? v1 : value2);
		}
		if (colEven)
		{
			float value1 = (baseZ + GameMgr.Build.m_fGridCellSize);
			float value2 = (v2 + GameMgr.Build.m_fGridCellSize);
			bool cond2 = (baseZ < 0) ? Mathf.Abs(v2 - value1) < Mathf.Abs(value2 - value1) : Mathf.Abs(baseZ - v2) < Mathf.Abs(baseZ - value2);
			v2 = (cond2 ? v2 : value2);
		}
		// 홀수 짝수 구문의 이유? -> 격자의 보정에 따른 문제해결! //
		float sub2X = baseX < 0 ? GameMgr.Build.m_fGridCellSize : 0.0F;
		float sub2Z = baseZ < 0 ? GameMgr.Build.m_fGridCellSize : 0.0F;
		v1 -= sub2X; v2 -= sub2Z;
		// The clamp keeps the whole footprint inside the world. Y is reset to 0.
		hitPoint.x = Mathf.Clamp(v1, handicapX - m_vWorldSizeHalf.x, m_vWorldSizeHalf.x - handicapX);
		hitPoint.z = Mathf.Clamp(v2, handicapZ - m_vWorldSizeHalf.y, m_vWorldSizeHalf.y - handicapZ);
		hitPoint.y = 0;
	}

	//////////////////////////////////////////////////////////////////////////////// CheckBuildStructure // 건물 짓기 체크 //
	public void CheckBuildStructure(byte cashFlag = 0)
	{
		// During the default tutorial a build is accepted only at the DoBuild step.
		if (GameMgr.Tutorial.IsPlayTutorial(TutorialMgr.TutorialKind.Default) &&
			GameMgr.Tutorial.m_eBuildStructureStep != TutorialMgr.BuildStructureStep.DoBuild)
		{
			Debug.LogFormat("already {0} step on BuildMgr.CheckBuildStructure()", GameMgr.Tutorial.m_eBuildStructureStep.ToString());
			return;
		}

		if (null == m_BuildingStructure) { return; }

		// check
		m_BuildingStructure.m_bShowStructureBuildConfirmMenu = false;
		m_BuildingStructure.m_StructureHUD.m_refStructureBuildConfirmMenu.SetActive(false);
		// The price is read from the structure's level stats.
		MoneyMgr.ResourceParam _price = new MoneyMgr.ResourceParam()
		{
			Cash = m_BuildingStructure.m_TableLvStat.ReqCash,
			Money = new MoneyMgr.MoneyParam(m_BuildingStructure.m_TableLvStat.ReqMoney.ToArray()),
			Worker = new MoneyMgr.WorkerParam(m_BuildingStructure.m_TableLvStat.ReqWorker, m_BuildingStructure.m_TableLvStat.BuildTime),
		};

		MessageBox.Param _param;
		MoneyMgr.FailedReasonFlag _reason = GameMgr.Money.CheckForPurchase(_price, out _param);

		// Ancient towers ignore the purchase check.
		if (m_BuildingStructure.IsAncientTower())
		{
			_reason = MoneyMgr.FailedReasonFlag.Success;
		}

		// The worker time check runs first and cancels the build regardless of the money result.
		if (false == GameMgr.Worker.IsCheckCashWorkerTime(m_BuildingStructure.m_TableLvStat.BuildTime))
		{
			GameMgr.Message.NoticeMessageUI(UIMgr.GetString("MSG_SERVER_NOTENOUGHTTIMEFORWORKER"));
			GameMgr.ProcGame.OpenCashshopUI(false, false);
			CancelBuild();
		}
		else if (BitMask.IsSet(cashFlag, (byte)PurchaseHandler.CashUseSendFlag.Force) || _reason == 0)
		{
			// The Force cash flag or a zero result sends the build. Otherwise the branches handle
			// a limit overrun, a cash shortfall, a worker-only shortfall with a cash offer, and
			// any other shortfall with an extra cash button.
			SendBuildStructure(cashFlag);
		}
		else if ( GameMgr.Money.IsExceedingOfLimit(_reason) )
		{
			CancelBuild();
			GameMgr.Message.MessageBoxUI(_param, false);
		}
		else if (BitMask.IsSet((int)_reason, (int)MoneyMgr.FailedReasonFlag.Cash))
		{
			// 캐시 미달, 상점으로
			// not enough cash ! 
			CancelBuild();
			GameMgr.ProcGame.OpenCashshopUI(true);
		}
		else if(_reason == MoneyMgr.FailedReasonFlag.Worker)
		{
			MessageBox.CashParam Cash = _param as MessageBox.CashParam;
			MessageBox.Param param = new MessageBox.CashParam(Cash.Title, Cash.Message, Cash.CashAmount, Cash.CashAmountDiscount, MsgCB_BuildStructure_UseCashOK, MsgCB_BuildStructure_UseCashCancel, null, true);
			GameMgr.Message.MessageBoxUI(param, false);
		}
		else
		{
			MessageBox.CashParam Cash = _param as MessageBox.CashParam;
			_param += new MessageBox.ButtonInfo(MsgCB_BuildStructure_UseCashOK, string.Empty, new object[] { Cash.CashAmount, Cash.CashAmountDiscount }, true);
			// Closing this dialog cancels the build and removes the placeholder.
			_param.CloseEvent = MsgCB_BuildStructureCancel;

			GameMgr.Message.MessageBoxUI(_param, false);
		}
	}
	
	//////////////////////////////////////////////////////////////////////////////// SendBuildStructure // 건물 짓기 보내기 //
	public void SendBuildStructure(byte cashFlag=0)
	{
		//////////////////////////////////////////////////////////////////////////////// Send Build Start To Server // 서버로 건설 시작 전송! //
		bool isAncientTowerTower = m_BuildingStructure.IsAncientTower();
		// Only build mode talks to the server. Other steps go straight to the indicators and the
		// cleanup.
		if (m_BuildModeStep == BuildModeStep.StepBuild)
		{
			SetShowGridBox(false);
			GameMgr.ObjectSelector.Unselect();
			StructureInfo buildingInfo = m_BuildingStructure.m_StructureInfo;
			// Reserving a slot and renaming the placeholder frees NEW_STRUCTURE_ID for the next
			// build. The server receives the slot index.
			byte tempIDIdx = AddTempID();

			GameMgr.PcOwn.ChangeStructureID(NEW_STRUCTURE_ID, m_SentStructureIDArr[tempIDIdx]);

			GameMgr.Network.SendStructureBuildStart(2, buildingInfo._TID, buildingInfo._IdxX, buildingInfo._IdxZ, tempIDIdx, cashFlag, m_TargetAncientTowerTID);
			GameMgr.UI.OpenWaitIndicator(WaitIndicatorUI.BGType.None, false);
			
			GameMgr.PcOwn.RefreshStructureCount((GlobalType.ShopCategory)(m_BuildingStructure.m_Table.Category - 1), m_BuildingStructure.m_StructureInfo._TID);
			
			// The level 1 money cost is deducted on the client ahead of the server reply.
			GameMgr.Money.PreDeductMoney(GameMgr.Table.GetObjectLvStatData(buildingInfo._TID, 1).ReqMoney.ToArray());
			// The next BuildReadyStructure starts from this index.
			SetLastBuiltPos(buildingInfo._IdxX, buildingInfo._IdxZ);
			
			m_BuildingStructure.PlayObjectSound("Create");

			// Ancient towers finish at once. Others enter the building state with the table build
			// time.
			uint BuildRemainSec = isAncientTowerTower ? 0 : (uint)m_BuildingStructure.m_TableLvStat.BuildTime;
			m_BuildingStructure.m_StructureInfo._BuildRemainSec = BuildRemainSec;

			if (BuildRemainSec > 0) // 건설중 상태는 바로 보내줌. // the construction is directly to send.
			{
				m_BuildingStructure.m_StructureInfo._StateFlag = 1;
				m_BuildingStructure.UpdateStatus(StructureBase.StructureStatus.Building);
			}
			else // 건설즉시완료되면 원소 이펙트를 뿌려준다.
			{
				string path = GlobalValue.s_StructureUpgradeEffect[m_BuildingStructure.m_Table.Race];
				GameMgr.Effect.LoadEffect(EffectMgr.Type.Common, path, m_BuildingStructure.m_Transform.localPosition, m_BuildingStructure.GetWidth() / 6.8f, 3.0f);
			}
		}
		
		if (false == isAncientTowerTower)
		{
			// Reports a spend for each of the three money types with a non-zero cost. Without cash
			// use it reports the table price; otherwise it reports the player's current amount.
			// The kind is offset from MoneyGold.
			for (int moneyType = 0; moneyType < 3; ++moneyType)
			{
				if (m_BuildingStructure.m_TableLvStat.ReqMoney[moneyType] == 0) { continue; }
				long price = (cashFlag == (byte)PurchaseHandler.CashUseSendFlag.NOT) ? (long)m_BuildingStructure.m_TableLvStat.ReqMoney[moneyType] : (long)GameMgr.PcOwn.CurrentMoney[moneyType];
				GameMgr.Indicator.SendMoneyIndicator((IMoneyGetUseKind)((byte)IMoneyGetUseKind.MoneyGold + moneyType), -price, IMoneyGetUseReasonString.StructureUpgrade);
			}
		}

		if (null != m_MovingStructure)
		{
			m_MovingStructure = null;
		}
		// The build and move references are cleared after the send, and normal mode resumes.
		m_BuildingStructure = null;
		BackToNormalMode();

		if (GameMgr.Tutorial.IsPlayTutorial(TutorialMgr.TutorialKind.Default))
		{
			GameMgr.Tutorial.SetBuildStructureStep(TutorialMgr.BuildStructureStep.BuildStart);
		}
	}

	// 짓기 실패 // failed to build //
	public void FailedToBuild(byte idx)
	{
		// Removes the structure that holds the slot's temporary ID and zeroes the slot for
		// GetEmptyIndex.
		GameMgr.PcOwn.DeleteStructure(m_SentStructureIDArr[idx]);
		m_SentStructureIDArr[idx] = 0;
	}

	public void CancelBuild()
	{
		// Acts only while a placeholder exists. It hides its menu, deletes it and returns to
		// normal mode.
		if (GameMgr.PcOwn.DicStructure.ContainsKey(NEW_STRUCTURE_ID) == true)
		{
			StructureBase structureOnReady;
			if (GameMgr.PcOwn.GetStructure(NEW_STRUCTURE_ID, out structureOnReady))
			{
				structureOnReady.m_bShowStructureBuildConfirmMenu = false;
				structureOnReady.m_StructureHUD.m_refStructureBuildConfirmMenu.SetActive(false);
			}
			GameMgr.ObjectSelector.Unselect();
			GameMgr.PcOwn.DeleteStructure(NEW_STRUCTURE_ID);
			m_MovingStructure = null;
			BackToNormalMode();
		}
	}

	public void SetDestroyStructureID(ushort structureID)
	{
		m_DestroyStructurID = structureID;
	}

	public void DestroyStructure()
	{
		// Without a marked ID nothing happens.
		if (m_DestroyStructurID == 65535) { return; }

		string msg = string.Empty;
		StructureBase structure;
		if (GameMgr.PcOwn.GetStructure(m_DestroyStructurID, out structure))
		{
			// The name is captured before destruction for the notice below.
			msg = UIMgr.GetString(structure.m_Table.Name);
			structure.m_bShowStructureBuildConfirmMenu = false;
			structure.m_StructureHUD.m_refStructureBuildConfirmMenu.SetActive(false);
		}

		// Frees the tower's tiles before the owner destroys it.
		TileMapRemoveStructure(m_DestroyStructurID);
		GameMgr.ObjectSelector.Unselect();
		GameMgr.PcOwn.DestroyAncientTower(m_DestroyStructurID);
		m_MovingStructure = null;
		BackToNormalMode();

		if (false == string.IsNullOrEmpty(msg))
		{
			GameMgr.Message.NoticeMessageUI(string.Format(UIMgr.GetString("MSG_STRUCTURE_DESTORY"), msg));
		}
		m_DestroyStructurID = 65535;
	}

	//////////////////////////////////////////////////////////////////////////////// MoveStructure // 건물 이동 //
	public bool MoveStructure(ushort _ID, bool bAvoidOverlapped=false)
	{
		// Moves are blocked during any tutorial.
		if (GameMgr.Tutorial.IsPlayTutorial()) { return(false); }
		// The lookup writes straight into m_MovingStructure. An unmoveable structure returns false
		// with the reference still set.
		if (GameMgr.PcOwn.GetStructure(_ID, out m_MovingStructure))
		{
			if(m_MovingStructure.IsUnmoveableStructure()) { return false; }
		}
		m_bMoveComplete = false;
		// Edit mode is entered only when some step is already active. From StepNone,
		// ProcessMoveStructure only records the start.
		if (m_BuildModeStep != BuildModeStep.StepNone)
		{
			ChangeBuildModeStep(BuildModeStep.StepEdit);
		}

		ProcessMoveStructure(bAvoidOverlapped);
		return(true);
	}

	//////////////////////////////////////////////////////////////////////////////// MoveStructureDragOut // 건물 드래그 아웃 이동 //
	public bool MoveStructureDragOut(ushort _ID, bool bAvoidOverlapped=false)
	{
		// Same as MoveStructure but with no tutorial check. Dragging continues in CoMoveStructure.
		if (GameMgr.PcOwn.GetStructure(_ID, out m_MovingStructure))
		{
			if (m_MovingStructure.IsUnmoveableStructure()) { return false; }
		}
		m_bMoveComplete = false;
		if (m_BuildModeStep != BuildModeStep.StepNone)
		{
			ChangeBuildModeStep(BuildModeStep.StepEdit);
		}

		StartCoroutine(CoMoveStructure(bAvoidOverlapped));
		return(true);
	}

	public void MsgCB_BuildStructure_UseCashOK(Dictionary<MessageMgr.ParamType, object[]> _param = null)
	{
		// The button data holds the cash amount and the discount. Only the discount is checked
		// against the player's cash.
		uint additionalCash = 0;
		uint cashDiscount = 0;
		object[] objAry;
		if (_param != null && _param.TryGetValue(MessageMgr.ParamType.Btn, out objAry))
		{
			if (objAry[0] != null)
				additionalCash = Convert.ToUInt32(objAry[0]);
			if (objAry[1] != null)
				cashDiscount = Convert.ToUInt32(objAry[1]);
		}

		if (GameMgr.Money.IsHavingEnoughCash(cashDiscount))
		{
			// 캐시 추가사용시 빌드!!
			SendBuildStructure((byte)GameMgr.Money.CashFlag);
		}
		else
		{
			GameMgr.ProcGame.OpenCashshopUI(true);
			CancelBuild();
		}
		
	}

	public void MsgCB_BuildStructure_UseCashCancel(Dictionary<MessageMgr.ParamType, object[]> _param = null)
	{
		CancelBuild();
	}

	public void MsgCB_BuildStructureCancel(Dictionary<MessageMgr.ParamType, object[]> _param = null)
	{
		CancelBuild();
	}

	public void MsgCB_BuildStructureCashCancel(Dictionary<MessageMgr.ParamType, object[]> _param = null)
	{
		// Deletes the building structure under its current ID, so m_BuildingStructure must be
		// non-null.
		GameMgr.PcOwn.DeleteStructure(m_BuildingStructure.m_StructureInfo._ID, false);
		m_MovingStructure = null;
		m_BuildingStructure = null;
		BackToNormalMode();
	}

	public bool IsTempID(ushort id)
	{
		// The placeholder ID and any issued pool ID count as temporary.
		if (NEW_STRUCTURE_ID == id) { return(true); }
		return(m_SentStructureIDSet.Contains(id));
	}

	//////////////////////////////////////////////////////////////////////////////// AddTempID // 임시 ID 추가 //////
	byte AddTempID()
	{
		// Takes the first free slot. With slot 0 free the ID is 65533.
		byte index = GetEmptyIndex();
		ushort addID = (ushort)(POOL_STRUCTURE_ID - index);
		m_SentStructureIDArr[index] = addID;
		m_SentStructureIDSet.Add(addID);
		return(index);
	}

	public ushort GetTempID(byte idx)
	{
		return(m_SentStructureIDArr[idx]);
	}

	public bool RemoveTempID(byte idx)
	{
		// Fails if the slot is free or its ID is not in the set. Otherwise both entries are
		// cleared.
		if (0 == m_SentStructureIDArr[idx]) { return(false); }
		if (false == m_SentStructureIDSet.Contains(m_SentStructureIDArr[idx])) { return(false); }
		m_SentStructureIDSet.Remove(m_SentStructureIDArr[idx]);
		m_SentStructureIDArr[idx] = 0;
		return(true);
	}

	byte GetEmptyIndex()
	{
		// Returns the first zero slot. When none is free it returns 0, the same as when slot 0 is
		// free.
		for (byte idx = 0; idx < m_SentStructureIDArr.Length; ++idx)
		{
			if (m_SentStructureIDArr[idx] == 0) { return(idx); }
		}
		return(0);
	}

	public void ProcessMoveStructure(bool bAvoidOverlapped=false)
	{
		// Records the start position once per move, then runs one update outside StepNone.
		if (null == m_MovingStructure) { return; }

		// 이동 시작 위치 저장 // store move start position //
		if (true == m_PrevPos.Equals(GRID_NULL_VALUE))
		{
			m_PrevPos.x = m_MovingStructure.m_StructureInfo._IdxX;
			m_PrevPos.y = m_MovingStructure.m_StructureInfo._IdxZ;
		}

		// 위치 업데이트 // update position !
		if (m_BuildModeStep != BuildModeStep.StepNone)
		{
			m_MovingStructure.SetShowHUD(false);
			UpdateStructurePosition();
		}
	}

	IEnumerator CoMoveStructure(bool bAvoidOverlapped=false)
	{
		// Each frame updates the position without swap checks until m_bMoveComplete commits the
		// move or the step returns to StepNone.
		if (null == m_MovingStructure) { yield break; }

		// 이동 시작 위치 저장 // store move start position //
		if (true == m_PrevPos.Equals(GRID_NULL_VALUE))
		{
			m_PrevPos.x = m_MovingStructure.m_StructureInfo._IdxX;
			m_PrevPos.y = m_MovingStructure.m_StructureInfo._IdxZ;
		}

		// 위치 업데이트 // update position !
		if (m_BuildModeStep != BuildModeStep.StepNone)
		{
			m_MovingStructure.SetShowHUD(false);
		}

		while (m_BuildModeStep != BuildModeStep.StepNone)
		{
			if (m_bMoveComplete)
			{
				MoveStructureComplete(bAvoidOverlapped);
				break;
			}
			else
			{
				UpdateStructurePosition(false);
			}
			// Resumes on the next frame.
			yield return null;
		}
	}

	void OnCreateBuildingLoadComplete(GameObject gameObject)
	{
		// The new object becomes both the building and the moving structure.
		m_BuildingStructure = gameObject.GetComponent<StructureBase>();
		m_MovingStructure = m_BuildingStructure;
		bool success = true;

		m_MovingStructure.m_bShowStructureBuildConfirmMenu = true;

		// 고정된 격자 사이즈 라면 프리뷰보다 카메라 이동을 먼저해준다.
		if (m_MovingStructure.IsFixedGridStructure() || GameMgr.Tutorial.IsPlayTutorial(TutorialMgr.TutorialKind.Default))
		{
			float height = m_MovingStructure.m_Table.Height;
			Vector3 vecPos = GlobalValue.s_MoveCameraDelta;
			if (height > 0)
			{
				// A positive table height replaces the default camera offset with (h, 0, -h).
				vecPos = new Vector3(height, 0, -height);
			}
			GameMgr.ProcGame.MoveCameraToPos(m_MovingStructure.m_Transform.localPosition - vecPos);
		}
		else if (false == IsBuildable(m_MovingStructure.m_StructureInfo._IdxX, m_MovingStructure.m_StructureInfo._IdxZ, m_MovingStructure.m_Table.GridX, m_MovingStructure.m_Table.GridZ, m_MovingStructure.m_StructureInfo._ID))
		{
			success = AvoidOverlappedPoint();
		}
		if (success)
		{
			GameMgr.ObjectSelector.Select(m_MovingStructure);

			/////// 짓기 모드 시작 이펙트 출력 /////
            if(m_BuildingStructure.m_Table.Kind == (byte)GlobalType.StructureKind.Skill_Tower)
            {
                GameMgr.Effect.LoadEffect(EffectMgr.Type.Common, GlobalValue.s_SkillTowerCreateEffect, m_BuildingStructure.m_Transform.localPosition, 1, 3.0f);
            }
            
			Singleton<GameMgr>.Instance.m_bContinue = true;
			// The OK button is enabled if the spot is free or the structure is fixed-grid or
			// unmoveable.
			bool success2 = IsBuildable(m_MovingStructure.m_StructureInfo._IdxX, m_MovingStructure.m_StructureInfo._IdxZ, m_MovingStructure.m_Table.GridX, m_MovingStructure.m_Table.GridZ, m_MovingStructure.m_StructureInfo._ID) || m_MovingStructure.IsFixedGridStructure() || m_MovingStructure.IsUnmoveableStructure();
			m_MovingStructure.m_StructureHUD.m_refStructureBuildConfirmMenuOKBtn.isEnabled = success2;
		}
		else
		{
			// No free space removes the placeholder and shows a red notice.
			CancelBuild();
			GameMgr.Message.NoticeMessageUI(UIMgr.GetString("MSG_BUILD_NOT_ENOUGH_SPACE"), Color.red);
		}

		if (GameMgr.Tutorial.IsPlayTutorial(TutorialMgr.TutorialKind.Default))
		{
			StartCoroutine(CoTutorialDoBuild());
		}
	}

	IEnumerator CoTutorialDoBuild()
	{
		yield return null; // 1프레임 지연
		// Because CheckBuildStructure accepts tutorial builds only at DoBuild, building becomes
		// possible one frame after load.
		GameMgr.Tutorial.SetBuildStructureStep(TutorialMgr.BuildStructureStep.DoBuild);
	}

	//////////////////////////////////////////////////////////////////////////////// SetLastBuiltPos // 마지막 건설 위치 설정 //
	public void SetLastBuiltPos(int idxX = -1, int idxZ = -1)
	{
		// The defaults equal GRID_NULL_VALUE, so calling with no arguments makes the next build
		// use the raycast.
		m_LastBuiltPos = new Vector2(idxX, idxZ);
	}

	public void ResetPrevPos()
	{
		// Clears the move start so the next move records a new one.
		m_PrevPos = GRID_NULL_VALUE;
	}
}
