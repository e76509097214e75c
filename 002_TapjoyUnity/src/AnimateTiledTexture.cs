/*
 * Plays a sprite-sheet animation on the renderer's shared material and can also animate tint,
 * position, scale and rotation. Awake caches the starting transform and sets the tile scale. Play
 * runs from OnEnable or from a caller: it stops earlier coroutines, resets the countdowns and
 * starts one coroutine per enabled feature. The coroutines coordinate only through the renderer's
 * enabled flag. When UpdateTiling ends a Once run, or when ObjectLife's timer expires, the
 * renderer is disabled and every coroutine still running exits on its next pass. Billboarding and
 * the timed rotation never run together.
 */
using System;
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

public class AnimateTiledTexture : MonoBehaviour
{
    /// <summary>
    /// Also sets the wait, 1/FramesPerSecond seconds, between passes of the colour, life, scale and
    /// position coroutines.
    /// </summary>
    public float FramesPerSecond = 10;
    /// <summary>
    /// Awake sets the texture scale to 1/UVTileX by 1/UVTileY, so a 2 by 2 sheet shows a quarter of
    /// the texture at a time.
    /// </summary>
    public int UVTileX = 2;
    public int UVTileY = 2;
    public float ScrollSpeedX;
    public float ScrollSpeedY;
    private Vector2 _TextureSize = Vector2.zero;

    public enum EBillboard_type
    {
        none,
        ALL,
        X,
        Y,
        Z,
        LocalY,
        Bar
    }
    /// <summary>
    /// Play starts the billboard coroutine for any value but none; SetBillboard does not read which
    /// one.
    /// </summary>
    public EBillboard_type BillboardAxis;

    public Vector2 BillboardRandRotX = new Vector2(0, 360);
    public Vector2 BillboardRandRotY = new Vector2(0, 360);
    public Vector2 BillboardRandRotZ = new Vector2(0, 360);

    /// <summary>
    /// Random rotation drawn in Play; when AnimRotatePerSecond is above zero, its z serves as the
    /// billboard roll accumulator.
    /// </summary>
    private Vector3 _BillBoardRotate;

    public bool AnimPositionOneshot = false;
    public float AnimPositionSecond = 0.0f;
    public Vector3 AnimMaxPosition = Vector3.zero;
    private Vector3 _OriginPosition = Vector3.zero;

    public float AnimRotatePerSecond = 0.0f;
    public float AnimRotateValue = 0.0f;

    public enum ERotateAxis
    {
        Forward,
        Up,
        Right
    }
    public ERotateAxis AnimRotateAxis = ERotateAxis.Up;

    public bool AnimScaleOneshot = false;
    public float AnimFadeScaleTime = 0.0f;
    public Vector3 AnimScaleMultiple = new Vector3(1.0f, 1.0f, 1.0f);
    private Vector3 _OriginScale = Vector3.zero;

    public bool AnimColorOneshot = false;
    public float AnimColorTime = 0.0f;
    public Color[] AnimColor;
    private float _TempAnimColorTime = 0.0f;
    private int _AnimColorCount = 0;

    public float DisableObjTime;
    /// <summary>
    /// Countdown shared by Play, ObjectLife and UpdateTiling; a Once run disables the renderer
    /// itself only when this is zero or below.
    /// </summary>
    private float _TempDisableObjTime;
    private float _TempScaleTime;

    public bool PlayOnEnable = true;

    public enum EPlayType
    {
        Once,
        Loop
    }
    public EPlayType PlayType = EPlayType.Once;

    public bool UseRandomUV = false;

    private int _Index;

    private bool _IsPlaying;

    private Renderer _Renderer;
    private Color _OldColor;

    private float _TempScrollSpeedX;
    private float _TempScrollSpeedY;

