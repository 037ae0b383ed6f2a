/*
 * Short calls for the game's sounds, played through AudioManager. Effects load their clip from
 * Resources/Sound, named by SoundConstants, and are skipped while button sound is switched off in
 * GameOptions. The two background tracks play only while background music is on; starting one
 * stops the other, and StopBackgound stops both.
 */
public static class SoundHelper
{
    private const string SoundPath = "Sound/";

    public static void Button()
    {
        PlayEffect(SoundConstants.BUTTON);
    }

    public static void Collect()
    {
        PlayEffect(SoundConstants.DIAMANDCOLLECT);
    }

    public static void PressLetter()
    {
        PlayEffect(SoundConstants.LINK);
    }

    public static void Shuffle()
    {
        PlayEffect(SoundConstants.SHUFFLE);
    }

    public static void CorrectWord()
    {
        PlayEffect(string.Format(SoundConstants.CORRECT, 1));
    }

    public static void DialogAppear()
    {
        PlayEffect(SoundConstants.OPEN);
    }

    public static void Illegal()
    {
        PlayEffect(SoundConstants.ERROR);
    }

    public static void Win()
    {
        PlayEffect(SoundConstants.CLEAR);
    }

    public static void StartWordBackground()
    {
        if (!GameOptions.Instance.IsBgMusicOn)
        {
            return;
        }
        AudioManager.Instance.StopMergeBackgroundMusic();
        AudioManager.Instance.PlayWordBackgroundMusic();
    }

    public static void StartMergeBackground()
    {
        if (!GameOptions.Instance.IsBgMusicOn)
        {
            return;
        }
        AudioManager.Instance.StopWordBackgroundMusic();
        AudioManager.Instance.PlayMergeBackgroundMusic();
    }

    public static void StopBackgound()
    {
        AudioManager.Instance.StopWordBackgroundMusic();
        AudioManager.Instance.StopMergeBackgroundMusic();
    }

    private static void PlayEffect(string name)
    {
        if (!GameOptions.Instance.IsBtnSoundOn)
        {
            return;
        }
        AudioManager.Instance.PlaySound(SoundPath + name);
    }
}
