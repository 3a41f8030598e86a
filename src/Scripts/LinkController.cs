using UnityEngine;
using System.Collections;

/// <summary>
/// Networked link between a hacker and the building being hacked. The owner runs timing,
/// validation, cancel and destroy; other clients only mirror the display once SetupHack has run.
/// </summary>
[System.Serializable]
public class LinkController : Photon.MonoBehaviour
{
	//To display the line between our hacker and the hack object
	protected LineRenderer Line1;
	protected LineRenderer Line2;
	protected LineRenderer RangeIndicator;
	protected Transform Package; //The package that moves between the building and the hacker.
	
	protected Transform StartTransform; //The player.
	protected Vector3 EndPoint; //The building being hacked.

	protected int _range;
	
	protected int _ramConsumed;
	
	protected float _hackTimer; //Counts up from 0 to _hackLength.
	protected float _hackLength;
	
	protected int MIN_HACK_TIME = 20;

	protected BuildingManager TargetBuilding;
	protected Icebreaker StartingIcebreaker; //The item I used to start the hack.
	
	protected Transform hacker;
	protected InventoryControl inventory;
	
	protected bool _hackStarted = false;
	protected bool _haveCalledKillEnemyPhase = false;
	
	/// <summary>
	/// Seconds the hacker may stay out of range before the hack is canceled.
	/// </summary>
	protected float OUT_OF_RANGE_GRACE_PERIOD = 5;
	protected float _outOfRangeTimeRemaining;
	protected bool _paused = false;
	/// <summary>
	/// Static, so each hint shows only once per run, shared by all links.
	/// </summary>
	[System.NonSerialized]
	protected static bool _haveDisplayedSuccesfulHackHint = false;
	[System.NonSerialized]
	protected static bool _haveDisplayedFailHackHint = false;
	
	protected bool _playingKlaxon = false;
    
    protected Vector3 _hitPoint;
	
	public LinkController()
	{
		_range = 10;
		_outOfRangeTimeRemaining = OUT_OF_RANGE_GRACE_PERIOD;
	}
	
	public virtual void Awake()
	{
		Line1 = transform.Find("Line1").GetComponent<LineRenderer>();
		Line2 = transform.Find("Line2").GetComponent<LineRenderer>();
		RangeIndicator = transform.Find("RangeIndicator").GetComponent<LineRenderer>();
		Package = transform.Find("Package");
	}
	
	public virtual void Start()
	{
		//Request the info we need to make the hack object any time this object is instantiated across the network.
		if (photonView.isMine == false)
		{
			// Copies created on other clients ask the owner for setup data; the owner answers with
			// SetupHack to that sender only.
			photonView.RPC("SetupLinkRequest", PhotonTargets.Others);
		}
	}
	
	public virtual void OnApplicationQuit()
	{
		CancelHack();
	}
	
	public virtual void Update()
	{
		if (!_hackStarted)
			return;
		
		if (_paused == false)
		{
			_hackTimer += Time.deltaTime;
			// The klaxon flag tracks which music is playing, so the track switches only when the
			// pause state changes, not every frame.
			if (_playingKlaxon)
			{
				MusicPlayer.instance.PlayHackMusic();
				_playingKlaxon = false;
				RangeIndicator.material.SetColor("_TintColor", TargetBuilding.getColor());
			}
		}
		else
		{
			if (_playingKlaxon == false)
			{
				MusicPlayer.instance.PlayKlaxon();
				_playingKlaxon = true;
				RangeIndicator.material.SetColor("_TintColor", Color.red);
			}
		}
		
		if (photonView.isMine)
		{
			// KillEnemyPhase fires once when the timer reaches the hack length; the link keeps
			// running until EndHack or a cancel.
			if (_hackTimer >= _hackLength && !_haveCalledKillEnemyPhase)
			{
				_haveCalledKillEnemyPhase = true;
				KillEnemyPhase();
			}
			
			if (!IsHackValid())
				CancelHack();
		}
		UpdateLinkDisplay();
	}
	
