/*
 * Applies display settings: render environment, frame rate, shadows, quality level, resolution and
 * aspect-ratio scaling. Init resets the render settings to flat white ambient light with no skybox
 * and turns vSync off. It then copies the stored shadow mode to the scene's Directional Light and
 * sets the quality level from the in-game option. InitResolution first detects the aspect ratio,
 * then picks a fullscreen resolution from a height tier and the resolution option, and restarts
 * the UI resolution coroutine. The detected ratio type later drives the vector scaling helpers. An
 * FPS and memory overlay can also be attached to or detached from a camera.
 */
using UnityEngine;

public class PerformanceMgr
{
    /// <summary>
    /// Backed by ints 0 to 3. _16x9 is the zero value, so it is the ratio type until
    /// DetectScreenRatio finds another match.
    /// </summary>
    public enum ScreenRatioType : int
    {
        _16x9 = 0,
        _16x10 = 1,
        _3x2 = 2,
        _4x3 = 3,
    }

    private ScreenRatioType     m_eRatioType;

    /// <summary>
    /// Starts at 16/9 and changes only when DetectScreenRatio matches one of its three ratios.
    /// </summary>
    private float               m_fScreenRatio = (float)16f / 9f;
    public float ScreenRatio    { get { return m_fScreenRatio; } }

    public ScreenRatioType RatioType     { get { return m_eRatioType; } }

    private LightShadows        _LightShadows;

    /// <summary>
    /// Set true on attach and false on detach; nothing here reads it.
    /// </summary>
    public bool                 m_bActiveFPSCounter = false;

    public PerformanceMgr()
    {
    }

    public bool Init()
    {
        // Reset runs before Adjust and InitQuality, so the flat ambient light and empty skybox
        // apply before shadows and quality are set.
        Reset();

        // With vSyncCount at 0, Unity paces frames by targetFrameRate instead of the display
        // refresh.
        Application.targetFrameRate = 0;
        QualitySettings.vSyncCount = 0;

        Adjust();

        // InitQuality reads GameMgr.InGameOption, so the options must be loaded before Init runs.
        InitQuality();

        return true;
    }

    public void Destroy()
    {

    }

    public void Clear()
    {
    }

    public void Update()
    {
    }

    public void Adjust()
    {
        // GameObject.Find matches by exact name and only finds active objects. If none is found,
        // the shadow setting is left alone.
        GameObject DirectionalLight = GameObject.Find("Directional Light");

        if (null != DirectionalLight)
        {
            Light Script_Light = DirectionalLight.GetComponent<Light>();

            Script_Light.shadows = _LightShadows;
        }
    }

    public void Reset()
    {
        RenderSettings.skybox = null;
        RenderSettings.ambientMode = UnityEngine.Rendering.AmbientMode.Flat;
        // A white flat ambient colour lights every surface evenly.
        RenderSettings.ambientLight = new Color(1, 1, 1);
    }

    public void DisableSkyBox()
    {
        RenderSettings.skybox = null;
    }

    public void AttachFPSCounter(Camera camera)
    {
        // A GUILayer is added to the camera only if one is not already there, so repeated attaches
        // don't stack layers.
        if (!camera.GetComponent<GUILayer>())
        {
            camera.gameObject.AddComponent<GUILayer>();
        }

        // AddToScene and the later Dispose are static calls, so they act on the counter the plugin
        // holds rather than on a per-camera instance.
        var fpsCounter = CodeStage.AdvancedFPSCounter.AFPSCounter.AddToScene();

        // The fps, memory and device-info counters all anchor to LowerCenter.
        fpsCounter.FontSize = 32;
        fpsCounter.fpsCounter.Enabled = true;
        fpsCounter.fpsCounter.Anchor = CodeStage.AdvancedFPSCounter.Labels.LabelAnchor.LowerCenter;

        fpsCounter.memoryCounter.Enabled = true;
        fpsCounter.memoryCounter.PreciseValues = true;
        fpsCounter.memoryCounter.MonoUsage = true;
        fpsCounter.memoryCounter.Anchor = CodeStage.AdvancedFPSCounter.Labels.LabelAnchor.LowerCenter;

        fpsCounter.deviceInfoCounter.Enabled = true;
        fpsCounter.deviceInfoCounter.Color = Color.black;
        fpsCounter.deviceInfoCounter.Anchor = CodeStage.AdvancedFPSCounter.Labels.LabelAnchor.LowerCenter;

        m_bActiveFPSCounter = true;
    }

