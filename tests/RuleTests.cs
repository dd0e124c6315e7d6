/*
 * Checks the edge cases the job tests rest on: page arrows clamping at both ends, card tracking
 * outside camera mode and for unknown names, repeated or stray taps in each game, a bush's growing
 * swing, and the rod's single cast and its reset. Each test starts from a fresh scene and captured
 * output given by SceneTest.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The rules and branches that the jobs rest on.
public class RuleTests : SceneTest
{
    [Fact]
    public void PageArrowsClampAtBothEndsOfBothPageKinds()
    {
        Run("frames 140", "button 2");
        // Arrow 0 on the first page stays put, and extra right arrows stop at background4. Screen
        // 3 clamps the same way between background5 and background6.
        Assert.StartsWith("screen 2 background2; shows background arrowRight exit;", Run("arrow 0"));
        Assert.StartsWith("screen 2 background4; shows background arrowLeft exit;", Run("arrow 1", "arrow 1", "arrow 1"));
        Run("button 3");
        Assert.StartsWith("screen 3 background5; shows background home3 arrowRight;", Run("arrow 0"));
        Assert.StartsWith("screen 3 background6; shows background home3 arrowLeft;", Run("arrow 1", "arrow 1"));
    }

    [Fact]
    public void ACardIsTrackedOnlyInCameraModeAndAnUnknownCardIsTarget0()
    {
        // Outside camera mode a shown card is not tracked, gets target 0 and leaves the apple
        // colliders off.
        Assert.Contains("tracking False target 0", Run("frames 140", "show img_apple"));
        Assert.False(Apples()[0].GetComponent<Collider>().enabled);
        Assert.Contains("tracking False", Run("button 6", "button 1", "show img_fish"));
        // Renaming the berry card's parent shows that a name other than the three cards is tracked
        // as target 0.
        scene.game3.transform.parent.gameObject.name = "img_pear";
        Assert.Contains("tracking True target 0", Run("button 6", "show img_pear"));
    }

    [Fact]
    public void Game1IgnoresADroppedAppleEmptySpaceAndAnotherCard()
    {
        CameraOn("img_apple");
        // A second tap on the dropped apple and a click on empty space add no bar.
        Assert.Contains("game1 bars full empty empty", Run("touch 160 480", "touch 160 480", "click 568 20"));
        // While the fish card is tracked, a tap where an apple sits does not drop it, and the bar
        // count is unchanged on return.
        Run("hide img_apple", "show img_fish", "frames 1", "touch 200 480");
        Assert.False(Apples()[1].rigidbody.useGravity);
        Assert.Contains("game1 bars full empty empty", Run("hide img_fish", "show img_apple", "frames 1"));
    }

    [Fact]
    public void Game2CountsEachFishOnceAndIgnoresAJumpingOrLandedFish()
    {
        CameraOn("img_fish");
        // The later taps at x 468 are ignored because that fish is mid-jump or landed. Only two
        // Touch sounds play: the button and the first tap.
        Run("touch 468 480", "frames 5", "touch 468 430", "frames 150", "touch 468 240", "frames 150");
        // Sorting on parent != null puts the fish whose wrapper was destroyed first, with status
        // 4. The other two stay at 0.
        Assert.Equal(new[] { 4, 0, 0 }, Fish().OrderBy(f => f.transform.parent != null).Select(f => f.status));
        Assert.Contains("game2 bars full empty empty", Run("frames 60"));
        Assert.Equal(2, Heard("sound Touch"));
    }

    [Fact]
    public void Game3CountsABushOnceAndTheHintArrowGoesOnlyWithBush3()
    {
        CameraOn("img_berry");
        // The one berry that carries an Arrow is the hint arrow.
        var arrow = Tagged("Berry").Single(b => b.GetComponent<Arrow>() != null);
        // A fourth shake of bush1 still plays its sound but adds no bar.
        Assert.Contains("game3 bars full empty empty", Run("touch 808 200", "touch 808 200", "touch 808 200", "touch 808 200"));
        Assert.Equal(4, Heard("sound Bush"));
        Assert.True(arrow);
        // Two shakes of bush3 keep the arrow; the third destroys it and fills the second bar.
        Run("touch 1008 200", "touch 1008 200");
        Assert.True(arrow);
        Assert.Contains("game3 bars full full empty", Run("touch 1008 200"));
        Assert.False(arrow);
    }

    [Fact]
    public void ABushSwingsWiderEachShakeUntilReset()
    {
        CameraOn("img_berry");
        var bush = scene.game3.bush1.GetComponent<ShakeBush>();
        // Taps bush1, then steps up to 200 frames while it shakes, keeping the largest absolute y
        // rotation.
        float Shake()
        {
            Run("touch 808 200");
            var widest = 0f;
            for (var frame = 0; frame < 200 && bush.isShake; frame++)
            {
                Run("frames 1");
                widest = Math.Max(widest, Math.Abs(bush.transform.rotation.y));
            }
            Assert.False(bush.isShake);
            return widest;
        }
        var first = Shake();
        Assert.True(Shake() > first);
        Run("restart");
        // After restart the swing matches the first one to 4 decimal places.
        Assert.Equal(first, Shake(), 4);
    }

    [Fact]
    public void TheRodCastsOnceBackToRestAndResetHookStopsACast()
    {
        CameraOn("img_fish");
        var rod = scene.game2.fishingRod.GetComponent<FishingRod>();
        var line = rod.FishLine.transform;
        // Ten frames into a cast the rod has tilted below -0.05 on z. The line's y rotation is 0
        // and its z rotation exceeds 0.07.
        Run("touch 468 480", "frames 10");
        Assert.True(rod.isHook);
        Assert.True(rod.transform.rotation.z < -0.05f);
        Assert.Equal(0, line.rotation.y, 4);
        Assert.True(line.rotation.z > 0.07f);
        // By 60 frames the cast has ended after one hook, the rod is back at identity, and the
        // idle line keeps turning.
        Run("frames 50");
        Assert.False(rod.isHook);
        Assert.Equal(1, rod.hookCount);
        Assert.Equal(Quaternion.identity, rod.transform.rotation);
        var lineTurn = line.rotation;
        Run("frames 1");
        Assert.NotEqual(lineTurn, line.rotation);
        // A restart 5 frames into a second cast stops it and zeroes hookCount, and "Reset" is
        // written once.
        Run("touch 568 480", "frames 5", "restart");
        Assert.False(rod.isHook);
        Assert.Equal(0, rod.hookCount);
        Assert.Equal(Quaternion.identity, rod.transform.rotation);
        Assert.Equal(1, Heard("Reset"));
    }
}
