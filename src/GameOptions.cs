/*
 * Holds the player settings for music, button sound, haptics and notifications in a lazily created
 * singleton. The constructor loads them once: music, sound and haptics from CPlayerPrefs with true
 * as the default, and notifications from the platform API. Each setter ignores an unchanged value
 * and otherwise writes the new one back to the same store.
 */
using UnityEngine;

public class GameOptions
{
    private static GameOptions instance = null;
    private bool _isBgMusicOn;
    private bool _isBtnSoundOn;
    private bool isNotificationOn;
    private bool _isHapticOn;

    public static GameOptions Instance
    {
        get
        {
            if (instance == null)
                instance = new GameOptions();
            return instance;
        }
    }

    public bool IsBgMusicOn
    {
        get
        {
            return _isBgMusicOn;
        }
        set
        {
            // Returning on an unchanged value avoids a needless write to CPlayerPrefs.
            if (this._isBgMusicOn == value)
                return;
            this._isBgMusicOn = value;
            CPlayerPrefs.SetBool("options_bg_muisc_on", this._isBgMusicOn);
        }
    }

    public bool IsBtnSoundOn
    {
        get
        {
            return this._isBtnSoundOn;
        }
        set
        {
            if (this._isBtnSoundOn == value)
                return;
            this._isBtnSoundOn = value;
            CPlayerPrefs.SetBool("options_button_sound_on", this._isBtnSoundOn);
        }
    }

    public void ToggleSound()
    {
        // Each flag flips on its own, so with music on and button sound off, the call turns music
        // off and sound on.
        this.IsBgMusicOn = !this._isBgMusicOn;
        this.IsBtnSoundOn = !this._isBtnSoundOn;
    }

    public bool IsNotificationOn
    {
        get
        {
            return this.isNotificationOn;
        }
        set
        {
            if (this.isNotificationOn == value)
                return;
            this.isNotificationOn = value;
            // Notification state is kept by the platform layer, not in CPlayerPrefs.
            Reg.PlatformAPI.SetIsNotificationOn(this.isNotificationOn);
        }
    }

    public bool IsHapticOn
    {
        get
        {
            return this._isHapticOn;
        }
        set
        {
            if (this._isHapticOn == value)
                return;
            this._isHapticOn = value;
            CPlayerPrefs.SetBool("options_haptic_on", this._isHapticOn);
        }
    }

    private GameOptions()
    {
        this._isBgMusicOn = CPlayerPrefs.GetBool("options_bg_muisc_on", true);
        this._isBtnSoundOn = CPlayerPrefs.GetBool("options_button_sound_on", true);
        this._isHapticOn = CPlayerPrefs.GetBool("options_haptic_on", true);
        this.isNotificationOn = Reg.PlatformAPI.IsNotificationOn();
    }
}
