/*
 * Central audio player that is kept alive across scene loads. It owns one music source with fade
 * and track-change coroutines, a growing pool of effect sources, and two ambience sources: one for
 * looping ambience music and one for randomly spaced effects. Chapter switches arrive through
 * EventManager and choose the music track and ambience. The mute flags are static so they exist
 * before the instance; toggling them updates the live sources and writes the save through
 * SaveLoad.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine.SceneManagement;

public class Sounds : MonoBehaviour
{
    public static Sounds instance = null;

    public AudioSource ambienceMusic;
    public AudioSource ambienceEfx;
    public AudioSource musicSource;

    //Lastly persist Sound settings
    public static bool muteSfx;
    public static bool muteMusic;

    //Random pitch adjustment range.
    public float lowPitchRange = 0.85f;
    public float highPitchRange = 1.15f;
    public float musicVolume = 0.4f;

    public float musicFadeTime = 2.0f;
    public float fadeOutTimeMultiplier = 0.2f;
    public float globalSound = 1;

    /// <summary>
    /// Volume for each random ambience effect, kept between calls of PlayNextAmbientEffect.
    /// </summary>
    float ambienceVolume = 1;

    //List of audios sources
    List<AudioSource> efxSources = new List<AudioSource>();

    float currentInterval = 0;
    int currentSound = 0;

    Chapter oldChapter;

    /// <summary>
    /// Kept so PlayMusic can stop a running fade or track change before starting another.
    /// </summary>
    Coroutine musicFadeInRoutine;
    Coroutine musicFadeOutRoutine;
    Coroutine changeTrackRoutine;

    public void Init()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
        // Applies the saved mute choices now that the instance exists; SaveLoad.Load must already
        // have filled SaveLoad.data.
        Load();
        EventManager.OnSystemEvent += HandleSystemEvent;
    }

    public static void Load()
    {
        if (!instance)
            return;
        var d = SaveLoad.data;
        if (d != null)
        {
            // The toggles flip rather than set, so this relies on both flags still being false.
            // Passing false keeps the save from being written back while loading.
            if(d.muteMusic) {
                ToggleMusicMute(false);
            }
            if(d.muteSound) {
                ToggleSfxMute(false);
            }
        }

    }

	void HandleSystemEvent (EventManager.SystemEventType type, object data)
	{

		if(type == EventManager.SystemEventType.ChapterSwitched){
			Chapter c = (Chapter)data;

			string id;
			switch(c.id){
                default:
                    // Every chapter takes the default branch: chapter 3 plays Music/MB_CH3, while
                    // chapter 5 reuses MB_CH4 except on its level 1.
                    id = "MB_CH" + c.id;
                    if (c.id == 5 && c.level != 1)
                        id = "MB_CH4";
                    musicFadeTime = 2;
                    oldChapter = c;
                    PlayMusic (id, c.musicVolume);
                    // Stopping first also cancels any pending random effect from the previous
                    // chapter.
                    StopAmbience();
                    PlayAmbienceEffects(c.ambientSounds, c.ambineceEffectsVolume);
                    PlayAmbienceMusic(c.ambienceMusic, c.ambineceMusicVolume);
                    break;
            }
		}
	}

	public void PlayMusic(string id, float volume){
		print ("PlayMusic " + id);
		AudioClip oldClip = musicSource.clip;
		AudioClip c = Resources.Load("Music/"+id) as AudioClip;
		try{
			// Any fade or track change in progress is stopped first; the empty catches ignore any
			// exception from these calls.
			StopCoroutine(musicFadeInRoutine);
		}
		catch{
		}
		try{
			StopCoroutine(musicFadeOutRoutine);
		}
		catch{
		}
		try{
			StopCoroutine(changeTrackRoutine);
		}
		catch{
		}
		// If the clip is the one already loaded, playback is left alone. If another clip is
		// loaded, it is swapped through ChangeTrack. With no clip yet, the new one fades in from
		// silence.
		if(oldClip!=null && oldClip==c){
		}
		else if(musicSource.clip!=null){
			changeTrackRoutine = StartCoroutine( ChangeTrack(musicFadeTime, volume, c ) );
		}
		else{
			musicSource.clip = c;
			musicFadeInRoutine = StartCoroutine( MusicFadeIn(musicFadeTime, volume) );
			musicSource.Play();
		}
	}

	//We need to fade this out
	IEnumerator ChangeTrack(float fadeTime, float vol, AudioClip clip ){
		// With musicFadeTime 2 and multiplier 0.2, the fall removes startVol every 0.4 seconds, so
		// silence comes in about 0.4 seconds whatever the start. The rise then climbs 0.5 per
		// second, taking about 0.8 seconds to reach 0.4.
		float startVol = musicSource.volume;
		while(musicSource.volume>0){
			musicSource.volume -= startVol * Time.deltaTime / (fadeTime*fadeOutTimeMultiplier);
			yield return null;
		}
		musicSource.clip = clip;
		musicSource.Play();
		while(musicSource.volume < vol){
			musicSource.volume += Time.deltaTime / fadeTime;
			yield return null;
		}
		// The last step can overshoot, so the volume is trimmed back to the target.
		if(musicSource.volume > vol){
			musicSource.volume = vol;
		}
	}

	/// <summary>
	/// Starts from silence and rises at 1/fadeTime per second, so fadeTime 2 reaches 0.4 in about
	/// 0.8 seconds.
	/// </summary>
	IEnumerator MusicFadeIn(float fadeTime, float targetVol = 0.4f){
		musicSource.volume = 0;
		while(musicSource.volume < targetVol){
			musicSource.volume += Time.deltaTime / fadeTime;
			yield return null;
		}
		if(musicSource.volume > targetVol){
			musicSource.volume = targetVol;
			yield break;
		}
	}
	IEnumerator MusicFadeOut(float fadeTime, float targetVol = 0){
		float startVol = musicSource.volume;
		while(musicSource.volume>0){
			// Steps are proportional to the start volume, so any level reaches zero in about
			// fadeTime seconds. The source itself is not stopped.
			musicSource.volume -= startVol * Time.deltaTime / fadeTime;
			yield return null;
		}
	}

	public void StopMusic(){
		musicSource.Stop ();
	}
	public void StopMusicFade(float fadeTime){
		musicFadeOutRoutine = StartCoroutine(MusicFadeOut(fadeTime));
	}

	/// <summary>
	/// Loads Resources/Sounds/id on every call. Ambience plays go to the single ambienceEfx source
	/// and replace its clip, while other plays use a pooled source. Volume is scaled by
	/// globalSound, and any exception is swallowed.
	/// </summary>
	public void Play(string id, float volume = 1, bool randomPitch = false, bool ambience = false) {
		try{
			AudioClip playerAudio = Resources.Load("Sounds/"+id) as AudioClip;
			AudioSource source = FindFreeAudioSource();
			if(ambience) {
				source = ambienceEfx;
			}

			float randomPitch_ = 1;
			// With the defaults, a random pitch falls between 0.85 and 1.15.
			if(randomPitch)
				randomPitch_ = UnityEngine.Random.Range(lowPitchRange,highPitchRange);
			//set source properitie sand play
			source.pitch = randomPitch_;
			source.volume = volume * globalSound;
			source.clip = playerAudio;
			source.playOnAwake = false;
			source.Play();
		}catch(Exception e){
		}		
	}

	/// <summary>
	/// Reuses the first pooled source that is not playing; otherwise it adds a new AudioSource to
	/// this object with the current effect mute. The pool only grows.
	/// </summary>
	AudioSource FindFreeAudioSource(){
		//get audio source
		AudioSource source =  efxSources.FirstOrDefault( i => !i.isPlaying );
		if(source!=null)
			return source;

		//call add componenet
		source = gameObject.AddComponent<AudioSource>();
		source.mute = muteSfx;
		efxSources.Add(source);
		return source;
	}

	/// <summary>
	/// Stops only the pooled effect sources; music and ambience keep playing.
	/// </summary>
	public void Stop() {
		try{
			foreach(AudioSource i in efxSources) {
				i.Stop();
			}
		}catch(Exception e){
		}
	}

	public static void ToggleSfxMute(bool save = true) {
		// Sources created later pick up the flag in FindFreeAudioSource.
		muteSfx = !muteSfx;
		if(instance) {
			foreach(AudioSource i in instance.efxSources) {
				i.mute = muteSfx;
			}
			if(instance.ambienceEfx!=null){
				instance.ambienceEfx.mute = muteSfx;
			}
			if(instance.ambienceMusic!=null){
				instance.ambienceMusic.mute = muteSfx;
			}
		}
		if(save)
			SaveLoad.Save();
	}

	public static void ToggleMusicMute(bool save = true) {
		// Only the music source follows this flag.
		muteMusic = !muteMusic;
		if(instance)
			instance.musicSource.mute = muteMusic;
		if(save)
			SaveLoad.Save();
	}

	public void PlayAmbienceEffects( string[] inputs = null, float volume = 1 ){
		// Skips when no chapter is loaded, when it is not LevelSelect's current chapter, or when
		// the list is empty. After StopAmbience in HandleSystemEvent, that leaves ambience effects
		// silent.
		if(Chapter.instance == null || Chapter.instance.id != LevelSelect.instance.currentChapter || inputs==null || inputs.Length ==0) {
			return;
		}

		ambienceEfx.clip = null;
		ambientEffects = inputs;
		ambienceVolume = volume;

		CancelInvoke("PlayNextAmbientEffect");
		PlayNextAmbientEffect();

	}

	void PlayNextAmbientEffect() {
		if (ambientEffects == null || ambientEffects.Length == 0) {
			return;
		}

		int input = UnityEngine.Random.Range(0,ambientEffects.Length);
		Play(ambientEffects[input],ambienceVolume,true,true);
		// The int overload of Range excludes its maximum, so gaps are whole seconds from 5 to 9.
		// Invoke schedules by method name, and StopAmbience cancels with the same string.
		currentInterval = UnityEngine.Random.Range(5, 10);
		Invoke("PlayNextAmbientEffect", currentInterval);
	}

	public void StopAmbience(){
		CancelInvoke("PlayNextAmbientEffect");
		if(ambienceMusic!=null){
			ambienceMusic.Stop();
		}
		if(ambienceEfx) {
			ambienceEfx.Stop();
		}
	}

	string[] ambientEffects;
	public void PlayAmbienceMusic( string soundId, float initialVolume ){
		// An empty id leaves ambience music stopped after a chapter switch.
		if(string.IsNullOrEmpty(soundId)) {
			return;
		}
		AudioClip c = Resources.Load("Sounds/"+soundId) as AudioClip;
		SetAmbienceMusicVolume(initialVolume);
		ambienceMusic.clip = c;
		ambienceMusic.Play();
	}

	public void SetAmbienceMusicVolume( float volume ){
		ambienceMusic.volume = volume;
	}

	public void PauseMusic(){
		if(musicSource) {
			musicSource.Pause();
		}
	}

	public void UnpauseMusic(){
		if(musicSource) {
			musicSource.UnPause();
		}
	}

	public void SetMusicVolume(float n){
		musicSource.volume = n; 
	}
}
