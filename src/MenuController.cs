/*
 * Drives the main menu's sprite buttons from touch events delivered by InputDispatcher2D. A press
 * on a button collider swaps in its tapped sprite and records which button and which touch id were
 * pressed. When that same touch is released, the button's action runs, or, if the finger ended
 * elsewhere, the normal sprite is simply restored. The actions start the game, toggle sound
 * through Storage, quit, or open the settings, shop or profile panel while hiding the menu. The
 * sound button's sprite follows Storage.Instance.Sound, the string "true" or "false", on enable,
 * shortly after Start and after each toggle.
 */
using UnityEngine;

public class MenuController : MonoBehaviour, IInputResponder2D
{
    #region Variables
    
    /// <summary>
    /// Matched by reference against each input event's hit collider; each collider pairs with the
    /// sr* renderer of the same suffix, whose sprite is swapped on press and release.
    /// </summary>
    public Collider2D btnPlay;
    public Collider2D btnClose;
    public Collider2D btnSound;
    public Collider2D btnSettings;
    public Collider2D btnShop;
    public Collider2D btnProfile;

    public SpriteRenderer srPlay;
    public SpriteRenderer srClose;
    public SpriteRenderer srSound;
    public SpriteRenderer srSettings;
    public SpriteRenderer srShop;
    public SpriteRenderer srProfile;

    /// <summary>
    /// Normal and tapped sprite pairs per button; the sound button has a third, muted sprite that
    /// is shown when Storage reports sound as off.
    /// </summary>
    public Sprite profile;
    public Sprite profileTapped;
    public Sprite shop;
    public Sprite shopTapped;
    public Sprite play;
    public Sprite playTapped;
    public Sprite close;
    public Sprite closeTapped;
    public Sprite sound;
    public Sprite soundTapped;
    public Sprite soundMute;
    public Sprite settings;
    public Sprite settingsTapped;

    /// <summary>
    /// Targets of the button actions; menu is deactivated whenever the game or one of the other
    /// panels is activated.
    /// </summary>
    public GameObject menu;
    public GameObject game;
    public GameObject settingsMenu;
    public GameObject shopMenu;
    public GameObject profileMenu;

    /// <summary>
    /// Id of the touch that began the current press, reset to -1 when that touch ends; only END
    /// events carrying this id are acted on.
    /// </summary>
    private int fid;
    #endregion

    /// <summary>
    /// Name of the button pressed by the tracked touch, or empty when none; the END branch compares
    /// it with the same string literals, so both places must spell each name identically.
    /// </summary>
    string touchedButton = string.Empty; 

    #region Methods

    private void Start()
    {
        // Registration happens once here; nothing in this class calls RemoveResponder.
        AddResponder();

        // Invoke finds the method by this string, so it must keep matching SoundSprite's name; the
        // sound sprite is applied again 0.1 seconds after Start.
        Invoke("SoundSprite", 0.1f);
    }

    /// <summary>
    /// Picks the sound sprite from Storage: "true" shows sound and "false" shows soundMute. Any
    /// other value leaves the current sprite, and with no Storage instance the unmuted sprite is
    /// used.
    /// </summary>
    void SoundSprite ()
    {
        if (Storage.Instance)
        {
            if (Storage.Instance.Sound == "true")
            {
                srSound.sprite = sound;
            }
            else if (Storage.Instance.Sound == "false")
            {
                srSound.sprite = soundMute;
            }
        }
        else
        {
            srSound.sprite = sound;
        }
    }

    public void AddResponder()
    {
        InputDispatcher2D.Instance.RegisterResponder(this);
    }

    public void RemoveResponder()
    {
        InputDispatcher2D.Instance.DeregisterResponder(this);
    }

    /// <summary>
    /// Repeats SoundSprite's choice each time the menu is activated, for example when a panel's
    /// close button re-enables it.
    /// </summary>
    private void OnEnable()
    {
        if (Storage.Instance)
        {
            if (Storage.Instance.Sound == "true")
            {
                srSound.sprite = sound;
            }
            else if (Storage.Instance.Sound == "false")
            {
                srSound.sprite = soundMute;
            }
        }
        else
        {
            srSound.sprite = sound;
        }
    }

