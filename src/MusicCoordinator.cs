using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


/** 
 * Custom Unity AudioClip. 
 * Extrtas:
 *  - Fade in/out options.
 *  - The ability to start the next song prior to one playing.
 *  - Randomization.
 *  - Songs are grouped into playlists.
 *  - Play a song using a keyword.
 *      - If a song with the same keyword plays, stop the other and play this one.
 */
[RequireComponent(typeof (AudioSource))]
public class MusicCoordinator : MonoBehaviour
{
    /// <summary>
    /// Set by the first coordinator to run Awake or by CheckInstance; every static member reads it.
    /// </summary>
    private static MusicCoordinator instance;


    /**
     * How to start.
     */
    public enum MC_StartType { NONE, RANDOM, SPECIFIC };

    /**
     * Contains all data pretaining to playlists.
     */
    [System.Serializable]
    private class Playlist
    {
        /**
         * If more songs can be played from this playlist (will stop when false).
         */
        public bool canPlayMore { get { return loop || keyExclusive || songsPlayed < songs.Count; } }

        /**
         * If this playlist can only be played by key and is never selected randomly.
         */
        [UnityEngine.SerializeField]
        private bool                    keyExclusive;

        /**
         * The key used to play this playlist.
         */
        public string                   Key { get { return key; } }

        /**
         * If this playlist can be played randomly (false) or must be called by key (true).
         */
        public bool                     isKeyExclisive { get { return keyExclusive; } }

        /**
         * Whether to play the songs in the order listed above (true) or in random order (false).
         */
        public bool                     PlayInOrder     { get { return playInOrder; } }

        /**
         * Whether to continue playing songs after the cycle has been played (playInOrder = true) or start looping songs (playInOrder = false).
         */
        [UnityEngine.SerializeField]
        private bool                    loop;

        /**
        * List of songs to play.
        */
        [UnityEngine.SerializeField]
        private List<Song>          songs           = new List<Song>();

        /**
         * The key to play this playlist.
         */
        [UnityEngine.SerializeField]
        private string                  key             = "";

        /**
         * Whether to play the songs in the order listed above (true) or in random order (false).
         */
        [UnityEngine.SerializeField]
        private bool                    playInOrder     = true;



        /**
         * How many songs have played from this playlist 
         */
        private int songsPlayed;

        /**
         * the current song that is playing from this playlist.
         * -1 = no song played, don't display
         */
        private int currentSong         = -1;


        /**
         * Returns the current/first song in the playlist.
         * Behaves as NextSong() if no songs have played from this playlist.
         * @returns Current song or first song.
         */
        public Song CurrentSong()
        {
            if (songs == null || songs.Count == 0) return null;

            // The first call counts as a play and shuffles once if playInOrder is false; so does
            // the first call after the songs have all played. Other calls return the same song
            // without advancing.
            if (songsPlayed == 0 || !canPlayMore)
            {
                songsPlayed = 1;
                if (!PlayInOrder) randomizeList();
                currentSong = 0;
            }

            return songs[currentSong];
        }

        /**
         * Returns the next song in the playlist.
         * @returns Next song.
         */
        public Song NextSong()
        {
            if (songs == null || songs.Count == 0) return null;
            
            // canPlayMore compares this count to songs.Count, and CurrentSong also counts. For 3
            // songs: CurrentSong makes 1, two NextSong calls make 3, then a non-looping,
            // non-exclusive playlist stops.
            songsPlayed++;

            // Shuffles only when NextSong is the first call; if CurrentSong ran first it has
            // already shuffled.
            if (!playInOrder && songsPlayed == 1) randomizeList();
            
            // From -1 the first index is 0; after the last song it wraps, e.g. index 2 of 3
            // becomes 0, replaying the same order.
            currentSong = (currentSong + 1) % songs.Count;

            return songs[currentSong];
        }

