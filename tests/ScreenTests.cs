/*
 * Taps through the menu and its screens and checks what each screen shows and writes to storage.
 * This covers the sound setting, the button layout, shop purchases and their prices, the profile's
 * levels in use, and quitting. The last test checks that stored values come back after a restart.
 */
using System;
using System.IO;
using Example;
using UnityEngine;
using Xunit;

/// <summary>
/// The menu, settings, shop, profile and the progress they keep.
/// </summary>
public class ScreenTests : GameTest
{
    [Fact]
    public void Start_shows_only_the_menu_with_the_sound_icon_read_from_storage() {
        // An empty store shows the sound icon; a stored "false" read at the restart shows the
        // muted one.
        Assert.Equal("sound", SpriteOf("btnSound"));
        PlayerPrefs.SetString("Sound", "false");
        Restart();
        Assert.NotNull(Find("menu"));
        foreach (var screen in new[] { "settings", "shop", "profile", "game", "gameOver" }) Assert.Null(Find(screen));
        Assert.Equal("soundMute", SpriteOf("btnSound"));
    }

    [Fact]
    public void Sound_button_on_every_screen_flips_the_setting_and_its_icon() {
        string expected = "true";
        void Flip() {
            Run("tap btnSound");
            // Each tap flips the stored string between "true" and "false" and the icon with it;
            // this is tried on the menu, on each sub-screen and on game over.
            expected = expected == "true" ? "false" : "true";
            Assert.Equal(expected, (string)Store.Sound);
            Assert.Equal(expected == "true" ? "sound" : "soundMute", SpriteOf("btnSound"));
        }
        Flip();
        foreach (var screen in new[] { "btnSettings", "btnShop", "btnProfile" }) {
            Run("tap " + screen);
            Flip();
            Run("tap btnClose");
        }
        PlayOnGround();
        Die();
        Flip();
    }

    [Fact]
    public void Jump_death_and_purchase_sounds_play_only_while_sound_is_on() {
        Store.UserDiamond = 100;
        Run("tap btnSound", "tap btnShop", "tap btnIncreaseJump", "tap btnBuyConfirm");
        Assert.Equal(1, (int)Store.JumpLevel);
        // With sound off, the purchase still goes through but its sound does not play.
        Assert.Equal(0, Plays("audio_successful"));
        Run("tap btnClose");
        var player = PlayOnGround();
        var jump = Find("audio_jump").GetComponent<AudioSource>();
        var death = Find("audio_death").GetComponent<AudioSource>();
        JumpRise(player);
        Die();
        Assert.Equal(0, jump.plays);
        Assert.Equal(0, death.plays);
        // Turning sound back on from the game over screen makes the next jump and death each play
        // once.
        Run("tap btnSound", "tap btnPlay", "wait 0.2");
        JumpRise(player);
        Die();
        Assert.Equal(1, jump.plays);
        Assert.Equal(1, death.plays);
    }

    [Fact]
    public void Settings_choose_the_layout_that_places_the_game_buttons() {
        Run("tap btnSettings");
        Assert.Equal("pos1Disabled", SpriteOf("btnPos1"));
        // Layout 2 is the default: layout 1's option shows the disabled sprite and its preview
        // sits at half alpha.
        Assert.Equal(0.5f, Find("left1").GetComponent<SpriteRenderer>().color.a);
        Run("tap btnPos1");
        Assert.Equal(1, (int)Store.ButtonPosition);
        Assert.Equal("pos1", SpriteOf("btnPos1"));
        Assert.Equal("pos2Disabled", SpriteOf("btnPos2"));
        Assert.Equal(1f, Find("left1").GetComponent<SpriteRenderer>().color.a);
        Assert.Equal(0.5f, Find("jump2").GetComponent<SpriteRenderer>().color.a);
        Run("tap btnClose", "tap btnPlay");
        // Layout 1 puts left and right at x 0.2 and 0.5 and jump at -0.5; layout 2 mirrors these
        // to -0.5, -0.2 and 0.5, all at y -1.08.
        Assert.Equal(new Vector3(0.2f, -1.08f, -4f), Find("btn-left").transform.position);
        Assert.Equal(new Vector3(0.5f, -1.08f, -4f), Find("btn-right").transform.position);
        Assert.Equal(new Vector3(-0.5f, -1.08f, -4f), Find("btn-jump").transform.position);
    }

    [Fact]
    public void Layout_2_is_the_default_and_mirrors_the_buttons() {
        Run("tap btnPlay");
        Assert.Equal(new Vector3(-0.5f, -1.08f, -4f), Find("btn-left").transform.position);
        Assert.Equal(new Vector3(-0.2f, -1.08f, -4f), Find("btn-right").transform.position);
        Assert.Equal(new Vector3(0.5f, -1.08f, -4f), Find("btn-jump").transform.position);
    }