	protected virtual void UpdateLinkDisplay()
	{
		var length = Vector3.Distance(StartTransform.position,EndPoint);
		
		var start = StartTransform.position;
		start.y = 0.1f;
		Line1.SetPosition(0,start);
		
		Package.renderer.enabled = true;
		
		// Clamped so the line stops at the building once time runs past the length; e.g. 10 of 40
		// seconds draws a quarter of the way.
		var progress = Mathf.Min(1,_hackTimer / _hackLength);
		var end = start + (EndPoint-start)*progress;
		Line1.SetPosition(1,end);
		Line1.material.SetTextureScale("_MainTex",new Vector2(1.5f*length * progress,-1));
		// Green near the hacker, red at the range edge; beyond range the ratio goes negative and
		// Color.Lerp clamps it to red.
		Line1.material.SetColor("_TintColor",ColorLerp(1 - length / _range));
		Shader.SetGlobalColor("LineBinary",Color.red);
		
		Line2.SetPosition(0,end);
		
		Package.position=end;
		if (_paused == false)
		{
			Line2.material.SetColor("_TintColor",Color.white);
			Package.Rotate(90*Time.deltaTime,90*Time.deltaTime,90*Time.deltaTime);
		}
		else //When the hack is in the 'paused' state, make the icon red.
			Line2.material.SetColor("_TintColor",Color.red);
	}
	
	public virtual void StartHack(int hackerViewID, RaycastHit hit, Icebreaker startingIcebreaker)
	{
		hacker = PhotonViewHelper.GetPlayer(hackerViewID); //The person who started the hack.
		inventory = hacker.GetComponent<InventoryControl>(); //Convenient
		StartingIcebreaker = startingIcebreaker;
		
		// The hit collider may sit one or two levels below the BuildingManager.
		TargetBuilding = hit.transform.parent.GetComponent<BuildingManager>();
		if (!TargetBuilding)
			TargetBuilding = hit.transform.parent.parent.GetComponent<BuildingManager>();
		var buildingViewID = TargetBuilding.transform.GetComponent<PhotonView>().viewID;
		_ramConsumed = StartingIcebreaker.getRamConsumed();
		
		SetupHackLength(); //Base hack time, shortened by hack speed affixes.
		_haveCalledKillEnemyPhase = false;
		
		inventory.AddHackLink(this);
		_hitPoint = hit.point;
		// Set up locally first, then send the same values to the other clients.
		SetupHack(_hackLength,hackerViewID,hit.point,startingIcebreaker.getRange(),buildingViewID);
		
		photonView.RPC("SetupHack",PhotonTargets.Others,_hackLength,hackerViewID,hit.point,startingIcebreaker.getRange(),
				       buildingViewID);
				       
		TargetBuilding.StartHack(hit.point, StartingIcebreaker.getRange(),photonView.viewID,inventory.GetViewID()); 
				       //Start the server too - used for indication, enemy respawning, etc.
	}
	
	public virtual void SetupHackLength()
	{
		//Extra damage shortens the hack time.
		var hackMod = 1/(1 + (inventory.GetAffixTotal(Affix.HackSpeed) * .01f)); //85 = 46%
		
		//base the hack length on the server difficulty first
		_hackLength= TargetBuilding.getLootLevel() / StartingIcebreaker.getDamage() * hackMod;
		
		//let affixes provide modifiers
		_hackLength -= inventory.GetAffixTotal(Affix.HackTimeFlat);
		
		//always wind up at least the defined minimum hack time
		_hackLength = Mathf.Max(TargetBuilding.getMinHackTime(), _hackLength);
	}
	
