using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// One test for each job, with its rules, through the example's scene. The scene and the
/// console are shared, so the tests sit in one class and run one at a time.
/// </summary>
public class JobTests {
    private const string On = "Lightsaber plays Saberon", Off = "Lightsaber plays Saberoff";
    private readonly StringWriter console = new StringWriter();
    // what the first frame printed
    private readonly string[] started;

    public JobTests() {
        Console.SetOut(this.console);
        Example.Load();
        this.started = this.Run(Example.FrameTime);
    }

    // lets time pass and returns the console lines printed since the last call
    private string[] Run(float seconds) {
        Example.Run(seconds);
        string[] lines = this.console.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries);
        this.console.GetStringBuilder().Clear();
        return lines;
    }

    private string[] Press(KeyCode key, int times = 1) {
        for (int press = 0; press < times; press++) {
            Input.PressKey(key);
            Example.Run(Example.FrameTime);
        }
        return this.Run(0);
    }

    private static Vector3 Scale(string tag) => GameObject.FindWithTag(tag).transform.localScale;

    private static bool HiltShown => GameObject.FindWithTag("Hilt").renderer.enabled;

    private static TrainingDroidBehavior StillDroid() {
        TrainingDroidBehavior droid = Example.Droid.GetComponent<TrainingDroidBehavior>();
        droid.CancelInvoke("MoveOrFire");
        droid.CancelInvoke("DecrementWaitTime");
        return droid;
    }

    [Fact]
    public void SwordIsLitAtStartWithBladeOnePulsing() {
        Assert.Equal(new[] { On }, this.started);
        Assert.True(HiltShown);
        float[] widths = Enumerable.Range(0, 30).Select(frame => { this.Run(Example.FrameTime); return Scale("Blade1").x; }).ToArray();
        Assert.True(widths.Max() > 0.11f && widths.Min() < 0.09f);
        Assert.Equal(new Vector3(0.1f, 1, 0.1f), Scale("Blade2"));
        Assert.Equal(1.0f, Scale("Blade1").y);
    }

    [Fact]
    public void SDousesAndALightsTheBladesOnce() {
        Assert.Equal(new[] { Off }, this.Press(KeyCode.S, 2));
        this.Run(0.5f);
        Assert.Equal(new Vector3(0.1f, 0, 0.1f), Scale("Blade1"));
        Assert.False(GameObject.FindWithTag("Blade2").renderer.enabled);
        Assert.Equal(new[] { On }, this.Press(KeyCode.A, 2));
        this.Run(0.5f);
        Assert.Equal(1.0f, Scale("Blade2").y);
    }

    [Fact]
    public void HHidesAndGShowsTheSword() {
        Assert.Equal(new[] { Off }, this.Press(KeyCode.H));
        // the blades are in before the hilt hides, one second after H
        this.Run(0.9f);
        Assert.Equal(0.0f, Scale("Blade1").y);
        Assert.True(HiltShown);
        this.Run(0.1f);
        Assert.False(HiltShown);
        Assert.Empty(this.Press(KeyCode.A));
        Assert.Equal(new[] { On }, this.Press(KeyCode.G, 2));
        Assert.True(HiltShown);

        // H on a dark sword hides the hilt at once
        this.Press(KeyCode.S);
        Assert.Empty(this.Press(KeyCode.H));
        Assert.False(HiltShown);
    }

    [Fact]
    public void ArrowsTurnTheSwordAndSwingOnlyPastNinetyWhileLit() {
        Assert.Empty(this.Press(KeyCode.RightArrow, 4));
        Assert.Matches("^Lightsaber plays Saberswing[1-5]$", Assert.Single(this.Press(KeyCode.RightArrow)));
        Assert.Equal(112.5f, Example.Angle(), 3);

        // the count started over; a press the other way cancels one
        this.Press(KeyCode.RightArrow);
        Assert.Empty(this.Press(KeyCode.LeftArrow, 5));
        Assert.Equal(22.5f, Example.Angle(), 3);

        // dark: no sound, and the count still starts over past 90
        this.Press(KeyCode.S);
        Assert.Empty(this.Press(KeyCode.LeftArrow));
        this.Press(KeyCode.A);
        Assert.Empty(this.Press(KeyCode.LeftArrow, 4));
        Assert.Single(this.Press(KeyCode.LeftArrow));
    }

    [Fact]
    public void DroidGlidesToAnotherPointNeverTheOneItIsAt() {
        TrainingDroidBehavior droid = StillDroid();
        Transform place = Example.Droid.transform;
        Vector3[] points = { new Vector3(-12, 6, 20), new Vector3(12, 6, 20), new Vector3(-12, -6, 20), new Vector3(12, -6, 20) };
        int moves = 0;
        for (int action = 0; action < 40; action++) {
            Vector3 before = place.position;
            droid.MoveOrFire();
            // each action moves or fires: a pick of the point it is at would do neither
            if (Assert.Single(this.Run(Example.FrameTime)) == "TrainingDroid plays Droidmove") {
                moves++;
                Assert.DoesNotContain(place.position, points);
                this.Run(1.0f);
                Assert.NotEqual(before, place.position);
                Assert.Contains(place.position, points);
            }
        }
        Assert.True(moves > 0);
    }

    [Fact]
    public void DroidFiresFromTheSphereAtTheCameraOnlyWhenStill() {
        TrainingDroidBehavior droid = StillDroid();
        droid.Fire();
        Assert.Equal(new[] { "TrainingDroid plays Bulletfire at 0.6" }, this.Run(0));
        GameObject bullet = GameObject.scene.Last();
        Assert.Equal(new Vector3(-12, 6, 20), bullet.transform.position);
        Assert.Equal(new Vector3(1200, -600, -2000) * Example.FrameTime, bullet.GetComponent<Rigidbody>().velocity);
        droid.Move(3);
        droid.Fire();
        Assert.Equal(new[] { "TrainingDroid plays Droidmove" }, this.Run(0));
        Assert.Equal(bullet, GameObject.scene.Last());
    }

    [Fact]
    public void DroidSpeedsUpEveryFiveSecondsDownToOneAndAHalf() {
        Assert.Empty(this.Run(2.9f));
        Assert.Single(this.Run(0.2f));
        Assert.Empty(this.Run(4.7f));
        Assert.Single(this.Run(0.4f));
        // up to 60.5 s
        string[] decrements = { "5", "4.5", "4", "3.5", "3", "2.5", "2", "1.5" };
        Assert.Equal(decrements.Select(wait => "Decrementing " + wait), this.Run(52.3f).Where(line => line.StartsWith("Decrementing")));
        // one move or fire each 1.5 s, and no more speed-up
        Assert.Equal(10, this.Run(15.0f).Length);
    }
}