    private void Awake()
    {
        _OriginScale = transform.localScale;
        _OriginPosition = transform.localPosition;
        _TextureSize = new Vector2(1.0f / UVTileX, 1.0f / UVTileY);

        // sharedMaterial is the material asset, so the scale and offset set here apply to every
        // renderer using that material.
        _Renderer = GetComponent<Renderer>();

        if (_Renderer.sharedMaterial) // ★ 순서 중요
        {
            _Renderer.sharedMaterial.SetTextureScale("_MainTex", _TextureSize);
        }
    }

    private void OnEnable()
    {
        if (PlayOnEnable)
        {
            Play();
        }
    }

    /// <summary>
    /// Restarts the effect. The coroutines left over from an earlier play are stopped first.
    /// </summary>
    public void Play()
    {
        StopAllCoroutines();
        if (_IsPlaying)
        {
            _IsPlaying = false;
        }
        // The coroutines exit while the renderer is disabled, so it is enabled before they start.
        _Renderer.enabled = true;
        _BillBoardRotate.x = Random.Range(BillboardRandRotX.x, BillboardRandRotX.y);
        _BillBoardRotate.y = Random.Range(BillboardRandRotY.x, BillboardRandRotY.y);
        _BillBoardRotate.z = Random.Range(BillboardRandRotZ.x, BillboardRandRotZ.y);

        _TempDisableObjTime = DisableObjTime;
        _TempScaleTime = AnimFadeScaleTime;
        _TempScrollSpeedX = ScrollSpeedX;
        _TempScrollSpeedY = ScrollSpeedY;

        // Starts on index row 1. ApplyOffset gives row k a V offset of 1 - k/UVTileY and gives row
        // 0 an offset of 0, so a 3-row sheet plays 0.667, then 0.333, then 0.
        _Index = UVTileX;

        StartCoroutine(UpdateTiling());
        StartCoroutine(ObjectLife());

        // The colour animation needs at least one entry and a positive total time; its first step
        // fades AnimColor[0] into itself.
        if (AnimColor != null && AnimColor.Length > 0 && AnimColorTime > 0)
        {
            _AnimColorCount = 0;
            _OldColor = AnimColor[_AnimColorCount];
            StartCoroutine(ApplyAnimColor());
        }

        if (AnimPositionSecond > 0)
        {
            transform.localPosition = _OriginPosition;
            StartCoroutine(UpdateTilePosition());
        }
        if (AnimFadeScaleTime > 0)
        {
            transform.localScale = _OriginScale;
            StartCoroutine(UpdateScale());
        }

        // SetBillboard applies its own roll when AnimRotatePerSecond is above zero, so the plain
        // rotation coroutine is started only without billboarding.
        if (BillboardAxis > 0)
        {
            StartCoroutine(UpdateBillboard());
        }
        else if (AnimRotatePerSecond > 0)
        {
            StartCoroutine(UpdateTileRotation());
        }
    }

    /// <summary>
    /// In Loop mode the index wraps forever. In Once mode, after the whole sheet, checkAgainst is
    /// cut to UVTileX so the first row plays as a tail before the run stops.
    /// </summary>
    private IEnumerator UpdateTiling()
    {
        _IsPlaying = true;

        int checkAgainst = UVTileY * UVTileX;
        bool playedFirstRow = false;

        while (true)
        {
            if (!_Renderer.enabled)
            {
                yield break;
            }

            // The offset is applied before the bound check, so the index equal to checkAgainst is
            // drawn too. For a full sheet that is column 0 at V 0, the same tile as index 0, and
            // after the wrap counting resumes at 1.
            ApplyOffset();

            if (_Index >= checkAgainst)
            {
                _Index = 0;
                if (PlayType != AnimateTiledTexture.EPlayType.Loop)
                {
                    // Once the first row has been played as the tail, the run is complete.
                    if (playedFirstRow)
                    {
                        if (_TempDisableObjTime <= 0)
                        {
                            _Renderer.enabled = false;
                        }

                        _IsPlaying = false;
                        yield break;
                    }

                    checkAgainst = UVTileX;
                    playedFirstRow = true;
                }

            }

            if (UseRandomUV)
            {
                // Integer Random.Range excludes its upper bound, so this picks 0 through
                // checkAgainst; drawing checkAgainst triggers the wrap on the next pass.
                _Index = Random.Range(0, checkAgainst + 1);
            }
            else
            {
                _Index++;
            }

            yield return new WaitForSeconds(1.0f / FramesPerSecond);
        }
    }

