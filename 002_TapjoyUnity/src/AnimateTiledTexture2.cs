using UnityEngine;

/// <summary>
/// Same kind of effect as AnimateTiledTexture, but it steps on InvokeRepeating every UpdateRate
/// seconds and scales each change by Time.smoothDeltaTime.
/// </summary>
public class AnimateTiledTexture2 : MonoBehaviour
{
	public float UpdateDelay;
	
	/// <summary>업데이트 반복 주기(초)</summary>
	public float			UpdateRate				= 0.1f;
	
	/// <summary>갱신 누적 시간</summary>
	private float			m_AccTime				= 0f;
	
	/// <summary>가로 타일 갯수</summary>
	public int				UVTileX;
	
	/// <summary>세로 타일 갯수</summary>
	public int				UVTileY;
	
	/// <summary>균등 타일 루프 여부</summary>
	public bool				TileLoop				= true;
	
	/// <summary>랜덤 UV 사용 여부</summary>
	public bool				RandomUV;
	
	/// <summary>타일매핑 인덱스</summary>
	public int				m_UVIndex;
	
	/// <summary>타일매핑 최대 수</summary>
	private int				m_UVIndexMax;
	
	/// <summary>타일 1개 크기 스케일(0~1.0f)</summary>
	private Vector2			m_TileScale;
	
	/// <summary>타일 1개 UV값 저장</summary>
	private Vector2			m_TileOffset			= new Vector2();
	
	/// <summary>자동 카메라 바라보기(Billboard) 여부</summary>
	public bool				BillboardUse			= true;
	
	/// <summary>이동 사용 여부</summary>
	public bool				PositionUse;
	
	/// <summary>오브젝트 이동 벡터</summary>
	public Vector3			PositionVelocity;
	
	/// <summary>이동할 Position 의 제곱된 distance + 원 좌표을 더한값이 최대 이동 변위(왕복)</summary>
	public float			PositionDistanceSquare;
	
	/// <summary>오브젝트 무한 이동 여부</summary>
	public bool				PositionLoop			= true;
	
	/// <summary>오브젝트 원위치값(이동할때 비교값)</summary>
	private Vector3			m_OriginPosition		= Vector3.zero;
	
	/// <summary>이동방향 정순/역순</summary>
	private bool			m_PositionNormalDir		= true;
	
	/// <summary>회전 축</summary>
	public enum ERotateAxis
    {
        Forward,
        Up,
        Right
    }
	
	/// <summary>회전 축</summary>
    public ERotateAxis		RotateAxis				= ERotateAxis.Up;
    
    /// <summary>회전 사용 여부</summary>
    public bool				RotationUse;
    
    /// <summary>회전값</summary>
    public float			RotateValue;
	
	/// <summary> 스케일 사용 여부</summary>
	public bool				ScaleUse;
	
	/// <summary>스케일 변위량</summary>
	public Vector3			ScaleVelocity;
	
	/// <summary>스케일 무한 커짐/작아짐 여부</summary>
	public bool				ScaleLoop				= true;
	
	/// <summary>최대 스케일값 대입</summary>
	public float			ScaleMaxTime;
	
	/// <summary>스케일 커짐/작아짐 방향</summary>
	public bool				m_ScaleNormalSize		= true;
	
	/// <summary>오브젝트 원 스케일값(스케일 변위 비교값)</summary>
	private Vector3			m_OriginScale			= Vector3.zero;
	
	/// <summary>스케일 누적값</summary>
	public float			m_ScaleAccTime;
	
	/// <summary>이펙트 색상 사용 여부</summary>
	public bool				ColorUse;
	
	/// <summary>이펙트 색상 무한 색 변환 또는 마지막 색상 도달 한번 변환</summary>
	public bool				ColorLoop				= true;
	
	/// <summary>이펙트 색상 리스트</summary>
	public Color[]			ColorList;
	
	/// <summary>다음번 색상으로 넘어가기까지의 초(시간)</summary>
	public float			ColorNextTime			= 0.1f;
	
	/// <summary>색상 증가/감소 타입</summary>
	private bool			m_ColorNormalIndex		=true;
	
	/// <summary>색상 누적시간</summary>
	private float			m_ColorAccTime;
	
	/// <summary>색상 당갱신 인덱스(0 부터 시작)</summary>
	private int				m_ColorIndex;
	
	/// <summary>렌더러 컴폰트(캐싱)</summary>
	private Renderer		m_Renderer;
	
	/// <summary>트랜스폼 컴포넌트(캐싱)</summary>
	private Transform		m_Transform;
	
