/*
 * Drives a settings panel of sprite buttons that picks one of two on-screen control layouts,
 * toggles sound and returns to the menu. Touches arrive from InputDispatcher2D through
 * ProcessInput. A BEGAN event on a button records that button and the touch id and shows the
 * tapped sprite. The matching END acts only if the same touch is released over the same button;
 * otherwise it restores the idle sprite. Layout choice and sound state live in Storage.Instance,
 * which Start and OnEnable read, so the panel reflects stored values when shown.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class SettingsController : MonoBehaviour, IInputResponder2D {
    public Collider2D btnPos1, btnPos2, btnClose, btnSound;
    
    public SpriteRenderer srPos1, srPos2, srClose, srSound;
    public Sprite pos1, pos1Tapped, pos1Disabled;
    public Sprite pos2, pos2Tapped, pos2Disabled;
    public Sprite close, closeTapped;
    public Sprite sound, soundTapped, soundMute;

    public SpriteRenderer left1, right1, jump1, left2, right2, jump2;

    public GameObject menu;
    public GameObject settings;

    /// <summary>
    /// Id of the touch that began the current press; END events from any other touch id are
    /// ignored, and -1 marks that no press is in progress.
    /// </summary>
    private int fid;
    /// <summary>
    /// Name of the button the current press began on, compared with the button under the finger at
    /// END, so a drag from one button onto another triggers neither.
    /// </summary>
    private string touchedButton = string.Empty;
    
    /// <summary>
    /// Registers for input once; only the exact string "true" shows the unmuted icon, and any other
    /// stored value shows mute.
    /// </summary>
    private void Start () {
        this.AddResponder();
        if (Storage.Instance.Sound == "true") {
            srSound.sprite = sound;
        }else{
            srSound.sprite = soundMute;
        }
    }

    public void AddResponder () {
        InputDispatcher2D.Instance.RegisterResponder( this );
    }

    public void RemoveResponder () {
        InputDispatcher2D.Instance.DeregisterResponder( this );
    }

    /// <summary>
    /// Runs each time the panel is shown, so the highlighted layout matches
    /// Storage.Instance.ButtonPosition; any value other than 1 is shown as layout 2.
    /// </summary>
    private void OnEnable () {
        if (Storage.Instance.ButtonPosition == 1) {
            SpriteActive (1);
            srPos1.sprite = pos1;
            srPos2.sprite = pos2Disabled;
        }else{
            SpriteActive (2);
            srPos2.sprite = pos2;
            srPos1.sprite = pos1Disabled;
        }
    }

    /// <summary>
    /// Shows the chosen layout's left, right and jump previews fully opaque and dims the other set
    /// to half alpha; a number other than 1 or 2 leaves every color unchanged.
    /// </summary>
    private void SpriteActive (int number) {
        if (number == 1) {
            left1.color = new Color(1f, 1f, 1f, 1f);
            right1.color = new Color(1f, 1f, 1f, 1f);
            jump1.color = new Color(1f, 1f, 1f, 1f);

            left2.color = new Color(1f, 1f, 1f, 0.5f);
            right2.color = new Color(1f, 1f, 1f, 0.5f);
            jump2.color = new Color(1f, 1f, 1f, 0.5f);
        }else if (number == 2) {
            left2.color = new Color(1f, 1f, 1f, 1f);
            right2.color = new Color(1f, 1f, 1f, 1f);
            jump2.color = new Color(1f, 1f, 1f, 1f);

            left1.color = new Color(1f, 1f, 1f, 0.5f);
            right1.color = new Color(1f, 1f, 1f, 0.5f);
            jump1.color = new Color(1f, 1f, 1f, 0.5f);
        }
    }
    
    public void ProcessInput (InputEvent2D e) {
        // BEGAN is consumed only when it lands on one of the four buttons, so touches elsewhere
        // stay available to other responders.
        if (e.state == InputEventState2D.BEGAN) {
            fid = e.id;
            
            if (e.hit == btnPos1) {
                touchedButton = "btnPos1";
                srPos1.sprite = pos1Tapped;
                e.consumed = true;
            } else if (e.hit == btnPos2) {
                touchedButton = "btnPos2";
                srPos2.sprite = pos2Tapped;
                e.consumed = true;
            } else if (e.hit == btnSound) {
                touchedButton = "btnSound";
                srSound.sprite = soundTapped;
                e.consumed = true;
            } else if (e.hit == btnClose) {
                touchedButton = "btnClose";
                srClose.sprite = closeTapped;
                e.consumed = true;
            }
        }
        else if (e.state == InputEventState2D.END) {
            if (e.id == fid) {
                // Button
                if (e.hit == btnPos1 && touchedButton == "btnPos1") {
                    SpriteActive (1);
                    srPos1.sprite = pos1;
                    srPos2.sprite = pos2Disabled;

                    Storage.Instance.ButtonPosition = 1;
                } else if (touchedButton == "btnPos1") {
                    if (Storage.Instance.ButtonPosition == 1) {
                        srPos1.sprite = pos1;
                    }else{
                        srPos1.sprite = pos1Disabled;
                    }
                }

                if (e.hit == btnPos2 && touchedButton == "btnPos2" ) {
                    SpriteActive (2);
                    srPos2.sprite = pos2;
                    srPos1.sprite = pos1Disabled;

                    Storage.Instance.ButtonPosition = 2;
                } else if (touchedButton == "btnPos2" ) {
                    if (Storage.Instance.ButtonPosition == 2) {
                        srPos2.sprite = pos2;
                    }else{
                        srPos2.sprite = pos2Disabled;
                    }
                }

                if (e.hit == btnSound && touchedButton == "btnSound") {
                    // SetSound runs before Sound is read, so the icon shows the state after the
                    // toggle.
                    Storage.Instance.SetSound();
                    
                    if (Storage.Instance.Sound == "true") {
                        srSound.sprite = sound;
                    }else{
                        srSound.sprite = soundMute;
                    }
                } else if (touchedButton == "btnSound") {
                    if (Storage.Instance.Sound == "true") {
                        srSound.sprite = sound;
                    }else{
                        srSound.sprite = soundMute;
                    }
                }

                // The close sprite is reset before the panels swap, so it is idle when settings is
                // shown again.
                if (e.hit == btnClose && touchedButton == "btnClose" ) {
                    srClose.sprite = close;
                    menu.SetActive(true);
                    settings.SetActive(false);
                } else if (touchedButton == "btnClose" ) {
                    srClose.sprite = close;
                }
                
                // Clearing the pressed button and touch id after its END prevents a later release
                // from acting on a stale press.
                touchedButton = string.Empty;
                fid = -1;
            }

            // END events are left unconsumed whether or not a button acted.
            e.consumed = false;
        }
    }
}
