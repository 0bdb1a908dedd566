/*
 * Tests play the game through Host.Do with the same typed commands as standard input, then check
 * the report log, the loaded level and the state of objects. The constructor sends reports to the
 * log and silences the console before Host.Start resets statics and loads stage select, so every
 * test begins there. Every frame is 1/60 second at time scale 1.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// Each test starts the game as its start does and plays it with the start's typed commands.
public class GameTests
{
    readonly List<string> log = new();

    public GameTests()
    {
        // Sounds and level loads reach the log in order, so a test can assert on them as a
        // sequence.
        Engine.Report = log.Add;
        Console.SetOut(TextWriter.Null);
        Host.Start();
    }

    static void Do(params string[] lines)
    {
        foreach (var line in lines) Host.Do(line);
    }

    static GameObject Get(string name) => GameObject.Find(name);
    static Vector3 Velocity => Get("player").rigidbody.velocity;
    static string Texture => Get("player").renderer.material.mainTexture.name;
    /// <summary>
    /// Cosine of the player's yaw: 1 for yaw 0, -1 for yaw 180.
    /// </summary>
    static double Facing => Math.Cos(Get("player").transform.rotation.eulerAngles.y * Math.PI / 180);

    [Fact]
    public void TappingATileLoadsItsStageAboutThreeTenthsOfASecondLater()
    {
        // The tap falls inside the ninth tile (840 to 1040, 150 to 300). The level has not changed
        // after 15 frames but has after 25, which is a delay of 0.25 to 0.42 seconds.
        Do("tap 940 175", "run 15");
        Assert.Equal(new[] { "sound select" }, log);
        Assert.Equal("stageselect", Host.level);
        Do("run 10");
        Assert.Equal("stg9", Host.level);
    }

    [Fact]
    public void TapsOnNoTileOrAfterAChoiceAreIgnored()
    {
        Do("tap 100 100", "run 30");
        Assert.Empty(log);
        // 340, 625 is inside the first tile (240 to 440, 550 to 700); the later tap on the ninth
        // tile adds nothing to the log.
        Do("tap 340 625", "run 1", "tap 940 175", "run 30");
        Assert.Equal(new[] { "sound select", "level stg1" }, log);
    }

    [Fact]
    public void BackIsScaledToTheScreenAndLoadsTheTitle()
    {
        // The tap at 1200, 30 must not hit back, but the one at 1800, 50 must, once GUI.Button
        // undoes GUI.matrix and flips y against the 1200-pixel screen height.
        Do("screen 1920 1200", "tap 1200 30", "run 1");
        Assert.Equal("stageselect", Host.level);
        Do("tap 1800 50", "run 1");
        Assert.Equal("title", Host.level);
    }

    [Fact]
    public void AndroidBackKeyLoadsTheTitleFromEveryScreen()
    {
        Do("android", "hold Escape", "run 1");
        Assert.Equal("title", Host.level);
        Do("level stg1", "run 1");
        Assert.Equal("title", Host.level);
    }

    [Fact]
    public void EscapeOffAndroidDoesNothing()
    {
        Do("hold Escape", "run 1", "level stg1", "run 1");
        Assert.Equal("stg1", Host.level);
        Assert.Empty(log);
    }

    [Fact]
    public void WalkingMovesAndTurnsThePlayerAndAlternatesItsFrames()
    {
        Do("level stg1", "run 2", "hold LeftArrow", "run 60");
        // 3.6 units a second after holding LeftArrow; the sign is opposite to the arrow, and
        // RightArrow gives -3.6 below.
        Assert.Equal(3.6f, Velocity.x, 2);
        Assert.True(Facing < -0.99);
        Do("release LeftArrow", "hold RightArrow", "run 60");
        Assert.Equal(-3.6f, Velocity.x, 2);
        Assert.True(Facing > 0.99);
        var frame = Texture;
        Do("run 10");
        Assert.NotEqual(frame, Texture);
        Assert.StartsWith("player_right_walk", Texture);
    }

    [Fact]
    public void OnASlopeTheSpeedSplitsAndTheDownwardPartDoubles()
    {
        Do("level stg1", "leave player floor", "touch player slope", "run 3", "hold RightArrow", "run 1");
        // 3.6 splits over the 30-degree slope: 3.6 * cos 30 = 3.12 along x and 3.6 * 0.5 = 1.8
        // along y. Going down, the y part doubles to 3.6. Each y value also includes 8/60, one
        // frame of a downward pull of 8 a second.
        Assert.Equal(-3.12f, Velocity.x, 2);
        Assert.Equal(1.8f - 8f / 60, Velocity.y, 2);
        Do("release RightArrow", "hold LeftArrow", "run 1");
        Assert.Equal(3.12f, Velocity.x, 2);
        Assert.Equal(-3.6f - 8f / 60, Velocity.y, 2);
    }

    [Fact]
    public void AJumpPeaksAtHalfASecondAndOnlyASecondJumpFollows()
    {
        Do("level stg1", "run 2", "hold Z", "run 1", "leave player floor", "run 2");
        Assert.Equal("player_right_jump", Texture);
        Do("run 27");
        // About zero after 30 airborne frames, so the jump peaks at half a second.
        Assert.Equal(0, Velocity.y, 0);
        Do("release Z", "hold Z", "run 5", "release Z", "hold Z", "run 1");
        Assert.Equal(new[] { "sound jump", "sound jump" }, log);
        // Nor one after a shot in the air ends.
        Do("hold X", "run 1");
        // Forty more presses after the shot in the air produce no jump sound.
        for (int i = 0; i < 40; i++) Do("release Z", "hold Z", "run 1");
        Assert.Equal(new[] { "sound jump", "sound jump", "sound shot" }, log);
    }

    [Fact]
    public void LeavingTheGroundFallsAndOnlyAnUpwardContactLands()
    {
        Do("level stg1", "run 2", "leave player floor", "run 3");
        Assert.Equal("player_right_fall", Texture);
        // Host gives kataiblock a sideways face (1, 0, 0), so this contact must not count as
        // landing.
        Do("touch player kataiblock", "run 3");
        Assert.Equal("player_right_fall", Texture);
        Do("touch player floor", "run 3");
        Assert.Equal("player_right_walk1", Texture);
    }

    [Fact]
    public void ShootingSpawnsAShotPushedToTheFacingSide()
    {
        Do("level stg1", "run 2", "hold X", "run 3");
        Assert.Equal(new[] { "sound shot" }, log);
        var shot = Get("shot(Clone)");
        // The shot appears at x -0.5 and moves two frames at 40 a second: -0.5 - 2 * 40 / 60.
        Assert.Equal(-40, shot.rigidbody.velocity.x);
        Assert.Equal(-0.5f - 80f / 60, shot.transform.position.x, 3);
        Assert.Equal("player_right_shot", Texture);
        Do("run 15");
        Assert.Equal("player_right_walk1", Texture);
    }

    [Fact]
    public void ShootingInTheAirHovers()
    {
        Do("level stg1", "run 2", "hold Z", "run 1", "leave player floor", "run 2", "hold X", "run 12");
        Assert.Equal("player_right_jumpshot", Texture);
        Assert.InRange(Velocity.y, -1, 0);
    }

    [Fact]
    public void ShootingWhileWalkingShowsTheWalkingShotFrames()
    {
        Do("level stg1", "run 2", "hold RightArrow", "run 2", "hold X");
        var frames = new HashSet<string>();
        for (int i = 0; i < 14; i++)
        {
            Do("run 1");
            frames.Add(Texture);
        }
        Assert.Contains("player_right_walkshot1", frames);
        Assert.Contains("player_right_walkshot2", frames);
    }

    [Fact]
    public void TheStarIsAGoalOnceAndTheDeadzoneKillsThePadControl()
    {
        Do("level stg1", "touch player star", "run 1", "leave player star", "run 1", "touch player star", "run 1");
        Assert.Equal(new[] { "sound goal" }, log);
        Assert.True(player.m_bGoal);
        // At time scale 0.5, deltaTime becomes 1/120 second.
        Assert.Equal(0.5f, Time.timeScale);
        Do("touch player deadzone", "run 1", "hold RightArrow", "run 5");
        Assert.Equal(new[] { "sound goal", "sound dead" }, log);
        Assert.True(player.m_bDead);
        Assert.Equal(0, Velocity.x);
    }

    [Fact]
    public void AMoveBlockCarriesThePlayerUntilTheContactEnds()
    {
        Do("level stg1", "touch player moveblock", "run 30");
        Assert.Equal("moveblock", Get("player").transform.parent.gameObject.name);
        // The block moves 0.5 a second for 30 frames, which is 0.25, and the player rides along as
        // its child.
        Assert.Equal(0.25f, Get("player").transform.position.x, 1);
        Do("leave player moveblock", "run 1");
        Assert.Null(Get("player").transform.parent);
    }

    [Fact]
    public void TheCameraFollowsThePlayerAndTheFloorItIsTold()
    {
        Do("level stg1", "run 300");
        // The camera eases toward floor y 0 plus its starting gap of 3 - 1 = 2. On the slope at y
        // 2 it settles at 4.
        Assert.Equal(2, Get("camera").transform.position.y, 1);
        Do("leave player floor", "touch player slope", "hold LeftArrow", "run 300");
        Assert.Equal(Get("player").transform.position.x, Get("camera").transform.position.x);
        Assert.Equal(4, Get("camera").transform.position.y, 1);
    }

    [Fact]
    public void AShotFallsAfterTouchingTheMapAndSoundsOnABlock()
    {
        Do("level stg1", "run 2", "hold X", "run 1", "touch shot(Clone) floor", "run 2", "leave shot(Clone) floor", "run 2");
        Assert.True(Get("shot(Clone)").rigidbody.velocity.y < 0);
        Assert.Equal(new[] { "sound shot" }, log);
        Do("touch shot(Clone) kataiblock", "run 1");
        Assert.Equal(new[] { "sound shot", "sound hit" }, log);
    }

    [Fact]
    public void AShotIsRemoved200FramesAfterItAppears()
    {
        // The shot is still there 201 frames after it was fired and gone one frame later.
        Do("level stg1", "run 2", "hold X", "run 1", "run 200");
        Assert.NotNull(Get("shot(Clone)"));
        Do("run 1");
        Assert.Null(Get("shot(Clone)"));
    }

    [Fact]
    public void TimerdeleteRemovesItsObjectAfterTenSeconds()
    {
        // 590 frames is about 9.8 seconds and 610 is about 10.2, which brackets ten seconds.
        Do("level stg1", "run 590");
        Assert.NotNull(Get("timer"));
        Do("run 20");
        Assert.Null(Get("timer"));
    }

    [Fact]
    public void TheBackgroundTextureScrolls()
    {
        Do("level stg1", "run 50");
        // An offset of 0.5 after 50 frames is 0.01 a frame, or 0.6 a second.
        Assert.Equal(0.5f, Get("background").renderer.material.mainTextureOffset.x, 3);
    }

    [Fact]
    public void AStageLoadedAfterTheGoalStartsClean()
    {
        Do("level stg1", "touch player star", "touch player deadzone", "run 1", "level stg2", "run 1");
        // The goal's time scale of 0.5 and the static goal and dead flags must not carry into the
        // next stage.
        Assert.Equal(1, Time.timeScale);
        Assert.False(player.m_bGoal || player.m_bDead);
    }

    [Fact]
    public void PadHoldsTheArrowsAndFlagsAKeyGoingDownForOneFrame()
    {
        Do("level stg1", "hold RightArrow", "hold Z", "run 1");
        // Engine.Step clears Input.down at the end of each frame, so Z counts as going down only
        // in the frame after hold.
        Assert.True(Pad.m_bRight && !Pad.m_bLeft && Pad.m_bA && !Pad.m_bB);
        Do("release RightArrow", "hold LeftArrow", "hold X", "run 1");
        Assert.True(!Pad.m_bRight && Pad.m_bLeft && !Pad.m_bA && Pad.m_bB);
        Do("run 1");
        Assert.True(Pad.m_bLeft && !Pad.m_bB);
    }

    [Fact]
    public void TheStartTakesTypedCommandsAndPrintsWhatHappens()
    {
        Engine.Report = Console.WriteLine;
        var output = new StringWriter();
        Console.SetOut(output);
        // Main reads these lines until the reader ends. The unknown "fly" is reported and does not
        // stop the lines after it.
        Console.SetIn(new StringReader("tap 340 625\nrun 30\nshow player\nfly\nlevel title\n"));
        Host.Main();
        var text = output.ToString();
        Assert.Contains("sound select\nlevel stg1\nframe", text);
        Assert.Contains("player position (0.00, 1.00, 0.00)", text);
        Assert.Contains("cannot do 'fly'", text);
        Assert.Contains("title: no screen", text);
    }
}
