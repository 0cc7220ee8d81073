using UnityEngine;
using GoogleMobileAds.Api;
using TMPro;
using CodeStage.AntiCheat.ObscuredTypes;


public class GameOverController : MonoBehaviour, IInputResponder2D {

    public Collider2D btnPlay;
    public Collider2D btnClose;
    public Collider2D btnSound;
    public Collider2D btnShare;
    public SpriteRenderer srPlay;
    public SpriteRenderer srClose;
    public SpriteRenderer srSound;
    public SpriteRenderer srShare;
    public Sprite play;
    public Sprite playTapped;
    public Sprite close;
    public Sprite closeTapped;
    public Sprite sound;
    public Sprite soundTapped;
    public Sprite soundMute;
    public Sprite share;
    public Sprite shareTapped;
    public GameObject gameOver;
    public GameObject menu;
    public GameObject game;
    public TextMeshPro txt_diamond;
    public TextMeshPro txt_best;

    private string touchedButton = string.Empty;
    private int fid;

    private InterstitialAd interstitial;

    void Awake ()
    {
        string interstitialAd_ID = "YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID";
        // The ad is created once here and destroyed with the screen, so a game over can show the
        // ad that an earlier one loaded.
        interstitial = new GoogleMobileAds.Api.InterstitialAd(interstitialAd_ID);
    }

    void Start () {

        AddResponder();
	}

    void OnEnable () {

        if (Storage.Instance.Sound == "true")
        {
            srSound.sprite = sound;
        }
        else
        {
            srSound.sprite = soundMute;
        }

        txt_diamond.text = "" + Storage.Instance.Diamond;

        // Best is updated before adding to UserDiamond, so a score capped here is also the amount
        // added.
        if(Storage.Instance.Diamond > Storage.Instance.Best)
        {
            Storage.Instance.Best = Storage.Instance.Diamond;

            //Store variable is limited to 9999 to not end up as negative numbers when calculating.
            if (Storage.Instance.Best > 9999)
            {
                Storage.Instance.Best = 9999;
                Storage.Instance.Diamond = 9999;
            }
        }

        // Runs on every enable, so the round score is added once per game-over screen shown.
        Storage.Instance.UserDiamond += Storage.Instance.Diamond;

        txt_best.text = "" + Storage.Instance.Best;

        //Shows the ad on game over, then loads the next one.
        AdRequest request = new AdRequest.Builder().Build();

        // LoadAd works asynchronously, so the check comes before the request: the ad shows once an
        // earlier load has finished.
        if (this.interstitial.IsLoaded())
        {
            this.interstitial.Show();
        }

        this.interstitial.LoadAd(request);
    }

    void OnDisable()
    {
        // Resets the round score after it has been shown and banked, ready for the next game.
        Storage.Instance.Diamond = 0;
    }

    void OnDestroy()
    {
        this.interstitial.Destroy();
    }

    public void AddResponder()
    {
        InputDispatcher2D.Instance.RegisterResponder(this);
    }

    public void RemoveResponder()
    {
        InputDispatcher2D.Instance.DeregisterResponder(this);
    }

    public void ProcessInput(InputEvent2D e)
    {
        if (e.state == InputEventState2D.BEGAN)
        { 
            // Remember which touch pressed a button; only the same touch's END may activate it.
            fid = e.id;

            //Changes sprite on tapped buttons to a darker sprite.
            if(e.hit == btnPlay)
            {
                touchedButton = "btnPlay";
				srPlay.sprite= playTapped;
				e.consumed=true;
            }
			else if (e.hit == btnSound) {
				touchedButton = "btnSound";
				srSound.sprite= soundTapped;
				e.consumed=true;
			}
			else if (e.hit == btnClose) {
				touchedButton = "btnClose";
				srClose.sprite= closeTapped;
				e.consumed=true;
			}
            else if (e.hit == btnShare)
            {
                touchedButton = "btnShare";
                srShare.sprite = shareTapped;
                e.consumed = true;
            }
		}
        else if (e.state == InputEventState2D.END)
        {
            // Only the pressing touch's END restores the buttons and clears the pressed state.
            if(e.id == fid)
            {
                //Reels the touchedButton for resetting and belongs to the buttons scripted sprite, so the finger doesn't have to touch the same sprite for the game to load the function.
                //Fx. User presses play, slides to sound and lets go. Then nothing should happen.

				if(e.hit == btnPlay && touchedButton =="btnPlay")
				{
					srPlay.sprite= play;
					game.SetActive(true);
					gameOver.SetActive(false);
				}
				else if(touchedButton == "btnPlay")
				{
					srPlay.sprite = play;
				}
             

				if(e.hit == btnSound && touchedButton == "btnSound")
				{
                    // The sound sprite is chosen again after toggling, so it shows the new setting
                    // instead of the tapped sprite.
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
				else if(touchedButton == "btnSound")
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
               

				if(e.hit == btnClose && touchedButton == "btnClose")
				{
					srClose.sprite= close;
					menu.SetActive(true);
					gameOver.SetActive(false);
				}
				else if(touchedButton=="btnClose")
				{
					srClose.sprite= close;
				}

                if (e.hit == btnShare && touchedButton == "btnShare")
                {
                    srShare.sprite = share;
                    FacebookShare.Instance.ShareScoreOnFB();
                }
                else if (touchedButton == "btnShare")
                {
                    srShare.sprite = share;
                }
                touchedButton = string.Empty;
                fid = -1;
            }
            // Leaves END unconsumed so other responders also see the release.
            e.consumed = false;
        }
    }
}
