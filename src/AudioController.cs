/*
 * Plays game audio through two Unity AudioSources: answer feedback goes to the effects source,
 * while the intro, background, final, win and lose clips all go to the music source, each
 * replacing whatever it was playing.
 */
using UnityEngine;

public enum GameMusic
{
    INTRO,
    BGM,
    FINAL
}

public class AudioController : MonoBehaviour 
{
    //Audio For Extrassource
    public AudioClip yesAnswered;
    public AudioClip noAnswered;
    public AudioClip win;
    public AudioClip lose;

    //MusicSource Audio
    public AudioClip intro;
    public AudioClip bgm;
    public AudioClip final;
    
    //Audio Source
    public AudioSource musicSource;
    public AudioSource sfxSource;

	public void OnQuestionAnswered(bool yes)
    {
        if (yes)
            sfxSource.clip = yesAnswered;
        else
            sfxSource.clip = noAnswered;

        sfxSource.Play();
    }

    public void PlayMusic(GameMusic music)
    {
        // With no default case, a value outside the three listed leaves the previous clip
        // assigned, so the Play call below restarts that clip.
        switch (music)
        {
            case GameMusic.INTRO:
                musicSource.clip = intro;
                break;
            case GameMusic.BGM:
                musicSource.clip = bgm;
                break;
            case GameMusic.FINAL:
                musicSource.clip = final;
                break;
        }

        musicSource.Play();
    }

    /// <summary>
    /// Win and lose reuse the music source, so they cut off the current track rather than playing
    /// over it.
    /// </summary>
    public void PlayWin(bool isWin)
    {
        if (isWin)
        {
            musicSource.clip = win;
            musicSource.Play();
        }
        else
        {
            musicSource.clip = lose;
            musicSource.Play();
            
        }
    }
}
