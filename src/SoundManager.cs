/*
 * Keeps one persistent audio manager that applies a saved mute flag to the global listener volume
 * and picks music by the active scene's name. Each named clip gets one AudioSource child, which is
 * created on first request and then reused. Menu music plays an intro and then crossfades into a
 * looping track through a DOTween sequence. The stop methods kill tweens keyed by their
 * AudioSource and fade it to silence. Mute is read from PlayerPrefs once, on first access, and
 * saved on every set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class SoundManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake; any later copy destroys itself, so scenes that also hold a manager
    /// keep the original.
    /// </summary>
    public static SoundManager Instance;
    [SerializeField]
    private bool m_Mute;
    /// <summary>
    /// Makes LoadMute read PlayerPrefs only once, so later reads use the cached field.
    /// </summary>
    private bool m_MuteLoaded;

    /// <summary>
    /// Listener volume used whenever the sound is not muted.
    /// </summary>
    [Range(0, 1)]
    public float volume;

    public List<AudioClip> clips;
    /// <summary>
    /// Matched by GameObject name, which GetAudioSourceWithClip sets to the clip name.
    /// </summary>
    public List<AudioSource> audioSources;
    public bool Mute
    {
        get
        {
            LoadMute();
            return m_Mute;
        }
        set
        {
            m_Mute = value;
            // A set value is not overwritten by a later first load.
            m_MuteLoaded = true;
            UpdateMute();
            SaveMute();
        }
    }
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            // DontDestroyOnLoad only applies to root objects, so a parented manager stays tied to
            // its scene.
            if (transform.parent == null)
            {
                DontDestroyOnLoad(gameObject);
            }
        }
        else if (Instance != this)
        {
            DestroyImmediate(gameObject);
        }
    }
    void OnDestroy()
    {
    }
	void Start ()
    {
        UpdateMute();
        SceneWasLoaded();
    }
    /// <summary>
    /// Because the object outlives scene loads, this reapplies mute and picks music for each new
    /// scene, while Start covers the first one.
    /// </summary>
    void OnLevelWasLoaded(int lev)
    {
        UpdateMute();
        SceneWasLoaded();
    }
    void SceneWasLoaded()
    {
        Scene scene = SceneManager.GetActiveScene();
        // Names must match exactly; any other scene leaves the current music as it is.
        if(scene.name == "MainMenu")
        {
            MainMenuMusicIntro();
        }
        else if(scene.name == "Gameplay")
        {
            GamePlayMusic();
        }
    }
    void Update ()
    {
    }
    void OnValidate()
    {
    }
    void UpdateMute()
    {
        // Reading Mute goes through LoadMute, so the first call pulls the saved flag.
        if(Mute)
        {
            AudioListener.volume = 0;
        }
        else
        {
            AudioListener.volume = volume;
        }
    }
    void SaveMute()
    {
        // LoadMute treats only 1 as muted.
        PlayerPrefs.SetInt("Mute", Mute ? 1 : 0);
    }
    void LoadMute()
    {
        if (m_MuteLoaded)
        {
            return;
        }
        m_MuteLoaded = true;
        // A missing key returns 0, so a fresh install starts unmuted.
        int load = PlayerPrefs.GetInt("Mute");
        m_Mute = load == 1;
    }
    /// <summary>
    /// Kept so MainMenuMusicStop can kill pending steps before they start the menu track.
    /// </summary>
    Sequence MenuIntroSeq;
    public void MainMenuMusicIntro()
    {
        Debug.Log("SOUND: start main menu music");
        // Kills leftover tweens on all three sources and fades out the crowd, so old fades do not
        // fight the new ones.
        GamePlayMusicStop();
        AudioSource menuIntro = GetAudioSourceWithClip("menu intro");
        AudioSource menuMusicAS = GetAudioSourceWithClip("menu music");

        menuIntro.Stop();
        menuMusicAS.Stop();

        // Earlier fade-outs leave these volumes at 0, so they are reset before replaying.
        menuIntro.volume = 1;
        menuMusicAS.volume = 1;
        menuMusicAS.loop = true;
        MenuIntroSeq = DOTween.Sequence();
        MenuIntroSeq.AppendCallback(() =>
        {
            menuIntro.Play();
        });
        // Waits until 15 s before the intro ends; with a 40 s intro the crossfade begins at 25 s.
        MenuIntroSeq.AppendInterval(menuIntro.clip.length - 15);
        MenuIntroSeq.AppendCallback(() =>
        {
            // Started from a callback, not appended, so it runs alongside the fade-in; the id lets
            // DOTween.Kill(menuIntro) cancel it.
            DOTween.To(x => menuIntro.volume = x, 1, 0, duration:5).SetId(menuIntro).Play();
        });
        MenuIntroSeq.AppendCallback(() =>
        {
            menuMusicAS.Play();
        });
        // Owned by the sequence and given no id, so only killing the sequence stops this fade-in.
        MenuIntroSeq.Append(DOTween.To(x => menuMusicAS.volume = x, 0, 1, duration: 5));

        MenuIntroSeq.Play();
    }
    public void MainMenuMusicStop()
    {
        Debug.Log("SOUND: stop main menu music");
        AudioSource menuIntro = GetAudioSourceWithClip("menu intro");
        AudioSource menuMusicAS = GetAudioSourceWithClip("menu music");
        AudioSource crowdSoundAS = GetAudioSourceWithClip("crowd sounds");
        crowdSoundAS.loop = true;

        // Killing the running sequence keeps its pending callbacks from starting the menu track
        // after the stop.
        if (MenuIntroSeq != null && MenuIntroSeq.IsPlaying())
        {
            MenuIntroSeq.Kill();

            DOTween.Kill(menuIntro);
            DOTween.Kill(menuMusicAS);
            DOTween.Kill(crowdSoundAS);
        }

        // Fades from the current volume, so a half-faded track continues down from where it is;
        // Stop runs only if the tween completes.
        DOTween.To(x => menuMusicAS.volume = x, menuMusicAS.volume, 0, duration: 5).SetId(menuMusicAS).OnComplete(() =>
        {
            menuMusicAS.Stop();
        });
        DOTween.To(x => menuIntro.volume = x, menuIntro.volume, 0, duration: 5).SetId(menuIntro).OnComplete(() =>
        {
            menuIntro.Stop();
        });
    }
    public void GamePlayMusic()
    {
        // Fades out the menu music before restarting the crowd loop at full volume.
        MainMenuMusicStop();

        AudioSource crowdSoundAS = GetAudioSourceWithClip("crowd sounds");
        crowdSoundAS.loop = true;
        // Stopping first makes Play restart the loop from its beginning.
        crowdSoundAS.Stop();

        crowdSoundAS.volume = 1;
        crowdSoundAS.Play();
    }
    public void GamePlayMusicStop()
    {
        AudioSource menuIntro = GetAudioSourceWithClip("menu intro");
        AudioSource menuMusicAS = GetAudioSourceWithClip("menu music");
        AudioSource crowdSounds = GetAudioSourceWithClip("crowd sounds");

        // A kill also drops any pending OnComplete, so a source caught mid-fade keeps playing at
        // its current volume.
        DOTween.Kill(menuIntro);
        DOTween.Kill(menuMusicAS);
        DOTween.Kill(crowdSounds);

        DOTween.To(x => crowdSounds.volume = x, crowdSounds.volume, 0, duration: 2).SetId(crowdSounds).OnComplete(() =>
        {
            crowdSounds.Stop();
        });
    }
    public void PlayButtonSound()
    {
        AudioSource buttonClick = GetAudioSourceWithClip("click2");
        buttonClick.Play();
    }
    public void PlayGoalSound()
    {
        AudioSource goalScoredSound = GetAudioSourceWithClip("goal score");
        goalScoredSound.Play();
    }
    public void PlayBallKick()
    {
        AudioSource ballKickSound = GetAudioSourceWithClip("ball kick");
        // The pitch stays on this shared source until the next kick sets a new one.
        SetRandomPitch(ballKickSound);
        ballKickSound.Play();
    }
    public void PlayBallBounce()
    {
        AudioSource ballBounceSound = GetAudioSourceWithClip("ball bounce");
        ballBounceSound.Play();
    }
    public void SetRandomPitch(AudioSource audioSource)
    {
        // The float Range includes both ends, so kicks play at between 75% and 100% of normal
        // pitch.
        float pitch = UnityEngine.Random.Range(0.75f, 1f); 
        audioSource.pitch = pitch;
    }
    /// <summary>
    /// Returns null when clips has no clip of that name, and callers here use the result without
    /// checking, so every name they pass must exist in clips.
    /// </summary>
    AudioSource GetAudioSourceWithClip(string clipname)
    {
        AudioClip clip = clips.FirstOrDefault(x => x.name == clipname);
        if(clip == null)
        {
            return null;
        }
        AudioSource audioSource = audioSources.FirstOrDefault(x => x.name == clipname);
        if (audioSource != null)
        {
            return audioSource;
        }

        // The child is named after the clip so the lookup above finds it next time, and it is
        // parented here so it persists with the manager.
        GameObject go = new GameObject();
        go.name = clipname;
        go.transform.SetParent(transform);

        audioSource = go.AddComponent<AudioSource>();
        audioSource.clip = clips.FirstOrDefault(x => x.name == clipname);

        audioSources.Add(audioSource);

        return audioSource;
    }
}
