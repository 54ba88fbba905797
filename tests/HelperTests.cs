/*
 * Checks helper code piece by piece: floating text placed over a world point, the analytics line
 * each call prints, the ProGrids vector, unit and camera extensions, and the scene-stepping
 * component with its ad call. Most tests call the helpers directly instead of typing lines, using
 * Session only for printed output and for moving time on.
 */
using ProGrids;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class HelperTests
{
    [Fact]
    public void FloatingTextControllerShowsTheTextAtThePoint()
    {
        using var s = new Session();
        s.Play(1);
        s.Do("wait 5");
        FloatingTextController.Initialize();
        FloatingTextController.CreateFloatingText("+5", Session.Get<Transform>("Look 1").position);
        Transform popup = Session.Get<Transform>("PopupTextParent");
        Assert.Same(Session.Get<Transform>("Canvas"), popup.parent);
        Assert.Equal("+5", Session.Get<TextMeshProUGUI>("Popup Text").text);
        // The popup lands within five units of (960, 540) under the canvas and is hidden again
        // after 1.1 s.
        Assert.InRange(popup.position.x, 955f, 965f);
        Assert.InRange(popup.position.y, 535f, 545f);
        s.Do("wait 1.1");
        Assert.False(popup.gameObject.activeSelf);
    }

    [Fact]
    public void MyAnalyticsSendsTheLevelEvents()
    {
        using var s = new Session();
        string printed = s.Printed(() => {
            MyAnalytics.SetLevelFunnel(3);
            MyAnalytics.LevelStart(2);
            MyAnalytics.LevelFail(2);
            MyAnalytics.LevelComplete(2);
            MyAnalytics.LevelQuit(2);
            MyAnalytics.LevelUp(4);
            MyAnalytics.GameOver();
        });
        Assert.Equal("Analytics: Level3\nAnalytics: level_start level_index=2\nAnalytics: level_fail level_index=2\n"
            + "Analytics: level_complete level_index=2\nAnalytics: level_quit level_index=2\n"
            + "Analytics: level_up new_level_index=4\nAnalytics: game_over\n", printed);
    }

    [Fact]
    public void ProGridsMasksAxesSnapsUnitsAndTestsTheFrustum()
    {
        using var s = new Session();
        var v = new Vector3(2, 3, 4);
        // AxisMask keeps only the named axis whatever its sign, so NegY keeps the 3;
        // InverseAxisMask zeroes only z, and Axis.None leaves the vector whole.
        Assert.Equal(new Vector3(0, 3, 0), pg_Enum.AxisMask(v, Axis.NegY));
        Assert.Equal(new Vector3(2, 3, 0), pg_Enum.InverseAxisMask(v, Axis.Z));
        Assert.Equal(v, pg_Enum.AxisMask(v, Axis.None));
        Assert.Equal(.01f, pg_Enum.SnapUnitValue(SnapUnit.Centimeter));
        Assert.Equal(5f, pg_Enum.SnapUnitValue(SnapUnit.Parsec));
        Assert.Equal(.9144f, pg_Enum.SnapUnitValue(SnapUnit.Yard));
        Assert.Equal(9f, v.Sum());

        Camera camera = new GameObject("Camera").AddComponent<Camera>();
        // A new camera sits at the origin looking down +z, so a point 5 ahead is inside, while one
        // behind or far to the side is outside.
        Assert.True(camera.InFrustum(new Vector3(0, 0, 5)));
        Assert.False(camera.InFrustum(new Vector3(0, 0, -5)));
        Assert.False(camera.InFrustum(new Vector3(50, 0, 5)));

        Transform kept = new GameObject("Kept").transform;
        Transform gone = new GameObject("Gone").transform;
        Transform[] list = { kept, null };
        Assert.True(list.Contains(kept));
        // Destroy takes effect at the end of the frame: before the wait, gone still differs from
        // the null entry; after it, gone compares equal to null and is found.
        Object.Destroy(gone.gameObject);
        Assert.False(list.Contains(gone));
        s.Do("wait 0.02");
        Assert.True(list.Contains(gone));
    }

    [Fact]
    public void TemporaryLoadsTheNextAndPreviousSceneAndShowsAnAd()
    {
        using var s = new Session();
        new GameObject("Temporary").AddComponent<Temporary>().NextScene();
        s.Do("wait 0.02");
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Temporary temporary = new GameObject("Temporary").AddComponent<Temporary>();
        temporary.PreviousScene();
        s.Do("wait 0.04");
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        // Before the consent panel is answered ShowAd prints nothing; after Accept it prints the
        // interstitial line for the scene.
        Assert.Equal("", s.Printed(() => temporary.ShowAd(3)));
        s.Do("click Accept");
        Assert.Equal("ConsoliAds: interstitial for scene 3\n", s.Printed(() => temporary.ShowAd(3)));
    }
}
