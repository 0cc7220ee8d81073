/*
 * Runs the profile panel, where the player moves the current jump and speed levels between 0 and
 * the maximums Storage holds in JumpLevel and SpeedLevel, toggles sound and closes back to the
 * menu. Touches follow a press-and-release pattern: a BEGAN event over a button marks it, and the
 * END of that same touch acts only if it lands on that button. Each plus and minus button shows a
 * disabled sprite at its limit. The tapped sprite also records that a press is allowed to change a
 * level. Bar objects mirror each current level, one active bar per level.
 */
using UnityEngine;

public class ProfileController : MonoBehaviour, IInputResponder2D
{
    #region Variables

    /// <summary>
    /// Swapped by the close button: obj_menu is activated and this panel deactivated.
    /// </summary>
    public GameObject obj_profile;
    public GameObject obj_menu;

    public Collider2D btnSound;
    public Collider2D btnClose;
    /// <summary>
    /// Plus and minus colliders for the two levels, each paired with the sr* renderer of the same
    /// name.
    /// </summary>
    public Collider2D btnIncreaseSpeed, btnIncreaseJump, btnDecreaseSpeed, btnDecreaseJump;

    public SpriteRenderer srSound;
    public SpriteRenderer srClose;
    public SpriteRenderer srIncreaseSpeed, srIncreaseJump, srDecreaseJump, srDecreaseSpeed;

    /// <summary>
    /// Enabled, tapped and disabled looks for plus and minus; comparing a renderer's current sprite
    /// with these references is how the code reads a button's state.
    /// </summary>
    public Sprite increase;
    public Sprite increaseTapped;
    public Sprite increaseDisabled;
    public Sprite decrease;
    public Sprite decreaseTapped;
    public Sprite decreaseDisabled;

    public Sprite sound;
    public Sprite soundTapped;
    public Sprite soundMute;
    public Sprite close;
    public Sprite closeTapped;

    /// <summary>
    /// Level indicators: the first CurrentJumpLevel or CurrentSpeedLevel entries are shown, so each
    /// array needs at least as many entries as that level can reach.
    /// </summary>
    public GameObject[] jump_bars;
    public GameObject[] speed_bars;

    /// <summary>
    /// Id of the touch that began the current press, -1 after it ends.
    /// </summary>
    private int fid;
    private int selected_item = -1;
    #endregion

    /// <summary>
    /// Name of the pressed button or empty; compared against the same literals in the END branch.
    /// </summary>
    string touchedButton = string.Empty;

    #region Methods

    private void Start()
    {
        AddResponder();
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
    /// Rebuilds the sound button, every level button and both bar sets from Storage each time the
    /// panel is activated.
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

            // Plus is disabled once the current level reaches the maximum; >= also covers a
            // current level above it. Example: JumpLevel 3 and CurrentJumpLevel 3 give a disabled
            // plus.
            if (Storage.Instance.CurrentJumpLevel >= Storage.Instance.JumpLevel)
            {
                srIncreaseJump.sprite = increaseDisabled;
            }
            else
            {
                srIncreaseJump.sprite = increase;
            }

            // Minus is disabled only at exactly 0, the floor the decrease methods keep.
            if (Storage.Instance.CurrentJumpLevel == 0)
            {
                srDecreaseJump.sprite = decreaseDisabled;
            }
            else
            {
                srDecreaseJump.sprite = decrease;
            }

            if (Storage.Instance.CurrentSpeedLevel >= Storage.Instance.SpeedLevel)
            {
                srIncreaseSpeed.sprite = increaseDisabled;
            }
            else
            {
                srIncreaseSpeed.sprite = increase;
            }

            if (Storage.Instance.CurrentSpeedLevel == 0)
            {
                srDecreaseSpeed.sprite = decreaseDisabled;
            }
            else
            {
                srDecreaseSpeed.sprite = decrease;
            }
        }
        else
        {
            // With no Storage instance all four level buttons are shown disabled and sound
            // unmuted.
            srIncreaseJump.sprite = increaseDisabled;
            srDecreaseJump.sprite = decreaseDisabled;
            srIncreaseSpeed.sprite = increaseDisabled;
            srDecreaseSpeed.sprite = decreaseDisabled;
            srSound.sprite = sound;
        }

