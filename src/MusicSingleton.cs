using UnityEngine;

/// <summary>
/// Single instance kept across scenes that plays the menu music; later copies destroy themselves.
/// </summary>
public class MusicSingleton : MonoBehaviour {

    public AudioClip menuMusic;

    private static MusicSingleton instance;
    public static MusicSingleton Instance {
        get { return instance; }
    }

    void Awake() {
        if (instance != null && instance != this) {
            Destroy(this.gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(this.gameObject);
    }

    public void playUIMusic(AudioClip music = null) {
        AudioSource source = GetComponent<AudioSource>();
        if (music == null) {
            music = menuMusic;
        }

        // The clip that already plays goes on without restarting.
        if (source.isPlaying && source.clip == music) {
            return;
        }

        source.clip = music;
        source.loop = true;
        source.Play();
        Debug.Log("Playing music: " + music.name);
    }

} // class MusicSingleton