    public void DetachFPSCounter(Camera camera)
    {
        // This removes any GUILayer on the camera, including one that existed before
        // AttachFPSCounter.
        var fpsCounterGUI = camera.GetComponent<GUILayer>();
        if (fpsCounterGUI)
        {
            Object.Destroy(fpsCounterGUI);
        }

        CodeStage.AdvancedFPSCounter.AFPSCounter.Dispose();

        m_bActiveFPSCounter = false;
    }

    /// <summary>
    /// Detection runs first because the ratio chooses the tier table. Example: a 16x9 screen with
    /// height 1080 and Medium selects 1920x1080, and height 1440 with High selects 2560x1440. A 3x2
    /// screen, an unmatched ratio, a height below the lowest tier, or an option outside High,
    /// Medium and Low changes nothing.
    /// </summary>
    public void InitResolution()
    {
        DetectScreenRatio();

        GameOptionJson.Option currOption = GameMgr.InGameOption;

        // Each tier tests the current screen height from the largest down, so the first tier the
        // height reaches wins. Every call passes true, requesting fullscreen.
        if (m_eRatioType == ScreenRatioType._16x9)
        {
            if (Screen.height >= 1440)
            {
                switch (currOption.m_Resolution)
                {
                    case ResolutionOptionLevel.High:
                        {
                            Screen.SetResolution(2560, 1440, true);
                        } break;
                    case ResolutionOptionLevel.Medium:
                        {
                            Screen.SetResolution(1920, 1080, true);
                        } break;
                    case ResolutionOptionLevel.Low:
                        {
                            Screen.SetResolution(1280, 720, true);
                        } break;
                }
            }
            else if (Screen.height >= 1080)
            {
                switch (currOption.m_Resolution)
                {
                    case ResolutionOptionLevel.High:
                        {
                            Screen.SetResolution(1920, 1080, true);
                        } break;
                    case ResolutionOptionLevel.Medium:
                        {
                            Screen.SetResolution(1920, 1080, true);
                        } break;
                    case ResolutionOptionLevel.Low:
                        {
                            Screen.SetResolution(1280, 720, true);
                        } break;
                }
            }
            else if (Screen.height >= 750)
            {
                switch (currOption.m_Resolution)
                {
                    case ResolutionOptionLevel.High:
                        {
                            Screen.SetResolution(1334, 750, true);
                        } break;
                    case ResolutionOptionLevel.Medium:
                        {
                            Screen.SetResolution(1334, 750, true);
                        } break;
                    case ResolutionOptionLevel.Low:
                        {
                            Screen.SetResolution(1024, 576, true);
                        } break;
                }
            }
            else if (Screen.height >= 720)
            {
                switch (currOption.m_Resolution)
                {
                    case ResolutionOptionLevel.High:
                        {
                            Screen.SetResolution(1280, 720, true);
                        } break;
                    case ResolutionOptionLevel.Medium:
                        {
                            Screen.SetResolution(1280, 720, true);
                        } break;
                    case ResolutionOptionLevel.Low:
                        {
                            Screen.SetResolution(1024, 576, true);
                        } break;
                }
            }
            else if (Screen.height >= 640)
            {
                switch (currOption.m_Resolution)
                {
                    case ResolutionOptionLevel.High:
                        {
                            Screen.SetResolution(1136, 640, true);
                        } break;
                    // At this tier Medium and Low share 800x450.
                    case ResolutionOptionLevel.Medium:
                    case ResolutionOptionLevel.Low:
                        {
                            Screen.SetResolution(800, 450, true);
                        } break;
                }
            }
            else if (Screen.height >= 576)
            {
                switch (currOption.m_Resolution)
                {
                    case ResolutionOptionLevel.High:
                        {
                            Screen.SetResolution(1024, 576, true);
                        } break;
                    case ResolutionOptionLevel.Medium:
                    case ResolutionOptionLevel.Low:
                        {
                            Screen.SetResolution(800, 450, true);
                        } break;
                }
            }
        }
        else if (m_eRatioType == ScreenRatioType._16x10)
        {
            // Only 16x10 heights of 640 or more set a resolution. Smaller screens keep their
            // current size.
            if (Screen.height >= 1600)
            {
                switch (currOption.m_Resolution)
                {
                    case ResolutionOptionLevel.High:
                        {
                            Screen.SetResolution(2560, 1600, true);
                        } break;
                    case ResolutionOptionLevel.Medium:
                        {
                            Screen.SetResolution(1920, 1200, true);
                        } break;
                    case ResolutionOptionLevel.Low:
                        {
                            Screen.SetResolution(1280, 800, true);
                        } break;
                }
            }
            else if (Screen.height >= 1200)
            {
                switch (currOption.m_Resolution)
                {
                    case ResolutionOptionLevel.High:
                        {
                            Screen.SetResolution(1920, 1200, true);
                        } break;
                    case ResolutionOptionLevel.Medium:
                        {
                            Screen.SetResolution(1920, 1200, true);
                        } break;
                    case ResolutionOptionLevel.Low:
                        {
                            Screen.SetResolution(1280, 800, true);
                        } break;
                }
            }
            else if (Screen.height >= 800)
            {
                switch (currOption.m_Resolution)
                {
                    case ResolutionOptionLevel.High:
                        {
                            Screen.SetResolution(1280, 800, true);
                        } break;
                    case ResolutionOptionLevel.Medium:
                        {
                            Screen.SetResolution(1280, 800, true);
                        } break;
                    case ResolutionOptionLevel.Low:
                        {
                            Screen.SetResolution(1024, 640, true);
                        } break;
                }
            }
            else if (Screen.height >= 640)
            {
                switch (currOption.m_Resolution)
                {
                    case ResolutionOptionLevel.High:
                        {
                            Screen.SetResolution(1024, 640, true);
                        } break;
                    case ResolutionOptionLevel.Medium:
                    case ResolutionOptionLevel.Low:
                        {
                            Screen.SetResolution(800, 500, true);
                        } break;
                }
            }
        }
        else if (m_eRatioType == ScreenRatioType._4x3)
        {
            // Only 4x3 heights of 768 or more set a resolution.
            if (Screen.height >= 1536)
            {
                switch (currOption.m_Resolution)
                {
                    case ResolutionOptionLevel.High:
                        {
                            Screen.SetResolution(2048, 1536, true);
                        } break;
                    case ResolutionOptionLevel.Medium:
                        {
                            Screen.SetResolution(1280, 960, true);
                        } break;
                    case ResolutionOptionLevel.Low:
                        {
                            Screen.SetResolution(1024, 768, true);
                        } break;
                }
            }
            else if (Screen.height >= 960)
            {
                switch (currOption.m_Resolution)
                {
                    case ResolutionOptionLevel.High:
                        {
                            Screen.SetResolution(1280, 960, true);
                        } break;
                    case ResolutionOptionLevel.Medium:
                        {
                            Screen.SetResolution(1280, 960, true);
                        } break;
                    case ResolutionOptionLevel.Low:
                        {
                            Screen.SetResolution(1024, 768, true);
                        } break;
                }
            }
            else if (Screen.height >= 768)
            {
                switch (currOption.m_Resolution)
                {
                    case ResolutionOptionLevel.High:
                        {
                            Screen.SetResolution(1024, 768, true);
                        } break;
                    case ResolutionOptionLevel.Medium:
                    case ResolutionOptionLevel.Low:
                        {
                            Screen.SetResolution(800, 600, true);
                        } break;
                }
            }
        }

        // The UI reset starts for every ratio, even when no resolution was applied.
        GameMgr.UI.StartCoroutine(GameMgr.UI.ResetUIResolution());
    }

