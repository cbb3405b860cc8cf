using Xunit;

public class StartTests
{
    [Fact]
    public void FirstRunPassesLoadingIntoTheVillageWithTheStartingPurse()
    {
        using var play = new Play();
        play.Load(ManagerGame.SCENE_INTRO);
        play.Run(4.1f);
        Assert.Equal(ManagerGame.SCENE_LOADING, play.Scene);
        play.Run(4f);
        Assert.Equal(ManagerGame.SCENE_MAIN, play.Scene);
        Assert.Equal("100,000", play.Text("_TxtGold"));
        Assert.Equal("10,000", play.Text("_TxtRuby"));
        Assert.Equal("1,000", play.Text("_TxtMetal"));
        play.NoErrors();
    }

    [Fact]
    public void ASecondLaunchKeepsTheSaveAndGrantsNothingTwice()
    {
        using var play = new Play().Start();
        ManagerGame.instance.AddGold(-500);
        play.Restart();
        Assert.Equal(ManagerGame.SCENE_MAIN, play.Scene);
        Assert.Equal(99500, ManagerGame.instance.GetGold());
        Assert.Equal(10000, ManagerGame.instance.GetRuby());
    }
}