	//--------------------------------------------------------------------
	/// <summary>
	/// 타일매핑 인덱스 X
	/// </summary>
	/// <returns></returns>
	private int GetIndexToTileX()
	{
		// Tiles are numbered row by row; with UVTileX = 4, index 6 is column 2, row 1.
		return m_UVIndex % UVTileX;
	}
	//--------------------------------------------------------------------
	/// <summary>
	/// 타일매핑 인덱스 Y
	/// </summary>
	/// <returns></returns>
	private int GetIndexToTileY()
	{
		return m_UVIndex / UVTileX;
	}
	//====================================================================
	void Awake()
	{
		//레더러 캐싱
		m_Renderer				= GetComponent<Renderer>();
		
		//트랜스폼 캐싱
		m_Transform				= GetComponent<Transform>();
		
		//타일매핑 갯수 초기화
		m_UVIndexMax			= UVTileX * UVTileY;
		
		//타일매핑 스케일값(0~1.0f 사이 값)
		m_TileScale				= new Vector2(1.0f/UVTileX, 1.0f/UVTileY);
		
		//오브젝트 원위치 저장(이동을 비교)
		m_OriginPosition		= m_Transform.localPosition;
		
		//오브젝트 원스케일 저장(스케일 변위 비교)
		m_OriginScale			= m_Transform.localScale;
		
		//이펙트간 간격 조절
		if (m_Renderer.sharedMaterial)		// ★ 순서 중요
		{
			// Written to the shared material, so it affects every object using it.
			m_Renderer.sharedMaterial.SetTextureScale("_MainTex", m_TileScale);
		}
	}
	//====================================================================
	/// <summary>
	/// Call when Enable Component or Gameobject
	/// </summary>
	void OnEnable() 
	{
		//업데이트 누적시간 초기화
		m_AccTime				= 0f;
		
		//타일매핑 인덱스 초기화
		m_UVIndex				= 0;
		
		//자동 카메라 따라보기(수평) 설정
		if (BillboardUse && Camera.main)
		{
			m_Transform.LookAt(Camera.main.transform);
		}
		
		//오브젝트 이동 초기값 세팅
		if (PositionUse)
		{
			m_Transform.localPosition	= m_OriginPosition;
			m_PositionNormalDir			= true;
		}
		
		//오브젝트 스케일 초기값 세팅
		if (ScaleUse)
		{
			m_Transform.localScale		= m_OriginScale;
			m_ScaleNormalSize			= true;
			m_ScaleAccTime				= 0F;
		}
		
		//이펙트 색상 변환 초기값 세팅
        if (ColorUse)
        {
			m_ColorNormalIndex			= true;
			m_ColorAccTime				= 0f;
			m_ColorIndex				= 0;
		}
		
		// OnDisable cancels this, so disabling and enabling again does not stack the repeats.
		InvokeRepeating("UpdateRepeat", UpdateDelay, UpdateRate);
	}
	//====================================================================
	void OnDisable()
	{
		base.CancelInvoke();
	}
	//====================================================================
	void UpdateRepeat()
	{
		//누적시간 갱신
		m_AccTime				+= Time.smoothDeltaTime;
		
		//타일매핑 갱신
		UpdateTile();
		
		//이동 갱신
		UpdatePosition();
		
		//회전 갱신
		UpdateRotation();
		
		//스케일 갱신
		UpdateScale();
		
		//색변환 갱신
		UpdateColor();
	}
	//====================================================================
	/// <summary>
	/// 1. 타일 매핑 갱신
	/// </summary>
	private void UpdateTile()
	{
		//Offset 값 갱신
		m_TileOffset.x			= m_TileScale.x * GetIndexToTileX();
		// Row 0 is the top of the texture. With 2 rows, row 0 gives y = 0.5 and row 1 gives y = 0.
		m_TileOffset.y			= 1.0f - m_TileScale.y * GetIndexToTileY() - m_TileScale.y;
		
		//이펙트간 간격 조절
		if (m_Renderer.sharedMaterial)		// ★ 순서 중요
		{
			m_Renderer.sharedMaterial.SetTextureOffset("_MainTex", m_TileOffset);
		}
		
		//타일매핑 인덱스 증가
		if (RandomUV)
		{
			//랜덤 UV 사용
			m_UVIndex			= Random.Range(0, m_UVIndexMax);
		}
		else
		{
			//순차 UV 증가
			m_UVIndex			+= 1;
		
			//최대 타일 갯수 초과 체크
			if (m_UVIndex >= m_UVIndexMax)
			{
				// Without looping it stays on the last tile.
				m_UVIndex		= TileLoop ? 0 : m_UVIndexMax - 1;
			}
		}
	}
	//====================================================================
	/// <summary>
	/// 2. 이동 갱신
	/// </summary>
	private void UpdatePosition()
	{
		//이동 설정된 경우만
		if (!PositionUse) return;
		
		//이동 무한 반복(Normal/Inverse)
		if (PositionLoop)
		{
			//이동 처리
			Vector3 NextPosition	= m_Transform.localPosition
									+ ((m_PositionNormalDir)
									? PositionVelocity
									: -PositionVelocity) * Time.smoothDeltaTime;
			
			//이동할 distance 도착?
			if (m_PositionNormalDir)
			{
				// The test uses the position before this step, so it can pass the limit by one
				// step before it turns around.
				if ((m_Transform.localPosition - m_OriginPosition).sqrMagnitude > PositionDistanceSquare)
				{
					m_PositionNormalDir		= false;
				}
			}
			else
			{
				// Turns back once it is within about 0.22 units of the origin (squared distance
				// 0.05).
				if ((m_Transform.localPosition - m_OriginPosition).sqrMagnitude < 0.05)
				{
					m_PositionNormalDir		= true;
				}
			}
			
			//이동 갱신 처리
			m_Transform.localPosition		= NextPosition;
		}
		// 이동 정순서만 하고 원위치(역순 없음)
		else
		{
			//이동 처리
			Vector3 NextPosition	= m_Transform.localPosition
									+ PositionVelocity * Time.smoothDeltaTime;
			
			// In one-way mode it stops moving once the next step would go beyond the limit.
			if ((NextPosition - m_OriginPosition).sqrMagnitude <= PositionDistanceSquare)
			{
				//이동 갱신 처리
				m_Transform.localPosition		= NextPosition;
			}
		}
	}
	//====================================================================
	/// <summary>
	/// 3. 회전 갱신
	/// </summary>
	private void UpdateRotation()
	{
		//회전 미설정의 경우
		if (!RotationUse) return;
		
		//회전축 선정
        switch (RotateAxis)
        {
            case ERotateAxis.Forward:
            {
                m_Transform.Rotate(m_Transform.forward, RotateValue * Time.smoothDeltaTime, Space.World);
                break;
            }
            case ERotateAxis.Up:
            {
                m_Transform.Rotate(m_Transform.up, RotateValue * Time.smoothDeltaTime, Space.World);
                break;
            }
            default:
            {
                m_Transform.Rotate(m_Transform.right, RotateValue * Time.smoothDeltaTime, Space.World);
                break;
            }
        }
	}
	//====================================================================
	/// <summary>
	/// 4. 스케일 갱신
	/// </summary>
	private void UpdateScale()
	{
		//스케일 미설정의 경우 처리
		if (!ScaleUse) return;
		
		//최대 스케일 아닌 경우
		m_ScaleAccTime				+= Time.smoothDeltaTime;
		
		//최대 스케일 도달시 갱신내용 분할 처리
		if (ScaleLoop)
		{
			//최대치 누적시간 초기화 및 사이즈 커짐/작아짐 전환
			if (m_ScaleAccTime > ScaleMaxTime)
			{
				m_ScaleAccTime			= 0f;
				// Toggles between growing and shrinking every ScaleMaxTime seconds.
				m_ScaleNormalSize		^= true;
			}
			
			//스케일 갱신
			m_Transform.localScale		+= (m_ScaleNormalSize
										? ScaleVelocity
										: -ScaleVelocity) * Time.smoothDeltaTime;
		}
		else if (m_ScaleAccTime <= ScaleMaxTime)
		{
			//최대 스케일 도달하지 않았을 경우
			m_Transform.localScale	+= ScaleVelocity * Time.smoothDeltaTime;
		}
	}
	//====================================================================
	/// <summary>
	/// 5. 색상 갱신
	/// </summary>
	private void UpdateColor()
	{
		//색상변환 미설정의 경우
		if (!ColorUse) return;
		if (ColorList == null || ColorList.Length == 0) return;
		
		//색상 변환시간 누적 갱신
        m_ColorAccTime				+= Time.smoothDeltaTime;
        
        //색상 변환 무한 or 바꾸지 않음 체크
        if (ColorLoop)
        {
			// Moves through the colours back and forth (ping-pong), e.g. 0,1,2,1,0,1 for three
			// colours.
			if (m_ColorAccTime > ColorNextTime)
			{
				m_ColorAccTime		= 0.0f;
				
				//인덱스 역방향 진행 체크
				if (m_ColorNormalIndex)
				{
					m_ColorIndex		+= 1;
					// With a single colour the index stays at 0.
					if (m_ColorIndex >= ColorList.Length-1)
					{
						m_ColorIndex			= ColorList.Length-1;
						m_ColorNormalIndex		= false;
					}
				}
				else
				{
					m_ColorIndex		-= 1;
					if (m_ColorIndex <= 0)
					{
						m_ColorIndex			= 0;
						m_ColorNormalIndex		= true;
					}
				}
				
				//색상 변환 설정
				if (m_Renderer.sharedMaterial)		// ★ 순서 중요
				{
					m_Renderer.sharedMaterial.SetColor("_TintColor", ColorList[m_ColorIndex]);
				}
			}
		}
		else
		{
			//시간 누적 체크
			if (m_ColorAccTime > ColorNextTime)
			{
				//시간 모두 누적된 경우
				m_ColorAccTime		= 0.0f;
				
				//색상 지수 증가
				m_ColorIndex		+= 1;
				
				//색상 변환 처리
				if (m_ColorIndex < ColorList.Length && m_Renderer.sharedMaterial)
				{
					//색상 변환해 주기(하나씩 변환해야 함)
					m_Renderer.sharedMaterial.SetColor("_TintColor", ColorList[m_ColorIndex]);
				}
			}
		}
	}
}