    public void InitQuality()
    {
        GameOptionJson.Option currOption = GameMgr.InGameOption;

        // Fantastic, Simple and Fastest map to quality indices 2, 1 and 0 in the project's
        // QualitySettings list. Any other option value leaves the level unchanged.
        switch (currOption.m_Quality)
        {
            case QualityOptionLevel.Fantastic:
                {
                    QualitySettings.SetQualityLevel(2);
                    break;
                }
            case QualityOptionLevel.Simple:
                {
                    QualitySettings.SetQualityLevel(1);
                    break;
                }
            case QualityOptionLevel.Fastest:
                {
                    QualitySettings.SetQualityLevel(0);
                    break;
                }
        }
    }

    /// <summary>
    /// Multiplies the vector by the per-ratio delta constant. An unlisted ratio type gives 0 and
    /// therefore a zero vector.
    /// </summary>
    public Vector3 CalcScreenRateVector(Vector3 vec)
    {
        return vec * GetScreenRateDelta();
    }

    public float GetScreenRateDelta()
    {
        switch (m_eRatioType)
        {
            case ScreenRatioType._16x10:
                {
                    return GlobalValue.s_Screen_16x10_RateDelta;
                }
            case ScreenRatioType._3x2:
                {
                    return GlobalValue.s_Screen_3x2_RateDelta;
                }
            case ScreenRatioType._4x3:
                {
                    return GlobalValue.s_Screen_4x3_RateDelta;
                }
            case ScreenRatioType._16x9:
                {
                    return GlobalValue.s_Screen_16x9_RateDelta;
                }
        }

        return 0.0f;
    }

