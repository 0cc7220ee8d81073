/*
 * Builds a Facebook feed-dialog URL from public fields and opens it in the browser. Every
 * ShareScoreOnFB call overwrites Picture, Caption and Name with the stored best and current
 * diamond counts, so values set on the component for them are replaced.
 */
using UnityEngine;

public class FacebookShare : MonoBehaviour {
    private static FacebookShare instance;

    public string AppID = "YOUR_FACEBOOK_APP_ID";
    public string Link = "https://play.google.com/store/apps/details?id=com.example.game";
    public string Picture = "image"; 
    public string Name = "Tiny Man 2 - My New Score is ";
    public string Caption = "I just got +99 diamonds friends! Can you beat it?";     
    public string Description = "Just enjoy! Challenge yourself or share with friends.";     

    void Awake () {
	    if(instance == null)
        {
            instance = this;
        }
	}

    public static FacebookShare Instance
    {
        get { return instance; }
    }

    public void ShareScoreOnFB()
    {
        //Opens a browser for the user to share his score on Facebook. It's done via typing in a url.
        Picture = "https://images.example/share.png";

        Caption = "MY BEST SCORE IS " + Storage.Instance.Best +" DIAMONDS FRIENDS! CAN YOU BEAT IT?";

        Name = "Tiny Man 2 - My New Score is " + Storage.Instance.Diamond;

        // Name, Caption and Description go through ReplaceSpace, while AppID, Link and Picture are
        // inserted as they are.
        Application.OpenURL("https://www.facebook.com/dialog/feed?app_id=" + AppID + "&link=" + Link + "&picture=" + Picture + "&name=" + ReplaceSpace(Name) + "&caption=" + ReplaceSpace(Caption) + "&description=" + ReplaceSpace(Description) + "&redirect_uri=https://facebook.com/");
    }

    string ReplaceSpace (string val) {
        // Only spaces are replaced, each by %20.
        return val.Replace(" ", "%20");
    }
}
