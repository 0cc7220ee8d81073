/*
 * Feeds touches and keys through the example's input commands and checks the order in which
 * responders hear events, how consuming an event stops it, and how the pan and zoom recognizers
 * read two fingers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The input library: InputDispatcher, its recognizers, and the screens' InputDispatcher2D.
/// </summary>
public class InputTests : GameTest
{
    /// <summary>
    /// Logs each event as name, state and hit object, and marks the event consumed when its state
    /// equals consume; a null consume never matches.
    /// </summary>
    class Recorder : IInputResponder
    {
        readonly string name;
        readonly List<string> log;
        public InputEventState? consume;

        public Recorder(string name, List<string> log) {
            this.name = name;
            this.log = log;
        }

        public void ProcessInput(InputEvent e) {
            log.Add(name + " " + e.state + (e.hit ? " " + e.hit.name : ""));
            if (e.state == consume) e.consumed = true;
        }
    }

    readonly List<string> log = new List<string>();
    readonly List<Vector2> pans = new List<Vector2>();
    readonly List<float> zooms = new List<float>();

    /// <summary>
    /// Pan and zoom are static events that outlive the test, so the handlers are removed in finally
    /// even when an assertion inside act throws.
    /// </summary>
    void Gestures(Action act) {
        Action<Vector2> pan = pans.Add;
        Action<float> zoom = zooms.Add;
        PanGestureRecognizer.pan += pan;
        ZoomGestureRecognizer.zoom += zoom;
        try {
            act();
        } finally {
            PanGestureRecognizer.pan -= pan;
            ZoomGestureRecognizer.zoom -= zoom;
        }
    }

    [Fact]
    public void Touches_go_newest_first_until_consumed_and_escape_oldest_first() {
        var older = new Recorder("older", log);
        var newer = new Recorder("newer", log) { consume = InputEventState.BEGIN };
        InputDispatcher.Instance.RegisterResponder(older);
        InputDispatcher.Instance.RegisterResponder(newer);
        Run("down 0 640 360");
        Assert.Empty(log);
        Run("up 0", "down 0 box", "move 0 1185 92", "up 0");
        // Newer consumes BEGIN, so older never sees it, but UPDATE and END reach both; the touch
        // at 640 360 logged no BEGIN at all.
        Assert.Equal(new[] { "newer END", "older END", "newer BEGIN box", "newer UPDATE box", "older UPDATE box", "newer END box", "older END box" }, log);

        log.Clear();
        older.consume = InputEventState.BEGIN;
        Run("key Escape down", "key Escape up");
        // Escape goes oldest first, so older consuming BEGIN keeps it from newer.
        Assert.Equal(new[] { "older BEGIN" }, log);
    }

    [Fact]
    public void Two_held_fingers_pan_by_their_mean_movement_and_hold_the_touches_back() {
        InputDispatcher.Instance.RegisterResponder(new Recorder("responder", log));
        Gestures(() => Run("down 0 box", "down 1 600 300", "move 0 1190 90", "move 1 610 300"));
        Assert.Equal(new[] { "responder BEGIN box" }, log);
        // Each move shifts one finger 10 px right while the other stays, so the mean is (5, 0);
        // the second finger and the updates never reach the responder.
        Assert.Equal(new[] { new Vector2(5, 0), new Vector2(5, 0) }, pans);
        Assert.Empty(zooms);
    }

    [Fact]
    public void A_pinch_past_0_05_of_half_the_screen_height_zooms_and_only_pinching_in_claims_the_frame() {
        Gestures(() => {
            Run("down 0 440 360", "down 1 840 360", "move 1 825 360");
            Assert.Empty(zooms);
            Assert.Single(pans);
            Run("move 1 800 360");
            // The spans go 400, 385, 360, 400 px: 15/360 stays under 0.05, 40/360 zooms, and the
            // return gives -40/360, so the change counts from where the pinch began or last
            // zoomed.
            Assert.Equal(40f / 360, Assert.Single(zooms), 4);
            Assert.Single(pans);
            Run("move 1 840 360");
            Assert.Equal(-40f / 360, zooms[1], 4);
            Assert.Equal(2, pans.Count);
        });
    }

    [Fact]
    public void Recognizers_run_by_priority() {
        Find("Main Camera").GetComponent<PanGestureRecognizer>().priority = 0;
        Gestures(() => Run("down 0 440 360", "down 1 840 360", "move 1 800 360"));
        Assert.Empty(zooms);
        Assert.Single(pans);
    }

    [Fact]
    public void A_touch_that_begins_on_a_button_and_ends_off_it_only_restores_the_button() {
        Run("down 0 btnPlay");
        Assert.Equal("playTapped", SpriteOf("btnPlay"));
        Run("move 0 640 100", "up 0");
        Assert.Equal("play", SpriteOf("btnPlay"));
        Assert.NotNull(Find("menu"));
        Assert.Null(Find("game"));
    }
}
