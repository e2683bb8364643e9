/*
 * Loads sound and background manifests from Resources, then plays effects through a growing pool
 * of child AudioSources and one looping background source. Each effect picks a random loaded
 * variant and is scaled by the saved effects volume. Sources registered with AddSound3D get their
 * volume and pan recomputed every frame from the target's on-screen offset. PlayBackground only
 * records the wanted clip; Update fades the old track out, swaps the clip at its saved position
 * and fades back in, with ducking and a global dumper applied on top.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace GameCore.Common.AudioSystem
{

public class AudioManager : MonoBehaviour {    
	
	public const string strResFolder = "BoundleAudio/";
	/// <summary>
	/// One manifest entry: volume is a percentage, delay is the default start delay in seconds
	/// passed to PlayDelayed, and clip is filled only for effects.
	/// </summary>
	class AudioData
	{
		public AudioClip clip;
		public int variants;
		public int volume;
		public int delay;
	}
	
	/// <summary>
	/// Background entries keyed by track name; they hold levels only, since clips are loaded when
	/// the track is requested.
	/// </summary>
	private static Dictionary<string, AudioData> dataBG = new Dictionary<string, AudioData>();
	
	/// <summary>
	/// Effect variants keyed by base name; every clip in a list is renamed to that base name, so a
	/// source's clip name can be mapped back here.
	/// </summary>
	private static Dictionary<string, List<AudioData>> dataSND = new Dictionary<string, List<AudioData>>();	
	
	private List<AudioSource> sound_list = new List<AudioSource>();
	private AudioSource sound_background;
	
	private float background_volume_current = 1.0f;
	private float background_volume_dumper = 1.0f;
	private float background_volume_undump_time = -1;
	private float background_volume_dumper_seconds = -1;

	
	public static AudioSource lastUsedSource;
	
	
		

	private static AudioManager instanceValue;
	/// <summary>
	/// Resolved lazily from the root object named StateMachine, which must carry an AudioManager or
	/// the GetComponent call fails.
	/// </summary>
	public static AudioManager instance
	{
		get
		{
			if (instanceValue == null)
				instanceValue = GameObject.Find("/StateMachine").GetComponent<AudioManager>();
			
			return instanceValue;
		}
	}
	
	

	// GetFreeSource
	static AudioSource GetFreeSource()
	{
		
		// Reuses the first idle source and resets what a previous play may have changed; when all
		// are busy the pool grows by one child object.
		foreach (AudioSource source in instance.sound_list)
		{
			if (!source.isPlaying)
			{
				source.loop = false;
				source.panStereo = 0.0f;
				source.volume = 1.0f;
				source.pitch = 1.0f;
				return source;				
			}
		}
		
		GameObject go = new GameObject("sound#"+ instance.sound_list.Count.ToString(), typeof(AudioSource));
		go.transform.parent = instance.transform;
		AudioSource newSource = go.GetComponent<AudioSource>();
		newSource.loop = false;
		newSource.panStereo = 0.0f;
		newSource.volume = 1.0f;
		newSource.pitch = 1.0f;
		instance.sound_list.Add(newSource);
		
		return newSource;
		
		
	}		
	
	
	
	
	
	private float bgActualLevel = 1;
	
	/// <summary>
	/// Global background multiplier that eases toward the target set by DumpBGMusic at 3 units per
	/// second.
	/// </summary>
	private float totalBGAudioDumper = 1;
	private float targetTotalBGAudioDumper = 1;		
	
	/// <summary>
	/// Crossfade factor of the background source: rises to 1 while the wanted clip plays and falls
	/// to 0 before a swap.
	/// </summary>
	private float bgAudioDumper = 0;
	private float bgAudioDumperFX = 1;
	private const float bgAudioDumperFX_min = 0.25f;
	private const float bgAudioDumperFX_speed = 2.0f;
	[System.NonSerialized]
	public float timeOfDumpFx;
	
	AudioClip bgActualClip = null;
	float bgCurrentAmplitude = 0;
	float bgNextAmplitude = 0;

	private const float minAudioDistance = 100;
	private const float maxAudioDistance = 3000;
	private const float minPitchDistance = 50;
	private const float maxPitchDistance = 500;
	private const float distanceFactor = 7;
	private static Camera cameraOfTargets = null;
	private static Camera cameraOfUI = null;

	void Awake()
	{
		Application.runInBackground = true;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		this.Init();
		GameObject bg = new GameObject("background", typeof(AudioSource));
		bg.transform.parent = gameObject.transform;
		sound_background = bg.GetComponent<AudioSource>();
		sound_background.loop = true;
		UpdateSoundsVolumeSetting();
		UpdateBgVolumeSetting();
		PlayBackground(AudioList.BackgroundMain);
	}
	
	void Update()
	{
		UpdateBgMusic();
		UpdateSounds3D();
	}

	private static bool isLoaded = false;

	public void Init()
	{
		try
		{
			StartCoroutine( LoadData() );
			UpdateSoundsVolumeSetting();
			UpdateBgVolumeSetting();
		}
		catch (Exception ex)
		{
			Debug.LogError("FATAL ERROR: " + ex.Message);
		}
	}
	
	/// <summary>
	/// The background manifest is read in one step, while effect lines are read one per frame
	/// because each may load several clips. Only after the last line does isLoaded let
	/// PlayBackground act.
	/// </summary>
	IEnumerator LoadData()
	{
		TextAsset list = Resources.Load<TextAsset>(strResFolder + "SoundManifestBackground");
		string[] sounds = list.text.Split('\n');
		foreach(string s in sounds)
		{
			ParseAudioLine(s, true);
		}

		list = Resources.Load<TextAsset>(strResFolder + "SoundManifest");
		sounds = list.text.Split('\n');

		foreach(string s in sounds)
		{
			ParseAudioLine(s, false);
			yield return 0;
		}
		
		isLoaded = true;
		// Holds the last track requested before loading finished, BackgroundMain by default.
		if (startBgName != null)
			PlayBackground(startBgName);
	}

	/// <summary>
	/// Each line is a name, a variant count, a volume percent and a delay, separated by single
	/// spaces. A line with another field count or a non-integer field is logged and skipped, and a
	/// name seen twice makes Dictionary.Add throw.
	/// </summary>
	static void ParseAudioLine(string s, bool isBG)
	{
		if (string.IsNullOrEmpty(s)) return;
		string[] parse = s.Split(' ');
		if (parse.Length != 4)
		{
			Debug.LogError("WRONG NUMBER ARGUMENTS: " + s);
			return;
		}
		int variants = 0;
		int volume = 0;
		int delay = 0;
		string name = parse[0];
		if (!int.TryParse(parse[1], out variants))
		{
			Debug.Log("wrong variants parameter type");
			return;
		}
		if (!int.TryParse(parse[2], out volume))
		{
			Debug.Log("wrong volume parameter type");
			return;
		}
		if (!int.TryParse(parse[3], out delay))
		{
			Debug.Log("wrong delay parameter type");
			return;
		}
		if (isBG)
		{
			AudioData ad = new AudioData();
			ad.variants = variants;
			ad.volume = volume;
			ad.delay = delay;
			dataBG.Add(name, ad);
		}
		else
		{
			List<AudioData> al = new List<AudioData>();
			for (int i = 0; i < variants; ++i)
			{
				AudioClip clip = null;
				// With 3 variants the files name1, name2 and name3 are loaded; with 1 the bare
				// name is used, and missing files are skipped.
				string audioFilename = name + (variants > 1 ? (i + 1).ToString() : string.Empty);
				clip = Resources.Load<AudioClip>(strResFolder + audioFilename);
				if (clip == null) continue;

				AudioData ad = new AudioData();
				ad.clip = clip;
				ad.clip.name = name;
				ad.variants = variants;
				ad.volume = volume;
				ad.delay = delay;
				al.Add(ad);
			}
			// A name whose files all fail to load gets no entry, so Play later reports it as not
			// found.
			if (al.Count > 0)
			{
				dataSND.Add(name, al);
			}
		}
	}
	
	// Play Sound
	public static void Play(string name)
	{
		Play (name,-1);
	}

	/// <summary>
	/// A delay of -1 uses the chosen variant's manifest delay. The source is kept in lastUsedSource
	/// so a caller can pass it to AddSound3D right after.
	/// </summary>
	public static void Play(string name, float delay)
	{
		try
		{
			if (dataSND.ContainsKey(name))
			{
				AudioSource src = GetFreeSource();
				AudioData ad = dataSND[name][UnityEngine.Random.Range(0, dataSND[name].Count)];
				src.clip = ad.clip;
				// Manifest volume is a percentage: volume 80 with setting 0.75 gives 0.8 * 0.75 =
				// 0.6.
				src.volume = (ad.volume / 100f) * soundsVolumeSettings;
				if (delay ==-1)
					src.PlayDelayed (ad.delay);
				else
					src.PlayDelayed(delay);

				lastUsedSource = src;
			}
			else
			{
				Debug.Log("Звук не найден: "+ name);
			}
		}
		catch (Exception ex)
		{
			Debug.LogError("System.Exception ex = " + ex.Message);
		}
	}
	
	
	static float soundsVolumeSettings = 1.0f;
	static float backgroundVolumeSettings = 0.0f;	
	
	public static float SoundsVolume
	{
		get{ return soundsVolumeSettings;}
		set
		{
			PlayerPrefs.SetFloat("AudioManager_EffectsVolume", value);
			soundsVolumeSettings = value;
		}
	}
	
	public static void SoundsOnOff(bool on)
	{
		PlayerPrefs.SetInt("SaveManager.Keys.SoundOnOffValue", on == false ? 0 : 1);
		UpdateSoundsVolumeSetting();
	}
	
	public static void UpdateSoundsVolumeSetting()
	{
		soundsVolumeSettings = PlayerPrefs.GetFloat("AudioManager_EffectsVolume", 0.75f);		
	}
	
	public static void DumpAllSounds()
	{
		foreach (AudioSource source in instance.sound_list)
		{
			source.Stop();
		}
		instance.sound_background.Stop();
	}
	
	/// <summary>
	/// Fades the source linearly from its current volume to 0 over the given seconds, then stops
	/// it; the loop ends early if the source stops on its own.
	/// </summary>
	IEnumerator DumpSoundProcess(AudioSource source, float time)
	{
		float timer = 0;
		float volume = source.volume;
		
		while (timer < time && source.isPlaying)
		{
			source.volume = Mathf.Lerp(volume, 0, timer / time);
			timer += Time.deltaTime;
			yield return 0;
		}
		source.Stop();
	}
	
	//
	// BACKGROUND MUSIC
	//	
	
	public static float BackgroundVolume
	{
		get{  return backgroundVolumeSettings; }
		
		set
		{
			backgroundVolumeSettings = value;
			PlayerPrefs.SetFloat("AudioManager_BackgroundVolume", backgroundVolumeSettings);
		}
	}	

	
	static string startBgName = AudioList.BackgroundMain;
	static string currentBgName = string.Empty;
	/// <summary>
	/// Before loading ends, only the name is remembered. After that, repeating the current name is
	/// ignored. currentBgName is set before the clip loads, so a failed load still counts as
	/// current. A track with several variants appends a suffix from NGUITools.RandomRange(0,
	/// variants - 1).
	/// </summary>
	public static void PlayBackground(string nameKey)
	{

		if (!isLoaded)
		{
			startBgName = nameKey;
			return;
		}
		if (string.Compare(currentBgName, nameKey) == 0) return;
		currentBgName = nameKey;
		try
		{
			if (instance.sound_background == null) return;
			if (dataBG.ContainsKey(nameKey))
			{
				
				
				if (dataBG[nameKey].variants < 2)
					instance.SetBgMusic(UnityEngine.Resources.Load<AudioClip>(strResFolder+nameKey), dataBG[nameKey].volume);
				else
					instance.SetBgMusic(UnityEngine.Resources.Load<AudioClip>(strResFolder+nameKey + NGUITools.RandomRange(0,dataBG[nameKey].variants-1).ToString()), dataBG[nameKey].volume);
				
			}
			else
			{
				instance.SetBgMusic(UnityEngine.Resources.Load<AudioClip>(strResFolder+nameKey), 100f);
			}
		}
		catch (Exception ex)
		{
			Debug.LogError("System.Exception ex = " + ex.Message);
		}
	}	
	
	public static void BackGroundOnOff(bool on)
	{
		PlayerPrefs.SetInt("SaveManager.Keys.MusicOnOffValue", on == false ? 0 : 1);
		UpdateBgVolumeSetting();
	}
	
	public static void UpdateBgVolumeSetting()
	{
		// Goes through the property, so the value read, or the 0.75 default, is also written back
		// to PlayerPrefs.
		BackgroundVolume = PlayerPrefs.GetFloat ("AudioManager_BackgroundVolume", 0.75f);
	}
	
	void SetBgMusic(AudioClip newClip, float amplitude)
	{
		// Requesting the clip that is already wanted leaves the stored amplitude alone; amplitude
		// is a percentage, so 80 becomes 0.8.
		if (bgActualClip == null || bgActualClip.name != newClip.name)
		{
			bgActualClip = newClip;
			bgNextAmplitude = amplitude * 0.01f;
		}
	}
	
	public static void SetTimeOfDumpFx(float val)
	{
		if (instance.timeOfDumpFx < val) instance.timeOfDumpFx = val;
	}
	
	public static void DumpBGMusic(float val)
	{
		if(instance == null)
			return;
		instance.targetTotalBGAudioDumper = val;
	}
	
	private Dictionary<string, float> bgDictSoundPositions = new Dictionary<string, float>();
	void UpdateBgMusic()
	{
		if(sound_background.clip == bgActualClip)
		{
			bgAudioDumper += Time.smoothDeltaTime;
			if(bgAudioDumper > 1.0f)
				bgAudioDumper = 1.0f;
		}else
		{
			bgAudioDumper -= Time.smoothDeltaTime;
			if (bgAudioDumper < 0f)
			{

				
				bgAudioDumper = 0f;
				if (bgActualClip != null)
				{
					if(sound_background.clip != null)
					{
						if(bgDictSoundPositions.ContainsKey(sound_background.clip.name))
							bgDictSoundPositions[sound_background.clip.name] = sound_background.time;
						else
							bgDictSoundPositions.Add(sound_background.clip.name, sound_background.time);
					}
					
					sound_background.clip = bgActualClip;
					bgCurrentAmplitude = bgNextAmplitude;
					
					if(sound_background.clip != null && bgDictSoundPositions.ContainsKey(sound_background.clip.name))
						sound_background.time = bgDictSoundPositions[sound_background.clip.name];
					if(sound_background.time > sound_background.clip.length * 0.9f)
						sound_background.time = 0;						
					sound_background.Play();
				}
			}
		}
		
		// Ducking runs only while no global dump is active; with a target below 1 it is cancelled
		// and its factor reset to 1.
		if (targetTotalBGAudioDumper >= 1f)
		{
			if (timeOfDumpFx > 0f)
			{
				timeOfDumpFx -= Time.deltaTime;
				// Stops ducking early once the remaining time is just enough to ramp back to 1: at
				// FX 0.25 that is (1 - 0.25) / 2 = 0.375 seconds.
				if (timeOfDumpFx < (1f - bgAudioDumperFX) / bgAudioDumperFX_speed)
				{
					timeOfDumpFx = 0f;
				}
				else if (bgAudioDumperFX > bgAudioDumperFX_min)
				{
					bgAudioDumperFX -= bgAudioDumperFX_speed * Time.deltaTime;
					if (bgAudioDumperFX < bgAudioDumperFX_min)
					{
						bgAudioDumperFX = bgAudioDumperFX_min;
					}
				}
			}
			else
			{
				timeOfDumpFx = 0f;
				bgAudioDumperFX += bgAudioDumperFX_speed * Time.deltaTime;
				if (bgAudioDumperFX > 1f)
				{
					bgAudioDumperFX = 1f;
				}
			}
		}
		else
		{
			timeOfDumpFx = 0f;
			bgAudioDumperFX = 1f;
		}
		
		if (totalBGAudioDumper > targetTotalBGAudioDumper)
		{
			totalBGAudioDumper -= Time.deltaTime * 3f;
			if (totalBGAudioDumper < targetTotalBGAudioDumper)
			{
				totalBGAudioDumper = targetTotalBGAudioDumper;
			}
		}
		else if (totalBGAudioDumper < targetTotalBGAudioDumper)
		{
			totalBGAudioDumper += Time.deltaTime * 3f;
			if (totalBGAudioDumper > targetTotalBGAudioDumper)
			{
				totalBGAudioDumper = targetTotalBGAudioDumper;
			}
		}
		
		// The track level comes from the background manifest by clip name; it keeps its previous
		// value when the playing clip's name is not listed there.
		if(sound_background.clip != null && dataBG.ContainsKey(sound_background.clip.name))
			bgActualLevel = dataBG[sound_background.clip.name].volume * 0.01f;
		
		// The volume setting is squared to give a softer curve: 0.75 becomes about 0.56. The
		// track's manifest level scales it.
		sound_background.volume = bgActualLevel * bgAudioDumper * backgroundVolumeSettings * backgroundVolumeSettings * bgAudioDumperFX * this.totalBGAudioDumper;
	}

	/// <summary>
	/// Drops the source from tracking once it stops or its target is missing or inactive. Otherwise
	/// it projects the target into UI space relative to the map's audio pointer. The length of that
	/// offset drives both volume and pan.
	/// </summary>
	public static void UpdateSound3D(AudioSource source, Transform target)
	{
		if(!source.isPlaying || target == null || !target.gameObject.activeInHierarchy)
		{
			RemoveSound3D(source);
			return;
		}
		if(cameraOfTargets == null)
		{
			cameraOfTargets = NGUITools.FindCameraForLayer(target.gameObject.layer);
		}
		
		if (cameraOfUI == null)
		{
			cameraOfUI = GameObject.Find("/UI Root/Camera").GetComponent<Camera>();
		}
		Vector3 positionRelative = GameCore.UI.Common.Gizmos.UIFollowTarget.GetActualPosition(cameraOfTargets, cameraOfUI, target, GameCore.UI.Map.UIMap.inst.trAudioPointer);
		
		// A factor over the 50 to 500 distance band; it trims volume through 1 - 0.25 * pitch and
		// scales the pan. It is not AudioSource.pitch.
		float pitch = GameCore.Tools.MathUtils.FloatLerp(positionRelative.magnitude, minPitchDistance, maxPitchDistance);
		
		float  dump = 1- 0.25f * pitch;
		// The lookup works because ParseAudioLine renamed every clip to its base name; the first
		// variant's volume stands for all of them.
		if (dataSND.ContainsKey(source.clip.name))
			dump *= dataSND[source.clip.name][0].volume/100f;
		
		source.volume = Mathf.Pow(GameCore.Tools.MathUtils.FloatLerp(positionRelative.magnitude, minAudioDistance, maxAudioDistance, 1, 0), distanceFactor)*dump * soundsVolumeSettings * soundsVolumeSettings;
		
		// Pan is the horizontal offset divided by the vertical one. It is mirrored when y is
		// negative and clamped to -1..1 before scaling.
		float stereo = positionRelative.x / positionRelative.y; 
		if (positionRelative.y < 0f)
			stereo *= -1;
		if (stereo > 1f)
			stereo = 1f;
		if (stereo < -1f)
			stereo = -1f;
		source.panStereo = stereo * pitch;
	}

	private static List<AudioSource> listOfSources3D = new List<AudioSource>();
	private static Dictionary<AudioSource, Transform> dictOfSources3D = new Dictionary<AudioSource, Transform>();
	public static void AddSound3D(AudioSource source, Transform target)
	{
		AddSound3D (source, target, true);
	}
	/// <summary>
	/// A source that is already tracked just gets the new target. A new source is tracked only when
	/// isFollow is true; otherwise it is positioned once and left.
	/// </summary>
	public static void AddSound3D(AudioSource source, Transform target, bool isFollow)
	{
		if (!source.isPlaying || target == null || !target.gameObject.activeInHierarchy)
		{
			RemoveSound3D(source);
			return;
		}
		if (listOfSources3D.Contains(source))
		{
			dictOfSources3D[source] = target;
		}
		else
		{
			if (isFollow)
			{
				listOfSources3D.Add(source);
				dictOfSources3D.Add(source, target);
			}
		}
		UpdateSound3D(source, target);
	}

	public static void RemoveSound3D(AudioSource source)
	{
		if (listOfSources3D.Contains(source))
		{
			source.loop = false;
			source.Stop();
			listOfSources3D.Remove(source);
			dictOfSources3D.Remove(source);
		}
	}

	static void UpdateSounds3D()
	{
		// Walks backwards because UpdateSound3D may remove the current entry from the list.
		for (int i = listOfSources3D.Count - 1; i >= 0; i--)
		{
			UpdateSound3D(listOfSources3D[i], dictOfSources3D[listOfSources3D[i]]);
		}
	}

	static Dictionary<AudioSource, Transform> dataSounds3D = new Dictionary<AudioSource, Transform>();

}
}
