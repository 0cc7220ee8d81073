using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Settings and progress. Loaded from PlayerPrefs in Awake, and each kept value is saved when it is
/// set; Diamond, the score of the run in progress, is not kept.
/// </summary>
public class Storage : MonoBehaviour
{
    private static Storage instance;

    private ObscuredString sound;
    private ObscuredInt button_position;
    private ObscuredInt best;
    private ObscuredInt user_diamond;
    private ObscuredInt jump_level, speed_level;
    private ObscuredInt current_jump_level, current_speed_level;

    void Awake ()
    {
        if (instance == null)
        {
            instance = this;
        }

        sound = PlayerPrefs.GetString("Sound", "true");
        // Layout 2 is the one the callers fall back to.
        button_position = PlayerPrefs.GetInt("ButtonPosition", 2);
        best = PlayerPrefs.GetInt("Best", 0);
        user_diamond = PlayerPrefs.GetInt("UserDiamond", 0);
        jump_level = PlayerPrefs.GetInt("JumpLevel", 0);
        speed_level = PlayerPrefs.GetInt("SpeedLevel", 0);
        current_jump_level = PlayerPrefs.GetInt("CurrentJumpLevel", 0);
        current_speed_level = PlayerPrefs.GetInt("CurrentSpeedLevel", 0);
    }

    public static Storage Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// "true" or "false".
    /// </summary>
    public ObscuredString Sound
    {
        get { return sound; }
    }

    public void SetSound ()
    {
        sound = sound == "true" ? "false" : "true";
        PlayerPrefs.SetString("Sound", sound);
    }

    /// <summary>
    /// Control layout, 1 or 2.
    /// </summary>
    public ObscuredInt ButtonPosition
    {
        get { return button_position; }
        set { button_position = value; PlayerPrefs.SetInt("ButtonPosition", value); }
    }

    public ObscuredInt Diamond { get; set; }

    public ObscuredInt Best
    {
        get { return best; }
        set { best = value; PlayerPrefs.SetInt("Best", value); }
    }

    /// <summary>
    /// Diamonds banked for the shop.
    /// </summary>
    public ObscuredInt UserDiamond
    {
        get { return user_diamond; }
        set { user_diamond = value; PlayerPrefs.SetInt("UserDiamond", value); }
    }

    /// <summary>
    /// Bought levels, 0 to 9.
    /// </summary>
    public ObscuredInt JumpLevel
    {
        get { return jump_level; }
        set { jump_level = value; PlayerPrefs.SetInt("JumpLevel", value); }
    }

    public ObscuredInt SpeedLevel
    {
        get { return speed_level; }
        set { speed_level = value; PlayerPrefs.SetInt("SpeedLevel", value); }
    }

    /// <summary>
    /// Levels in use, 0 to the bought level.
    /// </summary>
    public ObscuredInt CurrentJumpLevel
    {
        get { return current_jump_level; }
        set { current_jump_level = value; PlayerPrefs.SetInt("CurrentJumpLevel", value); }
    }

    public ObscuredInt CurrentSpeedLevel
    {
        get { return current_speed_level; }
        set { current_speed_level = value; PlayerPrefs.SetInt("CurrentSpeedLevel", value); }
    }
}
