/*
 * Routes game audio. Music and effects each play through their own AudioSource, so an effect never
 * interrupts the music. Turning either on or off sets an AudioMixer volume rather than stopping
 * the source. The first instance persists across scenes, and InitSound restores the saved on/off
 * settings.
 */
using UnityEngine;
public enum SoundKind{
  BGM1,
  BGM2,
  BGMHOME,
  click,
  merge,
  mergeall,
  shopOpen,
  shopClose,
  shopSlipSale,
  shopSlipBuy,
  targetClear,
  targetReach,
  MainBackgroundMusic,
  GameBackgroundMusic,
  ClickEffect,
  findOut,
  findFailed,
  Victory,
  FurnitureReplace,
}
//声音路由
public class SoundController : MonoBehaviour
{
    public static SoundController Instance;
    public AudioClip[] audioClips;
    public UnityEngine.Audio.AudioMixer audioMixer;//混音器
    private AudioSource Music;
    private AudioSource SoundEffect;
    public bool IsMusic;
    public bool IsSoundEffect;

    private void Awake()
    {
        if(Instance ==null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            // Destroy takes effect at the end of the frame, so the lookups below still run on the
            // duplicate.
            Destroy(gameObject);
        }

        Music = transform.Find("Music").GetComponent<AudioSource>();
        SoundEffect = transform.Find("SoundEffect").GetComponent<AudioSource>();
    }

    public void InitSound()
    {
        // A missing key defaults to 1, so both start on; any stored value above 0 means on.
        IsMusic = PlayerPrefs.GetInt(PlayerPrefsKeys.Music_on, 1) > 0;
        IsSoundEffect = PlayerPrefs.GetInt(PlayerPrefsKeys.Sound_on, 1) > 0;
        MusicSwich(IsMusic);
        SoundEffectSwich(IsSoundEffect);
    }

    public  void PlayMusic(SoundKind kind)
    {
        // Clips are indexed by the enum's position, so audioClips must follow SoundKind's order:
        // merge, fifth in the enum, plays audioClips[4].
        Music.clip = audioClips[(int)kind];
        Music.Play();
    }
    public void CloseMusic()
    {
        Music.Stop();
    }
    public void PlaySoundEffect(SoundKind kind)
    {
        SoundEffect.clip = audioClips[(int)kind];
        // Restarting the single effect source cuts off any effect that is still playing.
        SoundEffect.Play();
        
    }

    public void MusicSwich(bool isSwich)
    {
        IsMusic = isSwich;
        if(isSwich)
        {
           // 0 dB plays the group at full level, and -80 dB, the mixer's floor, silences it.
           audioMixer.SetFloat("MusicVolume", 0);
        }
        else
        {
            audioMixer.SetFloat("MusicVolume",-80);
        }
    }
    public void SoundEffectSwich(bool isSwich)
    {
        IsSoundEffect = isSwich;
        if (isSwich)
        {
            audioMixer.SetFloat("SfxVolume",0);
        }
        else
        {
            audioMixer.SetFloat("SfxVolume", -80);
        }  
    }
    

}
