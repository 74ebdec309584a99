/* Jobs 1-2: the title scene. */
using UnityEngine;
using Xunit;

public class TitleTests
{
    [Fact]
    public void EnterTheGame()
    {
        using Game g = new Game();
        // Clicking the title on a fresh game writes the first-start values: the FirstStart flag,
        // 10 bamboo and 7 keys.
        g.Do("click TitleButton");
        Assert.Equal(1, PlayerPrefs.GetInt("FirstStart"));
        Assert.Equal(10, PlayerPrefs.GetInt("Bamboo"));
        Assert.Equal(7, PlayerPrefs.GetInt("Key"));
        g.Do("click SelectKorean", "click CartoonNext", "click CartoonNext", "click CartoonPrev");
        // Two steps forward and one back leave the cartoon on page 1.
        Assert.Equal(1, Game.Find<TitleManager>().Page);
        g.Do("click CartoonNext", "click CartoonNext", "click CartoonNext");
        // Three more steps pass the last page and load the play scene, with Korean saved as
        // language 1.
        Assert.Equal("Scene_Play", Engine.SceneName);
        Assert.Equal(1, PlayerPrefs.GetInt("Language"));
    }

    [Fact]
    public void LeaveFromTheTitle()
    {
        using Game g = new Game();
        g.Do("key Escape");
        Assert.True(Game.Obj("EscWindow").activeSelf);
        Assert.False(Engine.QuitRequested);
        // A second Escape while the exit window is open requests the quit.
        g.Do("key Escape");
        Assert.True(Engine.QuitRequested);

        using Game h = new Game();
        // The window's ExitApp button is the other way to quit.
        h.Do("key Escape", "click ExitApp");
        Assert.True(Engine.QuitRequested);
    }
}
