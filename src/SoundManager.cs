/*
 * Loads and plays the audio for a race: a shared bank of named effect clips, per-level music and
 * per-character voice lines. Start plays every effect clip once at zero volume. It then sorts the
 * current language's voice clips into seven category lists for each of up to six racers, by
 * matching substrings in the clip names, and caches how many random lines each racer has. Effects
 * and voices play on pooled "SoundEffect" objects attached to the caller's GameObject, with clips
 * looked up by name (Rocola) or by category, racer and index (RocolaVoces). PauseSounds keeps a
 * snapshot of the playing AudioSources so that UnPauseSounds can start the same set again.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


/// <summary>
/// Racer index 0 is the player kart and uses the lists with no suffix; indexes 1 to 5 use the lists
/// ending in AI1 to AI5, in the order of RaceManager's competitors list.
/// </summary>
public class SoundManager : MonoSingleton<SoundManager>
{
    /// <summary>
    /// Effect bank searched by exact clip name in Rocola; Start also plays each entry once at zero
    /// volume.
    /// </summary>
    public AudioClip[] soundsGame;
    /// <summary>
    /// Source pool for SetCharacterVoiceLists; the ES and EN language settings both read from this
    /// array.
    /// </summary>
    public AudioClip[] vocesEspanol;
    /// <summary>
    /// Source pool for SetCharacterVoiceLists when the language setting is BR.
    /// </summary>
    public AudioClip[] vocesPortugues;
    /// <summary>
    /// Level music; musicLevel plays the entry whose clip name equals the loaded scene's name.
    /// </summary>
    public AudioClip[] musicaPista;
    public AudioClip[] motores;

    /// <summary>
    /// Assigned in Awake to this component, separately from whatever the MonoSingleton base keeps.
    /// </summary>
    private static SoundManager current;

    /// <summary>
    /// Sizes of the random-voice lists for racers 0 to 5, read once at the end of Start.
    /// PlayAIRandomVoice uses them as the exclusive upper bound of its random index, so clips added
    /// to those lists after Start are never picked.
    /// </summary>
    private int randomClipAmount1;
    private int randomClipAmount2;
    private int randomClipAmount3;
    private int randomClipAmount4;
    private int randomClipAmount5;
    private int randomClipAmount6;

    /// <summary>
    /// Scratch value for PlayAIRandomVoice; for a charIndex outside 0 to 5 it keeps whatever the
    /// previous call stored.
    /// </summary>
    private int tempCount;

    /// <summary>
    /// Result of the last scene-wide AudioSource search in FillAudioSourceList.
    /// </summary>
    private AudioSource[] audioSourcesArray;
    /// <summary>
    /// Most recent voice object handed out by PlayVoices; each new call removes it first if it is
    /// still playing, so through this path only one voice line sounds at a time.
    /// </summary>
    private GameObject voiceSource;
    /// <summary>
    /// Object from the last PlayAIRandomVoice call; a new random line starts only once this one has
    /// stopped playing.
    /// </summary>
    private GameObject aiRandomVoice;

    //Sonidos que realiza el jugador

    public List<AudioClip> meta2 = new List<AudioClip>();
    public List<AudioClip> metaFinal = new List<AudioClip>();
    public List<AudioClip> saltos = new List<AudioClip>();
    public List<AudioClip> golpes = new List<AudioClip>();
    public List<AudioClip> golpeado = new List<AudioClip>();
    public List<AudioClip> random = new List<AudioClip>();
    public List<AudioClip> collision = new List<AudioClip>();

    /// <summary>
    /// Voice lists for competitors[1]; the AI2 to AI5 groups below follow the same pattern for
    /// indexes 2 to 5.
    /// </summary>
    public List<AudioClip> meta2AI1 = new List<AudioClip>();
    public List<AudioClip> metaFinalAI1 = new List<AudioClip>();
    public List<AudioClip> saltosAI1 = new List<AudioClip>();
    public List<AudioClip> golpesAI1 = new List<AudioClip>();
    public List<AudioClip> golpeadoAI1 = new List<AudioClip>();
    public List<AudioClip> randomAI1 = new List<AudioClip>();
    public List<AudioClip> collisionAI1 = new List<AudioClip>();

    public List<AudioClip> meta2AI2 = new List<AudioClip>();
    public List<AudioClip> metaFinalAI2 = new List<AudioClip>();
    public List<AudioClip> saltosAI2 = new List<AudioClip>();
    public List<AudioClip> golpesAI2 = new List<AudioClip>();
    public List<AudioClip> golpeadoAI2 = new List<AudioClip>();
    public List<AudioClip> randomAI2 = new List<AudioClip>();
    public List<AudioClip> collisionAI2 = new List<AudioClip>();

    public List<AudioClip> meta2AI3 = new List<AudioClip>();
    public List<AudioClip> metaFinalAI3 = new List<AudioClip>();
    public List<AudioClip> saltosAI3 = new List<AudioClip>();
    public List<AudioClip> golpesAI3 = new List<AudioClip>();
    public List<AudioClip> golpeadoAI3 = new List<AudioClip>();
    public List<AudioClip> randomAI3 = new List<AudioClip>();
    public List<AudioClip> collisionAI3 = new List<AudioClip>();

    public List<AudioClip> meta2AI4 = new List<AudioClip>();
    public List<AudioClip> metaFinalAI4 = new List<AudioClip>();
    public List<AudioClip> saltosAI4 = new List<AudioClip>();
    public List<AudioClip> golpesAI4 = new List<AudioClip>();
    public List<AudioClip> golpeadoAI4 = new List<AudioClip>();
    public List<AudioClip> randomAI4 = new List<AudioClip>();
    public List<AudioClip> collisionAI4 = new List<AudioClip>();

    public List<AudioClip> meta2AI5 = new List<AudioClip>();
    public List<AudioClip> metaFinalAI5 = new List<AudioClip>();
    public List<AudioClip> saltosAI5 = new List<AudioClip>();
    public List<AudioClip> golpesAI5 = new List<AudioClip>();
    public List<AudioClip> golpeadoAI5 = new List<AudioClip>();
    public List<AudioClip> randomAI5 = new List<AudioClip>();
    public List<AudioClip> collisionAI5 = new List<AudioClip>();


    private float lowPitchRange = .75f;
    private float highPitchRange = 1.5f;
    private float velToVol = .2f;
    /// <summary>
    /// Volume presets for callers to pass in; PlayAIRandomVoice uses midVolume.
    /// </summary>
    public float lowVolume = 0.2f;
    public float midVolume = 0.5f;
    public float highVolume = 0.8f;

    /// <summary>
    /// Sources paused by PauseSounds. They stay here until UnPauseSounds starts them again and
    /// clears the list.
    /// </summary>
    public List<AudioSource> currentAudioSources = new List<AudioSource>();

    void Awake()
    {
        // Stores the instance before any Start runs, so Start methods can already read it.
        current = this;
    }

    void Start()
    {
        // Keeps the component's own volume so it can be restored once the silent pass is done.
        float audioVol = this.audio.volume;
        this.audio.volume = 0;

        // Each clip is assigned and played in turn at volume 0; each Play replaces the previous
        // clip, so only the last one is still assigned when the loop ends.
        for (int i = 0; i < soundsGame.Length; i++)
        {
            this.audio.clip = soundsGame[i];
            this.audio.Play();
        }

        // Clears the clip and stops playback so the restored volume below does not make the last
        // bank clip audible.
        this.audio.clip = null;
        this.audio.Stop();

        this.audio.volume = audioVol;

        // Must run before the counts below are read; otherwise each random-voice count would be 0.
        SetCharacterVoiceLists();

        // Cached once here; if SetCharacterVoiceLists is called again later, these counts are not
        // refreshed.
        randomClipAmount1 = random.Count;
        randomClipAmount2 = randomAI1.Count;
        randomClipAmount3 = randomAI2.Count;
        randomClipAmount4 = randomAI3.Count;
        randomClipAmount5 = randomAI4.Count;
        randomClipAmount6 = randomAI5.Count;
    }


    /// <summary>
    /// Fills the seven category lists of each racer from the language's voice array. The lists are
    /// never cleared, so calling this again adds the same clips a second time. Only competitor
    /// indexes 0 to 5 are handled; any further competitors get no voices.
    /// </summary>
    public void SetCharacterVoiceLists()
    {
        // Every handled language replaces this array with a copy of a voice array; ES and EN both
        // take the Spanish clips.
        AudioClip[] tempArray = new AudioClip[vocesEspanol.Length];

        //fill correct list of voices
        switch (GameDataManager.Data.LangSettings)
        {
            case LanguageCode.ES:
                tempArray = vocesEspanol.ToArray();
                break;
            case LanguageCode.BR:
                tempArray = vocesPortugues.ToArray();
                break;

            case LanguageCode.EN:
                tempArray = vocesEspanol.ToArray();
                break;
        }

        // The loop runs over RaceManager's competitors, so its Count decides how many racers get
        // voice lists.
        for (int i = 0; i < MonoSingleton<RaceManager>.Instance.competitors.Count; i++)
        {
            switch (i)
            {
                // Index 0 matches clip names against kartScriptMain's name, not against
                // competitors[0]'s name.
                case 0:
                    for (int j = 0; j < tempArray.Length; j++)
                    {
                        // UnityEngine.Object.ToString gives the object name followed by the type
                        // in parentheses, so the Contains checks below still find name substrings.
                        string clipName = tempArray[j].ToString();
                        // Substring match: a clip belongs to this racer when the racer's name
                        // appears anywhere in the clip name. A clip whose name contains two
                        // racers' names goes to both.
                        if (clipName.Contains(MonoSingleton<RaceManager>.Instance.kartScriptMain.name))
                        {

                            // The first matching tag decides the category, so each clip lands in
                            // at most one list per racer. The matches are case-sensitive, for
                            // example "CollisionVoice" with a capital C.
                            if (clipName.Contains("cruceVoice2"))
                            {
                                meta2.Add(tempArray[j]);

                            }
                            else if (clipName.Contains("cruceVoice3"))
                            {
                                metaFinal.Add(tempArray[j]);

                            }
                            else if (clipName.Contains("golpeVoice"))
                            {
                                golpes.Add(tempArray[j]);

                            }
                            else if (clipName.Contains("saltoVoice"))
                            {
                                saltos.Add(tempArray[j]);
                            }
                            else if (clipName.Contains("golpeadoVoice"))
                            {
                                golpeado.Add(tempArray[j]);
                            }
                            else if (clipName.Contains("randomVoice"))
                            {
                                random.Add(tempArray[j]);
                            }
                            else if (clipName.Contains("CollisionVoice"))
                            {
                                collision.Add(tempArray[j]);
                            }
                        }
                    }
                    break;
                // Cases 1 to 5 repeat the tag matching of case 0, but match against
                // competitors[i].name and fill that racer's AI-suffixed lists.
                case 1:
                    for (int j = 0; j < tempArray.Length; j++)
                    {
                        string clipName = tempArray[j].ToString();
                        if (clipName.Contains(MonoSingleton<RaceManager>.Instance.competitors[i].name))
                        {

                            if (clipName.Contains("cruceVoice2"))
                            {
                                meta2AI1.Add(tempArray[j]);
                            }
                            else if (clipName.Contains("cruceVoice3"))
                            {
                                metaFinalAI1.Add(tempArray[j]);
                            }
                            else if (clipName.Contains("golpeVoice"))
                            {
                                golpesAI1.Add(tempArray[j]);
                            }
                            else if (clipName.Contains("saltoVoice"))
                            {
                                saltosAI1.Add(tempArray[j]);
                            }
                            else if (clipName.Contains("golpeadoVoice"))
                            {
                                golpeadoAI1.Add(tempArray[j]);
                            }

                            else if (clipName.Contains("randomVoice"))
                            {
                                randomAI1.Add(tempArray[j]);
                            }

                            else if (clipName.Contains("CollisionVoice"))
                            {
                                collisionAI1.Add(tempArray[j]);
                            }
                        }
                    }

                    break;
                case 2:
                    for (int j = 0; j < tempArray.Length; j++)
                    {
                        string clipName = tempArray[j].ToString();
                        if (clipName.Contains(MonoSingleton<RaceManager>.Instance.competitors[i].name))
                        {

                            if (clipName.Contains("cruceVoice2"))
                            {
                                meta2AI2.Add(tempArray[j]);
                            }
                            else if (clipName.Contains("cruceVoice3"))
                            {
                                metaFinalAI2.Add(tempArray[j]);
                            }
                            else if (clipName.Contains("golpeVoice"))
                            {
                                golpesAI2.Add(tempArray[j]);
                            }
                            else if (clipName.Contains("saltoVoice"))
                            {
                                saltosAI2.Add(tempArray[j]);
                            }
                            else if (clipName.Contains("golpeadoVoice"))
                            {
                                golpeadoAI2.Add(tempArray[j]);
                            }

                            else if (clipName.Contains("randomVoice"))
                            {
                                randomAI2.Add(tempArray[j]);
                            }

                            else if (clipName.Contains("CollisionVoice"))
                            {
                                collisionAI2.Add(tempArray[j]);
                            }
                        }
                    }

                    break;
                case 3:
                    for (int j = 0; j < tempArray.Length; j++)
                    {
                        string clipName = tempArray[j].ToString();
                        if (clipName.Contains(MonoSingleton<RaceManager>.Instance.competitors[i].name))
                        {

                            if (clipName.Contains("cruceVoice2"))
                            {
                                meta2AI3.Add(tempArray[j]);
                            }
                            else if (clipName.Contains("cruceVoice3"))
                            {
                                metaFinalAI3.Add(tempArray[j]);
                            }
                            else if (clipName.Contains("golpeVoice"))
                            {
                                golpesAI3.Add(tempArray[j]);
                            }
                            else if (clipName.Contains("saltoVoice"))
                            {
                                saltosAI3.Add(tempArray[j]);
                            }
                            else if (clipName.Contains("golpeadoVoice"))
                            {
                                golpeadoAI3.Add(tempArray[j]);
                            }

                            else if (clipName.Contains("randomVoice"))
                            {
                                randomAI3.Add(tempArray[j]);
                            }

                            else if (clipName.Contains("CollisionVoice"))
                            {
                                collisionAI3.Add(tempArray[j]);
                            }
                        }
                    }
                    break;
                case 4:
                    for (int j = 0; j < tempArray.Length; j++)
                    {
                        string clipName = tempArray[j].ToString();
                        if (clipName.Contains(MonoSingleton<RaceManager>.Instance.competitors[i].name))
                        {

                            if (clipName.Contains("cruceVoice2"))
                            {
                                meta2AI4.Add(tempArray[j]);
                            }
                            else if (clipName.Contains("cruceVoice3"))
                            {
                                metaFinalAI4.Add(tempArray[j]);
                            }
                            else if (clipName.Contains("golpeVoice"))
                            {
                                golpesAI4.Add(tempArray[j]);
                            }
                            else if (clipName.Contains("saltoVoice"))
                            {
                                saltosAI4.Add(tempArray[j]);
                            }
                            else if (clipName.Contains("golpeadoVoice"))
                            {
                                golpeadoAI4.Add(tempArray[j]);
                            }

                            else if (clipName.Contains("randomVoice"))
                            {
                                randomAI4.Add(tempArray[j]);
                            }

                            else if (clipName.Contains("CollisionVoice"))
                            {
                                collisionAI4.Add(tempArray[j]);
                            }
                        }
                    }
                    break;
                case 5:
                    for (int j = 0; j < tempArray.Length; j++)
                    {
                        string clipName = tempArray[j].ToString();
                        if (clipName.Contains(MonoSingleton<RaceManager>.Instance.competitors[i].name))
                        {

                            if (clipName.Contains("cruceVoice2"))
                            {
                                meta2AI5.Add(tempArray[j]);
                            }
                            else if (clipName.Contains("cruceVoice3"))
                            {
                                metaFinalAI5.Add(tempArray[j]);
                            }
                            else if (clipName.Contains("golpeVoice"))
                            {
                                golpesAI5.Add(tempArray[j]);
                            }
                            else if (clipName.Contains("saltoVoice"))
                            {
                                saltosAI5.Add(tempArray[j]);
                            }
                            else if (clipName.Contains("golpeadoVoice"))
                            {
                                golpeadoAI5.Add(tempArray[j]);
                            }

                            else if (clipName.Contains("randomVoice"))
                            {
                                randomAI5.Add(tempArray[j]);
                            }

                            else if (clipName.Contains("CollisionVoice"))
                            {
                                collisionAI5.Add(tempArray[j]);
                            }
                        }
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Picks one of three category keys with equal odds; the integer form of Random.Range excludes
    /// its maximum, so it returns 0, 1 or 2. The strings match case labels in RocolaVoces.
    /// </summary>
    private string PickRandomList()
    {
        switch (UnityEngine.Random.Range(0, 3))
        {
            case 0:
                return "Golpe";
            case 1:
                return "Salto";
            case 2:
                return "Golpeado";
            default:
                return "Golpe";
        }
    }


    /// <summary>
    /// Starts a random voice line for racer charIndex (0 to 5) on the main camera and returns true.
    /// It returns false and does nothing while the previous random line is still playing.
    /// </summary>
    public bool PlayAIRandomVoice(int charIndex)
    {
        switch (charIndex)
        {
            case 0:
                tempCount = randomClipAmount1;
                break;
            case 1:
                tempCount = randomClipAmount2;
                break;
            case 2:
                tempCount = randomClipAmount3;
                break;
            case 3:
                tempCount = randomClipAmount4;
                break;
            case 4:
                tempCount = randomClipAmount5;
                break;
            case 5:
                tempCount = randomClipAmount6;
                break;
        }
        // A null field means no random line has been started yet.
        if (aiRandomVoice == null || !aiRandomVoice.audio.isPlaying)
        {
            // Random.Range(0, tempCount) gives 0 to tempCount - 1; for example, a count of 4 picks
            // an index from 0 to 3. PlayVoices stores the same object in voiceSource.
            aiRandomVoice = PlayVoices(Camera.main.gameObject, "Random", midVolume, UnityEngine.Random.Range(0, tempCount), charIndex);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Collects every AudioSource found in the scene into currentAudioSources, replacing what the
    /// list held before.
    /// </summary>
    public void FillAudioSourceList()
    {
        audioSourcesArray = FindObjectsOfType(typeof(AudioSource)) as AudioSource[];
        currentAudioSources = audioSourcesArray.ToList<AudioSource>();
    }

    /// <summary>
    /// Takes a fresh snapshot, keeps only the sources that are playing, and pauses the enabled
    /// ones. The list then holds exactly what UnPauseSounds will start again.
    /// </summary>
    public void PauseSounds()
    {
        FillAudioSourceList();
        // Filtering happens before pausing, so sources that were already paused or stopped are
        // left out and are not started again by UnPauseSounds. A second call before UnPauseSounds
        // finds the first call's sources no longer playing, so they drop out of the list.
        currentAudioSources.RemoveAll(a => !a.isPlaying);

        for (int i = 0; i < currentAudioSources.Count; i++)
        {
            if (currentAudioSources[i].enabled)
            {
                currentAudioSources[i].Pause();
            }
        }
    }

    /// <summary>
    /// Starts the sources saved by PauseSounds again, then empties the list, so a second call does
    /// nothing.
    /// </summary>
    public void UnPauseSounds()
    {
        for (int i = 0; i < currentAudioSources.Count; i++)
        {
            // A source on an object named "MusicManager" is skipped and stays paused.
            if (currentAudioSources[i].enabled && currentAudioSources[i].name != "MusicManager")
            {
                currentAudioSources[i].Play();
            }
        }
        // Emptied only after the loop, so the next PauseSounds starts from a new snapshot.
        currentAudioSources.Clear();
    }

    /// <summary>
    /// Plays the musicaPista clip named after the loaded scene on this object's AudioSource. If no
    /// clip matches, the current clip is left as it was.
    /// </summary>
    public void musicLevel()
    {
        for (int i = 0; i < musicaPista.Length; i++)
        {
            // The loop does not stop at the first match, so if several clips share the name, each
            // one is played in turn and the last one ends up playing.
            if (musicaPista[i].name.Equals(Application.loadedLevelName))
            {
                this.audio.clip = musicaPista[i];
                this.audio.Play();
            }
        }
    }

    /// <summary>
    /// Stops only this object's AudioSource, the one musicLevel and Start use.
    /// </summary>
    public void StopLevelMusic()
    {
        this.audio.Stop();
    }


    /// <summary>
    /// Plays one voice line from list voiceList for racer charIndex at the source's position,
    /// parented to it, and returns the pooled object. The object is also kept in voiceSource so the
    /// next call can cut it off.
    /// </summary>
    public GameObject PlayVoices(GameObject source, string voiceList, float volume, int voiceIndex, int charIndex = 0)
    {
        // Only a voice that is still playing is stopped and returned to the pool here.
        if (voiceSource != null && voiceSource.audio.isPlaying)
        {
            RemoveSound(voiceSource);
        }

        // Fetches a pooled "SoundEffect" object at the source's position, parented to the source's
        // transform, so the sound follows it.
        voiceSource = NewObjectPoolerScript.current.GetPooledObject("SoundEffect", source.transform.position, Quaternion.identity, true, source.transform);
        AudioSource tempAudioSource = voiceSource.GetComponent<AudioSource>();
        voiceSource.SetActive(true);
        tempAudioSource.volume = volume;
        tempAudioSource.loop = false;
        // The clip comes from RocolaVoces by category name, racer and clip index; an unknown
        // category or racer gives a null clip.
        tempAudioSource.clip = RocolaVoces(voiceList, voiceIndex, charIndex);
        tempAudioSource.Play();
        return voiceSource;
    }

    /// <summary>
    /// Plays the bank clip named nameSound on a new pooled object attached to source and returns
    /// that object. Nothing here tracks or removes earlier ones, so several effects can overlap.
    /// </summary>
    public GameObject PlaySounds(GameObject source, string nameSound, float volume, bool loop)
    {
        GameObject tempSound = NewObjectPoolerScript.current.GetPooledObject("SoundEffect", source.transform.position, Quaternion.identity, true, source.transform);
        AudioSource tempAudioSource = tempSound.GetComponent<AudioSource>();
        tempSound.SetActive(true);
        tempAudioSource.volume = volume;
        tempAudioSource.loop = loop;
        // The loop flag is copied to the Sound component as well as the AudioSource, so that
        // component sees the same setting.
        tempSound.GetComponent<Sound>().isLooping = loop;
        // Rocola returns null when no bank clip has this exact name.
        tempAudioSource.clip = Rocola(nameSound);
        tempAudioSource.Play();
        return tempSound;
    }

    /// <summary>
    /// Swaps in the named bank clip on the source's own AudioSource at the given volume and plays
    /// it. With withFade, the fade-out starts right after Play, so the new clip is heard only while
    /// it fades.
    /// </summary>
    public void ReplaceClip(GameObject source, string nameSound, bool withFade, float volume)
    {
        if (withFade)
        {
            source.audio.volume = volume;
            source.audio.clip = Rocola(nameSound);
            source.audio.Play();
            // At 1 volume unit per second, a volume of 0.8 fades to silence in about 0.8 seconds.
            FadeOutStop(source.audio);
        }
        else
        {
            source.audio.volume = volume;
            source.audio.clip = Rocola(nameSound);
            source.audio.Play();
        }
    }

    /// <summary>
    /// Stops the object's audio if needed, clears its clip and hands the object back to the pool.
    /// </summary>
    public void RemoveSound(GameObject source)
    {
        if (source.audio.isPlaying)
        {
            source.audio.Stop();
        }
        source.audio.clip = null;

        // After this the caller must not keep using the object, because the pool can hand it out
        // again.
        NewObjectPoolerScript.current.ReturnPooledObject(source);
    }

    /// <summary>
    /// Looks up a voice clip by category name ("Golpe", "Golpeado", "Meta2", "MetaFinal", "Salto",
    /// "Random", "Collision"), then by racer index 0 to 5, then by clip index. Mathf.Clamp raises
    /// negative indexes to 0; for example, -2 selects the first clip.
    /// </summary>
    private AudioClip RocolaVoces(string list, int clipIndex, int charIndex)
    {
        switch (list)
        {
            case "Golpe":
                switch (charIndex)
                {
                    case 0:
                        clipIndex = Mathf.Clamp(clipIndex, 0, golpes.Count);
                        return golpes[clipIndex];
                    case 1:
                        clipIndex = Mathf.Clamp(clipIndex, 0, golpesAI1.Count);
                        return golpesAI1[clipIndex];
                    case 2:
                        clipIndex = Mathf.Clamp(clipIndex, 0, golpesAI2.Count);
                        return golpesAI2[clipIndex];
                    case 3:
                        clipIndex = Mathf.Clamp(clipIndex, 0, golpesAI3.Count);
                        return golpesAI3[clipIndex];
                    case 4:
                        clipIndex = Mathf.Clamp(clipIndex, 0, golpesAI4.Count);
                        return golpesAI4[clipIndex];
                    case 5:
                        clipIndex = Mathf.Clamp(clipIndex, 0, golpesAI5.Count);
                        return golpesAI5[clipIndex];

                }
                // Reached only when charIndex is outside 0 to 5; control leaves the switch and the
                // method returns null.
                break;

            case "Golpeado":
                switch (charIndex)
                {
                    case 0:
                        clipIndex = Mathf.Clamp(clipIndex, 0, golpeado.Count);
                        return golpeado[clipIndex];
                    case 1:
                        clipIndex = Mathf.Clamp(clipIndex, 0, golpeadoAI1.Count);
                        return golpeadoAI1[clipIndex];
                    case 2:
                        clipIndex = Mathf.Clamp(clipIndex, 0, golpeadoAI2.Count);
                        return golpeadoAI2[clipIndex];
                    case 3:
                        clipIndex = Mathf.Clamp(clipIndex, 0, golpeadoAI3.Count);
                        return golpeadoAI3[clipIndex];
                    case 4:
                        clipIndex = Mathf.Clamp(clipIndex, 0, golpeadoAI4.Count);
                        return golpeadoAI4[clipIndex];
                    case 5:
                        clipIndex = Mathf.Clamp(clipIndex, 0, golpeadoAI5.Count);
                        return golpeadoAI5[clipIndex];
                }
                break;

            case "Meta2":
                switch (charIndex)
                {
                    case 0:
                        clipIndex = Mathf.Clamp(clipIndex, 0, meta2.Count);
                        return meta2[clipIndex];
                    case 1:
                        clipIndex = Mathf.Clamp(clipIndex, 0, meta2AI1.Count);
                        return meta2AI1[clipIndex];
                    case 2:
                        clipIndex = Mathf.Clamp(clipIndex, 0, meta2AI2.Count);
                        return meta2AI2[clipIndex];
                    case 3:
                        clipIndex = Mathf.Clamp(clipIndex, 0, meta2AI3.Count);
                        return meta2AI3[clipIndex];
                    case 4:
                        clipIndex = Mathf.Clamp(clipIndex, 0, meta2AI4.Count);
                        return meta2AI4[clipIndex];
                    case 5:
                        clipIndex = Mathf.Clamp(clipIndex, 0, meta2AI5.Count);
                        return meta2AI5[clipIndex];
                }
                break;

            case "MetaFinal":
                switch (charIndex)
                {
                    case 0:
                        clipIndex = Mathf.Clamp(clipIndex, 0, metaFinal.Count);
                        return metaFinal[clipIndex];
                    case 1:
                        clipIndex = Mathf.Clamp(clipIndex, 0, metaFinalAI1.Count);
                        return metaFinalAI1[clipIndex];
                    case 2:
                        clipIndex = Mathf.Clamp(clipIndex, 0, metaFinalAI2.Count);
                        return metaFinalAI2[clipIndex];
                    case 3:
                        clipIndex = Mathf.Clamp(clipIndex, 0, metaFinalAI3.Count);
                        return metaFinalAI3[clipIndex];
                    case 4:
                        clipIndex = Mathf.Clamp(clipIndex, 0, metaFinalAI4.Count);
                        return metaFinalAI4[clipIndex];
                    case 5:
                        clipIndex = Mathf.Clamp(clipIndex, 0, metaFinalAI5.Count);
                        return metaFinalAI5[clipIndex];
                }
                break;

            case "Salto":
                switch (charIndex)
                {
                    case 0:
                        clipIndex = Mathf.Clamp(clipIndex, 0, saltos.Count);
                        return saltos[clipIndex];
                    case 1:
                        clipIndex = Mathf.Clamp(clipIndex, 0, saltosAI1.Count);
                        return saltosAI1[clipIndex];
                    case 2:
                        clipIndex = Mathf.Clamp(clipIndex, 0, saltosAI2.Count);
                        return saltosAI2[clipIndex];
                    case 3:
                        clipIndex = Mathf.Clamp(clipIndex, 0, saltosAI3.Count);
                        return saltosAI3[clipIndex];
                    case 4:
                        clipIndex = Mathf.Clamp(clipIndex, 0, saltosAI4.Count);
                        return saltosAI4[clipIndex];
                    case 5:
                        clipIndex = Mathf.Clamp(clipIndex, 0, saltosAI5.Count);
                        return saltosAI5[clipIndex];
                }
                break;

            case "Random":
                switch (charIndex)
                {
                    case 0:
                        clipIndex = Mathf.Clamp(clipIndex, 0, random.Count);
                        return random[clipIndex];
                    case 1:
                        clipIndex = Mathf.Clamp(clipIndex, 0, randomAI1.Count);
                        return randomAI1[clipIndex];
                    case 2:
                        clipIndex = Mathf.Clamp(clipIndex, 0, randomAI2.Count);
                        return randomAI2[clipIndex];
                    case 3:
                        clipIndex = Mathf.Clamp(clipIndex, 0, randomAI3.Count);
                        return randomAI3[clipIndex];
                    case 4:
                        clipIndex = Mathf.Clamp(clipIndex, 0, randomAI4.Count);
                        return randomAI4[clipIndex];
                    case 5:
                        clipIndex = Mathf.Clamp(clipIndex, 0, randomAI5.Count);
                        return randomAI5[clipIndex];
                }
                break;

            case "Collision":
                switch (charIndex)
                {
                    case 0:
                        clipIndex = Mathf.Clamp(clipIndex, 0, collision.Count);
                        return collision[clipIndex];
                    case 1:
                        clipIndex = Mathf.Clamp(clipIndex, 0, collisionAI1.Count);
                        return collisionAI1[clipIndex];
                    case 2:
                        clipIndex = Mathf.Clamp(clipIndex, 0, collisionAI2.Count);
                        return collisionAI2[clipIndex];
                    case 3:
                        clipIndex = Mathf.Clamp(clipIndex, 0, collisionAI3.Count);
                        return collisionAI3[clipIndex];
                    case 4:
                        clipIndex = Mathf.Clamp(clipIndex, 0, collisionAI4.Count);
                        return collisionAI4[clipIndex];
                    case 5:
                        clipIndex = Mathf.Clamp(clipIndex, 0, collisionAI5.Count);
                        return collisionAI5[clipIndex];
                }
                break;
        }
        // Also reached for any category string not listed above; the matching is exact and
        // case-sensitive.
        return null;
    }

    /// <summary>
    /// Linear search of the effect bank by exact, case-sensitive clip name. It returns the first
    /// match, or null when none matches.
    /// </summary>
    private AudioClip Rocola(string rola)
    {
        for (int i = 0; i < soundsGame.Length; i++)
        {
            if (soundsGame[i].name.Equals(rola))
            {
                return soundsGame[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Runs the fade as a coroutine on this component, so the fade stops if this object is disabled
    /// or destroyed.
    /// </summary>
    public void FadeOutStop(AudioSource audio)
    {
        StartCoroutine(FadeOut(audio));
    }

    /// <summary>
    /// Lowers the volume once per frame until it reaches 0, then stops the source and sets its
    /// volume to 1.
    /// </summary>
    IEnumerator FadeOut(AudioSource audio)
    {
        while (audio.volume > 0)
        {
            // Each step removes one second's worth of volume scaled by the frame time. At 60
            // frames per second a volume of 0.5 drops about 0.0167 per frame and reaches 0 after
            // about 30 frames.
            audio.volume -= 1 * Time.deltaTime;
            yield return null;
        }
        audio.Stop();
        // Leaves the volume at full (1), not at the value it had before the fade.
        audio.volume = 1;
    }
}
