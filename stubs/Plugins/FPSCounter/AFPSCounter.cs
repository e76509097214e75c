// Stand-in for the Advanced FPS Counter plug-in (CodeStage.AdvancedFPSCounter): one counter object in the scene holding its display settings; nothing is drawn.
using UnityEngine;

namespace CodeStage.AdvancedFPSCounter.Labels
{
    public enum LabelAnchor { UpperLeft, UpperRight, LowerLeft, LowerRight, UpperCenter, LowerCenter }
}

namespace CodeStage.AdvancedFPSCounter.CountersData
{
    using CodeStage.AdvancedFPSCounter.Labels;

    public abstract class BaseCounterData
    {
        public bool Enabled { get; set; }
        public LabelAnchor Anchor { get; set; } = LabelAnchor.UpperLeft;
        public Color Color { get; set; } = Color.white;
    }

    public class FPSCounterData : BaseCounterData { }

    public class MemoryCounterData : BaseCounterData
    {
        public bool PreciseValues { get; set; }
        public bool MonoUsage { get; set; }
    }

    public class DeviceInfoCounterData : BaseCounterData { }
}

namespace CodeStage.AdvancedFPSCounter
{
    using CodeStage.AdvancedFPSCounter.CountersData;

    public class AFPSCounter : MonoBehaviour
    {
        static AFPSCounter s_Instance;

        public FPSCounterData fpsCounter = new FPSCounterData();
        public MemoryCounterData memoryCounter = new MemoryCounterData();
        public DeviceInfoCounterData deviceInfoCounter = new DeviceInfoCounterData();

        public int FontSize { get; set; } = 14;

        /// <summary>The counter in the scene, created (kept across scene loads) when there is none.</summary>
        public static AFPSCounter AddToScene()
        {
            if (s_Instance == null)
            {
                GameObject go = new GameObject("Advanced FPS Counter");
                Object.DontDestroyOnLoad(go);
                s_Instance = go.AddComponent<AFPSCounter>();
            }
            return s_Instance;
        }

        /// <summary>Removes the counter from the scene.</summary>
        public static void Dispose()
        {
            if (s_Instance != null) Object.Destroy(s_Instance.gameObject);
            s_Instance = null;
        }
    }
}