        /**
         * Randomize the songs in this playlist.
         * Because this part isn't built-in?
         */
        private void randomizeList()
        {
            // Walks from the end, swapping each slot with a random slot at or below it. A new
            // System.Random is created on every call.
            System.Random rng = new System.Random();
            int n = songs.Count;
            
            while (n > 1)
            {
                n--;
                // Next(n + 1) returns 0 to n inclusive, so an element may stay in place.
                int k = rng.Next(n + 1);
                Song v = songs[k];
                songs[k] = songs[n];
                songs[n] = v;
            }
        }
    }

    /**
     * Contains all data pretaining to songs.
     */
    [System.Serializable]
    private class Song
    {
        /**
         * The song clip.
         */
        public AudioClip    Clip            { get { return clip; } }

        /**
         * The volume set when first played.
         */
        public float        Volume          { get { return volume; } }

        /**
         * If to fade in when first played or not. 
         */
        public bool         FadeIn          { get { return fadeIn; } }

        /**
         * If to fade this song out when it ends or not.
         */
        public bool         FadeOut         { get { return fadeOut; } }

        /**
         * What value to start fading in from when FadeIn = true.
         */
        public float        FadeInFrom      { get { return fadeInFrom; } }

        /**
         * How long to take fading in when FadeIn = true.
         */
        public float        FadeInDuration  { get { return fadeInDuration; } }

        /**
         * What value to fade out to when FadeOut = true.
         */
        public float        FadeOutTo       { get { return fadeOutTo; } }

        /**
         * How long to take fading out when FadeOut = true.
         */
        public float        FadeOutDuration { get { return fadeOutDuration; } }



        /**
         * Song clip to play.
         */
        [UnityEngine.SerializeField]
        private AudioClip   clip;

        /**
         * Song volume when first played.
         */
        [UnityEngine.SerializeField]
        private float       volume              = 1f;

        /**
         * Whether or not to fade in.
         */
        [UnityEngine.SerializeField]
        private bool        fadeIn;

        /**
         * Whether or not to fade out.
         */
        [UnityEngine.SerializeField]
        private bool        fadeOut;

        /**
         * Value to start fading in from (only applies when fade in is true).
         * Range: 0 - 1.
         */
        [UnityEngine.SerializeField]
        private float       fadeInFrom;

        /**
         * Duration to fade in (only applies when fade in is true).
         */
        [UnityEngine.SerializeField]
        private float       fadeInDuration      = 1f;

        /**
         * Value to fade out to (only applies when fade out is true).
         * Range: 0 - 1.
         */
        [UnityEngine.SerializeField]
        private float       fadeOutTo;

        /**
         * Duration to fade out (only applies when fade out is true).
         */
        [UnityEngine.SerializeField]
        private float       fadeOutDuration     = 1f;
    }



    /**
     * List of all playlists that this piece of music can access when active.
     */
    [UnityEngine.SerializeField]
    private List<Playlist>  playlists = new List<Playlist>();

    /**
     * Whether or not to start playing the music on load of this object.
     */
    [UnityEngine.SerializeField]
    private bool            playOnStart = true;

    /**
     * How the music should start up.
     */
    [UnityEngine.SerializeField]
    private MC_StartType    startupType = MC_StartType.RANDOM;

    /** 
    * The playlist to start with (if startupType = MC_StartType.SPECIFIC).
    */
    [UnityEngine.SerializeField]
    private string          specificStartupKey = "";

    /**
     * Master volume for all clips.
     */
    [UnityEngine.SerializeField]
    private float           masterVolume            = 1f;

    /**
     * How long to fade in normally.
     */
    [UnityEngine.SerializeField]
    private float           defaultFadeInDuration   = 1f;

    /**
     * How long to fade out normally.
     */
    [UnityEngine.SerializeField]
    private float           defaultFadeOutDuration  = 1f;



    /**
     * The source component attached to this script.
     */
    private AudioSource             source;

    /**
     * Keeps track of the playlist currently being used.
     */
    private int                     plIndex;
   