    private void ApplyOffset()
    {
        // Each call adds ScrollSpeed / FramesPerSecond, e.g. 0.5 at 10 fps adds 0.05; once the sum
        // passes 1000 it restarts at 0.
        if (_TempScrollSpeedX > 1000)
        {
            _TempScrollSpeedX = 0;
        }
        if (_TempScrollSpeedY > 1000)
        {
            _TempScrollSpeedY = 0;
        }

        _TempScrollSpeedX += (1.0f / FramesPerSecond) * ScrollSpeedX;
        _TempScrollSpeedY += (1.0f / FramesPerSecond) * ScrollSpeedY;

        // X is the fractional part of _Index / UVTileX, e.g. index 3 with 2 columns gives 1.5 - 1
        // = 0.5; Y uses integer row division.
        var offset = new Vector2((float)_Index / UVTileX - _Index / UVTileX, (1.0f - ((float)(_Index / UVTileX) / UVTileY)));
        // Row 0 yields 1, which is mapped to 0 so that row samples the tile starting at V 0.
        if (offset.y == 1)
        {
            offset.y = 0;
        }

        // _TempScrollSpeedX += 오프셋을 큰 이미지의 전체 x축 사이즈 : 큰 이미지의 x축 전체 타일 갯수.
        // _TempScrollSpeedY += 오프셋을 큰 이미지의 전체 y사이즈 : 큰 이미지의 y축 전체 타일 갯수.

        offset.x += ((1.0f / UVTileX) - _TextureSize.x) / 2f; //이미지의 텍스쳐 오프셋 수정. (제작된 큰 이미지의 타일 사이즈 / 크기) 를 텍스쳐의 2로 나눠 보정 시켜주어야 한다.
        offset.y += ((1.0f / UVTileY) - _TextureSize.y) / 2f;

        offset.x += _TempScrollSpeedX;
        offset.y += _TempScrollSpeedY;

        if (_Renderer.sharedMaterial) // ★ 순서 중요
        {
            _Renderer.sharedMaterial.SetTextureOffset("_MainTex", offset);
        }
    }

    /// <summary>
    /// Fades the tint from each colour to the next, taking AnimColorTime divided by the colour
    /// count for each step.
    /// </summary>
    private IEnumerator ApplyAnimColor()
    {
        if (AnimColor.Length > 0)
        {
            _TempAnimColorTime = AnimColorTime / AnimColor.Length;
        }
        
        
        var FadeColorMaxTime = _TempAnimColorTime;
        var OldTime = Time.time;
        while (true)
        {
            if (!_Renderer.enabled)
            {
                yield break;
            }

            // The weight falls from 1 to 0 over a step, fading from _OldColor to
            // AnimColor[_AnimColorCount]; 4 colours over 2 s give 0.5 s per step.
            var lerpedColor = Color.Lerp(AnimColor[_AnimColorCount], _OldColor, (_TempAnimColorTime / FadeColorMaxTime));
            // Measured Time.time is subtracted rather than the nominal wait, so late frames
            // shorten the step.
            _TempAnimColorTime -= (Time.time - OldTime);
            OldTime = Time.time;

            if (_TempAnimColorTime <= 0)
            {
                _OldColor = AnimColor[_AnimColorCount];
                _TempAnimColorTime = FadeColorMaxTime;

                _AnimColorCount++;
                if (_AnimColorCount >= AnimColor.Length)
                {
                    _AnimColorCount = 0;
                    // A one-shot run ends on the last colour instead of fading back to the first.
                    if (AnimColorOneshot)
                    {
                        if (_Renderer.sharedMaterial) // ★ 순서 중요
                        {
                            _Renderer.sharedMaterial.SetColor("_TintColor", AnimColor[AnimColor.Length - 1]);
                        }
                        
                        yield break;
                    }
                }
            }

            // lerpedColor was taken before the step check, so a step's closing pass still shows a
            // blend from that step.
            if (_Renderer.sharedMaterial) // ★ 순서 중요
            {
                _Renderer.sharedMaterial.SetColor("_TintColor", lerpedColor);
            }

            yield return new WaitForSeconds(1.0f / FramesPerSecond);
        }
    }

