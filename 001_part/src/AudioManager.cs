/*
 * A single sound controller built on the Wwise AkSoundEngine API. The last AudioManager to wake
 * becomes the static instance, and the static methods work through it. Music and SFX each have an
 * on/off flag and a volume from 0 to 100. The flags change through MusicOn and SFXOn, which post
 * mute or unmute events. The volumes change through SetSFXVolume and SetMusicVolume, which also
 * turn the flags off at 0. Start reads the settings from PlayerPrefs and OnDestroy writes them
 * back. The play and stop methods build a Wwise event name from the theme of the Map-tagged
 * object, or from the hero's hub flag for ambience.
 */
using UnityEngine;
using System.Xml.Serialization;
using System;

public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake. Apart from TriggerEvent and the MusicOn and SFXOn accessors, the static
    /// members use this without a null check, so a manager must have woken first.
    /// </summary>
    public static AudioManager instance = null;
    
    /// <summary>
    /// The getter reads false when there is no instance. The setter does nothing when there is no
    /// instance or the value is unchanged, so mute events go out only on a real change. For
    /// example, true to false posts Mute_Music once, and a second false posts nothing.
    /// </summary>
    public static bool MusicOn {
        get
        {
            return (instance == null ) ? false : instance.musicOn;
        }
        set
        {
            if(instance != null)
            {
                if(instance.musicOn == value)
                    return;
                
                instance.musicOn = value;              

                if(instance.musicOn)
                {
                    AkSoundEngine.PostEvent("UnMute_Music", instance.gameObject);
                }
                else
                {
                    AkSoundEngine.PostEvent("Mute_Music", instance.gameObject);
                }
            }
        }
    }
    
    void UnMuteMusic()
    {
        IsProcessing = true;
        AkSoundEngine.PostEvent("UnMute_Music", instance.gameObject);
        IsProcessing = false;
    }
    
    void MuteMusic()
    {
        IsProcessing = true;
        AkSoundEngine.PostEvent("Mute_Music", instance.gameObject);
        IsProcessing = false;
    }
    /// <summary>
    /// Follows the same rules as MusicOn, using the SFX flag and the Mute_SFX and UnMute_SFX
    /// events.
    /// </summary>
    public static bool SFXOn {
        get
        {
            return (instance == null) ? false : instance.sfxOn;
        }
        set
        {
            if(instance != null)
            {
                if(instance.sfxOn == value)
                    return;
                
                instance.sfxOn = value;
                
                if(instance.sfxOn)
                {
                    
                    AkSoundEngine.PostEvent("UnMute_SFX", instance.gameObject);
                }
                else
                {
                    AkSoundEngine.PostEvent("Mute_SFX", instance.gameObject);
                }
            }
        }
    }

    /// <summary>
    /// The setters keep these between 0 and 100, and the default is 50. Update sends these fields
    /// to Wwise every frame. OnDestroy stores them cast to int, so 49.7 is saved as 49.
    /// </summary>
    public float sfxVolume = 50;
    public float musicVolume = 50;

    /// <summary>
    /// Writing these fields directly skips the mute events. A later MusicOn or SFXOn assignment of
    /// the same value then posts nothing, because the setters compare against these fields.
    /// </summary>
    public bool musicOn = true;
    public bool sfxOn = true;

    /// <summary>
    /// This is true only while MuteMusic or UnMuteMusic is posting its event, and it is set back to
    /// false before either returns.
    /// </summary>
    public static bool IsProcessing = false;

    void Awake()
    {
		// GetComponent must find an AkInMemBankLoader on this object; otherwise this line throws
		// before the singleton is set.
		GetComponent<AkInMemBankLoader>().enabled = false;
        // We need to make sure that ther is not already an existing AudioManager in the scene
        // if there is one, we need to destroy it.
        if(instance != null && instance != this)
        {
            // Destroys only the older AudioManager component, not its GameObject, before this one
            // takes its place as the instance.
            Destroy(AudioManager.instance);
        }
        
        // We want to make sure that we only have one instance of the AudioManager in the scene so 
        // let set the instance of the AudioManager to this one.
        AudioManager.instance = this;
    }
    
    // Here is where we will load our settings.
    void Start()
    {
        // A missing key gives 1, which means on. The field already starts true, so in that case
        // the setter returns early and posts no event.
        SFXOn = Convert.ToBoolean(PlayerPrefs.HasKey("SFXOn") ? PlayerPrefs.GetInt("SFXOn") : 1);
        MusicOn = Convert.ToBoolean(PlayerPrefs.HasKey("MusicOn") ? PlayerPrefs.GetInt("MusicOn") : 1);

        // Volumes are saved as whole numbers, and a missing key gives 50.
        sfxVolume = PlayerPrefs.HasKey("SFXVolume") ? PlayerPrefs.GetInt("SFXVolume") : 50;
        musicVolume = PlayerPrefs.HasKey("MusicVolume") ? PlayerPrefs.GetInt("MusicVolume") : 50;

        // Volume is applied after the flags: a saved volume of 0 turns the channel off, any other
        // value leaves the saved flag as it is.
        SetSFXVolume(sfxVolume);
        SetMusicVolume(musicVolume);

        // Posted directly rather than through SFXOn, so the sfxOn flag keeps the value set above;
        // only when that value is off, so SFX left on are heard.
        if(!sfxOn)
            AkSoundEngine.PostEvent("Mute_SFX", instance.gameObject);

    }


    void OnDestroy()
    {
		// Flags are stored as 0 or 1 so that Start can read them back with GetInt and
		// Convert.ToBoolean.
		PlayerPrefs.SetInt("SFXOn", Convert.ToInt32(sfxOn));
		PlayerPrefs.SetInt("MusicOn", Convert.ToInt32(musicOn));
		
		PlayerPrefs.SetInt("SFXVolume", (int)sfxVolume);
		PlayerPrefs.SetInt("MusicVolume", (int)musicVolume);

		PlayerPrefs.Save();
    }

    /// <summary>
    /// Volumes are pushed every frame, so a change to the fields takes effect on the next frame; the
    /// on/off flags change only where a volume reaches or leaves 0.
    /// </summary>
    void Update()
    {
        // Each call clamps the field in place. For example, a field set to 150 in the inspector is
        // written back as 100 on the next frame.
        SetSFXVolume(sfxVolume);
        SetMusicVolume(musicVolume);
    }

    /// <summary>
    /// Needs a live instance. Clamps to 0..100 and writes the result back, e.g. 120 becomes 100,
    /// and -5 becomes 0, which also turns SFX off; leaving 0 turns it back on.
    /// </summary>
    public static void SetSFXVolume(float volume)
    {
        float previous = instance.sfxVolume;
        instance.sfxVolume = volume = Mathf.Clamp(volume, 0.0f, 100.0f);
        // The clamped value is sent as the SFXVolume game parameter.
        AKRESULT result = AkSoundEngine.SetRTPCValue("SFXVolume", volume);

        // The exact comparison with 0 holds for any negative input, because Clamp returns exactly
        // 0.0 for it.
        if(volume == 0)
            SFXOn = false;
        else if(previous == 0)
            SFXOn = true;
    }

    /// <summary>
    /// Works like SetSFXVolume but for music. It clamps to 0..100, writes the field, sets the
    /// MusicVolume parameter, turns MusicOn off at 0, and turns it back on when the previous value
    /// was 0. For example, calling with 0 and then 40 posts Mute_Music and then UnMute_Music.
    /// </summary>
    public static void SetMusicVolume(float volume)
    {
        float previous = instance.musicVolume;
        instance.musicVolume = volume = Mathf.Clamp(volume, 0.0f, 100.0f);
        AKRESULT result = AkSoundEngine.SetRTPCValue("MusicVolume", volume);

        if (volume == 0)
            MusicOn = false;
        else if(previous == 0)
            MusicOn = true;
    }

    /// <summary>
    /// Each stop method looks up the Map object again, so a Map-tagged object with a MapInstance
    /// must exist when this is called.
    /// </summary>
    public static void StopMusic()
    {
        StopCombatMusic();
        StopExploreMusic();
    }

    /// <summary>
    /// Posts Stop_All on the manager's object. Unlike StopMusic, it needs no Map object.
    /// </summary>
    public static void StopAll()
    {
        AkSoundEngine.PostEvent("Stop_All", instance.gameObject);
    }

    /// <summary>
    /// Picks the explore event in two stages. If theme is non-empty, the lowercased theme is tested
    /// for the substrings grass, desert, winter, int and special in that order, and the first hit
    /// wins. Only when none of them hits is themeAsset.musicName compared for an exact match. The
    /// order matters: a theme of Winter also contains int, so moving the int test above winter
    /// would give it the Int event.
    /// </summary>
    public static void PlayExploreMusic()
    {
        string evt = string.Empty;
        // Requires an object tagged Map that has a MapInstance component.
        MapInstance mapI = GameObject.FindGameObjectWithTag("Map").GetComponent<MapInstance>();

        if(mapI != null && mapI.theme != string.Empty)
        {
			// Because Contains is tested in order, a theme such as DesertWinter gets the Desert
			// event.
			if(mapI.theme.ToLower().Contains("grass"))
			{
				evt = "Play_MusicGrassExplore";
			}
			/// Check for map theme
			else if(mapI.theme.ToLower().Contains("desert"))
			{
				evt = "Play_MusicDesertExplore";
			}
			else if(mapI.theme.ToLower().Contains("winter"))
			{
				evt = "Play_MusicWinterExplore";
			}
			else if(mapI.theme.ToLower().Contains("int"))
			{
				evt = "Play_MusicIntExplore";
			}
			else if(mapI.theme.ToLower().Contains("special"))
			{
                evt = "Play_MusicBlightExplore";
			}
            // Check for Theme Asset
            else if(mapI.themeAsset != null)
            {
				// ToLower is called on musicName, so it must not be null once themeAsset is set.
				if(mapI.themeAsset.musicName.ToLower() == "grass")
				{
					evt = "Play_MusicGrassExplore";
				}
				/// Check for map theme
				else if(mapI.themeAsset.musicName.ToLower() == "desert")
				{
					evt = "Play_MusicDesertExplore";
				}
				else if(mapI.themeAsset.musicName.ToLower() == "winter")
				{
					evt = "Play_MusicWinterExplore";
				}
				else if(mapI.themeAsset.musicName.ToLower() == "int")
				{
					evt = "Play_MusicIntExplore";
				}
				else if(mapI.themeAsset.musicName.ToLower() == "special")
				{
					evt = "Play_MusicBlightExplore";
				}
			}

			AkSoundEngine.PostEvent(evt, instance.gameObject);
		}
        else if(mapI.themeAsset != null)
        {
            if(mapI.themeAsset.musicName.ToLower() == "grass")
            {
                evt = "Play_MusicGrassExplore";
            }
			/// Check for map theme
			else if(mapI.themeAsset.musicName.ToLower() == "desert")
			{
				evt = "Play_MusicDesertExplore";
			}
			else if(mapI.themeAsset.musicName.ToLower() == "winter")
			{
				evt = "Play_MusicWinterExplore";
			}
			else if(mapI.themeAsset.musicName.ToLower() == "int")
			{
				evt = "Play_MusicIntExplore";
			}
			else if(mapI.themeAsset.musicName.ToLower() == "special")
			{
				evt = "Play_MusicBlightExplore";
			}

			AkSoundEngine.PostEvent(evt, instance.gameObject);
		}
    }

    /// <summary>
    /// Mirrors PlayExploreMusic with Stop_ events. It must keep the same tests in the same order,
    /// or a stop would name a different event from the play it is meant to end.
    /// </summary>
    public static void StopExploreMusic()
    {
        string evt = string.Empty;
        MapInstance mapI = GameObject.FindGameObjectWithTag("Map").GetComponent<MapInstance>();

        if(mapI != null && mapI.theme != string.Empty)
        {
			if(mapI.theme.ToLower().Contains("grass"))
			{
				evt = "Stop_MusicGrassExplore";
			}
			/// Check for map theme
			else if(mapI.theme.ToLower().Contains("desert"))
			{
				evt = "Stop_MusicDesertExplore";
			}
			else if(mapI.theme.ToLower().Contains("winter"))
			{
				evt = "Stop_MusicWinterExplore";
			}
			else if(mapI.theme.ToLower().Contains("int"))
			{
				evt = "Stop_MusicIntExplore";
			}
			else if(mapI.theme.ToLower().Contains("special"))
			{
                evt = "Stop_MusicBlightExplore";
			}
            // Check for Theme Asset
            else if(mapI.themeAsset != null)
            {
				if(mapI.themeAsset.musicName.ToLower() == "grass")
				{
					evt = "Stop_MusicGrassExplore";
				}
				/// Check for map theme
				else if(mapI.themeAsset.musicName.ToLower() == "desert")
				{
					evt = "Stop_MusicDesertExplore";
				}
				else if(mapI.themeAsset.musicName.ToLower() == "winter")
				{
					evt = "Stop_MusicWinterExplore";
				}
				else if(mapI.themeAsset.musicName.ToLower() == "int")
				{
					evt = "Stop_MusicIntExplore";
				}
				else if(mapI.themeAsset.musicName.ToLower() == "special")
				{
					evt = "Stop_MusicBlightExplore";
				}
			}

			AkSoundEngine.PostEvent(evt, instance.gameObject);
		}
        else if(mapI.themeAsset != null)
        {
            if(mapI.themeAsset.musicName.ToLower() == "grass")
            {
                evt = "Stop_MusicGrassExplore";
            }
			/// Check for map theme
			else if(mapI.themeAsset.musicName.ToLower() == "desert")
			{
				evt = "Stop_MusicDesertExplore";
			}
			else if(mapI.themeAsset.musicName.ToLower() == "winter")
			{
				evt = "Stop_MusicWinterExplore";
			}
			else if(mapI.themeAsset.musicName.ToLower() == "int")
			{
				evt = "Stop_MusicIntExplore";
			}
			else if(mapI.themeAsset.musicName.ToLower() == "special")
			{
				evt = "Stop_MusicBlightExplore";
			}

			AkSoundEngine.PostEvent(evt, instance.gameObject);
		}
    }

    /// <summary>
    /// Uses the same two-stage theme lookup as PlayExploreMusic, choosing the Combat events.
    /// </summary>
    public static void PlayCombatMusic()
    {
        string evt = string.Empty;
        MapInstance mapI = GameObject.FindGameObjectWithTag("Map").GetComponent<MapInstance>();

        if(mapI != null && mapI.theme != string.Empty)
        {
			if(mapI.theme.ToLower().Contains("grass"))
			{
				evt = "Play_MusicGrassCombat";
			}
			/// Check for map theme
			else if(mapI.theme.ToLower().Contains("desert"))
			{
				evt = "Play_MusicDesertCombat";
			}
			else if(mapI.theme.ToLower().Contains("winter"))
			{
				evt = "Play_MusicWinterCombat";
			}
			else if(mapI.theme.ToLower().Contains("int"))
			{
				evt = "Play_MusicIntCombat";
			}
			else if(mapI.theme.ToLower().Contains("special"))
			{
				evt = "Play_MusicBlightCombat";
			}
            // Check for Theme Asset
            else if(mapI.themeAsset != null)
            {
				if(mapI.themeAsset.musicName.ToLower() == "grass")
				{
					evt = "Play_MusicGrassCombat";
				}
				/// Check for map theme
				else if(mapI.themeAsset.musicName.ToLower() == "desert")
				{
					evt = "Play_MusicDesertCombat";
				}
				else if(mapI.themeAsset.musicName.ToLower() == "winter")
				{
					evt = "Play_MusicWinterCombat";
				}
				else if(mapI.themeAsset.musicName.ToLower() == "int")
				{
					evt = "Play_MusicIntCombat";
				}
				else if(mapI.themeAsset.musicName.ToLower() == "special")
				{
					evt = "Play_MusicBlightCombat";
				}
			}

			AkSoundEngine.PostEvent(evt, instance.gameObject);
		}
        else if(mapI.themeAsset != null)
        {
            if(mapI.themeAsset.musicName.ToLower() == "grass")
            {
                evt = "Play_MusicGrassCombat";
            }
			/// Check for map theme
			else if(mapI.themeAsset.musicName.ToLower() == "desert")
			{
				evt = "Play_MusicDesertCombat";
			}
			else if(mapI.themeAsset.musicName.ToLower() == "winter")
			{
				evt = "Play_MusicWinterCombat";
			}
			else if(mapI.themeAsset.musicName.ToLower() == "int")
			{
				evt = "Play_MusicIntCombat";
			}
			else if(mapI.themeAsset.musicName.ToLower() == "special")
			{
				evt = "Play_MusicBlightCombat";
			}

			AkSoundEngine.PostEvent(evt, instance.gameObject);
		}
    }

    /// <summary>
    /// Mirrors PlayCombatMusic with the matching Stop_ events, so the two must change together.
    /// </summary>
    public static void StopCombatMusic()
    {
        string evt = string.Empty;
        MapInstance mapI = GameObject.FindGameObjectWithTag("Map").GetComponent<MapInstance>();

        if(mapI != null && mapI.theme != string.Empty)
        {
			if(mapI.theme.ToLower().Contains("grass"))
			{
				evt = "Stop_MusicGrassCombat";
			}
			/// Check for map theme
			else if(mapI.theme.ToLower().Contains("desert"))
			{
				evt = "Stop_MusicDesertCombat";
			}
			else if(mapI.theme.ToLower().Contains("winter"))
			{
				evt = "Stop_MusicWinterCombat";
			}
			else if(mapI.theme.ToLower().Contains("int"))
			{
				evt = "Stop_MusicIntCombat";
			}
			else if(mapI.theme.ToLower().Contains("special"))
			{
				evt = "Stop_MusicBlightCombat";;
			}
            // Check for Theme Asset
            else if(mapI.themeAsset != null)
            {
				if(mapI.themeAsset.musicName.ToLower() == "grass")
				{
					evt = "Stop_MusicGrassCombat";
				}
				/// Check for map theme
				else if(mapI.themeAsset.musicName.ToLower() == "desert")
				{
					evt = "Stop_MusicDesertCombat";
				}
				else if(mapI.themeAsset.musicName.ToLower() == "winter")
				{
					evt = "Stop_MusicWinterCombat";
				}
				else if(mapI.themeAsset.musicName.ToLower() == "int")
				{
					evt = "Stop_MusicIntCombat";
				}
				else if(mapI.themeAsset.musicName.ToLower() == "special")
				{
					evt = "Stop_MusicBlightCombat";
				}
			}

			AkSoundEngine.PostEvent(evt, instance.gameObject);
		}
        else if(mapI.themeAsset != null)
        {
            if(mapI.themeAsset.musicName.ToLower() == "grass")
            {
                evt = "Stop_MusicGrassCombat";
            }
			/// Check for map theme
			else if(mapI.themeAsset.musicName.ToLower() == "desert")
			{
				evt = "Stop_MusicDesertCombat";
			}
			else if(mapI.themeAsset.musicName.ToLower() == "winter")
			{
				evt = "Stop_MusicWinterCombat";
			}
			else if(mapI.themeAsset.musicName.ToLower() == "int")
			{
				evt = "Stop_MusicIntCombat";
			}
			else if(mapI.themeAsset.musicName.ToLower() == "special")
			{
				evt = "Stop_MusicBlightCombat";
			}

			AkSoundEngine.PostEvent(evt, instance.gameObject);
		}
    }

    /// <summary>
    /// When the hero's HUBMap flag is set, it posts the hub ambience without touching the Map
    /// object. Otherwise it uses the same theme lookup as the music, with int mapped to the
    /// Interior event and special to the Evil event.
    /// </summary>
    public static void PlayAmbientSound()
    {
        string evt = string.Empty;

        // Requires an object tagged Hero that has a HeroInstance; it is looked up on every call.
        if(GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroInstance>().HUBMap)
        {
            evt = "Play_AmbientHub";
            AkSoundEngine.PostEvent(evt, instance.gameObject);
        }
        else
        {
            MapInstance mapI = GameObject.FindGameObjectWithTag("Map").GetComponent<MapInstance>();

            if(mapI != null && mapI.theme != string.Empty)
            {
                if(mapI.theme.ToLower().Contains("grass"))
                {
                    evt = "Play_AmbientGrass";
                }
                /// Check for map theme
                else if(mapI.theme.ToLower().Contains("desert"))
                {
                    evt = "Play_AmbientDesert";
                }
                else if(mapI.theme.ToLower().Contains("winter"))
                {         
                    evt = "Play_AmbientWinter";
                }
                else if(mapI.theme.ToLower().Contains("int"))
                {
                    evt = "Play_AmbientInterior";
                }
                else if(mapI.theme.ToLower().Contains("special"))
                {               
                    evt = "Play_AmbientEvil";
                }
                // Check for Theme Asset
                else if(mapI.themeAsset != null)
                {
                    if(mapI.themeAsset.musicName.ToLower() == "grass")
                    {
                        evt = "Play_AmbientGrass";
                    }
                    /// Check for map theme
                    else if(mapI.themeAsset.musicName.ToLower() == "desert")
                    {
                        evt = "Play_AmbientDesert";
                    }
                    else if(mapI.themeAsset.musicName.ToLower() == "winter")
                    {
                        evt = "Play_AmbientWinter";
                    }
                    else if(mapI.themeAsset.musicName.ToLower() == "int")
                    {
                        evt = "Play_AmbientInterior";

                    }
                    else if(mapI.themeAsset.musicName.ToLower() == "special")
                    {
                        evt = "Play_AmbientEvil";
                    }
                }

                AkSoundEngine.PostEvent(evt, instance.gameObject);
            }
            else if(mapI.themeAsset != null)
            {
                if(mapI.themeAsset.musicName.ToLower() == "grass")
                {
                    evt = "Play_AmbientGrass";
                }
                /// Check for map theme
                else if(mapI.themeAsset.musicName.ToLower() == "desert")
                {
                    evt = "Play_AmbientDesert";
                }
                else if(mapI.themeAsset.musicName.ToLower() == "winter")
                {
                    evt = "Play_AmbientWinter";
                }
                else if(mapI.themeAsset.musicName.ToLower() == "int")
                {
                    evt = "Play_AmbientInterior";
                }
                else if(mapI.themeAsset.musicName.ToLower() == "special")
                {
                    evt = "Play_AmbientEvil";
                }

                AkSoundEngine.PostEvent(evt, instance.gameObject);
            }
        }
    }

    /// <summary>
    /// Makes the same choice as PlayAmbientSound but with Stop_ events. The hub branch only sets
    /// evt and leaves the posting to the end of the method.
    /// </summary>
    public static void StopAmbientSound()
    {
        string evt = string.Empty;

        if(GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroInstance>().HUBMap)
        {
            evt = "Stop_AmbientHub";
        }
        else
        {
            MapInstance mapI = GameObject.FindGameObjectWithTag("Map").GetComponent<MapInstance>();

            if(mapI != null && mapI.theme != string.Empty)
            {
                if(mapI.theme.ToLower().Contains("grass"))
                {
                    evt = "Stop_AmbientGrass";
                }
                /// Check for map theme
                else if(mapI.theme.ToLower().Contains("desert"))
                {
                    evt = "Stop_AmbientDesert";
                }
                else if(mapI.theme.ToLower().Contains("winter"))
                {
                    evt = "Stop_AmbientWinter";
                }
                else if(mapI.theme.ToLower().Contains("int"))
                {
                    evt = "Stop_AmbientInterior";
                }
                else if(mapI.theme.ToLower().Contains("special"))
                {
                    evt = "Stop_AmbientEvil";
                }
                // Check for Theme Asset
                else if(mapI.themeAsset != null)
                {
                    if(mapI.themeAsset.musicName.ToLower() == "grass")
                    {
                        evt = "Stop_AmbientGrass";
                    }
                    /// Check for map theme
                    else if(mapI.themeAsset.musicName.ToLower() == "desert")
                    {
                        evt = "Stop_AmbientDesert";
                    }
                    else if(mapI.themeAsset.musicName.ToLower() == "winter")
                    {
                        evt = "Stop_AmbientWinter";
                    }
                    else if(mapI.themeAsset.musicName.ToLower() == "int")
                    {
                        evt = "Stop_AmbientInterior";

                    }
                    else if(mapI.themeAsset.musicName.ToLower() == "special")
                    {
                        evt = "Stop_AmbientEvil";
                    }
                }

                AkSoundEngine.PostEvent(evt, instance.gameObject);
            }
            else if(mapI.themeAsset != null)
            {
                if(mapI.themeAsset.musicName.ToLower() == "grass")
                {
                    evt = "Stop_AmbientGrass";
                }
                /// Check for map theme
                else if(mapI.themeAsset.musicName.ToLower() == "desert")
                {
                    evt = "Stop_AmbientDesert";
                }
                else if(mapI.themeAsset.musicName.ToLower() == "winter")
                {
                    evt = "Stop_AmbientWinter";
                }
                else if(mapI.themeAsset.musicName.ToLower() == "int")
                {
                    evt = "Stop_AmbientInterior";
                }
                else if(mapI.themeAsset.musicName.ToLower() == "special")
                {
                    evt = "Stop_AmbientEvil";
                }

                AkSoundEngine.PostEvent(evt, instance.gameObject);
            }
        }

        // Runs on every path, including the hub case, which posts nowhere else.
        AkSoundEngine.PostEvent(evt, instance.gameObject);

    }

    /// <summary>
    /// Returns without posting when there is no manager or when the name is empty.
    /// </summary>
    public static void TriggerEvent(string soundName, GameObject src = null)
    {
        if(instance == null)
            return;
        
        if(soundName == string.Empty)
            return;
        
        if(src == null)
            src = instance.gameObject;
        
        // Assigning each flag its current value makes the setter return early, so no mute event is
        // posted here.
        MusicOn = instance.musicOn;
        SFXOn = instance.sfxOn;
        
        if(instance == null)
            return;

        AkSoundEngine.PostEvent(soundName, instance.gameObject);
    }
}