    /**
     * Stores the song switcher coroutine when started.
     */
    private IEnumerator             songSwitcher;

    /**
     * Stores the volume fade coroutine when started.
     */
    private IEnumerator             volumeFader;

    /**
     * Checks if the coordinator is playing anything.
     */
    private bool isPlaying;

    /**
     * Checks if the coordinator is paused.
     */
    private bool isPaused;

    /**
     * Checks if the coordinator was last started up with a specific playlist.
     */
    private bool playingSpecificPlaylist;
    


    /**
     * Ensure that there is only ever 1 instance of this object in existance.
     */
    private static bool CheckInstance()
    {
        // Loads the prefab when no coordinator exists yet. Returns false only in that case; the
        // callers shown ignore the result.
        if (instance == null)
        {
            instance = (Object.Instantiate(Resources.Load("Prefabs/MusicCoordinator")) as GameObject).GetComponent<MusicCoordinator>();
            return false;
        }

        return true;
    }

    /**
     * What to start with.
     */
    void Awake()
    {
        // A later duplicate destroys itself, so the coordinator kept by DontDestroyOnLoad survives
        // scene loads.
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        else 
        {
            instance = this;
        }

        DontDestroyOnLoad(gameObject);

        source = gameObject.GetComponent<AudioSource>();
    }

    /**
     * Set up before the first frame update.
     */
    void Start()
    {
        // NONE leaves the source without a clip; nothing plays until a Setup method is called.
        switch (startupType)
        {
            case MC_StartType.RANDOM:
                SetupRandomPlaylist(playOnStart);
                break;

            case MC_StartType.SPECIFIC:
                SetupSpecificPlaylist(specificStartupKey, playOnStart);
                break;
        }
    }

    /**
     * Start playing the song.
     */
    public static void Play()
    {
        // Play does not choose a clip; the source plays whatever clip the last setup assigned.
        CheckInstance();
        instance.source.Play();
        instance.isPlaying = true;
        instance.isPaused = false;
    }

    /**
     * Pause the song.
     */
    public static void Pause()
    {
        // isPlaying stays true, so IsPlaying reports true while paused.
        CheckInstance();
        instance.source.Pause();
        instance.isPaused = true;
    }

    /**
     * Stop the music's playback completely and reset to the start.
     */
    public static void Stop()
    {
        // The songSwitcher coroutine stops counting until Play is called again.
        CheckInstance();
        instance.source.Stop();
        instance.isPlaying = false;
    }

    /**
     * Setup a random playlist, but do not play to it.
     * See: SetupRandomPlaylist(bool play).
     */
    public static void SetupRandomPlaylist()
    {
        SetupRandomPlaylist(false);
    }
    /**
     * Setup a random playlist and specify whether to start it or not.
     * @param play Start this playlist after setup?
     */
    public static void SetupRandomPlaylist(bool play)
    {
        CheckInstance();

        if (instance.playlists == null || instance.playlists.Count == 0) return;

        // Key-exclusive playlists are never picked here; if every playlist is exclusive, nothing
        // changes.
        List<Playlist> randomPlaylists = instance.playlists.Where(pl => !pl.isKeyExclisive).ToList();
        if (randomPlaylists.Count == 0) return;

        int index = Random.Range(0, randomPlaylists.Count);

        // plIndex indexes the full list, so the pick from the filtered list is mapped back with
        // IndexOf.
        instance.plIndex = instance.playlists.IndexOf(randomPlaylists[index]);
        // A playlist that has played before returns its current song again, or starts over once
        // its songs have all played.
        setup(instance.playlists[instance.plIndex].CurrentSong(), play);
        instance.playingSpecificPlaylist = false;
    }

