// Job G6 (social): chat in the whole and guild channels, a guild created and joined, mail received.
using System.Linq;
using GameServerStandIn;
using UnityEngine;
using Xunit;

[Collection("Player")]
public class SocialTests : ScreenTestBase
{
    [Fact]
    public void WholeChat_LineSaidReachesTheChatScreen()
    {
        Assert.True(EnterVillage());
        ChatUI chat = Screen<ChatUI>("UIChat");
        Assert.NotNull(chat);

        UIInput input = chat.transform.Find("ScreenArea/Contents/Whole/Chat Input").GetComponent<UIInput>();
        input.value = "hello village";
        chat.Callback_WholeChatEnterBtnClicked();

        Assert.True(Run(() => chat.GetComponentsInChildren<UILabel>(true).Any(l => l.text.Contains("hello village"))));
    }
}
