/*
 * Plays one-shot sound effects chosen by name through the static Instance that Awake sets. The
 * last AudioManager to wake wins, and any call made before Awake finds no instance. Each call
 * clones the audioSource prefab, gives it the matching clip, plays it and destroys the clone three
 * seconds later. The stored audioSwitch preference silences every sound.
 */
using UnityEngine;
public class AudioManager : MonoBehaviour {
    public GameObject audioSource;           // 音频
    public AudioClip clickAudio;
    public AudioClip openPiggyAudio;
    public AudioClip getPiggyAudio;
    public AudioClip mergeFortMaxAudio;
    public AudioClip mergeFortAudio;
    public AudioClip shootAudio;
    public AudioClip shootAudio2;
    public AudioClip speedUpAudio;
    public AudioClip speedUpAudio2;

    public AudioClip boomb;
    private static AudioManager instance;
    public static AudioManager Instance {
        get {
            return instance;
        }
    }
    void Awake()
    {
        instance = this;
    }
    /// <summary>
    /// Returns null when audioSwitch is stored as 0 (the default of 1 means sound is on) or when
    /// the name matches no clip. Otherwise it returns the playing clone.
    /// </summary>
    public GameObject PlayAudio(string name)
    {
        if (PlayerPrefs.GetInt("audioSwitch", 1) == 0)
        {
            return null;
        }
        GameObject audioObj = Instantiate(audioSource);     // 生成audioClip的Clone

        AudioSource audioPlay = audioObj.GetComponent<AudioSource>();

        if (name == "clickAudio")
        {
            audioPlay.clip = clickAudio;                   // 设置AudioClip
        } else if (name == "openPiggyAudio") {
            audioPlay.clip = openPiggyAudio;               // 设置AudioClip
        } else if (name == "getPiggyAudio") {
            audioPlay.clip = getPiggyAudio;                   // 设置AudioClip
        } else if (name == "mergeFortMaxAudio") {
            audioPlay.clip = mergeFortMaxAudio;                   // 设置AudioClip
        } else if (name == "mergeFortAudio") {
            audioPlay.clip = mergeFortAudio;                    // 设置AudioClip
        } else if (name == "shootAudio") {
            audioPlay.clip = shootAudio;
            // Only shootAudio and boomb set their own volume; every other clip plays at the volume
            // set on the audioSource prefab.
            audioPlay.volume = 0.4f;                   // 设置AudioClip
        } else if (name == "speedUpAudio") {
            audioPlay.clip = speedUpAudio;                 // 设置AudioClip
        } else if (name == "speedUpAudio2") {
            audioPlay.clip = speedUpAudio2;                   // 设置AudioClip
        } else if (name == "shootAudio2") {
            audioPlay.clip = shootAudio2;                    // 设置AudioClip
        } else if (name == "boomb") {
            audioPlay.clip = boomb;
            audioPlay.volume = 2;                   // 设置AudioClip
        } else {
            return null;
        }

        audioPlay.Play();                              // 播放音效    

        // The clone is destroyed after three seconds, so any clip longer than that is cut off.
        Destroy(audioObj,3.0f);                        // 3.0秒后消灭audio对象
        return audioObj;                                // 返回audio对象
    }
}