    /// <summary>
    /// Scales by the current ratio constant over the 16x9 one. For _16x9 that factor is a value
    /// divided by itself, so the vector comes back unchanged.
    /// </summary>
    public Vector3 CalcScreenRatioVector(Vector3 vec)
    {
        return vec * GetScreenRatio() / GlobalValue.s_Screen_16x9_Ratio;
    }

    public float GetScreenRatio()
    {
        switch (m_eRatioType)
        {
            case ScreenRatioType._4x3:
                {
                    return GlobalValue.s_Screen_4x3_Ratio;
                }
            case ScreenRatioType._3x2:
                {
                    return GlobalValue.s_Screen_3x2_Ratio;
                }
            case ScreenRatioType._16x10:
                {
                    return GlobalValue.s_Screen_16x10_Ratio;
                }
            case ScreenRatioType._16x9:
                {
                    return GlobalValue.s_Screen_16x9_Ratio;
                }
        }

        return 0.0f;
    }

    private void DetectScreenRatio()
    {
        // The quotients are computed in floats and match when they differ by less than one.
        // Example: 1280x800 gives 80 and 80, a match; a width or height not divisible by the
        // factors can still match a near ratio.
        if (Mathf.Abs(Screen.width / 16f - Screen.height / 10f) < 1f)
        {
            m_eRatioType = ScreenRatioType._16x10;
            // The base height is written to a shared global that code outside this class can read.
            GlobalValue.s_BaseScreenHeight = 800;
            m_fScreenRatio = (float)16f / 10f;
        }
        else if (Mathf.Abs(Screen.width / 3f - Screen.height / 2f) < 1f)
        {
            m_eRatioType = ScreenRatioType._3x2;
            GlobalValue.s_BaseScreenHeight = 853;
            m_fScreenRatio = (float)3f / 2f;
        }
        else if (Mathf.Abs(Screen.width / 4f - Screen.height / 3f) < 1f)
        {
            m_eRatioType = ScreenRatioType._4x3;
            GlobalValue.s_BaseScreenHeight = 960;
            m_fScreenRatio = (float)4f / 3f;
        }

        Debug.LogFormat("Detected screen ratio : {2} ({0} x {1})", Screen.width, Screen.height, m_eRatioType);
    }
}
