/*
 * Runs a shop panel where stored diamonds buy up to nine levels each of jump and speed, alongside
 * sound toggle and close buttons. ProcessInput follows a press-and-release pattern: BEGAN records
 * the button and touch id, and END acts only when that touch is released over the same button. A
 * skill button opens a confirmation popup through OpenBuyConfirm, which stores the chosen item and
 * shows its price. Releasing on the confirm button then calls IncreaseSpeedLevel or
 * IncreaseJumpLevel and closes the popup. Levels, diamonds and the sound flag are read from and
 * written to Storage.Instance, and the bar objects mirror the current levels.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using CodeStage.AntiCheat.ObscuredTypes;

public class ShopController : MonoBehaviour, IInputResponder2D {
    public GameObject obj_shop;
    public GameObject obj_menu;
    public GameObject obj_buy_confirm;
    public TextMeshPro txt_price_buy_confirm;
    public TextMeshPro txt_title_buy_confirm;
    public TextMeshPro txt_user_coin;
    public Collider2D btnSound, btnClose;
    public Collider2D btnIncreaseSpeed, btnIncreaseJump;
    public Collider2D btnBuyConfirm;
    public SpriteRenderer srSound, srClose;
    public SpriteRenderer srIncreaseSpeed, srIncreaseJump;
    public SpriteRenderer srBuyConfirm;
    public Sprite buyConfirm, buyConfirmTapped, buyConfirmDisabled;
    public Sprite increaseJump, increaseJumpTapped;
    public Sprite increaseSpeed, increaseSpeedTapped;
    public Sprite sound, soundTapped, soundMute;
    public Sprite close, closeTapped;
    public GameObject[] jump_bars;
    public GameObject[] speed_bars;
    public AudioSource audio_successful;

    /// <summary>
    /// Price of the next level, indexed by the current level: buying from level 0 costs 50, from
    /// level 3 costs 500, and from level 8 costs 5000 to reach the top level of 9.
    /// </summary>
    private int[] skill_price = new int[9]{50, 120, 250, 500, 1000, 1500, 2000, 2500, 5000};
    
    /// <summary>
    /// selected_item is 0 for speed, 1 for jump and -1 while no confirmation popup is open; fid and
    /// touchedButton track the current press as in the settings panel.
    /// </summary>
    private int fid, selected_item = -1;
    private string touchedButton = string.Empty;
    
    private void Start () {
        this.AddResponder();
    }

    public void AddResponder () {
        InputDispatcher2D.Instance.RegisterResponder( this );
    }

    public void RemoveResponder () {
        InputDispatcher2D.Instance.DeregisterResponder( this );
    }

    /// <summary>
    /// Each time the shop opens, any leftover popup is closed, buttons for skills at level 9 are
    /// hidden and the diamond count is refreshed. Without a Storage instance, both upgrade buttons
    /// are hidden and the count shows a dash. A Sound value other than "true" or "false" leaves the
    /// sound sprite as it was.
    /// </summary>
    private void OnEnable () {
        CloseBuyConfirm();
        if (Storage.Instance) {
            if (Storage.Instance.Sound == "true") {
                srSound.sprite = sound;
            } else if (Storage.Instance.Sound == "false") {
                srSound.sprite = soundMute;
            }

            if (Storage.Instance.JumpLevel >= 9) {
                btnIncreaseJump.gameObject.SetActive(false);
            } else {
                btnIncreaseJump.gameObject.SetActive(true);   
            }

            if (Storage.Instance.SpeedLevel >= 9) {
                btnIncreaseSpeed.gameObject.SetActive(false);
            } else {
                btnIncreaseSpeed.gameObject.SetActive(true);   
            }
            txt_user_coin.text = Storage.Instance.UserDiamond.ToString();
        } else {
            btnIncreaseJump.gameObject.SetActive(false);
            btnIncreaseSpeed.gameObject.SetActive(false);
            srSound.sprite = sound;

            txt_user_coin.text = "-";
        }
        
        SetJumpBars();
        SetSpeedBars();
    }
    
    /// <summary>
    /// Plays the success sound when sound is on, charges the price of the current level, then
    /// raises the level and copies it into CurrentJumpLevel. Example: at level 2 with 400 diamonds,
    /// 250 is deducted, leaving 150, and the level becomes 3. The balance is not checked here;
    /// ProcessInput calls this only after the confirm press passed its affordability check.
    /// </summary>
    private void IncreaseJumpLevel () {
        if (Storage.Instance.Sound == "true") {
            audio_successful.Play();
        }
        
        if (Storage.Instance.JumpLevel < 9) {
            Storage.Instance.UserDiamond -= skill_price[Storage.Instance.JumpLevel];
            Storage.Instance.JumpLevel ++;
            Storage.Instance.CurrentJumpLevel = Storage.Instance.JumpLevel;
        }
        
        // At level 9 the button is hidden, since skill_price has no entry beyond index 8.
        if (Storage.Instance.JumpLevel == 9) {
            btnIncreaseJump.gameObject.SetActive(false);
        }
        txt_user_coin.text = Storage.Instance.UserDiamond.ToString();
        
        SetJumpBars();
    }
    
    /// <summary>
    /// Same steps as IncreaseJumpLevel, applied to SpeedLevel and CurrentSpeedLevel.
    /// </summary>
    private void IncreaseSpeedLevel () {
        if (Storage.Instance.Sound == "true") {
            audio_successful.Play();
        }
        
        if (Storage.Instance.SpeedLevel < 9) {
            Storage.Instance.UserDiamond -= skill_price[Storage.Instance.SpeedLevel];
            Storage.Instance.SpeedLevel ++;
            Storage.Instance.CurrentSpeedLevel = Storage.Instance.SpeedLevel;
        }
        
        if (Storage.Instance.SpeedLevel == 9) {
            btnIncreaseSpeed.gameObject.SetActive(false);
        }
        txt_user_coin.text = Storage.Instance.UserDiamond.ToString();
        
        SetSpeedBars();
    }
    
    /// <summary>
    /// Hides every jump bar, then shows the first JumpLevel of them, so level 3 lights bars 0, 1
    /// and 2.
    /// </summary>
    private void SetJumpBars () {
        foreach (GameObject bar in jump_bars) {
            bar.SetActive(false);
        }

        for (int i = 0; i < Storage.Instance.JumpLevel; i++) {
            jump_bars[i].SetActive (true);
        }
    }
    
    private void SetSpeedBars () {
        foreach (GameObject bar in speed_bars) {
            bar.SetActive(false);
        }

        for (int i = 0; i < Storage.Instance.SpeedLevel; i++) {
            speed_bars[i].SetActive (true);
        }
    }
    
    /// <summary>
    /// Fills the popup with the title and next-level price for speed (0) or jump (1), and shows the
    /// disabled confirm sprite when diamonds fall short. Example: at speed level 4 the price is
    /// 1000, so 999 diamonds shows the disabled sprite.
    /// </summary>
    private void OpenBuyConfirm (int selected_value) {
        selected_item = selected_value;
        obj_buy_confirm.SetActive(true);

        if (selected_value == 0) {
            txt_title_buy_confirm.text = "+1 SPEED";
            txt_price_buy_confirm.text = skill_price[Storage.Instance.SpeedLevel].ToString();

            if (Storage.Instance.UserDiamond < skill_price[Storage.Instance.SpeedLevel]) {
                srBuyConfirm.sprite = buyConfirmDisabled;
            } else {
                srBuyConfirm.sprite = buyConfirm;
            }
        } else if (selected_value == 1) {
            txt_title_buy_confirm.text = "+1 JUMP";
            txt_price_buy_confirm.text = skill_price[Storage.Instance.JumpLevel].ToString();

            if (Storage.Instance.UserDiamond < skill_price[Storage.Instance.JumpLevel]) {
                srBuyConfirm.sprite = buyConfirmDisabled;
            } else {
                srBuyConfirm.sprite = buyConfirm;
            }
        }
    }
    
    /// <summary>
    /// Clearing selected_item makes later confirm presses do nothing until a skill is chosen again.
    /// </summary>
    private void CloseBuyConfirm () {
        selected_item = -1;
        obj_buy_confirm.SetActive(false);
    }
    
    public void ProcessInput (InputEvent2D e) {
        // BEGAN tests the buttons in one chain, so one press records at most one button; at END
        // each button block is checked separately, but only the block matching touchedButton does
        // anything.
        if (e.state == InputEventState2D.BEGAN) {
            fid = e.id;
            
            if (e.hit == btnIncreaseJump) {
                touchedButton = "btnIncreaseJump";
                srIncreaseJump.sprite = increaseJumpTapped;
                e.consumed = true;
            } else if (e.hit == btnIncreaseSpeed) {
                touchedButton = "btnIncreaseSpeed";
                srIncreaseSpeed.sprite = increaseSpeedTapped;
                e.consumed = true;
            } else if (e.hit == btnClose) {
                touchedButton = "btnClose";
                srClose.sprite = closeTapped;
                e.consumed = true;
            } else if (e.hit == btnSound) {
                touchedButton = "btnSound";
                srSound.sprite = soundTapped;
                e.consumed = true;
            } else if (e.hit == btnBuyConfirm) {
                touchedButton = "btnBuyConfirm";

                // The tapped sprite is set only when the selected skill is affordable. END checks
                // for this sprite, so it also serves as the purchase gate.
                if (selected_item == 0) {
                    if (Storage.Instance.UserDiamond >= skill_price[Storage.Instance.SpeedLevel]) {
                        srBuyConfirm.sprite = buyConfirmTapped;
                    }
                } else if (selected_item == 1) {
                    if (Storage.Instance.UserDiamond >= skill_price[Storage.Instance.JumpLevel]) {
                        srBuyConfirm.sprite = buyConfirmTapped;
                    }
                }

                e.consumed = true;
            }
        }
        else if (e.state == InputEventState2D.END) {
            if (e.id == fid) {
                // Button
                if (e.hit == btnIncreaseJump && touchedButton == "btnIncreaseJump") {
                    srIncreaseJump.sprite = increaseJump;
                    OpenBuyConfirm(1);
                } else if (touchedButton == "btnIncreaseJump") {
                    srIncreaseJump.sprite = increaseJump;
                }

                if (e.hit == btnSound && touchedButton == "btnSound") {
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

                // Closing switches back to the menu object; an open popup is cleared by
                // CloseBuyConfirm the next time the shop is enabled.
                if (e.hit == btnClose && touchedButton == "btnClose") {
                    srClose.sprite = close;
                    obj_menu.SetActive(true);
                    obj_shop.SetActive(false);
                } else if (touchedButton == "btnClose") {
                    srClose.sprite = close;
                }

                if (e.hit == btnIncreaseSpeed && touchedButton == "btnIncreaseSpeed") {
                    srIncreaseSpeed.sprite = increaseSpeed;
                    OpenBuyConfirm(0);
                } else if (touchedButton == "btnIncreaseSpeed") {
                    srIncreaseSpeed.sprite = increaseSpeed;
                }
                
                if (e.hit == btnBuyConfirm && touchedButton == "btnBuyConfirm") {
                    // The purchase proceeds only if BEGAN showed the tapped sprite, which means a
                    // skill was selected and its price could be paid.
                    if (srBuyConfirm.sprite == buyConfirmTapped) {
                        srBuyConfirm.sprite = buyConfirm;
                        
                        if (selected_item == 0) {
                            IncreaseSpeedLevel();
                        } else if (selected_item == 1) {
                            IncreaseJumpLevel();
                        }
                        
                        CloseBuyConfirm();
                    }
                } else if (touchedButton == "btnBuyConfirm") {
                    if (srBuyConfirm.sprite == buyConfirmTapped) {
                        srBuyConfirm.sprite = buyConfirm;
                    }
                }
                
                touchedButton = string.Empty;
                fid = -1;
            }

            e.consumed = false;
        }
    }
}
