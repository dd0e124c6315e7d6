/*
 * Drives a freshly built game scene through text commands and checks the returned state strings,
 * the captured console output and objects found by tag. SceneTest gives each test instance its own
 * scene and its own console writer, so sound and log counts cover only what that test produced.
 * Helpers chain common command runs, such as getting past loading into camera mode with one card
 * shown. From that starting point each JobTests test walks one job and asserts on the strings and
 * objects that job changes.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;
using Xunit;

// The stand-ins keep the scene and the input in static state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts on a new scene as the example builds it, with the output (sounds, logs) caught.
public abstract class SceneTest
{
    /// <summary>
    /// xUnit creates one instance per test, so each test gets its own scene from these field
    /// initializers.
    /// </summary>
    protected readonly GameScene scene = GameScene.Build();
    protected readonly StringWriter output = new StringWriter();

    /// <summary>
    /// Console.SetOut is process-wide, so this writer replaces the previous test's writer. Field
    /// initializers run before this body, so anything the Build above writes goes to the earlier
    /// writer.
    /// </summary>
    protected SceneTest() => Console.SetOut(output);

    protected string Run(params string[] commands) => scene.Execute(commands);

    /// <summary>
    /// 140 frames is past loading, which ends at 15 + 4 × 31 = 139 frames. Button 6 opens camera
    /// mode, and the final frame lets the frame widget hide once the card is tracked.
    /// </summary>
    protected string CameraOn(string card) => Run("frames 140", "button 6", "show " + card, "frames 1");

    /// <summary>
    /// Taps the apples at x 160, 200 and 240. The middle one uses click rather than touch, so both
    /// input paths count toward the three-apple win.
    /// </summary>
    protected string WinGame1() => Run("touch 160 480", "click 200 480", "touch 240 480");

    /// <summary>
    /// The text is used as a regular expression and counts every match since the constructor. After
    /// CameraOn and one tap, "sound Touch" counts 2 because the button played one.
    /// </summary>
    protected int Heard(string text) => Regex.Matches(output.ToString(), text).Count;

    protected static GameObject[] Tagged(string tag) => GameObject.FindGameObjectsWithTag(tag);

    /// <summary>
    /// Sorted by x, so index 0 is the apple the first tap at x 160 is expected to drop.
    /// </summary>
    protected static GameObject[] Apples() => Tagged("Apple").OrderBy(a => a.transform.position.x).ToArray();

    /// <summary>
    /// Drops tagged objects without a FishBehaviour, then sorts left to right like the apples.
    /// </summary>
    protected static FishBehaviour[] Fish() => Tagged("Fish").Select(f => f.GetComponent<FishBehaviour>())
                                                            .Where(f => f != null).OrderBy(f => f.transform.position.x).ToArray();

    /// <summary>
    /// Reads the alpha of the Image colour, which the banner test uses to follow the fade.
    /// </summary>
    protected static float Alpha(GameObject widget) => widget.GetComponent<Image>().color.a;
}

// One test a job of shared/JOBS.md.
public class JobTests : SceneTest
{
    /// <summary>
    /// The first 15 frames show screen 0. Each further 31 frames moves the bar sprite from loading1
    /// to loading3, and a fourth 31 reaches screen 1. The last step checks that screen 2 stays put
    /// for 100 frames.
    /// </summary>
    [Fact]
    public void LoadingShowsFourSpritesThenTheMainPageAndStops()
    {
        Assert.StartsWith("screen 0 background0; shows background loadingBar;", Run("frames 15"));
        for (var i = 1; i < 4; i++)
        {
            Run("frames 31");
            Assert.Equal("loading" + i, scene.menu.loadingBar.GetComponent<Image>().sprite.name);
        }
        Assert.StartsWith("screen 1 background1; shows background book ebook;", Run("frames 31"));
        Assert.StartsWith("screen 2 ", Run("button 2", "frames 100"));
    }

    /// <summary>
    /// StartsWith up to the semicolon checks that the listed widgets are the only ones shown. One
    /// Touch sound shows each button plays exactly one.
    /// </summary>
    [Theory]
    [InlineData(1, "screen 1 background1; shows background book ebook;")]
    [InlineData(2, "screen 2 background2; shows background arrowRight exit;")]
    [InlineData(3, "screen 3 background5; shows background home3 arrowRight;")]
    [InlineData(4, "screen 4 background3; shows background tips setting home2;")]
    [InlineData(5, "screen 5 background4; shows background home2;")]
    [InlineData(6, "screen 6 background1; shows frame home3;")]
    [InlineData(7, "screen 7 background1; shows background;")]
    public void EachMenuButtonShowsOnlyItsScreensWidgets(int button, string state)
    {
        Assert.StartsWith(state, Run("frames 140", "button " + button));
        Assert.Equal(1, Heard("sound Touch"));
    }

    [Fact]
    public void PageArrowsTurnTheWalkthroughPages()
    {
        // The walkthrough starts on background2. The left arrow appears once past the first page,
        // and the right arrow goes away on the last page.
        Run("frames 140", "button 2");
        Assert.StartsWith("screen 2 background3; shows background arrowLeft arrowRight exit;", Run("arrow 1"));
        Assert.StartsWith("screen 2 background4; shows background arrowLeft exit;", Run("arrow 1"));
    }

    [Fact]
    public void CameraModeShowsTheFrameOnlyWhileNoCardIsTracked()
    {
        Assert.Contains("shows frame home3;", Run("frames 140", "button 6"));
        Assert.Contains("shows home3;", Run("show img_fish", "frames 1"));
        Assert.Contains("shows frame home3;", Run("hide img_fish", "frames 1"));
        // Leaving camera mode through button 1 clears enableAR.
        Run("button 1");
        Assert.False(scene.menu.enableAR);
    }

    [Fact]
    public void AFoundCardTurnsItsContentOnAndSetsItsTarget()
    {
        Run("frames 140", "button 6");
        var rod = scene.game2.fishingRod.GetComponent<Renderer>();
        // Passing true includes inactive children, so colliders under disabled objects are checked
        // too.
        var colliders = scene.game2.GetComponentsInChildren<Collider>(true);
        Assert.False(rod.enabled);
        Assert.Contains("tracking True target 2", Run("show img_fish"));
        Assert.True(rod.enabled);
        Assert.All(colliders, c => Assert.True(c.enabled));
        Assert.Contains("tracking False target 2", Run("hide img_fish"));
        Assert.False(rod.enabled);
        Assert.All(colliders, c => Assert.False(c.enabled));
        // Each card has its own target number: apple 1, fish 2, berry 3.
        Assert.Contains("tracking True target 1", Run("show img_apple"));
        Assert.Contains("tracking True target 3", Run("show img_berry"));
    }

    [Fact]
    public void Game1DropsATappedAppleAndTheThirdWins()
    {
        CameraOn("img_apple");
        var apple = Apples()[0];
        // Every apple starts non-kinematic, and a tap turns on gravity only for the tapped one.
        Assert.All(Apples(), a => Assert.False(a.rigidbody.isKinematic));
        Assert.Contains("game1 bars full empty empty banner False", Run("touch 160 480"));
        Assert.True(apple.rigidbody.useGravity);
        Assert.Equal(0, apple.transform.childCount);
        Assert.Equal(2, Heard("sound Touch"));
        Assert.Contains("game1 bars full full full banner True confetti True", Run("click 200 480", "touch 240 480"));
        Assert.Equal(1, Heard("sound Yay"));
        // Once the card is lost the state no longer reports game1, and every apple turns
        // kinematic.
        Assert.DoesNotContain("game1", Run("hide img_apple", "frames 1"));
        Assert.All(Apples(), a => Assert.True(a.rigidbody.isKinematic));
    }

    [Fact]
    public void Game2FishJumpOutOnATapAndTheThirdLandedWins()
    {
        CameraOn("img_fish");
        var fish = Fish()[0];
        var wrapper = fish.transform.parent.gameObject;
        Run("touch 468 480");
        // Unity's bool conversion is false for a destroyed object, so this checks that the tap at
        // x 468 destroyed the fish's parent wrapper.
        Assert.False(wrapper);
        Assert.Equal(1, fish.status);
        Assert.True(scene.game2.fishingRod.GetComponent<FishingRod>().isHook);
        // After 210 frames the first fish counts as one full bar, with status 4 and gravity on.
        Assert.Contains("game2 bars full empty empty", Run("frames 150", "frames 60"));
        Assert.Equal(4, fish.status);
        Assert.True(fish.rigidbody.useGravity);
        // The fish at x 568 and 668 need 150 frames to land before the win shows.
        Assert.Contains("game2 bars full full full banner True confetti True", Run("touch 568 480", "touch 668 480", "frames 150"));
        Assert.Equal(1, Heard("sound Yay"));
    }

    [Fact]
    public void Game3BushesShakeDownTheirBerriesAndTheThirdEmptiedWins()
    {
        CameraOn("img_berry");
        // Touches at y 200 and x 808, 908 and 1008 hit the three bushes. Three shakes of one bush
        // fill one bar.
        Run("touch 808 200");
        Assert.True(scene.game3.bush1.GetComponent<ShakeBush>().isShake);
        Assert.Equal(1, Heard("sound Bush"));
        Assert.Contains("game3 bars full empty empty", Run("touch 808 200", "touch 808 200"));
        // After bush1's three shakes, 11 berries have a rigidbody with gravity on.
        Assert.Equal(11, Tagged("Berry").Count(b => b.rigidbody != null && b.rigidbody.useGravity));
        Assert.Contains("game3 bars full full full banner True confetti True",
                        Run("touch 908 200", "touch 908 200", "touch 908 200", "touch 1008 200", "touch 1008 200", "touch 1008 200"));
        Assert.Equal(1, Heard("sound Yay"));
    }

    /// <summary>
    /// The win and again strings are comma-separated command lists. The last value is how many
    /// tagged objects exist after restart: 6 apples or fish, 35 berries.
    /// </summary>
    [Theory]
    [InlineData("img_apple", "touch 160 480,touch 200 480,touch 240 480", "touch 200 480", "Apple", 6)]
    [InlineData("img_fish", "touch 468 480,touch 568 480,touch 668 480,frames 150", "touch 568 480,frames 150", "Fish", 6)]
    [InlineData("img_berry", "touch 808 200,touch 808 200,touch 808 200,touch 908 200,touch 908 200,touch 908 200,touch 1008 200,touch 1008 200,touch 1008 200",
                "touch 908 200,touch 908 200,touch 908 200", "Berry", 35)]
    public void RestartPutsEachGameBackToItsStart(string card, string win, string again, string tag, int things)
    {
        CameraOn(card);
        Assert.Contains("bars full full full banner True confetti True", Run(win.Split(',')));
        // Restart needs one frame before the bars, banner and confetti read as reset.
        Assert.Contains("bars empty empty empty banner False confetti False", Run("restart", "frames 1"));
        Assert.Equal(things, Tagged(tag).Length);
        // One repeated winning step fills one bar again, so the game works after reset.
        Assert.Contains("bars full empty empty banner False", Run(again.Split(',')));
    }

    [Fact]
    public void TheBannerRisesAndFadesAfterATapAndResetPutsItBack()
    {
        CameraOn("img_apple");
        WinGame1();
        Run("frames 1");
        var banner = scene.game1.TextGoodJob;
        var start = banner.transform.position;
        // A tap on empty space at (568, 20) starts the banner rising and fading.
        Run("touch 568 20", "frames 10");
        Assert.True(banner.transform.position.y > start.y);
        Assert.True(Alpha(banner) < 1);
        Run("frames 120");
        // 130 frames after the tap the alpha has reached zero and the animation flag is off.
        Assert.True(Alpha(banner) <= 0);
        Assert.False(banner.GetComponent<GoodJob>().isAnimation);
        Run("restart");
        // Restart puts the banner back at its starting height with full alpha.
        Assert.Equal(start.y, banner.transform.position.y);
        Assert.Equal(1, Alpha(banner));
    }

    [Fact]
    public void ConfettiShowsOnWinningAndHidesAfter300Frames()
    {
        CameraOn("img_apple");
        Assert.Contains("confetti True", WinGame1());
        // After 295 frames the confetti still shows, and after 305 it is gone, so the 300-frame
        // limit falls between them.
        Assert.Contains("confetti True", Run("frames 295"));
        Assert.Contains("confetti False", Run("frames 10"));
    }

    [Fact]
    public void SoundsPlayTheirClipAtTheCameraAndAnUnknownNamePlaysNothing()
    {
        // "Boo" has no clip, so only three lines are written, each placed at (0, 0, -1).
        foreach (var name in new[] { "Yay", "Touch", "Bush", "Boo" })
            scene.sceneManager.GetComponent<SoundManager>().Play(name);
        Assert.Equal(new[] { "sound Yay at (0.00, 0.00, -1.00)", "sound Touch at (0.00, 0.00, -1.00)", "sound Bush at (0.00, 0.00, -1.00)" },
                     output.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries));
    }

    [Fact]
    public void ArrowsBobFishSwimConfettiSpinsAndTheIdleLineTurns()
    {
        CameraOn("img_fish");
        var wrapper = Fish()[0].transform.parent;
        var arrow = wrapper.GetComponentsInChildren<Arrow>(true)[0].transform;
        var line = scene.game2.fishingRod.GetComponent<FishingRod>().FishLine.transform;
        var confetti = scene.game2.confetti;
        // The confetti is started directly, so its spin can be checked without winning.
        confetti.GetComponent<Confetti>().Active();
        var (height, turn, spin, lineTurn) = (arrow.position.y, wrapper.rotation.y, confetti.transform.rotation, line.rotation.y);
        Run("frames 10");
        Assert.True(arrow.position.y > height);
        Assert.NotEqual(turn, wrapper.rotation.y);
        Assert.NotEqual(spin, confetti.transform.rotation);
        Assert.NotEqual(lineTurn, line.rotation.y);
        height = arrow.position.y;
        Run("frames 30");
        // The arrow rises over the first 10 frames and is lower after 30 more, so it bobs up and
        // then down.
        Assert.True(arrow.position.y < height);
    }

    [Fact]
    public void RestartSimulatesTheConfettiFromTimeZero()
    {
        CameraOn("img_berry");
        var particles = scene.game3.confetti.GetComponent<ParticleSystem>();
        // The time is set by hand so that restart has to bring it back to zero.
        particles.time = 4;
        Run("restart");
        Assert.Equal(0, particles.time);
    }

    [Fact]
    public void TheARCameraInstallsTheVuforiaFactoryWhenItWakes()
    {
        // Clearing the static factory means only this Build's install can satisfy the type check.
        BehaviourComponentFactory.Instance = null;
        GameScene.Build();
        Assert.IsType<VuforiaBehaviourComponentFactory>(BehaviourComponentFactory.Instance);
        // The constructor's Build logged to the previous writer, so this Build's log line is the
        // only one counted.
        Assert.Equal(1, Heard("Setting BehaviourComponentFactory"));
    }

    [Fact]
    public void VuforiasMemberlessComponentsBuildAndKeepAliveBringsVuforiaBehaviour()
    {
        var holder = new GameObject("holder");
        foreach (var type in new[] { typeof(BackgroundPlaneBehaviour), typeof(CloudRecoBehaviour), typeof(CylinderTargetBehaviour),
                                     typeof(HideExcessAreaBehaviour), typeof(ImageTargetBehaviour), typeof(MarkerBehaviour) })
            Assert.IsType(type, holder.AddComponent(type));
        // Adding KeepAliveBehaviour also leaves a VuforiaBehaviour on the same object.
        Assert.NotNull(new GameObject("keeper").AddComponent<KeepAliveBehaviour>().GetComponent<VuforiaBehaviour>());
    }
}
