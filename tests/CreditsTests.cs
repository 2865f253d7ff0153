/*
 * Checks that calling Return on a started scene loads the scene named Menu.
 */
using UnityEngine.SceneManagement;
using Xunit;

public class CreditsTests
{
    [Fact]
    public void ReturnLoadsTheMenu()
    {
        var scene = GameScene.Started();

        scene.Return();

        Assert.Equal("Menu", SceneManager.loadedScene);
    }
}
