/*
 * Holds several Unity components and helpers that serve the game's audio, saved settings and
 * randomness. MusicPlayer is a persistent singleton that picks a random background track for each
 * game state, fades between tracks, and can resume a track a klaxon interrupted. PlayerPrefsX
 * stores bools, vectors and arrays in PlayerPrefs as ints or as one string joined by a separator.
 * PrefabContainer exposes inspector-assigned prefabs, clips and textures through getters.
 * Randomizer offers weighted picks, shuffles and random handles, and SoundManager plays one-shot
 * effects scaled by the "Sound Volume" setting, as MusicPlayer scales music by "Music Volume".
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class MusicPlayer : MonoBehaviour {
  /// <summary>
  /// Set in Awake by the first MusicPlayer to wake, and that object survives scene loads, so other
  /// scripts reach the music through this field.
  /// </summary>
  public static MusicPlayer instance;
  
  /// <summary>
  /// Each pool is indexed with Random.Range(0, Length), so every array needs at least one clip for
  /// its state to play.
  /// </summary>
  public AudioClip[] MenuMusic;
	public AudioClip[] JackingInMusic;
	public AudioClip[] StandardGameMusic;
	public AudioClip[] HackMusic;
	public AudioClip[] SharkMusic;
	public AudioClip[] Klaxons;
	public AudioClip[] GameOverMusic;
	
	/// <summary>
	/// Clip and playback position saved by PlayKlaxon before the klaxon replaces them;
	/// PlayHackMusic resumes from these when it leaves the OutOfRange state.
	/// </summary>
	private AudioClip InterruptedClip;
	private float InterruptedClipTime;

  
  /// <summary>
  /// Cached from PlayerPrefs by SetVolume; all plays and fades multiply by it, so 1.0 means full
  /// level.
  /// </summary>
  private float _musicVolume = 1.0f;
	/// <summary>
	/// Current music state; most Play methods return early when already in their target state, so
	/// repeated calls do not restart the track.
	/// </summary>
	private MusicState _state = MusicState.Menu;
	/// <summary>
	/// Set by PlaySharkMusic and cleared only by StopPlayingSharkMusic and PlayGameOverMusic. While
	/// it is set, standard music requests are ignored and hack requests turn into shark music.
	/// </summary>
	private bool _sharkSeesMe = false;
	private bool _gameStarted = false;

  public void OnApplicationQuit() {
    instance = null;
  }

  /// <summary>
  /// A MusicPlayer that wakes while another instance exists destroys its whole GameObject at once;
  /// the first one is kept across scene loads and becomes instance.
  /// </summary>
  public void Awake() {
      if ( instance ) 
        DestroyImmediate( this.gameObject );
      else {
        DontDestroyOnLoad( this.gameObject );
        instance = this;
      }
  }

  /// <summary>
  /// Reads the saved volume before the first track, so the menu music starts at the player's level.
  /// </summary>
  public void Start () {
    SetVolume();
    PlayMenuMusic();
  }

	/// <summary>
	/// The default of 1 applies when "Music Volume" was never saved. Each play method calls this
	/// first, so a changed setting takes effect on the next track.
	/// </summary>
	public void SetVolume() {
    _musicVolume = PlayerPrefs.GetFloat("Music Volume", 1);
    audio.volume = _musicVolume;
  }

	/// <summary>
	/// Unlike the random Play, it sets no start time, and the track loops.
	/// </summary>
	private void PlayNonrandom( AudioClip clip ) {
		SetVolume();
		audio.volume = _musicVolume;
		audio.clip = clip;
		audio.loop = true;
		audio.Play();
  }

  /// <summary>
  /// Starts looping at a random offset within the clip; for a 120-second clip, playback may begin
  /// anywhere between 0 and 120 seconds.
  /// </summary>
  private void Play( AudioClip clip ) {
    SetVolume();
		audio.volume = _musicVolume;
		audio.clip = clip;
		audio.loop = true;
		audio.time = Random.Range(0f, clip.length);
		audio.Play();
  }

	/// <summary>
	/// Used to resume a saved clip at a known position rather than a random one.
	/// </summary>
	private void Play( AudioClip clip , float time ) {
		SetVolume();
		audio.volume = _musicVolume;
		audio.clip = clip;
		audio.loop = true;
		audio.time = time;
		audio.Play();
  }

	/// <summary>
	/// Like the random Play, but at 65% of the music volume; a saved volume of 0.8 gives 0.52.
	/// </summary>
	private void PlayQuiet( AudioClip clip ) {
		SetVolume();
		audio.volume = _musicVolume * .65f;
		audio.clip = clip;
		audio.loop = true;
		audio.time = Random.Range(0f, clip.length);
		audio.Play();
  }

  /// <summary>
  /// Uses one-second fades around a random menu track. It has no state guard, so calling it again
  /// always picks a new track.
  /// </summary>
  public void PlayMenuMusic() {
    _state = MusicState.Menu;
    StartCoroutine(FadeAudio(1.0f, Fade.Out));
    var i = Random.Range(0, MenuMusic.Length);
    Play(MenuMusic[i]);
    StartCoroutine(FadeAudio(1.0f, Fade.In));
  }

  /// <summary>
  /// Starts a random jacking-in track from the top and fades it in over one second, with no
  /// fade-out first.
  /// </summary>
  public void PlayJackingInMusic() {
    _state = MusicState.JackingIn;
    var i = Random.Range(0, JackingInMusic.Length);
    PlayNonrandom( JackingInMusic[i] );
    StartCoroutine(FadeAudio(1.0f, Fade.In));
  }

  /// <summary>
  /// Ignored while a shark sees the player or standard music already plays; otherwise starts a
  /// random track with two-second fades.
  /// </summary>
  public void PlayStandardGameMusic () {
    if ( _sharkSeesMe ||
         _state == MusicState.Standard )
      return;
    _state = MusicState.Standard;
    StartCoroutine(FadeAudio(2.0f, Fade.Out));
    var i = Random.Range(0, StandardGameMusic.Length);
    Play(StandardGameMusic[i]);
    StartCoroutine(FadeAudio(2.0f, Fade.In));
  }

  /// <summary>
  /// Order of the checks: a shark sighting overrides everything; already hacking keeps the current
  /// track; coming from the OutOfRange klaxon resumes the interrupted clip at its saved time with
  /// no fade; any other state starts a random hack track and fades it in.
  /// </summary>
  public void PlayHackMusic () {
    if ( _sharkSeesMe )
      PlaySharkMusic();
    else {
      if ( _state == MusicState.Hacking )
        return;
      var i = Random.Range(0, HackMusic.Length);
      if ( _state == MusicState.OutOfRange )
        Play(InterruptedClip, InterruptedClipTime);
      else {
        Play(HackMusic[i]);
        StartCoroutine(FadeAudio(2.0f, Fade.In));
      }
        
      // Assigned after the branch because the branch reads the previous state to choose between
      // resuming and a new track.
      _state = MusicState.Hacking;
    }
  }

  /// <summary>
  /// The guard keeps repeated sightings from restarting the track. The shark flag set here outlives
  /// the state, so it still blocks standard music if another state is entered later.
  /// </summary>
  public void PlaySharkMusic () {
    if ( _state == MusicState.Shark )
      return;
    _sharkSeesMe = true;
    _state = MusicState.Shark;
    StartCoroutine(FadeAudio(2.0f, Fade.Out));
    var i = Random.Range(0, SharkMusic.Length);
    Play(SharkMusic[i]);
    StartCoroutine(FadeAudio(2.0f, Fade.In));
  }

  /// <summary>
  /// After the first call, further calls do nothing while out of range, so the saved clip and time
  /// stay those of the music that played before the klaxon and not the klaxon itself.
  /// </summary>
  public void PlayKlaxon () {
    if ( _state == MusicState.OutOfRange )
      return;
    
    // Must be captured before PlayQuiet replaces the clip, or the resume point would be lost.
    InterruptedClip = audio.clip;
    InterruptedClipTime = audio.time;
    
    _state = MusicState.OutOfRange;
    StartCoroutine(FadeAudio(0.25f, Fade.Out));
    var i = Random.Range(0, Klaxons.Length);
    PlayQuiet(Klaxons[i]);
    StartCoroutine(FadeAudio(0.25f, Fade.In));
  }

  /// <summary>
  /// Clears the shark flag so standard music is not blocked after game over; like the menu, it has
  /// no state guard and always restarts.
  /// </summary>
  public void PlayGameOverMusic () {
    _sharkSeesMe = false;
    _state = MusicState.GameOver;
    StartCoroutine(FadeAudio(0.25f, Fade.Out));
    var i = Random.Range(0, GameOverMusic.Length);
    PlayQuiet(GameOverMusic[i]);
    StartCoroutine(FadeAudio(0.25f, Fade.In));
  }

  /// <summary>
  /// Chooses between hack and standard music from the inventory's hacking state; with no inventory
  /// it falls back to standard music.
  /// </summary>
  public void PlayMusicNormally () {
    InventoryControl inventory = GameStateMachine.instance.GetInventory();
    if ( inventory && inventory.IsHacking() )
      PlayHackMusic();
    else
      PlayStandardGameMusic();
  }

  /// <summary>
  /// The flag must be cleared before PlayMusicNormally, or hack requests would turn back into shark
  /// music and standard requests would be ignored.
  /// </summary>
  public void StopPlayingSharkMusic () {
    _sharkSeesMe = false;
    PlayMusicNormally();
  }

  /// <summary>
  /// Coroutine that sets the volume each frame, moving in a straight line from 0 to 1 (In) or 1 to
  /// 0 (Out), scaled by _musicVolume. step is the fraction covered per second: a timer of 2.0 gives
  /// 0.5 per second, about 0.0083 per frame at 60 fps, so the ramp takes about two seconds.
  /// Mathf.Lerp clamps its factor, so the last frame that overshoots 1 still lands on the end
  /// value.
  /// </summary>
  public IEnumerator FadeAudio(float timer, Fade fadeType) {
    float start = (fadeType == Fade.In ? 0.0f : 1.0f);
    float end = (fadeType == Fade.In ? 1.0f : 0.0f);
    float i = 0.0f;
    float step = 1.0f/timer;
    while (i <= 1.0f) {
       i += step * Time.deltaTime;
       audio.volume = Mathf.Lerp(start, end, i) * _musicVolume;
       yield return null;
    }
  }
}


/// <summary>
/// Bools are saved as 1 or 0 ints, number arrays as one string joined by '|', and string arrays by
/// a chosen separator. The getters return an empty array for a missing key, and the overloads with
/// defaults return a filled array instead.
/// </summary>
[System.Serializable]

public class PlayerPrefsX : MonoBehaviour {
	public static void SetBool(string name, bool value){
		
		PlayerPrefs.SetInt(name, (value) ? 1 : 0);
	}
	
	/// <summary>
	/// Any stored value other than 1, including a missing key (which GetInt reads as 0), reads as
	/// false.
	/// </summary>
	public static bool GetBool(string name){
		
		return PlayerPrefs.GetInt(
      name
    ) == 1
    ? true
    : false;
	}
  
	/// <summary>
	/// With no key yet, defaultValue is returned, so GetBool("x", true) stays true until "x" is
	/// saved.
	/// </summary>
	public static bool GetBool(string name, bool defaultValue){
		return (PlayerPrefs.HasKey(name)) ? GetBool(name) : defaultValue;
	}


  /// <summary>
  /// Stored as a three-element float array under the same key, in SetFloatArray's '|' format;
  /// returns that method's success flag.
  /// </summary>
  public static bool
  SetVector3 ( string key,
               Vector3 vector ) {
    return
    SetFloatArray(
      key,
      new float[] {
        vector.x,
        vector.y,
        vector.z
      }
    );
  }

  /// <summary>
  /// Fewer than three stored values, including a missing key, give Vector3.zero; any values after
  /// the third are ignored.
  /// </summary>
  public static Vector3
  GetVector3 ( string key ) {
    float[] array = GetFloatArray( key );
    return
    array.Length >= 3
    ? new Vector3( array[0],
                   array[1],
                   array[2] )
    : Vector3.zero;
  }

	public static bool
  SetIntArray(string key, int[] intArray) {

    // The check must come first: with no elements, the loop below is skipped and the final Append
    // would read index 0.
    if ( intArray.Length == 0 )
      return false;

	  System.Text.StringBuilder stringBuilder =
      new System.Text.StringBuilder();
		
		// [1,2,3] is saved as "1|2|3": the loop writes every element but the last followed by '|',
		// then the last one alone.
		int i = 0;
		for ( ; i<(intArray.Length-1) ; i++) {
			stringBuilder.Append(intArray[i]).Append("|");
		}
	  stringBuilder.Append(intArray[i]);

		// An exception thrown by PlayerPrefs.SetString is turned into a false return.
		try {
			PlayerPrefs.SetString(key,
        stringBuilder.ToString()
      );
			return true;
		}
		catch (System.Exception) {
			return false;
		}
	}

	/// <summary>
	/// Splits on '|' and parses each part with UnityScript's parseInt, so "1|2|3" becomes [1,2,3].
	/// A missing key gives an empty array rather than null.
	/// </summary>
	public static int[] GetIntArray(string key) {
		
		if (PlayerPrefs.HasKey(key)) {
			
			string[] stringArray = PlayerPrefs.GetString(key)
        .Split("|"[0]);
			int[] intArray = new int[stringArray.Length];

			for (int i=0 ; i<stringArray.Length ; i++) {
				intArray[i] = UnityScript.Lang.UnityBuiltins.parseInt(stringArray[i]);
			}
			
			return intArray;
		}
		else
			return new int[0];

	}

	/// <summary>
	/// If the key exists, the defaults are ignored. Otherwise it returns defaultSize copies of
	/// defaultValue, so (key, 5, 3) gives [5,5,5]; nothing is written back.
	/// </summary>
	public static int[]
  GetIntArray ( string key,
                int defaultValue,
                int defaultSize ) {
		
	  if (PlayerPrefs.HasKey(key))
			return GetIntArray(key);
		
	  int[] defaultArray =
      new int[defaultSize];
		
		for (int i=0 ; i<defaultSize ; i++) {
			defaultArray[i] = defaultValue;
		}
		
		return defaultArray;
	}


	/// <summary>
	/// Same layout and empty-array rule as SetIntArray, using StringBuilder's default float text.
	/// </summary>
	public static bool SetFloatArray ( string key,
                                     float[] floatArray ) {

		if (floatArray.Length == 0)
			return false;
		
		System.Text.StringBuilder stringBuilder =
      new System.Text.StringBuilder();
		
		int i = 0;
		for ( ; i<(floatArray.Length-1) ; i++) {
			stringBuilder.Append(floatArray[i]).Append("|");
		}
	  stringBuilder.Append(floatArray[i]);

		try {
			PlayerPrefs.SetString(
        key,
        stringBuilder.ToString()
      );
			return true;
		}
		catch (System.Exception) {
			return false;
		}

	}

	/// <summary>
	/// Reverse of SetFloatArray; GetVector3 reads its three components through this.
	/// </summary>
	public static float[] GetFloatArray(string key) {

	  if ( PlayerPrefs.HasKey( key ) ) {
			
			string[] stringArray =
        PlayerPrefs
          .GetString( key )
          .Split( "|"[0] );
			float[] floatArray =
        new float[ stringArray.Length ];

			for (int i=0 ; i<stringArray.Length ; i++) {
				floatArray[i] =
          UnityScript.Lang.UnityBuiltins.parseFloat( stringArray[i] );
			}
			
			return floatArray;
		}
		else
			return new float[0];

	}

	/// <summary>
	/// Same default rule as the int version: stored values win, else defaultSize copies of
	/// defaultValue.
	/// </summary>
	public static float[]
  GetFloatArray ( string key,
                  float defaultValue,
                  int defaultSize ) {

		if ( PlayerPrefs.HasKey( key ) )
			return GetFloatArray(key);
		
	  float[] defaultArray =
      new float[defaultSize];
		
		for ( int i=0 ; i<defaultSize ; i++ ) {
			defaultArray[i] = defaultValue;
		}
		
		return defaultArray;

	}



	/// <summary>
	/// Joins the elements with the separator. An element that contains the separator comes back
	/// split into more elements when read.
	/// </summary>
	public static bool
  SetStringArray ( string key,
                   string[] stringArray,
                   char separator ) {

		if (stringArray.Length == 0)
			return false;
		
		try {
			PlayerPrefs.SetString(
        key,
        string.Join(
          separator.ToString(),
          stringArray
        )
      );
			return true;
		}
		catch (System.Exception) {
			return false;
		}
	}

	/// <summary>
	/// Newline is the default separator, matched by the one-argument GetStringArray.
	/// </summary>
	public static bool
  SetStringArray ( string key,
                   string[] stringArray ) {
    return
    SetStringArray(
      key,
      stringArray,
      "\n"[0]
    );
  }

	/// <summary>
	/// Must be read with the same separator that was used to write.
	/// </summary>
	public static string[]
  GetStringArray ( string key,
                   char separator ) {
		
	  if ( PlayerPrefs.HasKey(key) )
			return PlayerPrefs.GetString(key).Split(separator);
		else
			return new string[0];
	}

	public static string[]
  GetStringArray ( string key ) {

		if ( PlayerPrefs.HasKey( key ) )
			return PlayerPrefs.GetString( key )
        .Split( "\n"[0] );
		else
			return new string[0];
	}

	/// <summary>
	/// Stored values win; otherwise defaultSize copies of defaultValue are returned without being
	/// saved.
	/// </summary>
	public static string[]
  GetStringArray ( string key,
                   char separator,
                   string defaultValue,
                   int defaultSize ) {
		if (PlayerPrefs.HasKey(key))
			return PlayerPrefs.GetString(key).Split(separator);
		
	  string[] defaultArray =
      new string[defaultSize];
		
		for (int i=0 ; i<defaultSize ; i++) {
			defaultArray[i] = defaultValue;
		}
		
		return defaultArray;
	}

	public static string[]
  GetStringArray ( string key,
                   string defaultValue,
                   int defaultSize ) {
    return
    GetStringArray(
      key,
      '\n',
      defaultValue,
      defaultSize
    );
  }
}


/// <summary>
/// Registry of inspector-assigned assets, reached by other scripts through the static instance and
/// typed getters.
/// </summary>
[System.Serializable]

public class PrefabContainer : MonoBehaviour {
	
	public static PrefabContainer instance;
	
  public string[] Payloads;
	
	public string[] Powerups;

	public string[] HackLink;

	public GameObject EndGameExplosionEffect;
	public GameObject FloatingText;
	public GameObject LevelUpParticle;
	public GameObject SpiderEnemy;
	public GameObject BulletHole;
	public GameObject PixelHole;
	public GameObject Heal;
	public GameObject Hologram;
	public GameObject ShatterCubes;
  public GameObject Sparks;
	
  public Material HackedBuildingMaterial;
  public AudioClip[] PremiumLaserSounds;
	public AudioClip BuildingHackedSound;
	public AudioClip InventoryMoveSound;
	public AudioClip GUIErrorSound;
	public AudioClip CoinSound;
	public AudioClip LevelUpSound;
	public AudioClip PlayerDamagedSound;
	public AudioClip PackageSound;
	public AudioClip ExplosionSound;
	public AudioClip ClickSound;
	public AudioClip DeleteSound;
	public AudioClip EnemySpawnSound;
	public AudioClip AchievementUnlockedSound;
	public AudioClip EMPSound;
	
	public Texture2D[] Icons;
	
	public Texture2D DamageFlashTexture;
	public Texture2D CooldownOverlayTexture;
	
	public GUISkin SolidSkin;
	
	public GameObject[] Particles;


	public void Awake(){
		// FindObjectOfType returns the first loaded PrefabContainer found, which need not be this
		// component; duplicates are not destroyed, and a miss is only logged.
		instance = (PrefabContainer)FindObjectOfType(typeof(PrefabContainer));
    if ( instance == null ) {
			Debug.Log(
        "Could not locate a PrefabContainer object. \n" +
        "You have to have exactly one PrefabContainer in the scene."
      );
		}
	}

	public void OnApplicationQuit(){
    instance = null;
  }

	/// <summary>
	/// The enum value cast to int must lie inside the array; only a null slot is caught, and it
	/// logs and falls back to element 0.
	/// </summary>
	public string getHackLink(LinkIndex i){
		if (HackLink[(int)i] == null){
			Debug.Log("Couldn't find HackLink: " + i);
			return HackLink[0];
		}
		return HackLink[(int)i];
	}


	public string getPayload(PayloadIndex i){
		if (Payloads[(int)i] == null){
			Debug.Log("Couldn't find PayloadIndex: " + i);
			return Payloads[0];
		}
		return Payloads[(int)i];
	}
	
	/// <summary>
	/// Always the first clip, so PremiumLaserSounds needs at least one entry.
	/// </summary>
	public AudioClip getLaserSound(){
		return PremiumLaserSounds[0];
	}

	/// <summary>
	/// An unassigned array logs and returns null; otherwise the enum value picks the clip.
	/// </summary>
	public AudioClip getLaserSound(LaserSoundIndex i){
    if ( PremiumLaserSounds == null ){
			Debug.Log("Couldn't find a Premium Laser Sound!");
			return null;
		}
		return PremiumLaserSounds[(int)i];
	}
	
	public GameObject getEndgameExplosion(){
		if (EndGameExplosionEffect == null)
			Debug.Log("Couldn't find EndGameExplosionEffect!");
		return EndGameExplosionEffect;
	}
	
	public AudioClip getInventoryMoveSound(){
		return InventoryMoveSound;
	}
	
	
	public AudioClip getGUIErrorSound(){
		return GUIErrorSound;
	}

	public AudioClip getPackageSound(){
		return PackageSound;
	}
	
	public AudioClip getCoinSound(){
		return CoinSound;
	}

	public AudioClip getEMPSound(){
		return EMPSound;
	}
	
	public AudioClip getBuildingHackedSound(){
		return BuildingHackedSound;
	}
	
	public GUISkin getSolidSkin(){
		return SolidSkin;
	}
	
	/// <summary>
	/// An index at or past Length logs and returns the first icon; negative indexes are not checked
	/// here.
	/// </summary>
	public Texture2D getIcon(int index){
		if ( index >= Icons.Length ) {
			Debug.Log("Index: " + index + " out of bounds for getIcon.");
			return Icons[0];
		}
		return Icons[index];
	}
	
	public GameObject getFloatingText(){
		return FloatingText;
	}

	public GameObject getLevelUpParticle(){
		return LevelUpParticle;
	}


	public AudioClip getLevelUpSound(){
		return LevelUpSound;
	}
	
	public GameObject getSpiderEnemy(){
		return SpiderEnemy;
	}
	
	public Material getHackedBuildingMaterial(){
		return HackedBuildingMaterial;
	}

	public AudioClip getPlayerDamagedSound(){
		return PlayerDamagedSound;
	}
	
	public Texture2D getDamageFlashTexture(){
		return DamageFlashTexture;
	}


	public Texture2D getCooldownOverlayTexture(){
		return CooldownOverlayTexture;
	}

	public GameObject getSparks(){
		return Sparks;
	}
	
	public AudioClip getExplosionSound(){
		return ExplosionSound;
	}
	
	public AudioClip getClickSound(){
		return ClickSound;
	}

	public AudioClip getEnemySpawnSound(){
		return EnemySpawnSound;
	}
	
	public AudioClip getAchievementUnlockedSound(){
		return AchievementUnlockedSound;
	}
	
	/// <summary>
	/// Same out-of-range fallback as getIcon, returning the first powerup name.
	/// </summary>
	public string getPowerup(int index){
		if ( index >= Powerups.Length ) {
			Debug.Log("Index: " + index + " out of bounds for getPowerup.");
			return Powerups[0];
		}
		return Powerups[index];
	}
	
	
	public GameObject getBulletHole(){
		return BulletHole;
	}
	public GameObject getPixelHole(){
		return PixelHole;
	}

	public AudioClip getDeleteSound(){
		return DeleteSound;
	}

	public GameObject getHeal(){
		return Heal;
	}

	/// <summary>
	/// Null slots log and fall back to the first particle prefab.
	/// </summary>
	public GameObject getParticle(ParticleIndex i){
		if (Particles[(int)i] == null){
			Debug.Log("Couldn't find PayloadIndex: " + i);
			return Particles[0];
		}
		return Particles[(int)i];
	}
	
	
	public GameObject getHologram(){
		return Hologram;
	}
	
	public GameObject getShatterCubes(){
		return ShatterCubes;
	}
}


/// <summary>
/// Static random helpers for weighted choices, signed ranges, shuffles and display handles, all
/// drawing on UnityEngine.Random.
/// </summary>
public static class Randomizer {

  /// <summary>
  /// Kept between RandomHandle calls, which step it forward by a random amount; starting at -1
  /// makes the first call land on index step-1.
  /// </summary>
  private static int _handleIndex = -1;
  
  /// <summary>
  /// Weighted pick: draws a point in [0, total] and subtracts each weight until the point falls
  /// inside one. With weights [1, 3] and point 2.5, 2.5 is not below 1, so it drops to 1.5, which
  /// is below 3, returning 1; index 1 wins about 75% of the time. The weights need not sum to 1.
  /// </summary>
  public static int Choose( float[] probs ) {
    float total = 0;
    
    foreach ( var elem in probs )
        total += elem;

    var randomPoint = Random.value * total;

    for ( var i = 0; i < probs.Length; i++ ) {
      if ( randomPoint < probs[i] )
        return i;
      else
        randomPoint -= probs[i];
    }
    // Reached when the point equals the total (Random.value can be 1) or through float rounding,
    // so the last index is chosen.
    return probs.Length - 1;
  }
  
  /// <summary>
  /// Each attribute's rarity is its weight, so the returned index matches its position in the list.
  /// </summary>
  public static int Choose( List<AffixAttribute> affixAttributes ) {
    var weights = new float[ affixAttributes.Count ];

    for ( var i = 0; i < affixAttributes.Count; i++ )
      weights[i] = affixAttributes[i].rarity;

    return Choose( weights );
  }
  
  /// <summary>
  /// Returns a value whose size lies between the two limits, with a random sign. (10, 3) is swapped
  /// to deadzone 3 and range 10, then gives a value in [3, 10] or [-10, -3].
  /// </summary>
  public static float RadiusWithDeadzone( float range, float deadzone ) {
    bool dir = ( Random.Range( 0, 2 ) == 1 );
    
    // Global radius range - here we assume that deadzone is the lesser value.

    if ( deadzone > range ) {
      float swap = deadzone;
      deadzone = range;
      range = swap;
    }

    float result = Random.Range( deadzone, range );
    
    if ( dir )
      result = -result;

    return result;
  }

  /// <summary>
  /// Builds the whole numbers from x to y inclusive and shuffles them, so (2, 5) gives an order of
  /// 2, 3, 4, 5. When x &gt; y, x is set to y and the result is the single value y.
  /// </summary>
  public static int[] CreateShuffledListFromVector2( Vector2 vec ) {
    if ( vec.x > vec.y ) {
      vec.x = vec.y;
    }

    int[] intList = new int[ (int)( vec.y - vec.x + 1 ) ];
    var i = 0;
    
    for ( int j = (int)vec.x; j <= vec.y; j++ ) {
      intList[i] = j;
      i++;
    }

    Shuffle( intList );

    return intList;
  }

  /// <summary>
  /// In-place Fisher–Yates: position i swaps with a random index in [i, Length), since the int
  /// Random.Range excludes its max, so every order is equally likely.
  /// </summary>
  public static void Shuffle( int[] list ) {
    for ( var i = 0; i < list.Length; i++ ) {
      var val = list[i];
      var random = Random.Range( i, list.Length );
      list[i] = list[random];
      list[random] = val;
    }
  }

  /// <summary>
  /// Same shuffle on a copy; the caller's list is left as it was.
  /// </summary>
  public static List<Affix> Shuffle( List<Affix> list ) {
    List<Affix> newList = new List<Affix>( list );
    
    for ( var i = 0; i < newList.Count; i++ ) {
      var val = newList[i];
      var random = Random.Range( i, newList.Count );
      newList[i] = newList[random];
      newList[random] = val;
    }

    return newList;
  }

  /// <summary>
  /// Looks up each affix in ItemValuesManager.instance.CustomAffixes and keeps it with chance equal
  /// to its rarity; rarity 0.3 survives about 30% of the time. Works on a copy.
  /// </summary>
  public static List<Affix> RemoveAccordingToRarity( List<Affix> list ) {
    List<Affix> newList = new List<Affix>( list );

    for ( var i = 0; i < newList.Count; i++ ) {
      AffixAttribute affixAttribute = (AffixAttribute)ItemValuesManager.instance.CustomAffixes[ newList[i] ];
      if ( Random.Range( 0f, 1f ) > affixAttribute.rarity ) {
        newList.RemoveAt( i );
        // Stepping back after RemoveAt makes the loop check the element that shifted into slot i.
        i--;
      }
    }

    return newList;
  }

  public static object RandomHandle () {
    string[] Handles = new string[] {
      "ZeroCruel",
      "Hiro",
      "Xer0",
      "Fortunev Oyager",
      "Barbarossa",
      "Nio",
      "ghostinthe.sh",
      "Bobby Tables",
      "Odysseus",
      "S3GF4UL7",
      "sigkill",
      "nonadecimal",
      "Lurth4w",
      "Copyleft",
      "rmrfslash",
      "iddqt",
      "rmrfslash",
      "Poor Impulse Control",
      "Jonny Pneumatic",
      "Orpheus",
      "0r1g1na1_S1umd09",
      "Tekkid-001",
      "PH03N1X",
      "Psiblade",
      "Lord Eunix",
      "Trip Hazard"
    };
    // Adds a step of 1 to 49 (the int Range excludes 50) and wraps by the list length; with 26
    // entries, the same slot comes back only when the step is 26.
    _handleIndex = ( _handleIndex + Random.Range( 1, 50 ) ) % Handles.Length;
    return Handles[ _handleIndex ];
  }
}


/// <summary>
/// Static one-shot sound helpers that scale every clip by the saved sound volume; a null clip
/// returns silently.
/// </summary>
[System.Serializable]

public class SoundManager : MonoBehaviour {
	/// <summary>
	/// Set in Start to this component's parent transform; the overloads without a source play
	/// through its audio component, so they need Start to have run.
	/// </summary>
	private static Transform Player;

	
	/// <summary>
	/// Static, so it is shared by every SoundManager and changes only when SetVolume runs.
	/// </summary>
	private static float _soundVolume=1.0f;

	public void Start(){
    SetVolume();
		Player = transform.parent;
	}

  public void SetVolume() {
    _soundVolume = PlayerPrefs.GetFloat("Sound Volume", 1);
  }

	public static void Play(AudioSource source, AudioClip clip){
		if (!clip)
      return;
    source.PlayOneShot(clip, _soundVolume);
	}
  
	/// <summary>
	/// Each pitch overload leaves the source at pitch 1 when it returns.
	/// </summary>
	public static void Play(AudioSource source, AudioClip clip, float pitch){
		if (!clip)
      return;
		source.pitch = pitch;
    source.PlayOneShot(clip, _soundVolume);
		source.pitch = 1;
	}
	
	public static void Play(AudioClip clip, float pitch){
		if (!clip)
      return;
		Player.audio.pitch = pitch;
		Player.audio.PlayOneShot(clip, _soundVolume);
		Player.audio.pitch = 1;
	}

	/// <summary>
	/// The gain is the product of both values; volume 0.5 with a sound volume of 0.8 gives 0.4.
	/// </summary>
	public static void Play(AudioClip clip, float pitch, float volume){
		if (!clip)
      return;
		Player.audio.pitch = pitch;
		Player.audio.PlayOneShot(clip, volume * _soundVolume);
		Player.audio.pitch = 1;
	}

	/// <summary>
	/// Only this overload also returns silently when Player is unset.
	/// </summary>
	public static void Play(AudioClip clip){
		if (!clip || !Player)
      return;
		Player.audio.PlayOneShot(clip, _soundVolume);
	}
	
	/// <summary>
	/// Must be run with StartCoroutine. The clip is checked before the wait, then the clip plays on
	/// the player's source after delay seconds.
	/// </summary>
	public static IEnumerator PlayAfterDelay(AudioClip clip, float delay){
    if (!clip)
      yield break;
		yield return new WaitForSeconds(delay);
		Play(Player.audio, clip);
	}

	public static void PlayClipAtPoint(AudioClip clip, Vector3 point){
		if (!clip)
      return;
		// Unity plays the clip from a temporary source at the world point, at the sound volume.
		AudioSource.PlayClipAtPoint(clip, point, _soundVolume);
	}

  /// <summary>
  /// Unlike the one-shot helpers, this replaces the source's clip and volume, and the loop keeps
  /// playing until the source is stopped.
  /// </summary>
  public static void PlayLoop(AudioSource source, AudioClip clip){
		if (!clip)
      return;
    source.loop = true;
    source.clip = clip;
		source.volume = _soundVolume;
    source.Play();
	}
	
}
