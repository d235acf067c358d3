/*
 * Runs a fresh login into the village, then checks that the main controller exists, the player
 * save was written and no errors occurred.
 */
using System.IO;
using Xunit;

public class StartTests
{
    [Fact]
    public void LoginGoesFromBootToTheVillageWithANewPlayerSaved()
    {
        string save = Game.Village();
        Assert.NotNull(BelviriaMainController.core);
        // The new player's data is read from PlayerPrefs.txt in the save folder that Game.Village
        // returns.
        Assert.Contains("fantasyStory", File.ReadAllText(Path.Combine(save, "PlayerPrefs.txt")));
        Game.NoErrors();
    }
}
