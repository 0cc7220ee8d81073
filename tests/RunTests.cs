/*
 * Plays runs of the game through the example's commands, stepping frames and moving objects by
 * hand. The tests check the timing of diamonds, falling objects, birds and rabbits, the player's
 * movement and jump, scoring, and the path from a hit to the game over screen. The helpers park
 * the player out of reach or on the ground, so only the object under test acts on it.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// A run: moving and jumping, diamonds, the hazards, death and game over.
/// </summary>
public class RunTests : GameTest
{
    /// <summary>
    /// Waiting pool objects have a gravity scale of 0, so any object above 0 has been let go.
    /// </summary>
    static GameObject[] Falling() {
        return Tagged("PoolObject").Where(o => o.GetComponent<Rigidbody2D>().gravityScale > 0).ToArray();
    }

    static GameObject NextDiamond() {
        GameObject found = null;
        // 3.1 s is just past the longest 3 s gap between diamonds; the lambda stores its match in
        // found for the return.
        Assert.True(WaitFor(() => (found = Tagged("Diamond").FirstOrDefault()) != null, 3.1f));
        return found;
    }

    [Fact]
    public void Play_opens_the_game_with_objects_waiting_hazards_at_the_sides_score_0_and_diamonds_every_1_to_3_s() {
        Run("tap btnPlay");
        Assert.Null(Find("menu"));
        Assert.Equal(20, Tagged("PoolObject").Length);
        Assert.All(Tagged("PoolObject"), o => Assert.Equal(1.5f, o.transform.position.y));
        Assert.Equal(new[] { 1.2f, 1.2f, 1.2f, 1.2f }, Tagged("Bird").Select(b => Math.Abs(b.transform.position.x)));
        Assert.Equal(new[] { 1f, 1f, 1f, 1f }, Tagged("Rabbit").Select(r => Math.Abs(r.transform.position.x)));
        Assert.Equal("0", TextOf("txt_diamond"));

        Park();
        // 0.95 s is under the shortest 1 s gap, and 2.1 s more reaches past the longest gap of 3
        // s.
        Run("wait 0.95");
        Assert.Empty(Tagged("Diamond"));
        Assert.True(WaitFor(() => Tagged("Diamond").Length == 1, 2.1f));
        Run("wait 0.95");
        Assert.Single(Tagged("Diamond"));
        Assert.True(WaitFor(() => Tagged("Diamond").Length == 2, 2.1f));
        Assert.NotEqual(Tagged("Diamond")[0].name, Tagged("Diamond")[1].name);
    }

    [Fact]
    public void Held_buttons_and_keys_move_the_player_at_its_speed_and_it_jumps_only_from_the_ground() {
        Store.SpeedLevel = 2;
        Store.CurrentSpeedLevel = 2;
        var player = PlayOnGround();
        float x = player.transform.position.x;
        Run("down 1 btn-right", "wait 1", "up 1");
        // At speed level 2, one second of holding moves the player about 0.7 units, and 0.5 s
        // moves it about 0.36.
        Assert.InRange(player.transform.position.x - x, 0.68f, 0.73f);
        Assert.Equal("player-idle", player.GetComponent<Animator>().state);

        x = player.transform.position.x;
        Run("key A down", "wait 0.5");
        Assert.Equal("player-run", player.GetComponent<Animator>().state);
        Run("key A up");
        Assert.InRange(x - player.transform.position.x, 0.34f, 0.38f);

        x = player.transform.position.x;
        // The finger slides off btn-left half way through, which stops the movement, so only the
        // first 0.5 s counts.
        Run("down 2 btn-left", "wait 0.5", "move 2 640 700", "wait 0.5", "up 2");
        Assert.InRange(x - player.transform.position.x, 0.34f, 0.38f);

        float ground = player.transform.position.y;
        Assert.InRange(JumpRise(player), 0.45f, 0.6f);
        Assert.True(WaitFor(() => player.transform.position.y <= ground + 0.001f, 1));
        Run("wait 0.1", "tap btn-jump", "wait 0.15");
        float rising = player.GetComponent<Rigidbody2D>().velocity.y;
        Run("key W down", "key W up");
        // A second jump from the air would have raised the upward velocity; it drops instead, so W
        // did nothing.
        Assert.True(player.GetComponent<Rigidbody2D>().velocity.y < rising);
    }

    [Fact]
    public void The_jump_level_in_use_raises_the_jump() {
        Store.JumpLevel = 9;
        Store.CurrentJumpLevel = 9;
        var player = PlayOnGround();
        // At jump level 9 the rise is 0.65 to 0.75, against 0.45 to 0.6 at level 0.
        Assert.InRange(JumpRise(player), 0.65f, 0.75f);
    }

    [Fact]
    public void A_diamond_adds_1_to_11_by_height_shows_it_frees_its_spot_and_the_score_stops_at_9999() {
        var player = PlayParked();
        var pickup = Find("audio_pickup").GetComponent<AudioSource>();
        int total = 0;
        foreach (var (height, low, high) in new[] { (-0.5f, 1, 3), (0.8f, 7, 11) }) {
            var diamond = NextDiamond();
            // The character at index 7 of the diamond's name is read as the digit of the spot it
            // holds.
            int spot = diamond.name[7] - '0';
            Assert.True(CreateDiamond.Instance.GetCreatedDiamond(spot));
            // Height decides the gain: y -0.5 expects 1 to 3 and y 0.8 expects 7 to 11. The player
            // is parked again right after, so nothing else touches it.
            player.transform.position = new Vector3(1.6f, height, 0);
            diamond.transform.position = player.transform.position;
            Run("wait 0.02");
            player.transform.position = new Vector3(0, 5, 0);
            int gained = Store.Diamond - total;
            total = Store.Diamond;
            Assert.InRange(gained, low, high);
            Assert.Equal(total.ToString(), TextOf("txt_diamond"));
            Assert.Equal("+" + gained, Find("txt_anim(Clone)").GetComponent<TMPro.TextMeshPro>().text);
            // The popup is destroyed so that the next pickup's Find returns the new popup and not
            // this one.
            UnityEngine.Object.Destroy(Find("txt_anim(Clone)"));
            Assert.False(CreateDiamond.Instance.GetCreatedDiamond(spot));
            Assert.Empty(Tagged("Diamond"));
        }
        Assert.Equal(2, pickup.plays);

        Store.Diamond = 9998;
        NextDiamond().transform.position = player.transform.position;
        Run("wait 0.02");
        // 9998 plus any gain of at least 1 is held at 9999.
        Assert.Equal(9999, (int)Store.Diamond);
        Assert.Equal("9999", TextOf("txt_diamond"));
    }

    [Fact]
    public void A_falling_object_is_let_go_each_second_faster_later_and_the_collector_sends_it_back_up() {
        PlayParked();
        Run("wait 0.5");
        var first = Assert.Single(Falling());
        // The first release comes within 0.5 s with a gravity scale of 0.1, and one more follows
        // each second.
        Assert.Equal(0.1f, first.GetComponent<Rigidbody2D>().gravityScale);
        Run("wait 1");
        Assert.Equal(2, Falling().Length);
        Assert.True(WaitFor(() => first.GetComponent<Rigidbody2D>().gravityScale == 0, 3));
        // Once the collector sends it back up, the object waits again at y 1.5 with no gravity and
        // no velocity.
        Assert.Equal(1.5f, first.transform.position.y);
        Assert.Equal(Vector2.zero, first.GetComponent<Rigidbody2D>().velocity);

        Run("wait 60");
        var last = Falling().OrderByDescending(o => o.transform.position.y).First();
        // After about a minute, the newest release, which is the highest falling object, falls
        // with a gravity scale of 0.2.
        Assert.Equal(0.2f, last.GetComponent<Rigidbody2D>().gravityScale);
    }

    [Fact]
    public void From_10_and_20_seconds_birds_and_rabbits_cross_one_at_a_time_and_turn_at_the_far_side() {
        PlayParked();
        Run("wait 9.9");
        Assert.DoesNotContain(Tagged("Bird"), b => b.GetComponent<BirdMovement>().Flying);
        Run("wait 0.2");
        var bird = Assert.Single(Tagged("Bird"), b => b.GetComponent<BirdMovement>().Flying);
        float side = Math.Sign(bird.transform.position.x);
        // The rotation is 0 when the bird starts on the right and 180 when it starts on the left;
        // it ends at the mirrored x with the rotation flipped.
        Assert.Equal(side > 0 ? 0 : 180, bird.GetComponent<BirdMovement>().Rotation);
        Assert.True(WaitFor(() => !bird.GetComponent<BirdMovement>().Flying, 4));
        Assert.Equal(-side * 1.2f, bird.transform.position.x);
        Assert.Equal(side > 0 ? 180 : 0, bird.GetComponent<BirdMovement>().Rotation);

        // Rabbits start by the 20 s mark, one at a time, and cross from x 1 to -1 or back.
        Assert.True(WaitFor(() => Tagged("Rabbit").Any(r => r.GetComponent<RabbitMovement>().Moving), 10));
        var rabbit = Assert.Single(Tagged("Rabbit"), r => r.GetComponent<RabbitMovement>().Moving);
        side = Math.Sign(rabbit.transform.position.x);
        Assert.True(WaitFor(() => !rabbit.GetComponent<RabbitMovement>().Moving, 3.5f));
        Assert.Equal(-side, rabbit.transform.position.x);
        Assert.Equal(side > 0 ? 180 : 0, rabbit.GetComponent<RabbitMovement>().Rotation);
    }

    [Theory]
    [InlineData("PoolObject")]
    [InlineData("Bird")]
    [InlineData("Rabbit")]
    public void Touching_a_hazard_kills_and_game_over_follows_without_hazards_or_diamonds(string hazard) {
        var player = PlayParked();
        var death = Find("audio_death").GetComponent<AudioSource>();
        // By then the pool has sent objects back to the top into other slots than their ids'.
        Run("wait 6.5");
        Tagged(hazard).First().transform.position = player.transform.position;
        Run("wait 0.1");
        Assert.Equal("player-death", player.GetComponent<Animator>().state);
        // The hit shows within 0.1 s, but the game over screen only comes within a further 0.25 s,
        // and it replaces the game screen with every hazard and diamond gone.
        Assert.Equal(1, death.plays);
        Assert.Null(Find("gameOver"));
        Run("wait 0.25");
        Assert.NotNull(Find("gameOver"));
        Assert.Null(Find("game"));
        foreach (var tag in new[] { "PoolObject", "Bird", "Rabbit", "Diamond" }) Assert.Empty(Tagged(tag));
    }

    [Fact]
    public void Game_over_shows_and_banks_the_score_keeps_the_best_and_its_buttons_work() {
        Store.Best = 5;
        Store.UserDiamond = 10;
        PlayOnGround();
        Store.Diamond = 7;
        Die();
        Assert.Equal("7", TextOf("txt_diamond"));
        Assert.Equal("7", TextOf("txt_best"));
        // A score of 7 beats the best of 5 and adds to the banked 10, giving 17; the second run's
        // 3 leaves the best at 7 and banks 20.
        Assert.Equal(17, (int)Store.UserDiamond);
        string shared = Output(() => Run("tap btnShare"));
        Assert.Contains("/dialog/feed?", shared);
        // The share link carries the best and the score as %20-encoded text.
        Assert.Contains("MY%20BEST%20SCORE%20IS%207%20", shared);
        Assert.Contains("Score%20is%207&", shared);

        Run("tap btnPlay");
        Assert.Null(Find("gameOver"));
        Assert.Equal("0", TextOf("txt_diamond"));
        Assert.Equal(0, (int)Store.Diamond);
        Store.Diamond = 3;
        Die();
        Assert.Equal("7", TextOf("txt_best"));
        Assert.Equal(7, (int)Store.Best);
        Assert.Equal(20, (int)Store.UserDiamond);
        Run("tap btnClose");
        Assert.NotNull(Find("menu"));
    }

    [Fact]
    public void The_best_is_capped_at_9999_and_so_is_what_it_banks() {
        PlayOnGround();
        Store.Diamond = 12000;
        Die();
        // A score of 12000 is held at 9999, both for the best and for what is added to the empty
        // bank.
        Assert.Equal(9999, (int)Store.Best);
        Assert.Equal(9999, (int)Store.UserDiamond);
    }
}
