using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void FirstLaunchWritesDefaultsOnceAndKeepsLaterSaves()
    {
        BuildFirstScene();
        Singleton<App>.Get().Start();

        Assert.False(ES3.Load<bool>(Datas.CG));
        Assert.Equal(1, ES3.Load<int>(Datas.CurrentWorld));
        Assert.True(ES3.Load<bool>(Datas.CharacterUnlock[0]));
        Assert.False(ES3.Load<bool>(Datas.CharacterUnlock[1]));
        Assert.Empty(ES3.Load<int[]>(Datas.ArtifactList));
        Assert.Equal(0f, ES3.Load<float>("ExtraMagazine"));

        ES3.Save(Datas.SpaceEssence, 500);
        Singleton<App>.Get().Start();
        Assert.Equal(500, ES3.Load<int>(Datas.SpaceEssence));
    }
}