    /// <summary>
    /// A DisableObjTime of zero means no time limit, and a negative value disables the renderer on
    /// the first pass.
    /// </summary>
    private IEnumerator ObjectLife()
    {
        var OldTime = Time.time;
        var DisableObjMaxTime = DisableObjTime;
        _TempDisableObjTime = DisableObjTime;
        if (DisableObjMaxTime == 0)
        {
            yield break;
        }
        while (true)
        {
            if (!_Renderer.enabled)
            {
                yield break;
            }
            if (_TempDisableObjTime <= 0)
            {
                _Renderer.enabled = false;

                _IsPlaying = false;
                yield break;
            }

            _TempDisableObjTime -= (Time.time - OldTime);
            OldTime = Time.time;

            yield return new WaitForSeconds(1.0f / FramesPerSecond);
        }
    }

    private IEnumerator UpdateBillboard()
    {
        while (true)
        {
            if (!_Renderer.enabled)
            {
                yield break;
            }

            SetBillboard();
            yield return new WaitForSeconds(0.01f);
        }
    }

    private void SetBillboard()
    {
        var Target = Camera.main.transform;
        transform.LookAt(Target);

        if (AnimRotatePerSecond > 0)
        {
            // LookAt resets the facing every call, so this roll is an absolute angle. An
            // accumulator of 200 gives 20 degrees, and the accumulator snaps back to 0 once it
            // passes 360.
            _BillBoardRotate.z += AnimRotateValue;
            if (_BillBoardRotate.z > 360)
            {
                _BillBoardRotate.z = 0;
            }
            transform.Rotate(transform.forward, (_BillBoardRotate.z * 0.1f), Space.World);
        }
        else
        {
            // Rotate with a Vector3 applies Euler angles in local space, offsetting the
            // camera-facing pose by Play's random angles.
            transform.Rotate(_BillBoardRotate);
        }
    }

    /// <summary>
    /// Each step turns AnimRotateValue * 0.1 degrees about a world-space axis every
    /// 1/AnimRotatePerSecond seconds, so a value of 10 at 20 steps per second gives 20 degrees per
    /// second. The default branch handles Right.
    /// </summary>
    private IEnumerator UpdateTileRotation()
    {
        while (true)
        {
            if (!_Renderer.enabled)
            {
                yield break;
            }
            switch (AnimRotateAxis)
            {
                case ERotateAxis.Forward:
                {
                    transform.Rotate(transform.forward, AnimRotateValue * 0.1f, Space.World);
                    break;
                }
                case ERotateAxis.Up:
                {
                    transform.Rotate(transform.up, AnimRotateValue * 0.1f, Space.World);
                    break;
                }
                default:
                {
                    transform.Rotate(transform.right, AnimRotateValue * 0.1f, Space.World);
                    break;
                }
            }
            yield return new WaitForSeconds(1.0f / AnimRotatePerSecond);
        }
    }