        SetJumpBars();
        SetSpeedBars();
    }

    /// <summary>
    /// Raises the jump level by one, capped at JumpLevel, then fixes both buttons: plus turns
    /// disabled on reaching the cap and a disabled minus is re-enabled. Example: JumpLevel 3 and
    /// current 2 gives 3, a disabled plus, an enabled minus and three bars.
    /// </summary>
    void IncreaseJumpLevel ()
    {
        if (Storage.Instance.CurrentJumpLevel < Storage.Instance.JumpLevel)
        {
            Storage.Instance.CurrentJumpLevel++;
        }

        if (Storage.Instance.CurrentJumpLevel >= Storage.Instance.JumpLevel)
        {
            srIncreaseJump.sprite = increaseDisabled;
        }

        // Only a minus showing the disabled sprite is changed here.
        if (srDecreaseJump.sprite == decreaseDisabled)
        {
            srDecreaseJump.sprite = decrease;
        }

        SetJumpBars();
    }

    /// <summary>
    /// Mirror of IncreaseJumpLevel: lowers the level by one with a floor of 0, disables minus on
    /// reaching 0 and re-enables a disabled plus. Example: current 1 becomes 0, minus is disabled
    /// and no bars are shown.
    /// </summary>
    void DecreaseJumpLevel ()
    {
        if (Storage.Instance.CurrentJumpLevel > 0)
        {
            Storage.Instance.CurrentJumpLevel--;
        }

              if (Storage.Instance.CurrentJumpLevel == 0)
        {
            srDecreaseJump.sprite = decreaseDisabled;
        }

        if (srIncreaseJump.sprite == increaseDisabled)
        {
            srIncreaseJump.sprite = increase;
        }

        SetJumpBars();
    }

    /// <summary>
    /// Same steps as IncreaseJumpLevel, applied to CurrentSpeedLevel, SpeedLevel and the speed
    /// buttons and bars.
    /// </summary>
    void IncreaseSpeedLevel ()
    {
        if (Storage.Instance.CurrentSpeedLevel < Storage.Instance.SpeedLevel)
        {
            Storage.Instance.CurrentSpeedLevel++;
        }

        if (Storage.Instance.CurrentSpeedLevel >= Storage.Instance.SpeedLevel)
        {
            srIncreaseSpeed.sprite = increaseDisabled;
        }

        if (srDecreaseSpeed.sprite == decreaseDisabled)
        {
            srDecreaseSpeed.sprite = decrease;
        }

        SetSpeedBars();
    }

    /// <summary>
    /// Same steps as DecreaseJumpLevel for the speed level.
    /// </summary>
    void DecreaseSpeedLevel ()
    {
        if (Storage.Instance.CurrentSpeedLevel > 0)
        {
            Storage.Instance.CurrentSpeedLevel--;
        }
        
        if (Storage.Instance.CurrentSpeedLevel == 0)
        {
            srDecreaseSpeed.sprite = decreaseDisabled;
        }

        if (srIncreaseSpeed.sprite == increaseDisabled)
        {
            srIncreaseSpeed.sprite = increase;
        }

        SetSpeedBars();
    }

    /// <summary>
    /// Hides every bar, then shows indices 0 to CurrentJumpLevel - 1; level 2 leaves bars 0 and 1
    /// active and the rest hidden.
    /// </summary>
    void SetJumpBars ()
    {
        foreach (GameObject bar in jump_bars)
        {
            bar.SetActive(false);
        }
        for (int i=0; i<Storage.Instance.CurrentJumpLevel; i++)
        {
            jump_bars[i].SetActive(true);
        }
    }

    /// <summary>
    /// Same as SetJumpBars, for speed_bars and CurrentSpeedLevel.
    /// </summary>
    void SetSpeedBars ()
    {
        foreach (GameObject bar in speed_bars)
        {
            bar.SetActive(false);
        }
        for (int i=0; i<Storage.Instance.CurrentSpeedLevel; i++)
        {
            speed_bars[i].SetActive(true);
        }
    }

    public void ProcessInput(InputEvent2D e)
    {
        // Handle touch interaction
        if (e.state == InputEventState2D.BEGAN)
        {
            // Recorded for every BEGAN event, even one off the buttons, replacing any earlier
            // tracked touch.
            this.fid = e.id;

            if (e.hit == this.btnIncreaseJump)
            {
                touchedButton = "btnIncreaseJump";
                // The tapped sprite is set only when the change is allowed, so a button at its
                // limit keeps the disabled look and triggers nothing on release.
                if (Storage.Instance.CurrentJumpLevel < Storage.Instance.JumpLevel)
                {
                    srIncreaseJump.sprite = increaseTapped;
                }
                e.consumed = true;
            }
            else if (e.hit == this.btnIncreaseSpeed)
            {
                touchedButton = "btnIncreaseSpeed";
                if (Storage.Instance.CurrentSpeedLevel < Storage.Instance.SpeedLevel)
                {
                    srIncreaseSpeed.sprite = increaseTapped;
                }
                e.consumed = true;
            }
            else if (e.hit == this.btnDecreaseJump)
            {
                touchedButton = "btnDecreaseJump";
                if (Storage.Instance.CurrentJumpLevel > 0)
                {
                    srDecreaseJump.sprite = decreaseTapped;
                }
                e.consumed = true;
            }
            else if (e.hit == this.btnDecreaseSpeed)
            {
                touchedButton = "btnDecreaseSpeed";
                if (Storage.Instance.CurrentSpeedLevel > 0)
                {
                    srDecreaseSpeed.sprite = decreaseTapped;
                }
                e.consumed = true;
            }
            else if (e.hit == this.btnClose)
            {
                touchedButton = "btnClose";
                srClose.sprite = closeTapped;
                e.consumed = true;
            }
            else if (e.hit == this.btnSound)
            {
                touchedButton = "btnSound";
                srSound.sprite = soundTapped;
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
            // Other touches ending leave the current press in place.
            if (e.id == this.fid)
            {
                if (e.hit == this.btnIncreaseJump && touchedButton == "btnIncreaseJump")
                {
                    // The tapped sprite shows the press was allowed at BEGAN. The normal sprite is
                    // set before IncreaseJumpLevel so that method can still replace it with the
                    // disabled one at the cap; in the reverse order plus would look enabled at the
                    // maximum.
                    if (srIncreaseJump.sprite == increaseTapped)
                    {
                        srIncreaseJump.sprite = increase;
                        IncreaseJumpLevel();
                    }
                }
                else if (touchedButton == "btnIncreaseJump")
                {
                    // Releasing elsewhere restores the normal look only if the button showed
                    // tapped, so a disabled sprite stays as it is.
                    if (srIncreaseJump.sprite == increaseTapped)
                    {
                        srIncreaseJump.sprite = increase;
                    }
                }
                // Same pattern for minus, where DecreaseJumpLevel may switch the sprite to
                // disabled at 0.
                if (e.hit == this.btnDecreaseJump && touchedButton == "btnDecreaseJump")
                {
                    if (srDecreaseJump.sprite == decreaseTapped)
                    {
                        srDecreaseJump.sprite = decrease;
                        DecreaseJumpLevel();
                    }
                }
                else if (touchedButton == "btnDecreaseJump")
                {
                    if (srDecreaseJump.sprite == decreaseTapped)
                    {
                        srDecreaseJump.sprite = decrease;
                    }
                }
                // The speed buttons repeat the jump handling.
                if (e.hit == this.btnIncreaseSpeed && touchedButton == "btnIncreaseSpeed")
                {
                    if (srIncreaseSpeed.sprite == increaseTapped)
                    {
                        srIncreaseSpeed.sprite = increase;
                        IncreaseSpeedLevel();
                    }
                }
                else if (touchedButton == "btnIncreaseSpeed")
                {
                    if (srIncreaseSpeed.sprite == increaseTapped)
                    {
                        srIncreaseSpeed.sprite = increase;
                    }
                }
                if (e.hit == this.btnDecreaseSpeed && touchedButton == "btnDecreaseSpeed")
                {
                    if (srDecreaseSpeed.sprite == decreaseTapped)
                    {
                        srDecreaseSpeed.sprite = decrease;
                        DecreaseSpeedLevel();
                    }
                }
                else if (touchedButton == "btnDecreaseSpeed")
                {
                    if (srDecreaseSpeed.sprite == decreaseTapped)
                    {
                        srDecreaseSpeed.sprite = decrease;
                    }
                }
                // The toggle is applied before the new value is read; anything other than "true"
                // shows the muted sprite.
                if (e.hit == this.btnSound && touchedButton == "btnSound")
                {          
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
                    if (Storage.Instance.Sound == "true")
                    {
                        srSound.sprite = sound;
                    }
                    else
                    {
                        srSound.sprite = soundMute;
                    }
                }
                // Closing activates obj_menu before deactivating this panel.
                if (e.hit == this.btnClose && touchedButton == "btnClose")
                {
                    srClose.sprite = close;
                    obj_menu.SetActive(true);
                    obj_profile.SetActive(false);
                }
                else if (touchedButton == "btnClose")
                {
                    srClose.sprite = close;
                }
                // Ending the press clears the button name and the tracked id.
                touchedButton = string.Empty;
                this.fid = -1;
            }
            // Every END event leaves consumed false, whether or not it belongs to the tracked
            // touch.
            e.consumed = false;
        }
    }
    #endregion
}