    public void ProcessInput(InputEvent2D e)
    {
        // Handle touch interaction
        if (e.state == InputEventState2D.BEGAN)
        {
            // The id is taken from every BEGAN event, even one that hits no button, so a newer
            // touch replaces the tracked one.
            this.fid = e.id;

            // The colliders are tested in this order and at most one button is marked; the event
            // is consumed only when a button was hit.
            if (e.hit == this.btnPlay)
            {
                touchedButton = "btnPlay";
                srPlay.sprite = playTapped;
                e.consumed = true;
            }
            else if (e.hit == this.btnSound)
            {
                touchedButton = "btnSound";
                srSound.sprite = soundTapped;
                e.consumed = true;
            }
            else if (e.hit == this.btnClose)
            {
                touchedButton = "btnClose";
                srClose.sprite = closeTapped;
                e.consumed = true;
            }
            else if (e.hit == this.btnSettings)
            {
                touchedButton = "btnSettings";
                srSettings.sprite = settingsTapped;
                e.consumed = true;
            }
            else if (e.hit == this.btnShop)
            {
                touchedButton = "btnShop";
                srShop.sprite = shopTapped;
                e.consumed = true;
            }
            else if (e.hit == this.btnProfile)
            {
                touchedButton = "btnProfile";
                srProfile.sprite = profileTapped;
                e.consumed = true;
            }
        }
        else if (e.state == InputEventState2D.UPDATE)
        {
            if (e.id == this.fid)
            {
            }
        }
        else if (e.state == InputEventState2D.END)
        {
            // Touches other than the tracked one are ignored, so they leave a press in progress.
            if (e.id == this.fid)
            {
                // An action fires only when the touch ends over the collider it began on; ending
                // anywhere else just restores the normal sprite. Example: press play, slide onto
                // shop and lift: play's sprite resets and nothing opens.
                if (e.hit == this.btnPlay && touchedButton == "btnPlay")
                {
                    srPlay.sprite = play;
                    game.SetActive(true);
                    menu.SetActive(false);
                }
                else if (touchedButton == "btnPlay")
                {
                    srPlay.sprite = play;
                }
                if (e.hit == this.btnSound && touchedButton == "btnSound")
                {
                    // SetSound runs before Sound is read, so the sprite shows the toggled value;
                    // here any value other than "true" counts as muted.
                    Storage.Instance.SetSound();
                    if (Storage.Instance.Sound == "true")
                    {
                        srSound.sprite = sound;
                    }
                    else
                    {
                        srSound.sprite = soundMute;
                    }
                }
                else if (touchedButton == "btnSound")
                {
                    // Releasing off the sound button rebuilds the sprite from Storage instead of
                    // restoring one fixed sprite, because its resting look depends on the mute
                    // state.
                    if (Storage.Instance.Sound == "true")
                    {
                        srSound.sprite = sound;
                    }
                    else
                    {
                        srSound.sprite = soundMute;
                    }
                }
                if (e.hit == this.btnClose && touchedButton == "btnClose")
                {
                    srClose.sprite = close;
                    // Application.Quit closes a built player and has no effect inside the Unity
                    // editor.
                    Application.Quit();
                }
                else if (touchedButton == "btnClose")
                {
                    srClose.sprite = close;
                }
                if (e.hit == this.btnSettings && touchedButton == "btnSettings")
                {
                    srSettings.sprite = settings;
                    settingsMenu.SetActive(true);
                    menu.SetActive(false);
                }
                else if (touchedButton == "btnSettings")
                {
                    srSettings.sprite = settings;
                }
                if (e.hit == this.btnShop && touchedButton == "btnShop")
                {
                    srShop.sprite = shop;
                    shopMenu.SetActive(true);
                    menu.SetActive(false);
                }
                else if (touchedButton == "btnShop")
                {
                    srShop.sprite = shop;
                }
                if (e.hit == this.btnProfile && touchedButton == "btnProfile")
                {
                    srProfile.sprite = profile;
                    profileMenu.SetActive(true);
                    menu.SetActive(false);
                }
                else if (touchedButton == "btnProfile")
                {
                    srProfile.sprite = profile;
                }
                // Clearing both fields ends the press.
                touchedButton = string.Empty;
                this.fid = -1;
            }
            // Every END event leaves consumed false, tracked or not, while BEGAN consumes only
            // presses on buttons.
            e.consumed = false;
        }
    }
    #endregion
}