    /// <summary>
    /// Ping-pongs localScale between its start value and that value times AnimScaleMultiple per
    /// axis, each leg taking AnimFadeScaleTime / 2. A one-shot run stops after the first leg at the
    /// enlarged scale.
    /// </summary>
    private IEnumerator UpdateScale()
    {
        var OldTime = Time.time;
        var bSwitch = true;

        var ScaleMin = transform.localScale;
        var ScaleMax = new Vector3(ScaleMin.x*AnimScaleMultiple.x, ScaleMin.y*AnimScaleMultiple.y, ScaleMin.z*AnimScaleMultiple.z);
        _TempScaleTime = AnimFadeScaleTime/2;
        var FadeScaleMaxTime = _TempScaleTime;

        while (true)
        {
            if (!_Renderer.enabled)
            {
                yield break;
            }

            if (_TempScaleTime <= 0)
            {
                if (AnimScaleOneshot)
                {
                    transform.localScale = ScaleMax;
                    yield break;
                }

                _TempScaleTime = FadeScaleMaxTime;
                bSwitch = !bSwitch;
            }

            // The weight falls from 1 to 0, so while bSwitch is true the scale grows from ScaleMin
            // to ScaleMax, and the next leg shrinks it back.
            if (bSwitch)
            {
                transform.localScale = new Vector3(Mathf.Lerp(ScaleMax.x, ScaleMin.x, (_TempScaleTime / FadeScaleMaxTime)),
                    Mathf.Lerp(ScaleMax.y, ScaleMin.y, (_TempScaleTime/FadeScaleMaxTime)), 
                    Mathf.Lerp(ScaleMax.z, ScaleMin.z, (_TempScaleTime / FadeScaleMaxTime)));
            }
            else
            {
                transform.localScale = new Vector3(Mathf.Lerp(ScaleMin.x, ScaleMax.x, (_TempScaleTime / FadeScaleMaxTime)),
                    Mathf.Lerp(ScaleMin.y, ScaleMax.y, (_TempScaleTime / FadeScaleMaxTime)), 
                    Mathf.Lerp(ScaleMin.z, ScaleMax.z, (_TempScaleTime / FadeScaleMaxTime)));
            }

            _TempScaleTime -= (Time.time - OldTime);
            OldTime = Time.time;

            yield return new WaitForSeconds(1.0f / FramesPerSecond);
        }
    }

    /// <summary>
    /// Same ping-pong as UpdateScale, between _OriginPosition, where Play already put the object,
    /// and _OriginPosition + AnimMaxPosition.
    /// </summary>
    private IEnumerator UpdateTilePosition()
    {
        var OldTime = Time.time;
        var bSwitch = true;

        var PosMax = AnimMaxPosition + _OriginPosition;
        
        var TempPosTime = AnimPositionSecond/2;
        var FadePosMaxTime = TempPosTime;

        while (true)
        {
            if (!_Renderer.enabled)
            {
                yield break;
            }

            if (TempPosTime <= 0)
            {
                if (AnimPositionOneshot)
                {
                    transform.localPosition = PosMax;
                    yield break;
                }

                TempPosTime = FadePosMaxTime;
                bSwitch = !bSwitch;
            }

            if (bSwitch)
            {
                transform.localPosition = new Vector3(Mathf.Lerp(PosMax.x, _OriginPosition.x, (TempPosTime / FadePosMaxTime)),
                    Mathf.Lerp(PosMax.y, _OriginPosition.y, (TempPosTime / FadePosMaxTime)),
                    Mathf.Lerp(PosMax.z, _OriginPosition.z, (TempPosTime / FadePosMaxTime)));
            }
            else
            {
                transform.localPosition = new Vector3(Mathf.Lerp(_OriginPosition.x, PosMax.x, (TempPosTime / FadePosMaxTime)),
                    Mathf.Lerp(_OriginPosition.y, PosMax.y, (TempPosTime / FadePosMaxTime)),
                    Mathf.Lerp(_OriginPosition.z, PosMax.z, (TempPosTime / FadePosMaxTime)));
            }

            TempPosTime -= (Time.time - OldTime);
            OldTime = Time.time;

            yield return new WaitForSeconds(1.0f / FramesPerSecond);
        }
    }
}