	[RPC]
	protected virtual void SetupHack(float hackLength, int hackerViewID, Vector3 hitPoint, float range, int targetBuildingViewID)
	{
		//Find the server object that we want to hack.
		TargetBuilding = PhotonViewHelper.GetBuildingManager(targetBuildingViewID) as BuildingManager;
		
		_hackLength = hackLength;
		hacker = PhotonViewHelper.GetPlayer(hackerViewID);
		// Widened by one unit and truncated; e.g. range 7.6 gives 8.
		_range = (int)(range + 1);
		
		Line1.enabled = true;
		Line2.enabled = true;
		Line1.SetVertexCount(2);
		Line2.SetVertexCount(2);
		
		StartTransform = hacker;
		
		Line1.SetPosition(0,StartTransform.position);
		Line1.SetPosition(1,StartTransform.position);
		
		EndPoint = hitPoint;
		// Flattened to the height that the drawing and range checks use.
		EndPoint.y = 0.1f;
		
		Line2.SetPosition(0,StartTransform.position);
		Line2.SetPosition(1,EndPoint);
		
		// Guards against a repeated SetupHack call starting a second sound loop.
		if (!_hackStarted)
			StartCoroutine(PackageSound());
		
		SetupRangeIndicator();
		
		_hackStarted = true;
	}
	
	//Request from a prestarted client to get the info to run setuphack
	[RPC]
	protected virtual void SetupLinkRequest(PhotonMessageInfo messageInfo)
	{
		//Only the owner answers this rpc
		if (!photonView.isMine)
			return;
			
		// Replies with the stored hit point so late clients draw the same endpoint as the owner.
		var hackerViewID = PhotonViewHelper.GetViewID(StartTransform);
		var targetBuildingViewID = PhotonViewHelper.GetViewID(TargetBuilding.transform);
		
		//Reply to this player with the hack info.
		photonView.RPC("SetupHack",messageInfo.sender,_hackLength,hackerViewID,_hitPoint,StartingIcebreaker.getRange(),
				      targetBuildingViewID);
	}
	
	//Takes a float between 0 and 1 and returns a color from red through yellow to green.
	public virtual Color ColorLerp(float ratio) 
	{
		Color result;
		
		// e.g. 0.25 gives halfway between red and yellow; 0.75 gives halfway between yellow and
		// green.
		if (ratio <= .5f)
		{
			ratio *= 2.0f;
			result = Color.Lerp(Color.red,Color.yellow,ratio);
			return result;
		}
		else
		{
			ratio -= .5f;
			ratio *= 2.0f;
			result = Color.Lerp(Color.yellow,Color.green,ratio);
			return result;
		}
	}
	
	//Draws a circle around the hack point to show the range.
	public virtual void SetupRangeIndicator()
	{
		var segments = 50;
		var radius = _range;
		
		// One extra vertex at angle 2π repeats the first, so the circle closes.
		RangeIndicator.SetVertexCount(segments+1);
		
		for (var i = 0; i < segments+1; i++) 
		{
			var angle = (float)i / segments * Mathf.PI * 2.0f;
			var vert = new Vector3(Mathf.Cos(angle),0,Mathf.Sin(angle));
			vert *= radius;
			vert += EndPoint;
			vert.y = 0.5f;
			RangeIndicator.SetPosition(i,vert);
			
		}
		// The texture repeats along the circumference 2πr, so its density stays the same for any
		// radius.
		RangeIndicator.material.SetTextureScale("_MainTex",new Vector2(Mathf.PI*2.0f*radius,-1.0f));
		
		RangeIndicator.material.SetColor("_TintColor",TargetBuilding.getColor());
	}
	
	//Re-trigger the package sound every second.
	protected virtual IEnumerator PackageSound()
	{
		// Loops until this object is destroyed.
		while(true)
		{
			SoundManager.Play(Package.audio,PrefabContainer.instance.getPackageSound());
			yield return new WaitForSeconds(1);
		}
	}
	
