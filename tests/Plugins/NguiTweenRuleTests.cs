using UnityEngine;
using Xunit;

namespace Tests.Plugins
{
    /// <summary>
    /// The loading doors (LoadingMgr) wait for a TweenAlpha to finish: its onFinished, bound by target and
    /// method name, must run at the end of each play, forward and reverse, after the delay and duration.
    /// </summary>
    [Collection("Engine")]
    public class NguiTweenRuleTests
    {
        class Door : MonoBehaviour
        {
            public int finished;
            public void Callback_DoorFinished() { finished++; }
        }

        [Fact]
        public void TweenAlpha_RunsNamedOnFinished_AtTheEndOfEachDirection()
        {
            PlayerLoop.Reset();
            GameObject go = new GameObject("LeftDoor");
            UISprite sprite = go.AddComponent<UISprite>();
            TweenAlpha tween = go.AddComponent<TweenAlpha>();
            Door door = go.AddComponent<Door>();
            tween.from = 0f;
            tween.to = 1f;
            tween.duration = 0.5f;
            tween.delay = 0.2f;
            tween.enabled = false;
            tween.SetOnFinished(new EventDelegate(door, "Callback_DoorFinished"));

            tween.PlayForward();
            tween.ResetToBeginning();
            PlayerLoop.RunFrame(0.1f);
            PlayerLoop.RunFrame(0.1f);
            Assert.Equal(0f, sprite.alpha);          // still waiting out the delay
            PlayerLoop.RunFrame(0.25f);
            Assert.InRange(sprite.alpha, 0.3f, 0.7f);
            Assert.Equal(0, door.finished);
            PlayerLoop.RunFrame(0.3f);
            Assert.Equal(1f, sprite.alpha);
            Assert.Equal(1, door.finished);
            Assert.False(tween.enabled);

            tween.PlayReverse();
            tween.ResetToBeginning();
            for (int i = 0; i < 12; i++) PlayerLoop.RunFrame(0.1f);
            Assert.Equal(0f, sprite.alpha);
            Assert.Equal(2, door.finished);
        }
    }
}