    [Fact]
    public void Shop_sells_the_next_level_only_when_the_banked_diamonds_cover_its_price() {
        Store.UserDiamond = 170;
        Run("tap btnShop", "tap btnIncreaseSpeed");
        Assert.Equal("+1 SPEED", TextOf("txt_title_buy_confirm"));
        Assert.Equal("50", TextOf("txt_price_buy_confirm"));
        Run("tap btnBuyConfirm");
        Assert.Null(Find("buyConfirmDialog"));
        Assert.Equal(1, (int)Store.SpeedLevel);
        Assert.Equal(1, (int)Store.CurrentSpeedLevel);
        // 170 less the 50 for speed level 1 leaves 120; the bars are numbered from 0, so level 1
        // shows only speed_bars0.
        Assert.Equal("120", TextOf("txt_user_coin"));
        Assert.NotNull(Find("speed_bars0"));
        Assert.Null(Find("speed_bars1"));
        Assert.Equal(1, Plays("audio_successful"));

        Run("tap btnIncreaseJump", "tap btnBuyConfirm", "tap btnIncreaseSpeed");
        Assert.Equal("120", TextOf("txt_price_buy_confirm"));
        // Jump level 1 takes another 50, leaving 70, which is under the 120 for speed level 2, so
        // confirm is disabled and does nothing.
        Assert.Equal("buyConfirmDisabled", SpriteOf("btnBuyConfirm"));
        Run("tap btnBuyConfirm");
        Assert.NotNull(Find("buyConfirmDialog"));
        Assert.Equal(1, (int)Store.SpeedLevel);
        Assert.Equal(70, (int)Store.UserDiamond);
        Run("tap btnClose");
        Assert.NotNull(Find("menu"));
    }

    [Fact]
    public void Shop_prices_run_through_nine_levels_and_the_ninth_hides_the_button() {
        // 12920 is the sum of the nine prices below, so buying all nine leaves exactly 0.
        Store.UserDiamond = 12920;
        Run("tap btnShop");
        var prices = new string[9];
        for (int i = 0; i < 9; i++) {
            Run("tap btnIncreaseJump");
            prices[i] = TextOf("txt_price_buy_confirm");
            Run("tap btnBuyConfirm");
        }
        Assert.Equal(new[] { "50", "120", "250", "500", "1000", "1500", "2000", "2500", "5000" }, prices);
        Assert.Equal(9, (int)Store.JumpLevel);
        Assert.Equal(0, (int)Store.UserDiamond);
        // The ninth purchase hides the jump button, which stays hidden when the shop is reopened,
        // while the speed button remains.
        Assert.Null(Find("btnIncreaseJump"));
        Assert.NotNull(Find("jump_bars8"));
        Run("tap btnClose", "tap btnShop");
        Assert.Null(Find("btnIncreaseJump"));
        Assert.NotNull(Find("btnIncreaseSpeed"));
    }

    [Fact]
    public void Profile_steps_the_levels_in_use_between_0_and_the_bought_level() {
        Store.JumpLevel = 2;
        Store.CurrentJumpLevel = 2;
        Store.SpeedLevel = 1;
        Run("tap btnProfile");
        Assert.NotNull(Find("jump_bars1"));
        // The level in use can't rise past the bought level of 2, and tapping the disabled button
        // leaves it unchanged.
        Assert.Equal("increaseDisabled", SpriteOf("btnIncreaseJump"));
        Run("tap btnIncreaseJump");
        Assert.Equal(2, (int)Store.CurrentJumpLevel);
        Run("tap btnDecreaseJump");
        Assert.Equal(1, (int)Store.CurrentJumpLevel);
        Assert.NotNull(Find("jump_bars0"));
        Assert.Null(Find("jump_bars1"));
        Run("tap btnDecreaseJump", "tap btnDecreaseJump");
        // Decreasing stops at 0 and disables the button.
        Assert.Equal(0, (int)Store.CurrentJumpLevel);
        Assert.Equal("decreaseDisabled", SpriteOf("btnDecreaseJump"));
        Run("tap btnIncreaseSpeed", "tap btnIncreaseSpeed");
        // Speed was bought only to level 1, so two increases leave the level in use at 1 and the
        // bought level unchanged.
        Assert.Equal(1, (int)Store.CurrentSpeedLevel);
        Assert.Equal(1, (int)Store.SpeedLevel);
        Run("tap btnClose");
        Assert.NotNull(Find("menu"));
    }

    [Fact]
    public void Close_on_the_menu_quits_and_the_example_ends() {
        Engine.Reset();
        // Main reads its commands from standard input; after btnClose quits, nothing printed names
        // btnPlay.
        Console.SetIn(new StringReader("tap btnClose\nshow\n"));
        string output = Output(Program.Main);
        Assert.True(Engine.QuitRequested);
        Assert.DoesNotContain("btnPlay", output);
    }

    [Fact]
    public void Sound_layout_best_banked_diamonds_and_levels_survive_a_new_start() {
        Store.UserDiamond = 100;
        Store.Best = 42;
        Run("tap btnSound", "tap btnSettings", "tap btnPos1", "tap btnClose");
        Run("tap btnShop", "tap btnIncreaseJump", "tap btnBuyConfirm", "tap btnClose");
        Run("tap btnProfile", "tap btnDecreaseJump", "tap btnClose");
        Restart();
        Assert.Equal("false", (string)Store.Sound);
        Assert.Equal("soundMute", SpriteOf("btnSound"));
        Assert.Equal(1, (int)Store.ButtonPosition);
        Assert.Equal(42, (int)Store.Best);
        // 100 less the 50 for jump level 1 leaves 50. The profile then lowered the level in use to
        // 0, and all of these values survive the restart.
        Assert.Equal(50, (int)Store.UserDiamond);
        Assert.Equal(1, (int)Store.JumpLevel);
        Assert.Equal(0, (int)Store.CurrentJumpLevel);
    }
}