	//Check for target/item/radius.  Cancel hack if any violations are present.
	protected virtual bool IsHackValid()
	{
		if (!inventory.IsEquipped(StartingIcebreaker))
			return false;
			
		var endPoint = EndPoint;
		endPoint.y = 0.1f;
		var distance = Vector3.Distance(new Vector3(StartTransform.position.x,.1f,StartTransform.position.z),endPoint);
		
		// Out of range drains the grace timer in real time and pauses the hack. In range it
		// refills at half speed up to the cap, so 2 s outside takes 4 s inside to recover.
		if (distance > _range)
		{
			if (_outOfRangeTimeRemaining <= 0)
				return false;
			else
			{
				_outOfRangeTimeRemaining -= Time.deltaTime;
				_paused = true;
				return true;
			}
		}
		else
		{
			_outOfRangeTimeRemaining = Mathf.Min(OUT_OF_RANGE_GRACE_PERIOD,
			                                     _outOfRangeTimeRemaining + .5f * Time.deltaTime);
			_paused = false;
			return true;
		}
	}
	
	public virtual bool IsPaused()
	{
		return _paused;
	}
	
	public virtual float GetOutOfRangeTimeRemaining()
	{
		return _outOfRangeTimeRemaining;
	}
	
	//Canceling a hack - take damage, cooldowns, etc.
	public virtual void CancelHack()
	{
		if (!photonView.isMine)
			return;

		//Locally notify the BuildingManager
		TargetBuilding.CancelHack();
		
		FloatingTextManager.instance.SpawnNotificationText("Hack Canceled!");
		
		SoundManager.Play(PrefabContainer.instance.getDeleteSound());
		
		if (!_haveDisplayedFailHackHint)
		{
			_haveDisplayedFailHackHint = true;
			HintGUI.instance.NewHint("Protip:\nOops! You canceled the hack.  Try staying within range of the server.");
		}
		
		Die(); //Kill the hacklink, free some ram, notify the server.
	}
	
	protected virtual void KillEnemyPhase()
	{
		//Notify the server
		TargetBuilding.KillEnemyPhase();
	}
	
	//Hack success.  Award XP.
	[RPC]
	public virtual void EndHack(int xp)
	{		
		if (photonView.isMine)
		{
			var health = inventory.GetHealth();
			var maxHealth = inventory.GetMaxHealth();
			// Multiplying by 1.0f forces float division; under 5% health at the finish grants
			// Flatline.
			var healthRatio = health * 1.0f/(maxHealth * 1.0f);
		
			if (healthRatio < .05f)
				AchievementManager.instance.Achieve(AchievementIndex.Flatline);
				
			inventory.AddXP(new XPPacket(xp, true));

			if (!_haveDisplayedSuccesfulHackHint)
			{
				_haveDisplayedSuccesfulHackHint = true;
				HintGUI.instance.NewHint("Protip:\nCongratulations! You've hacked into a server!\nI wonder what's inside?");
			}
			
			// Finishing while out of range (paused) grants Edgerunner.
			if (_paused)
				AchievementManager.instance.Achieve(AchievementIndex.Edgerunner);
			
			//Remove this object, prepare for the next one.
			Die();
		}
		else
			photonView.RPC("EndHack",photonView.owner,xp);
	}
	
	//Destroy myself.
	public virtual void Die()
	{
		if (!photonView.isMine)
			return;
		
		// Gives back the RAM the icebreaker reserved before the link is removed.
		inventory.AddRAM(_ramConsumed);
			
		inventory.RemoveHackLink(this);
		
		//Destroy myself across the interwub.
		PhotonNetwork.Destroy(gameObject);
	}
	
	public virtual float GetHackLength()
	{
		return _hackLength;
	}
	
	public virtual float GetTimeElapsed()
	{
		return _hackTimer;
	}
	
	public virtual float GetTimeRemaining()
	{
		// Goes negative once the timer passes the hack length.
		return _hackLength - _hackTimer;
	}
	
	public virtual object GetEnemiesRemaining()
	{
		return TargetBuilding.getEnemiesRemaining();
	}
	
	public virtual object GetTargetBuilding()
	{
		return TargetBuilding;
	}

	public virtual void ReduceHackTimeRemaining(float reduction)
	{
		// Advancing the timer also moves the progress line and can trigger KillEnemyPhase on the
		// next Update.
		_hackTimer += reduction;
	}
}
