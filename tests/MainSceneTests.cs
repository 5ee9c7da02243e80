using UnityEngine;
using Xunit;

// Jobs 1 to 8 of the main scene.
public class MainSceneTests
{
    [Fact]
    public void Job1_NewPlayerStartsWithGoldLeagueBricksAndBuyTutorial()
    {
        Play.Start();
        Play.Wait(2.5f);
        Assert.Equal("$1,000", Play.Text("gold/Text"));
        Assert.Equal("0", Play.Text("stars/Text"));
        Assert.Equal("bronze4", Play.Text("leagueName"));
        Assert.NotNull(Play.Find("badge/bronze4(Clone)"));
        var bricks = GameObject.FindGameObjectsWithTag("Brick");
        Assert.InRange(bricks.Length, 15, 35);
        Assert.All(bricks, b => Assert.NotEqual("", b.transform.Find("health").GetComponent<TextMesh>().text));
        Assert.NotNull(Play.Find("guide/buyFinger"));
        Assert.True(TTADManager.Instance.couldShow);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void Job1_StoredFortsComeBackAndThePlatformOneFires()
    {
        Play.Start(("plantform0", 3), ("plantform10", 2), ("DeagGuide", 1));
        Play.Wait(2f);
        Assert.StartsWith("fort3", Plantform.Instance.plantforms_go[0].name);
        Assert.StartsWith("fort2", Plantform.Instance.plantforms_go[10].name);
        Assert.True(GameObject.Find("BallParent").transform.childCount > 0);
        Assert.Empty(Host.Errors);
    }
}
