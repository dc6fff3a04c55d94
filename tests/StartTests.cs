/*
 * Checks a first run from an empty data folder. Loading ends on the force tip, and accepting it
 * reaches the main screen with login data.
 */
using System.IO;
using Xunit;

public class StartTests
{
    [Fact]
    public void FirstRunReachesTheMainScreenAfterTheForceTip()
    {
        using TestGame game = new TestGame();
        game.Run("wait 2");
        Assert.True(game.Shown("UIForceTip"), game.Log.ToString());
        Assert.False(game.Shown("UIStart"));

        game.Run("send UIForceTip OnBtnNext");
        game.WaitFor(() => game.Shown("UIStart") && MoneyGames.Get().loginData != null);

        Assert.True(game.Shown("UIBuilding"));
        Assert.True(game.Shown("UIToast"));
        Assert.False(game.Shown("UILoading"));
        Assert.False(game.Shown("UIForceTip"));
        Assert.Contains("Lv.1", game.Player.Screen());
        // All three save files are already on disk after this first run.
        foreach (string file in new[] { "player_data.json", "game_data.json", "setting_data.json" })
        {
            Assert.True(File.Exists(Path.Combine(game.Data, file)), file);
        }
    }
}
