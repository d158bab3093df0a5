/*
 * Tests the slot drums, the wall, the rush gage and the LEDs in the running scene by stepping
 * simulated time. A drum's shown position is its material's vertical texture offset times the face
 * count, so whole numbers fall on faces, and Faces rounds each of the three drums to the nearest
 * one. A hit spins all three drums to the requested face, lights the line and raises the wall,
 * which then rises, holds and lowers back to idle, shown by currentTime of -10. Most tests first
 * wait until the drums and wall are idle, because every test shares one game.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class SlotDrumTests : GameTest
{
    static RoulletteDrumController Drum
    {
        get { return InGameManager.instance.roulletteDrumController; }
    }

    /// <summary>The face position a drum shows, in faces from face 0.</summary>
    static float Shown(int drum)
    {
        // Example: if slotImageCount were 5, an offset of 0.4 would read as 2.0, which is face 2.
        return Scene("Drum" + drum).GetComponent<Renderer>().material.GetTextureOffset("_MainTex").y * InGameManager.instance.slotImageCount;
    }

    static int[] Faces()
    {
        // Adding 0.5 before flooring rounds to the nearest face, so 1.98 reads as face 2.
        return Enumerable.Range(0, 3).Select(i => Mathf.FloorToInt(Shown(i) + 0.5f)).ToArray();
    }

    [Fact]
    public void HitStopsOnTheFaceLightsTheLineAndRaisesTheWall()
    {
        WaitIdle();
        Scene("AtariLine").SetActive(false);
        // Spinning to face 2 is a hit, and 4.5 seconds later all three drums rest there.
        Drum.StartRotation(2);
        Engine.Step(4.5f);
        Assert.Equal(new[] { 2, 2, 2 }, Faces());
        Assert.True(Scene("AtariLine").activeSelf);
        Assert.Equal(-10f, InGameManager.instance.wallController.currentTime);

        Engine.Step(3.6f);
        // 3.6 seconds later the wall has reached its raised height of about 0.3543.
        Assert.Equal(0.3543f, Scene("Wall").transform.position.y, 3);
    }

    [Fact]
    public void SpinScrollsOnToItsFaceWithNoJumpAtTheStop()
    {
        WaitIdle();
        Drum.StartRotation(2);
        Engine.Step(0.2f);
        List<float> shown = new List<float>();
        // Samples drum 0 once per frame for 200 frames, starting 0.2 seconds into the spin.
        for (int i = 0; i < 200; i++, Engine.Step(Engine.FrameTime))
            shown.Add(Shown(0));
        int faces = InGameManager.instance.slotImageCount;
        // Each step is taken modulo the face count and measured the shorter way round, so wrapping
        // past the last face is not counted as a jump. Every frame must move less than 0.31 faces.
        Assert.All(shown.Zip(shown.Skip(1), (before, after) => Math.Abs(after - before) % faces),
            step => Assert.True(Math.Min(step, faces - step) < 0.31f, "jump of " + step + " faces"));
        // The last sample has to sit on face 2, so the drum has come to rest there.
        Assert.Equal(2f, shown.Last(), 3);
    }

    [Fact]
    public void MissStopsOnFacesNeverAllEqual()
    {
        WaitIdle();
        for (int i = 0; i < 30; i++)
            Drum.StartRotation(-1);
        Engine.Step(30 * 4.6f);
        string[] misses = Log.Where(line => line.StartsWith("Hazure ")).ToArray();
        Assert.Equal(30, misses.Length);
        // Each Hazure line names three faces after the word, and at least two of them must differ.
        Assert.All(misses, line => Assert.True(line.Split(' ').Skip(1).Take(3).Distinct().Count() > 1, line));
        Assert.True(Faces().Distinct().Count() > 1);
        Assert.Equal(-10f, InGameManager.instance.wallController.currentTime);
    }

    [Fact]
    public void CallDuringASpinIsQueued()
    {
        WaitIdle();
        Drum.StartRotation(1);
        Engine.Step(1f);
        // A call made mid-spin waits its turn: the first spin still ends on 1, and 8 more seconds
        // bring the queued spin to 3.
        Drum.StartRotation(3);
        Engine.Step(4f);
        Assert.Equal(new[] { 1, 1, 1 }, Faces());
        Engine.Step(8f);
        Assert.Equal(new[] { 3, 3, 3 }, Faces());
    }
}

public class WallTests : GameTest
{
    static WallController Wall
    {
        get { return InGameManager.instance.wallController; }
    }

    [Fact]
    public void WallRisesHoldsLowersThenIdles()
    {
        WaitIdle();
        float bottom = Wall.transform.position.y;
        // Timeline for StartWall(3): at 0.5 s the wall is partway up, by 2.5 s it is fully raised
        // 0.3543 above the bottom, and by 4.1 s it is back down with currentTime at -10.
        Wall.StartWall(3f);
        Engine.Step(0.5f);
        Assert.InRange(Wall.transform.position.y, bottom + 0.1f, bottom + 0.3f);
        Engine.Step(2f);
        Assert.Equal(bottom + 0.3543f, Wall.transform.position.y, 3);
        Engine.Step(1.6f);
        Assert.Equal(bottom, Wall.transform.position.y, 3);
        Assert.Equal(-10f, Wall.currentTime);
    }

    [Fact]
    public void RestartWhileUpIsOneSecondShorter()
    {
        WaitIdle();
        Wall.StartWall(3f);
        Engine.Step(1.5f);
        Wall.StartWall(3f);
        // Restarting 1.5 seconds in sets currentTime to 2, one second less than the 3 requested.
        Assert.Equal(2f, Wall.currentTime);
        // Waits for the wall to come down so the next test starts idle.
        WaitIdle();
    }
}

public class RushGageTests : GameTest
{
    [Fact]
    public void GageAnimatesToItsTargetAndResetClearsIt()
    {
        RushGageController gage = Scene("RushGage").GetComponent<RushGageController>();
        gage.SetGage(5, 10);
        Engine.Step(0.1f);
        // After 0.1 seconds the label is still counting up and has not reached 05.
        Assert.NotEqual("05", Text("GageLabel"));
        Engine.Step(3f);
        Assert.Equal("05", Text("GageLabel"));
        // A gage of 5 out of 10 fills half the bar, and a reset clears both the label and the bar
        // immediately.
        Assert.Equal(0.5f, Scene("GageBar").GetComponent<UISprite>().fillAmount);

        gage.ResetGage();
        Assert.Equal("00", Text("GageLabel"));
        Assert.Equal(0f, Scene("GageBar").GetComponent<UISprite>().fillAmount);
    }
}

public class LedTests : GameTest
{
    [Theory]
    [InlineData(LedShineType.ThreeDelay, "100100")]
    [InlineData(LedShineType.AllSubRelayTweenkle, "101010")]
    [InlineData(LedShineType.AllTweenkle, "111111")]
    public void EachLedCallRunsItsOwnEffect(LedShineType type, string firstPattern)
    {
        // Each effect's first pattern is checked immediately, and 2.5 seconds later all six LEDs
        // must be off.
        WaitIdle();
        if (type == LedShineType.ThreeDelay)
            InGameManager.instance.ThreeDelayShineLED();
        else if (type == LedShineType.AllSubRelayTweenkle)
            InGameManager.instance.AllSubRelayTweenkleShineLED(2f);
        else
            InGameManager.instance.AllTweenkleShineLED(0f);
        Assert.Equal(firstPattern, Leds());
        Engine.Step(2.5f);
        Assert.Equal("000000", Leds());
    }

    static string Leds()
    {
        return string.Concat(InGameManager.instance.ledObjects.Select(led => led.activeSelf ? "1" : "0"));
    }
}