    /**
     * Setup a playlist by key, but do not play the playlist.
     * See: SetupSpecificPlaylist(string key, bool play).
     */
    public static void SetupSpecificPlaylist(string key)
    {
        SetupSpecificPlaylist(key, false);
    }
    /**
     * Setup a playlist using a key and specify whether or not to play it.
     * @param key The key of the Playlist.
     * @param play Play playlist after setup or not.
     */
    public static void SetupSpecificPlaylist(string key, bool play)
    {
        CheckInstance();

        if (instance.playlists == null || instance.playlists.Count == 0) return;

        // Uses the first playlist with a matching key; an unknown key leaves the current setup
        // unchanged.
        int index = instance.playlists.FindIndex(pl => pl.Key == key);
        if (index == -1) return;

        instance.plIndex = index;
        setup(instance.playlists[instance.plIndex].CurrentSong(), play);
        instance.playingSpecificPlaylist = true;
    }

    /**
     * Checks if the music coordinator is actively playing a song.
     */
    public static bool IsPlaying
    {
        get
        {
            CheckInstance();
            return instance.isPlaying;
        }
    }

    /**
     * Checks if the music coordinator is the last playlist it was played on was a specific call.
     * Does not check to see if it is still playing.
     */
    public static bool IsPlayingSpecificPlaylist
    {
        get
        {
            CheckInstance();
            return instance.playingSpecificPlaylist;
        }
    }



    /**
     * Get the next song from the current playlist.
     */
    private static void getNext()
    {
        CheckInstance();

        Playlist pl = instance.playlists[instance.plIndex];

        // When the playlist is used up, a random non-exclusive one is set up. If that is the same
        // playlist, CurrentSong starts it over.
        if (pl.canPlayMore)
            setup(pl.NextSong(), true);
        else
            SetupRandomPlaylist(true);
    }

    /**
     * Set up the AudioSource component and start playing (if needed).
     */
    private static void setup(Song s, bool play)
    {
        CheckInstance();

        // CurrentSong and NextSong return null for a playlist with no songs; the source is then
        // left as it is.
        if (s == null) return;
        instance.source.clip = s.Clip;

        // Song volumes are relative to masterVolume in both branches, e.g. Volume 0.8 with master
        // 0.5 gives 0.4.
        if (s.FadeIn)
            FadeVolume(s.FadeInFrom, s.Volume, s.FadeInDuration);
        else
        {
            // A fade still running from the last song would overwrite this volume.
            if (instance.volumeFader != null) instance.StopCoroutine(instance.volumeFader);
            instance.GetComponent<AudioSource>().volume = s.Volume * instance.masterVolume;
        }

        // Only one switcher runs at a time; replacing it restarts the timing for the new song.
        if (instance.songSwitcher != null) instance.StopCoroutine(instance.songSwitcher);
        instance.songSwitcher = songSwitch(s);
        instance.StartCoroutine(instance.songSwitcher);

        // The switcher is started even when play is false, but it counts only once Play is called.
        if (play) Play();
    }
    

    /**
     * Smoothly start fading in (from current level).
     * @param to The value to fade to.
     */
    public static void FadeIn(float to)
    {
        CheckInstance();
        // Dividing by masterVolume turns the source volume back into a relative level, e.g. 0.4 at
        // master 0.5 gives 0.8.
        FadeVolume(instance.GetComponent<AudioSource>().volume / instance.masterVolume, to, instance.defaultFadeInDuration);
    }

    /**
     * Fade in from a specific value. Does not care about current level.
     * @param from The value to fade from.
     * @param to The value to fade to.
     */
    public static void FadeIn(float from, float to)
    {
        CheckInstance();
        
        // With master volume 0 every fade ends at 0, so the volume is set directly.
        if (instance.masterVolume == 0f)
        {
            instance.GetComponent<AudioSource>().volume = 0f;
            return;
        }

        FadeVolume(from, to, instance.defaultFadeInDuration);
    }

    /**
     * Smoothly start fading out (from current level).
     * @param to The value to fade to.
     */
    public static void FadeOut(float to)
    {
        CheckInstance();

        if (instance.masterVolume == 0f)
        {
            instance.GetComponent<AudioSource>().volume = 0f;
            return;
        }

        FadeVolume(instance.GetComponent<AudioSource>().volume / instance.masterVolume, to, instance.defaultFadeOutDuration);
    }

    /**
     * Fade out from a specific value. Does not care about current level.
     * @param from The value to fade from.
     * @param to The value to fade to.
     */
    public static void FadeOut(float from, float to)
    {
        CheckInstance();
        FadeVolume(from, to, instance.defaultFadeOutDuration);
    }

    /**
     * Fades the volume level ON TOP OF THE Master Volume.
     * For option menu sliders, use: SetMasterVolumeLevel(float value).
     * @param from The value to fade from.
     * @param to The value to fade to.
     * @param duration The length of the fade.
     */
    public static void FadeVolume(float from, float to, float duration)
    {
        CheckInstance();

        // Starting a fade cancels the running one; the new fade starts from its own from value,
        // not from the current volume.
        if (instance.volumeFader != null) instance.StopCoroutine(instance.volumeFader);
        instance.volumeFader = fadeVolume(from, to, duration);
        instance.StartCoroutine(instance.volumeFader);
    }
    private static IEnumerator fadeVolume(float from, float to, float duration)
    {
        // from and to are relative levels; scaling here makes the result the absolute source
        // volume.
        from *= instance.masterVolume;
        to *= instance.masterVolume;

        float timeElapsed = 0f;

        // A duration of 0 or less skips the loop and sets the target immediately.
        while (timeElapsed < duration)
        {
            // NGUI's RealTime ignores Time.timeScale, so fades keep running when the game time
            // scale is changed.
            timeElapsed += RealTime.deltaTime;
            // SmoothStep clamps t, so the last frame may overshoot duration without passing the
            // target.
            instance.GetComponent<AudioSource>().volume = Mathf.SmoothStep(from, to, timeElapsed / duration);
            yield return null;
        }

        instance.GetComponent<AudioSource>().volume = to;
    }

    /**
     * Mute the volume.
     */
    public static void Mute()
    {
        // This mutes only this AudioSource; the menu mute button sets AudioListener.volume
        // instead.
        CheckInstance();
        instance.GetComponent<AudioSource>().mute = true;
    }

    /**
     * Unmute the volume.
     */
    public static void Unmute()
    {
        CheckInstance();
        instance.GetComponent<AudioSource>().mute = false;
    }

    /**
     * Checks if the volume is muted.
     * @returns True if muted - false if not.
     */
    public static bool IsMuted()
    {
        CheckInstance();
        return instance.GetComponent<AudioSource>().mute;
    }
       
    
    /**
     * Monitor the current song and switch it out if needed.
     * @param s Song to play.
     */
    private static IEnumerator songSwitch(Song s)
    {
        // Shared by both waits, so the second loop waits only for the rest of the clip after the
        // fade-out starts.
        float timeElapsed = 0f;

        if (s.FadeOut)
        {
            // The fade-out starts FadeOutDuration before the end, e.g. a 120 s clip with a 3 s
            // fade starts fading at 117 s. A duration longer than the clip makes this negative, so
            // the fade starts at once.
            float timeToWait = s.Clip.length - s.FadeOutDuration;

            while (timeElapsed < timeToWait)
            {
                if (instance.isPlaying && !instance.isPaused) timeElapsed += RealTime.deltaTime;
                yield return null;
            }

            // Fades from the song's own volume, not from the current source level.
            FadeVolume(s.Volume, s.FadeOutTo, s.FadeOutDuration);
        }

        // Timing counts real time only while the coordinator plays and is not paused, so a stop or
        // a pause delays the switch.
        while (timeElapsed < s.Clip.length)
        {
            if (instance.isPlaying && !instance.isPaused) timeElapsed += RealTime.deltaTime;
            yield return null;
        }

        getNext();
    }
}
