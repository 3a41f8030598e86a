/*
 * Keeps one networked player's RAM budget, health, XP and levels, credits, talents, equipment
 * slots, backpack, hack links and knockback, and routes each change to the Photon client that owns
 * the player. Most mutators first check photonView.isMine. On other clients, damage, XP and
 * impacts are forwarded by RPC to _networkPlayer, which is only set once the owner answers
 * GetColorCallback with Colorize. Derived stats such as max RAM, RAM per second, max health, crit
 * and speed are recomputed on every call by summing equipped-item affixes and talents through
 * GetAffixTotal. RAM is charged at once by SubRAM, queued for return by AddRAM and released by
 * UpdateRAM every quarter second.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
[SerializeAll]
[RequireComponent(typeof (CharacterMotor))]
public class InventoryControl : Photon.MonoBehaviour
{
	/// <summary>
	/// Base RAM capacity before affixes. It grows by RAM_PER_LEVEL per level and is rebuilt from
	/// Level when CheckXPCurve refunds.
	/// </summary>
	private int MaxRAM;

	[DoNotSerialize]
	private float UsedRAM;

	[DoNotSerialize]
	private float _ramToReturn;

	private float _ramPerSecond;

	[DoNotSerialize]
	private float _ramRemainder;

	[DoNotSerialize]
	private float _nextRamReturnTime;

	private float baseCritChance;

	private float baseCritMultiplier;

	private int XP;

	private int NextLevelXP;

	private float XP_INCREASE_RATIO;

	private int Level;

	private int TalentPoints;

	/// <summary>
	/// Talent bonuses keyed by Affix, stored as boxed floats. GetTalent reads them and both
	/// GetAffixTotal overloads add them in.
	/// </summary>
	private Hashtable Talents;

	private int SpecPoints;

	private Hashtable Specializations;

	[DoNotSerialize]
	private int HEALTH_PER_LEVEL;

	[DoNotSerialize]
	private int RAM_PER_LEVEL;

	[DoNotSerialize]
	private float RPS_PER_LEVEL;

	private int MaxHealth;

	/// <summary>
	/// Max health reported by the owner through SetDamageTaken. On non-owner clients GetMaxHealth
	/// returns this instead of computing it.
	/// </summary>
	private int _networkMaxHealth;

	/// <summary>
	/// Health is stored as damage taken, so healing lowers this value and GetHealth subtracts it
	/// from max health.
	/// </summary>
	[DoNotSerialize]
	private float DamageTaken;

	[DoNotSerialize]
	private bool _dead;

	private bool _hardcore;

	private int Credits;

	/// <summary>
	/// Credits removed by the last Die, kept so GetCreditsLost can report them.
	/// </summary>
	private int _creditsLost;

	[DoNotSerialize]
	private int BUY_MULTIPLIER;

	private float BASE_MOVEMENT_SPEED;

	private CharacterMotor motor;

	private Color _color;

	[DoNotSerialize]
	private CharacterController _controller;

	[DoNotSerialize]
	private float _mass;

	[DoNotSerialize]
	private Vector3 _impact;

	[DoNotSerialize]
	public UnityScript.Lang.Array _hackLinks;

	private int NUM_EQUIP;

	private int INVENTORY_SIZE;

	public Item[] Equipment;

	public Item[] MainInventory;

	[DoNotSerialize]
	protected BuffManager _buffManager;

	[DoNotSerialize]
	public bool GodMode;

	[DoNotSerialize]
	private bool _flightMode;

	private bool _haveDisplayedItemHint;

	private bool _haveDisplayedLevelupHint;

	private bool _haveDisplayedDeathHint;

	private bool _haveDisplayedRamHint;

	[DoNotSerialize]
	private bool _demo;

	[DoNotSerialize]
	private PhotonPlayer _networkPlayer;

	private float _lastDamageTaken;

	public InventoryControl() : base()
	{
		this.MaxRAM = 30;
		this._ramPerSecond = 3.5f;
		this.baseCritChance = 5f;
		this.baseCritMultiplier = 150f;
		this.NextLevelXP = 50;
		this.XP_INCREASE_RATIO = 1.06f;
		this.Talents = new Hashtable();
		this.Specializations = new Hashtable();
		this.HEALTH_PER_LEVEL = 10;
		this.RAM_PER_LEVEL = 2;
		this.RPS_PER_LEVEL = 0.2f;
		this.MaxHealth = 100;
		this._networkMaxHealth = 100;
		this.Credits = 5;
		this.BUY_MULTIPLIER = 4;
		this.BASE_MOVEMENT_SPEED = 6f;
		this._color = Color.red;
		this._mass = 1f;
		this._impact = Vector3.zero;
		this._hackLinks = new UnityScript.Lang.Array();
		this.NUM_EQUIP = 9;
		this.INVENTORY_SIZE = 45;
		// DamageTaken is still 0 here, so the first SpawnDamageNotifications pass compares against
		// zero.
		this._lastDamageTaken = this.DamageTaken;
	}

	public virtual void Awake()
	{
		// The arrays must exist before SetupItems, which writes default items into Equipment.
		this.MainInventory = new Item[this.INVENTORY_SIZE];
		this.Equipment = new Item[this.NUM_EQUIP];
		this.motor = (CharacterMotor) this.gameObject.GetComponent("CharacterMotor");
		this._buffManager = (BuffManager) this.transform.GetComponent(typeof(BuffManager));
		this.SetupItems();
		// A GameObject named Players must exist; Find returns null otherwise and reading
		// .transform throws.
		this.transform.parent = GameObject.Find("Players").transform;
		this.gameObject.name = this.photonView.owner.name;
		this.UpdateMovementSpeed();
		// Cheat preferences are reset on every spawn, so CheckDebugOptions starts with them off.
		this.TurnOffCheats();
		this._demo = PlayerPrefsX.GetBool("Demo", false);
		// Only the owning client removes the Head/Face child from its own player.
		if (this.photonView.isMine)
		{
			UnityEngine.Object.Destroy(this.transform.Find("Head/Face").gameObject);
		}
	}

	private void TurnOffCheats()
	{
		PlayerPrefsX.SetBool("God Mode", false);
		PlayerPrefsX.SetBool("Display GUI", true);
		PlayerPrefsX.SetBool("Display FPS", false);
		PlayerPrefsX.SetBool("Flight Mode", false);
	}

	private void SetupItems()
	{
		// God mode needs both the preference and offline mode; online it is always false.
		this.GodMode = PlayerPrefsX.GetBool("God Mode", false) ? Convert.ToBoolean(PhotonNetwork.offlineMode) : false;
		// The default loadout fills slots 0, 1, 7 and 8 and leaves the other equipment slots null.
		this.Equipment[0] = new Weapon(RarityType.Common, new Payload(RarityType.Common));
		this.Equipment[1] = new Icebreaker();
		this.Equipment[7] = new Sprint();
		this.Equipment[8] = new Jump();
		for (int num = 0; num < this.Equipment.Length; num++)
		{
			Item item = this.Equipment[num];
			if (item != null)
			{
				item.Equip(this.transform);
			}
		}
	}

	public virtual void Start()
	{
		// This runs before items are equipped. At Level 0 the curve gives 200, which differs from
		// the constructor's 50, so a new player takes the refund branch and starts from base
		// stats.
		this.CheckXPCurve();
		this.SetupAllEquippedItems();
		if (this.photonView.isMine)
		{
			// The notification and health-sync timers run only on the owner, because only the
			// owner's DamageTaken is authoritative.
			this.InvokeRepeating("SpawnDamageNotifications", 0.5f, 0.5f);
			this.InvokeRepeating("UpdateHealthNetwork", 1f, 1.5f);
			if (PhotonNetwork.playerList.Length > 1)
			{
				ChatGUI.instance.SendChatMessage(this.photonView.owner.name + " jacked in. The Ice strengthens.");
			}
		}
		if (this.photonView.isMine)
		{
			this._color = Color.red;
			// The owner picks red or blue with even odds and applies it locally.
			if (UnityEngine.Random.Range(0, 2) == 0)
			{
				this._color = Color.blue;
			}
			this.Colorize(this._color, new PhotonMessageInfo());
		}
		else
		{
			// A non-owner asks the owner for its colour. The owner replies with Colorize, which is
			// also how this client learns _networkPlayer.
			this.photonView.RPC("GetColorCallback", PhotonTargets.Others, new object[0]);
		}
		// UpdateRAM runs on every client every 0.25 s, which matches the 0.25 factor used inside
		// it.
		this.InvokeRepeating("UpdateRAM", 1f, 0.25f);
	}

	public virtual void Update()
	{
		if (!this.photonView.isMine)
		{
			return;
		}
		this.CheckDebugOptions();
		// Falling below y = -100 counts as death for the owning client.
		if (this.transform.position.y < -100f)
		{
			this.Die();
		}
	}

	public virtual void FixedUpdate()
	{
		this.ApplyImpact();
	}

	public virtual void AddRAM(float add_RAM)
	{
		if (add_RAM >= 0f)
		{
			this._ramToReturn += add_RAM;
			// Returns cannot exceed what is in use, so UpdateRAM never drives UsedRAM below the
			// amount actually held.
			if (this._ramToReturn > this.UsedRAM)
			{
				this._ramToReturn = this.UsedRAM;
			}
			return;
		}
		Debug.Log("Can't add negative ram");
	}

	public virtual bool SubRAM(float sub_RAM)
	{
		bool enoughRAM;
		// When the cost would push usage past GetMaxRAM, nothing is charged and the RAM gauge
		// flashes. On success the RAM stays held until AddRAM queues it back.
		if (this.UsedRAM + sub_RAM > this.GetMaxRAM())
		{
			if (!this._haveDisplayedRamHint)
			{
				this._haveDisplayedRamHint = true;
				HintGUI.instance.NewHint("Protip:\nEverything you do launches a program, and programs use RAM until they are done.");
			}
			DamageFlashManager.instance.FlashRam();
			enoughRAM = false;
		}
		else
		{
			this.UsedRAM += sub_RAM;
			enoughRAM = true;
		}
		return enoughRAM;
	}

	private void UpdateRAM()
	{
		if (this._ramToReturn <= 0f)
		{
			return;
		}
		// Each tick releases at most a quarter of the per-second rate. At 3.5 RAM/s that is 0.875;
		// after two ticks the remainder is 1.75, so 1 whole unit is freed and 0.75 carries over.
		float ramReturned = Mathf.Min(this.GetRAMPerSecond() * 0.25f, this._ramToReturn);
		this._ramRemainder += ramReturned;
		// The test is strictly greater than 1, so a remainder of exactly 1.0 waits for the next
		// tick.
		if (!(this._ramRemainder > 1f))
		{
			return;
		}
		int wholeRAM = (int) this._ramRemainder;
		wholeRAM = (int) Mathf.Min(wholeRAM, this._ramToReturn);
		this._ramRemainder -= wholeRAM;
		this._ramToReturn -= wholeRAM;
		this.UsedRAM = Mathf.Max(0f, this.UsedRAM - wholeRAM);
	}

	public virtual void TakeDamage(DamagePacket packet)
	{
		if (!this.photonView.isMine)
		{
			// A non-owner cannot apply damage itself, so it sends the packet to the owning player
			// through the shared PlayerNetworkDamage view.
			PlayerNetworkDamage.instance.photonView.RPC("TakeDamage", this._networkPlayer, this.photonView.viewID, packet.Damage, packet.Originator);
		}
		else
		{
			this.TakeDamageNetwork(packet.Damage, packet.Originator);
		}
	}

	public virtual void TakeDamageNetwork(float damage, int damageOriginator)
	{
		if (!this.photonView.isMine)
		{
			return;
		}
		if (this.GodMode || this._dead)
		{
			return;
		}
		Transform originator = PhotonViewHelper.GetTransform(damageOriginator);
		// Zero or negative damage is healing. It skips defense, thorns and the player filter.
		if (damage <= 0f)
		{
			this.DamageTaken += damage;
		}
		else
		{
			// Positive damage from another Player-tagged object is ignored entirely.
			if (originator && originator.CompareTag("Player"))
			{
				return;
			}
			// Mathf.Log is the natural log, and the result is capped at 75%. With 9 Defense, 15 ×
			// ln 10 ≈ 34.5, so a 100-damage hit lands as about 65.5.
			float defenseReduction = Mathf.Min(75f, 15f * Mathf.Log(this.GetAffixTotal(Affix.Defense) + 1f)) * 0.01f;
			this.DamageTaken += damage * (1f - defenseReduction);
			// Thorns only reflect to an originator within 3 units. The reflected amount is the
			// full Thorns total, sent as coming from this view.
			if (this.GetAffixTotal(Affix.Thorns) > 0f && originator && Vector3.Distance(this.transform.position, originator.position) < 3f)
			{
				originator.SendMessage("TakeDamage", new DamagePacket(this.GetAffixTotal(Affix.Thorns), this.GetViewID()), SendMessageOptions.DontRequireReceiver);
			}
			// Hurt sound, flash and shake play only on hits that do not kill.
			if (this.DamageTaken < this.GetMaxHealth())
			{
				SoundManager.Play(PrefabContainer.instance.getPlayerDamagedSound());
				DamageFlashManager.instance.FlashDamage(originator);
				this.transform.SendMessage("ShortRollShake", 0.05f, SendMessageOptions.DontRequireReceiver);
			}
		}
		// The clamp keeps healing from taking DamageTaken below 0, which would raise health above
		// max.
		if (this.DamageTaken < 0f)
		{
			this.DamageTaken = 0f;
		}
		else if (this.DamageTaken >= this.GetMaxHealth())
		{
			this.Die();
		}
	}

	public virtual void UpdateHealthNetwork()
	{
		// Sends raw damage and computed max health so other clients can show health without
		// knowing this player's affixes.
		this.photonView.RPC("SetDamageTaken", PhotonTargets.Others, this.DamageTaken, this.GetMaxHealth());
	}

	public virtual void SpawnDamageNotifications()
	{
		// The float difference is truncated, so a change of 3.6 shows as "-3 Health". The fraction
		// is not carried over, because _lastDamageTaken takes the full value.
		int healthChange = (int) (this.DamageTaken - this._lastDamageTaken);
		if (healthChange > 0)
		{
			FloatingTextManager.instance.SpawnNotificationText("-" + healthChange + " Health");
		}
		else if (healthChange < 0)
		{
			FloatingTextManager.instance.SpawnNotificationText("+" + (-1 * healthChange) + " Health");
		}
		this._lastDamageTaken = this.DamageTaken;
	}

	public virtual bool IsHacking()
	{
		return this._hackLinks.length > 0;
	}

	public virtual bool IsHacking(BuildingManager targetBuilding)
	{
		for (int num = 0; num < this._hackLinks.length; num++)
		{
			object obj = this._hackLinks[num];
			LinkController linkController = (LinkController) obj;
			// Reports whether any active link targets the given building.
			if (RuntimeServices.EqualityOperator(targetBuilding, linkController.GetTargetBuilding()))
			{
				return true;
			}
		}
		return false;
	}

	public virtual void AddHackLink(LinkController hackLink)
	{
		// Hack music starts when the first link is added and stops in RemoveHackLink when the last
		// one is removed.
		if (this._hackLinks.length == 0 && MusicPlayer.instance != null)
		{
			MusicPlayer.instance.PlayHackMusic();
		}
		this._hackLinks.Add(hackLink);
		// The achievement fires on any add that leaves five or more links active.
		if (this._hackLinks.length >= 5)
		{
			AchievementManager.instance.Achieve(AchievementIndex.Pipelining);
		}
	}

	public virtual void RemoveHackLink(LinkController hackLink)
	{
		this._hackLinks.Remove(hackLink);
		if (this._hackLinks.length == 0 && MusicPlayer.instance != null)
		{
			MusicPlayer.instance.PlayMusicNormally();
		}
	}

	public virtual object GetHackLink()
	{
		// Returns the oldest link, or null when no hack is running.
		return (this._hackLinks.length <= 0) ? null : this._hackLinks[0];
	}

	public virtual void CancelAllHacks()
	{
		// Walking backwards keeps the loop valid if CancelHack takes the link out of _hackLinks
		// through RemoveHackLink.
		for (int num = this._hackLinks.length - 1; num >= 0; num--)
		{
			object obj = this._hackLinks[num];
			LinkController linkController = (LinkController) obj;
			linkController.CancelHack();
		}
	}

	public virtual void ReduceHackTime(int enemyOriginatorViewID)
	{
		Transform originator = PhotonViewHelper.GetTransform(enemyOriginatorViewID);
		if (!originator)
		{
			return;
		}
		// The originator may be a child of the building, so the parent is checked when the
		// transform has no BuildingManager itself.
		BuildingManager buildingManager = (BuildingManager) originator.GetComponent(typeof(BuildingManager));
		if (!buildingManager)
		{
			buildingManager = (BuildingManager) originator.parent.GetComponent(typeof(BuildingManager));
		}
		for (int num = 0; num < this._hackLinks.length; num++)
		{
			object obj = this._hackLinks[num];
			LinkController linkController = (LinkController) obj;
			// Only the first link on that building loses one second.
			if (RuntimeServices.EqualityOperator(buildingManager, linkController.GetTargetBuilding()))
			{
				linkController.ReduceHackTimeRemaining(1f);
				break;
			}
		}
	}

	public virtual void Die()
	{
		// Death is handled only by the owner. Other clients learn of it through the GoIntangible
		// RPC further down.
		if (!this.photonView.isMine)
		{
			return;
		}
		if (!PhotonNetwork.offlineMode)
		{
			ChatGUI.instance.SendChatMessage(this.photonView.owner.name + " flatlined.");
		}
		if (MusicPlayer.instance != null)
		{
			MusicPlayer.instance.PlayGameOverMusic();
		}
		// Setting _dead first makes TakeDamageNetwork and AddImpactNetwork ignore anything that
		// arrives during the teardown.
		this._dead = true;
		LinkController linkController = (LinkController) this.GetComponentInChildren(typeof(LinkController));
		if (linkController != null)
		{
			linkController.CancelHack();
		}
		if (!this._haveDisplayedDeathHint)
		{
			this._haveDisplayedDeathHint = true;
			HintGUI.instance.NewHint("Protip:\nYou died! Maybe try hacking a smaller server next time.");
		}
		this._buffManager.RemoveAllBuffs();
		this.DeactivateAllItems();
		this.CancelAllHacks();
		// The loss is 10% rounded down, capped at 250000. For example, 1234 credits lose 123,
		// leaving 1111.
		this._creditsLost = (int) (this.Credits * 0.1f);
		this._creditsLost = Mathf.Clamp(this._creditsLost, 0, 250000);
		this.Credits -= this._creditsLost;
		this.UsedRAM = 0f;
		this.DamageTaken = 0f;
		this._nextRamReturnTime = 0f;
		this.UpdateMovementSpeed();
		this._impact = Vector3.zero;
		// The player moves to the fixed spawn point while hidden. SetupLoadedPlayer uses the same
		// point.
		this.transform.position = new Vector3(1f, 1.5f, 1f);
		this.transform.rotation = Quaternion.identity;
		// The player is hidden locally and on every other client before the game-over state is
		// entered.
		this.GoIntangible();
		this.photonView.RPC("GoIntangible", PhotonTargets.Others);
		GameStateMachine.instance.setstate_gameover();
	}

	[RPC]
	public virtual void GoIntangible()
	{
		// Passing true includes inactive children, so nothing hidden here stays visible or
		// collidable.
		Component[] componentsInChildren = this.GetComponentsInChildren(typeof(Renderer), true);
		for (int num = 0; num < componentsInChildren.Length; num++)
		{
			((Renderer) componentsInChildren[num]).enabled = false;
		}
		componentsInChildren = this.GetComponentsInChildren(typeof(Collider), true);
		for (int num3 = 0; num3 < componentsInChildren.Length; num3++)
		{
			((Collider) componentsInChildren[num3]).enabled = false;
		}
	}

	public virtual void SetupLoadedPlayer()
	{
		this.DeactivateAllItems();
		this.UsedRAM = 0f;
		this.DamageTaken = 0f;
		this._nextRamReturnTime = 0f;
		this._impact = Vector3.zero;
		this.transform.position = new Vector3(1f, 1.5f, 1f);
		this.transform.rotation = Quaternion.identity;
		this._buffManager.RemoveAllBuffs();
		this.UpdateMovementSpeed();
		// _dead is cleared only here, which re-enables damage and knockback after Die.
		this._dead = false;
		this.BecomeTangible();
		if (MusicPlayer.instance != null)
		{
			MusicPlayer.instance.PlayStandardGameMusic();
		}
		// Other clients unhide this player's proxy, and GameStateMachine is pointed back at it.
		this.photonView.RPC("BecomeTangible", PhotonTargets.Others);
		GameStateMachine.instance.SetPlayer(this.transform);
	}

	[RPC]
	public virtual void BecomeTangible()
	{
		Component[] componentsInChildren = this.GetComponentsInChildren(typeof(Renderer), true);
		for (int num = 0; num < componentsInChildren.Length; num++)
		{
			((Renderer) componentsInChildren[num]).enabled = true;
		}
		componentsInChildren = this.GetComponentsInChildren(typeof(Collider), true);
		for (int num3 = 0; num3 < componentsInChildren.Length; num3++)
		{
			((Collider) componentsInChildren[num3]).enabled = true;
		}
	}

	public virtual void DeactivateAllItems()
	{
		for (int num = 0; num < this.Equipment.Length; num++)
		{
			Item item = this.Equipment[num];
			if (item != null)
			{
				item.Deactivate();
			}
		}
	}

	public virtual void PauseItems()
	{
		for (int num = 0; num < this.Equipment.Length; num++)
		{
			Item item = this.Equipment[num];
			if (item != null)
			{
				// Each equipped item gets a button release. Items with a nonzero deactivate timer
				// shut down later through the coroutine, and weapons shut down at once.
				item.ButtonUp();
				if (item.DeactivateTimer() != 0f)
				{
					this.StartCoroutine(this.DeactivateAfterTime(item));
				}
				if (item is Weapon)
				{
					item.Deactivate();
				}
			}
		}
	}

	private IEnumerator DeactivateAfterTime(Item item)
	{
		if (item == null)
		{
			yield break;
		}
		float deactivateTime = item.DeactivateTimer();
		// A timer of zero or less waits a single frame before deactivating.
		if (deactivateTime > 0f)
		{
			yield return new WaitForSeconds(deactivateTime);
		}
		else
		{
			yield return null;
		}
		// The second null check repeats the first after the wait, before Deactivate is called.
		if (item == null)
		{
			yield break;
		}
		item.Deactivate();
	}

	public virtual bool PickupItem(Item item)
	{
		bool pickedUp;
		if (this.AddItem(item))
		{
			FloatingTextManager.instance.SpawnNotificationText("Picked up: " + item.getName());
			pickedUp = true;
		}
		else
		{
			pickedUp = false;
		}
		return pickedUp;
	}

	public virtual bool AddItem(Item item)
	{
		bool added;
		if (!this.photonView.isMine)
		{
			added = false;
		}
		else if (item == null)
		{
			added = false;
		}
		else
		{
			if (!this._haveDisplayedItemHint)
			{
				this._haveDisplayedItemHint = true;
				HintGUI.instance.NewHint("Protip:\nYou found an item! Press I or E to open your inventory.");
			}
			added = false;
			// The item goes into the first empty slot. When all 45 slots are full, the method
			// returns false and the item is not stored.
			for (int i = 0; i < this.INVENTORY_SIZE; i++)
			{
				if (this.MainInventory[i] != null)
				{
					continue;
				}
				this.MainInventory[i] = item;
				// The Unique achievement fires only when the item is actually stored.
				if (item.getRarity() == RarityType.Unique)
				{
					AchievementManager.instance.Achieve(AchievementIndex.Unique);
				}
				added = true;
				break;
			}
		}
		return added;
	}

	public virtual bool PickupCredits(int creds)
	{
		bool pickedUp;
		if (this.AddCredits(creds))
		{
			FloatingTextManager.instance.SpawnNotificationText("Picked up " + creds + " credits");
			pickedUp = true;
		}
		else
		{
			pickedUp = false;
		}
		return pickedUp;
	}

	public virtual bool AddCredits(int creds)
	{
		bool added;
		if (!this.photonView.isMine)
		{
			added = false;
		}
		else
		{
			bool largePayment = false;
			// Payments of 100000 or more arrive as negative values, so this flags a large spend
			// for the achievement.
			if (creds <= -100000)
			{
				largePayment = true;
			}
			this.Credits += creds;
			// A change that would leave a negative balance is undone and reported as a failure.
			// This is how purchases check affordability.
			if (this.Credits < 0)
			{
				this.Credits -= creds;
				added = false;
			}
			else
			{
				if (largePayment)
				{
					AchievementManager.instance.Achieve(AchievementIndex.PayPal);
				}
				added = true;
			}
		}
		return added;
	}

	public virtual int GetCredits()
	{
		// Reading the balance also grants the Million achievement once it exceeds one million.
		if (this.Credits > 1000000)
		{
			AchievementManager.instance.Achieve(AchievementIndex.Million);
		}
		return this.Credits;
	}

	public virtual int GetCreditsLost()
	{
		return this._creditsLost;
	}

	public virtual int GetViewID()
	{
		return this.photonView.viewID;
	}

	public virtual float GetRAM()
	{
		return this.GetMaxRAM() - this.UsedRAM;
	}

	public virtual float GetMaxRAM()
	{
		// Flat bonuses are added before the percent bonus, then the result is rounded. For
		// example, 30 base + 10 RAM at +25% gives 50.
		return Mathf.Round((this.MaxRAM + this.GetAffixTotal(Affix.RAM)) * (1f + 0.01f * this.GetAffixTotal(Affix.PercentRAM)));
	}

	public virtual int GetXP()
	{
		return this.XP;
	}

	public virtual PhotonPlayer GetNetworkPlayer()
	{
		return this._networkPlayer;
	}

	public virtual void AddXP(int value)
	{
		this.AddXP(new XPPacket(value, false));
	}

	public virtual void AddXP(XPPacket xpPacket)
	{
		// XP, like damage, is only applied by the owning client. Others forward the packet by RPC.
		if (!this.photonView.isMine)
		{
			this.photonView.RPC("AddXPRPC", this._networkPlayer, xpPacket.XP, xpPacket.ShareXP);
		}
		else
		{
			this.AddXPRPC(xpPacket.XP, xpPacket.ShareXP);
		}
	}

	[RPC]
	public virtual void AddXPRPC(int value)
	{
		this.AddXPRPC(value, false);
	}

	[RPC]
	public virtual void AddXPRPC(int value, bool shareXP)
	{
		if (!this.photonView.isMine)
		{
			return;
		}
		// XP is split between this player and every other child of PlayerListManager's transform
		// except those at exactly this position. Each of the others receives its share as an
		// unshared packet, so the split does not repeat.
		if (shareXP)
		{
			Transform players = PlayerListManager.instance.transform;
			List<Transform> others = new List<Transform>();
			foreach (Transform player in players)
			{
				if (player == this.transform)
				{
					continue;
				}
				if (Vector3.Distance(player.position, this.transform.position) == 0)
				{
					continue;
				}
				others.Add(player);
			}
			int sharers = others.Count + 1;
			// value / sharers is integer division, so 100 XP among three players gives 33 each and
			// the remainder is dropped.
			value = (int) Mathf.Round(value / sharers);
			if (value < 0)
			{
				Debug.Log("ERROR: XP VALUE IS NEGATIVE");
				value = Mathf.Max(1, value);
			}
			foreach (Transform other in others)
			{
				other.SendMessage("AddXP", new XPPacket(value, false), SendMessageOptions.DontRequireReceiver);
			}
		}
		FloatingTextManager.instance.SpawnNotificationText("Gained " + value + " XP!");
		XP += value;
		// LevelUp loops on its own, so a single large gain can raise several levels.
		if (XP >= NextLevelXP)
		{
			this.LevelUp();
		}
	}

	public virtual bool IsGrounded()
	{
		// _controller is only fetched by ApplyImpact, so this reports grounded until the first
		// physics step.
		return (!this._controller) ? true : this._controller.isGrounded;
	}

	[RPC]
	public virtual void SetDamageTaken(float newDamageTaken, int netMaxHP)
	{
		// Called on non-owner clients by UpdateHealthNetwork, so their GetHealth matches the
		// owner's.
		this.DamageTaken = newDamageTaken;
		this._networkMaxHealth = netMaxHP;
	}

	public virtual string GetName()
	{
		return this.photonView.owner.name;
	}

	public virtual void SetName(string value)
	{
		if (!this.photonView.isMine)
		{
			return;
		}
		PhotonNetwork.player.name = value;
	}

	public virtual void LevelUpOnce()
	{
		// Grants exactly the missing XP for the next level. This goes through the normal AddXP
		// path, including the network forwarding.
		this.AddXP(new XPPacket(NextLevelXP - XP, false));
	}

	public virtual int GetNextLevelXP()
	{
		return this.NextLevelXP;
	}

	public virtual int GetLevel()
	{
		return this.Level;
	}

	public virtual int GetTalentPoints()
	{
		return this.TalentPoints;
	}

	public virtual void SetTalentPoints(int value)
	{
		this.TalentPoints = value;
	}

	public virtual bool IsFullHealth()
	{
		return this.GetMaxHealth() == this.GetHealth();
	}

	public virtual int GetMaxHealth()
	{
		// Only the owner computes max health from affixes. Flat bonuses are applied before the
		// percent bonus, and the result is truncated.
		if (this.photonView.isMine)
		{
			float maxHealth = this.MaxHealth + this.GetAffixTotal(Affix.MaxHealth);
			maxHealth *= 1f + this.GetAffixTotal(Affix.MaxHealthPercentage) * 0.01f;
			return (int) maxHealth;
		}
		return this._networkMaxHealth;
	}

	public virtual int GetHealth()
	{
		// Damage is truncated before subtracting. With 100 max health and 12.7 damage, health
		// reads 88.
		int damage = (int) this.DamageTaken;
		return this.GetMaxHealth() - damage;
	}

	public virtual float GetCritChance(Item item)
	{
		// Uses the item-aware affix total, so other weapons' crit only counts when the affix is
		// global. The result is clamped to 0–100.
		return Mathf.Clamp(this.baseCritChance + this.GetAffixTotal(Affix.CritChance, item), 0f, 100f);
	}

	public virtual float GetCritMultiplier(Item item)
	{
		return this.baseCritMultiplier + this.GetAffixTotal(Affix.CritMultiplier, item);
	}

	public virtual float GetMovementSpeed()
	{
		float speed = this.BASE_MOVEMENT_SPEED;
		float speedBonus = this.GetAffixTotal(Affix.MovementSpeed);
		float slowFactor = 1f - this._buffManager.SlowAmount();
		speed *= 1f + speedBonus * 0.01f;
		speed *= slowFactor;
		// Speed is capped at 2.5 × base, which is 15. For example, +50% gives 9, and a 0.2 slow
		// then makes it 7.2.
		speed = Mathf.Min(2.5f * this.BASE_MOVEMENT_SPEED, speed);
		return speed;
	}

	public virtual Item GetEquippedItem(EquipmentSlot index)
	{
		return this.Equipment[(int) index];
	}

	public virtual float GetRAMPerSecond()
	{
		float ramPerSecond = this._ramPerSecond + this.GetAffixTotal(Affix.RAMPerSecond);
		ramPerSecond *= 1f + 0.01f * this.GetAffixTotal(Affix.RAMPerSecondPercentage);
		// The result is rounded to one decimal. For example, 3.5 + 1.27 at +10% gives 5.247, which
		// becomes 5.2.
		return Mathf.Round(ramPerSecond * 10f) / 10f;
	}

	public virtual BuffManager GetBuffManager()
	{
		return this._buffManager;
	}

	public virtual float GetDPS()
	{
		float dps = 0f;
		Item item = this.Equipment[0];
		if (item != null)
		{
			dps = item.getDPSFinal();
		}
		return dps;
	}

	/// <summary>
	/// Sums the affix over all equipped items and talents. LootFind also gets the difficulty bonus
	/// when a DifficultyManager exists.
	/// </summary>
	public virtual float GetAffixTotal(Affix affix)
	{
		float total = 0f;
		for (int i = 0; i < this.NUM_EQUIP; i++)
		{
			if (this.Equipment[i] != null)
			{
				total += this.Equipment[i].getAffix(affix);
			}
		}
		total += this.GetTalent(affix);
		if (affix == Affix.LootFind && DifficultyManager.instance != null)
		{
			total += DifficultyManager.instance.GetAdditionalLootFind();
		}
		return total;
	}

	public virtual float GetAffixTotal(Affix affix, Item item)
	{
		float total = 0f;
		for (int i = 0; i < this.NUM_EQUIP; i++)
		{
			if (this.Equipment[i] == null)
			{
				continue;
			}
			// Non-weapon items always count. A weapon counts only if it is the given item or the
			// affix is global, so one weapon's stats do not boost another.
			if (this.Equipment[i] == item || ItemGenerator.IsAffixGlobal(affix) || !(this.Equipment[i] is Weapon))
			{
				total += this.Equipment[i].getAffix(affix);
			}
		}
		total += this.GetTalent(affix);
		if (affix == Affix.LootFind && DifficultyManager.instance != null)
		{
			total += DifficultyManager.instance.GetAdditionalLootFind();
		}
		return total;
	}

	public virtual void TryItemAbility(EquipmentSlot index)
	{
		if (this.Equipment[(int) index] == null)
		{
			return;
		}
		Item item = this.Equipment[(int) index];
		item.TryAbility();
	}

	public virtual void TryButtonUp(EquipmentSlot index)
	{
		if (this.Equipment[(int) index] == null)
		{
			return;
		}
		Item item = this.Equipment[(int) index];
		item.ButtonUp();
	}

	public virtual void TryDeactivateItem(EquipmentSlot index)
	{
		if (this.Equipment[(int) index] == null)
		{
			return;
		}
		Item item = this.Equipment[(int) index];
		item.Deactivate();
	}

	public virtual float GetItemDeactivateTimer(EquipmentSlot index)
	{
		float timer;
		if (this.Equipment[(int) index] == null)
		{
			timer = 0f;
		}
		else
		{
			Item item = this.Equipment[(int) index];
			timer = item.DeactivateTimer();
		}
		return timer;
	}

	public virtual void SetupAllEquippedItems()
	{
		for (int num = 0; num < this.NUM_EQUIP; num++)
		{
			if (this.Equipment[num] != null)
			{
				this.Equipment[num].Equip(this.transform);
			}
		}
	}

	public virtual bool EquipItem(Item item, EquipmentSlot index, ItemPosition ItemLastPosition)
	{
		ItemOrigin origin = ItemLastPosition.Origin;
		int slot = (int) index;
		bool equipped;
		// The cost is compared against total max RAM, not free RAM, so an item that fits the
		// budget can be equipped even while RAM is in use.
		if (item.getRamConsumed() > this.GetMaxRAM())
		{
			FloatingTextManager.instance.SpawnNotificationText("Error! Not enough RAM to use " + item.getName());
			equipped = false;
		}
		else if (item.getLevelRequirement() > this.Level)
		{
			FloatingTextManager.instance.SpawnNotificationText("Error! Not high enough level to use " + item.getName());
			equipped = false;
		}
		else if (this.Equipment[slot] == null)
		{
			if (origin == ItemOrigin.Equipment || origin == ItemOrigin.Inventory)
			{
				this.Equipment[slot] = item;
				this.Equipment[slot].Equip(this.transform);
				equipped = true;
			}
			else if ((origin == ItemOrigin.Store || origin == ItemOrigin.Buyback) && this.AddCredits(-this.BUY_MULTIPLIER * item.getValue()))
			{
				this.Equipment[slot] = item;
				this.Equipment[slot].Equip(this.transform);
				equipped = true;
			}
			else
			{
				equipped = false;
			}
		}
		else
		{
			// The current occupant is shut down before any swap. For store or buyback origins the
			// method then returns false with the slot unchanged.
			this.Equipment[slot].Deactivate();
			Item swappedItem;
			if (origin == ItemOrigin.Equipment)
			{
				swappedItem = this.Equipment[slot];
				this.Equipment[slot] = item;
				this.Equipment[slot].Equip(this.transform);
				// On a move between slots, the displaced item goes into the dragged item's old
				// slot and is re-equipped there.
				this.Equipment[ItemLastPosition.Index] = swappedItem;
				this.Equipment[ItemLastPosition.Index].Equip(this.transform);
				equipped = true;
			}
			else if (origin == ItemOrigin.Inventory)
			{
				swappedItem = this.Equipment[slot];
				this.Equipment[slot] = item;
				this.Equipment[slot].Equip(this.transform);
				// The displaced item goes to the inventory cell the dragged item came from and is
				// unequipped.
				this.MainInventory[ItemLastPosition.Index] = swappedItem;
				this.MainInventory[ItemLastPosition.Index].Unequip();
				equipped = true;
			}
			else if (origin == ItemOrigin.Store || origin == ItemOrigin.Buyback)
			{
				equipped = false;
			}
			else
			{
				Debug.Log("Error equipping item from unknown source");
				equipped = false;
			}
		}
		return equipped;
	}

	public virtual bool IsEquipped(Item item)
	{
		for (int num = 0; num < this.Equipment.Length; num++)
		{
			if (item == this.Equipment[num])
			{
				return true;
			}
		}
		return false;
	}

	public virtual Icebreaker GetIcebreaker()
	{
		for (int num = 0; num < this.Equipment.Length; num++)
		{
			Item item = this.Equipment[num];
			// Matches the exact runtime types Icebreaker and Lasbreaker only. The first match in
			// slot order wins.
			if (item != null && (item.GetType() == typeof(Icebreaker) || item.GetType() == typeof(Lasbreaker)))
			{
				return (Icebreaker) item;
			}
		}
		return null;
	}

	public virtual Item PickUpEquippedItem(int EquipIndex)
	{
		if (this.Equipment[EquipIndex] == null)
		{
			return null;
		}
		float healthBonus = this.Equipment[EquipIndex].getAffix(Affix.MaxHealth);
		// Removal is refused when losing the item's MaxHealth bonus would bring health to zero or
		// below.
		if (healthBonus >= this.GetHealth())
		{
			return null;
		}
		float ramBonus = this.Equipment[EquipIndex].getAffix(Affix.RAM);
		// Removal is refused if the item's RAM bonus is more than the RAM currently free, so usage
		// cannot exceed the new maximum.
		if (ramBonus > this.GetRAM())
		{
			return null;
		}
		// Items still on cooldown, allowing a 0.1 s tolerance, and items that refuse to unequip
		// cannot be picked up.
		if (this.Equipment[EquipIndex].getCooldownRemaining() > 0.1f)
		{
			return null;
		}
		if (!this.Equipment[EquipIndex].canUnequip())
		{
			return null;
		}
		this.Equipment[EquipIndex].Deactivate();
		this.Equipment[EquipIndex].Unequip();
		Item result = this.Equipment[EquipIndex];
		this.Equipment[EquipIndex] = null;
		return result;
	}

	public virtual Item PickUpInventoryItem(int index)
	{
		if (this.MainInventory[index] == null)
		{
			return null;
		}
		this.MainInventory[index].Unequip();
		Item result = this.MainInventory[index];
		this.MainInventory[index] = null;
		return result;
	}

	public virtual bool AddItem(Item item, int index, ItemPosition ItemLastPosition)
	{
		bool added;
		if (item == null)
		{
			added = false;
		}
		else
		{
			ItemOrigin origin = ItemLastPosition.Origin;
			if (this.MainInventory[index] == null)
			{
				if (origin == ItemOrigin.Equipment || origin == ItemOrigin.Inventory)
				{
					this.MainInventory[index] = item;
					added = true;
				}
				else if (origin == ItemOrigin.Buyback && this.AddCredits(-1 * item.getValue()))
				{
					this.MainInventory[index] = item;
					added = true;
				}
				else if (origin == ItemOrigin.Store && this.AddCredits(-this.BUY_MULTIPLIER * item.getValue()))
				{
					this.MainInventory[index] = item;
					added = true;
				}
				else
				{
					added = false;
				}
			}
			else
			{
				Item swappedItem;
				if (origin == ItemOrigin.Equipment)
				{
					swappedItem = this.MainInventory[index];
					// The backpack item is about to move into the equipment slot, so it must meet
					// the same RAM and level checks as EquipItem.
					if (swappedItem.getRamConsumed() > this.GetMaxRAM())
					{
						FloatingTextManager.instance.SpawnNotificationText("Error! Not enough RAM to use " + swappedItem.getName());
						added = false;
					}
					else if (swappedItem.getLevelRequirement() > this.Level)
					{
						FloatingTextManager.instance.SpawnNotificationText("Error! Not high enough level to use " + swappedItem.getName());
						added = false;
					}
					else
					{
						this.MainInventory[index] = item;
						this.Equipment[ItemLastPosition.Index] = swappedItem;
						this.Equipment[ItemLastPosition.Index].Equip(this.transform);
						added = true;
					}
				}
				else if (origin == ItemOrigin.Inventory)
				{
					swappedItem = this.MainInventory[index];
					this.MainInventory[index] = item;
					// A swap between two inventory cells needs no checks or equip calls.
					this.MainInventory[ItemLastPosition.Index] = swappedItem;
					added = true;
				}
				else if (origin == ItemOrigin.Store || origin == ItemOrigin.Buyback)
				{
					added = false;
				}
				else
				{
					Debug.Log("Error equipping item from unknown source");
					added = false;
				}
			}
		}
		return added;
	}

	public virtual bool AddItem(Item item, ItemPosition ItemLastPosition)
	{
		int num = 0;
		// Only empty cells are passed on, so the called overload always takes its empty-slot
		// branch.
		while (num < this.MainInventory.Length)
		{
			if (this.MainInventory[num] == null)
			{
				return this.AddItem(item, num, ItemLastPosition);
			}
			num++;
		}
		return false;
	}

	public virtual void RestoreItem(Item item, ItemPosition ItemLastPosition)
	{
		// Puts an item back where it came from. Store and buyback origins have no slot, so they
		// are left alone.
		if (ItemLastPosition.Origin == ItemOrigin.Equipment)
		{
			this.Equipment[ItemLastPosition.Index] = item;
			this.Equipment[ItemLastPosition.Index].Equip(this.transform);
		}
		else if (ItemLastPosition.Origin == ItemOrigin.Inventory)
		{
			this.MainInventory[ItemLastPosition.Index] = item;
		}
	}

	public virtual void RemoveItemAtIndex(int index)
	{
		this.MainInventory[index] = null;
	}

	public virtual void SortInventory()
	{
		System.Array.Sort<Item>(this.MainInventory, Item.ItemComparison);
	}

	public virtual void CheckAffixes()
	{
		this.UpdateMovementSpeed();
	}

	public virtual void UpdateMovementSpeed()
	{
		// All three motor directions get the same limit. Call this after any change to equipment
		// or buffs, since the motor does not re-read speed itself.
		float movementSpeed = this.GetMovementSpeed();
		this.motor.movement.maxForwardSpeed = movementSpeed;
		this.motor.movement.maxSidewaysSpeed = movementSpeed;
		this.motor.movement.maxBackwardsSpeed = movementSpeed;
	}

	public virtual void AddTalent(Affix affix, float value)
	{
		// Points accumulate per affix. The first point creates the key, and later ones add to the
		// stored float.
		if (this.Talents.ContainsKey(affix))
		{
			float points = RuntimeServices.UnboxSingle(this.Talents[affix]);
			this.Talents[affix] = points + value;
		}
		else
		{
			this.Talents.Add(affix, value);
		}
	}

	public virtual float GetTalent(Affix affix)
	{
		float result = 0f;
		if (this.Talents.ContainsKey(affix))
		{
			result = RuntimeServices.UnboxSingle(this.Talents[affix]);
		}
		return result;
	}

	private void LevelUp()
	{
		InventoryControl inventoryControl = this;
		// Levelling up heals fully, even when the demo cap stops the loop right away.
		this.DamageTaken = 0f;
		while (this.XP >= this.NextLevelXP)
		{
			// Demo builds stop at level 4 and discard the XP. The early return also skips the
			// particle, sound and hint.
			if (this._demo && this.Level >= 4)
			{
				this.XP = 0;
				return;
			}
			this.Level++;
			this.TalentPoints++;
			this.XP -= this.NextLevelXP;
			// CalculateNextLevelXP reads the already incremented Level. From 450 XP at level 1,
			// the player becomes level 2 with 250 XP, the threshold becomes 332, and the loop
			// ends.
			this.NextLevelXP = inventoryControl.CalculateNextLevelXP();
			this.MaxHealth += this.HEALTH_PER_LEVEL;
			this.MaxRAM += this.RAM_PER_LEVEL;
			this._ramPerSecond += this.RPS_PER_LEVEL;
			FloatingTextManager.instance.SpawnBigText("LEVEL UP!", new Vector2(0.45f, 0.45f));
			FloatingTextManager.instance.SpawnNotificationText("Level up!");
			FloatingTextManager.instance.SpawnNotificationText("+1 Talent Point!");
			FloatingTextManager.instance.SpawnNotificationText("+Health/RAM!");
		}
		GameObject gameObject = (GameObject) UnityEngine.Object.Instantiate(PrefabContainer.instance.getLevelUpParticle(), this.transform.position, this.transform.rotation);
		gameObject.transform.parent = this.transform;
		UnityEngine.Object.Destroy(gameObject, 1f);
		SoundManager.Play(PrefabContainer.instance.getLevelUpSound());
		if (!this._haveDisplayedLevelupHint)
		{
			this._haveDisplayedLevelupHint = true;
			HintGUI.instance.NewHint("Protip:\nCongratulations! You've grown stronger! Press T to spend your talent points.");
		}
	}

	private int CalculateNextLevelXP()
	{
		// At level 2 this gives 200 × 1.05 + 100 × (2^1.15 − 1), which is 210 + 121.9 and rounds
		// to 332. Levels 0 and 1 both give 200.
		float baseXP = 200f * Mathf.Pow(1.05f, Mathf.Max(this.Level - 1, 0));
		float levelXP = 100f * Mathf.Max(Mathf.Pow(this.Level, 1.15f) - 1f, 0f);
		int nextLevelXP = (int) Mathf.Round(baseXP + levelXP);
		// A negative result is replaced by a fixed large value. That value is above CheckXPCurve's
		// threshold, so the curve is not rechecked.
		if (nextLevelXP < 0)
		{
			nextLevelXP = 2076314996;
		}
		return Mathf.Max(200, nextLevelXP);
	}

	private void CheckXPCurve()
	{
		if (this.NextLevelXP >= 2076314000)
		{
			return;
		}
		int nextLevelXP = this.CalculateNextLevelXP();
		// When a saved threshold disagrees with the current formula, talents are refunded one
		// point per level, and health, RAM and RAM rate are rebuilt from Level.
		if (this.NextLevelXP != nextLevelXP)
		{
			Debug.Log("XP curve has changed. Refunding talents!");
			this.NextLevelXP = nextLevelXP;
			if (this.XP > this.NextLevelXP)
			{
				// XP above the new threshold is clamped to one below it, so loading cannot trigger
				// a level-up.
				this.XP = this.NextLevelXP - 1;
			}
			this.TalentPoints = this.Level;
			this.Talents = new Hashtable();
			this.MaxHealth = 100 + this.HEALTH_PER_LEVEL * this.Level;
			this.MaxRAM = 30 + this.RAM_PER_LEVEL * this.Level;
			this._ramPerSecond = 3.5f + this.RPS_PER_LEVEL * this.Level;
		}
	}

	private void CheckDebugOptions()
	{
		this.GodMode = PlayerPrefsX.GetBool("God Mode", false) ? Convert.ToBoolean(PhotonNetwork.offlineMode) : false;
		this._flightMode = PlayerPrefsX.GetBool("Flight Mode", false) ? Convert.ToBoolean(PhotonNetwork.offlineMode) : false;
		if (!this._flightMode)
		{
			// Runs every frame on the owner, so toggling the preference takes effect immediately,
			// but only while offline.
			this.motor.movement.gravity = 20f;
		}
		else
		{
			this.motor.movement.gravity = 0f;
		}
	}

	public virtual void AddImpact(ImpactPacket packet)
	{
		Transform originator = PhotonViewHelper.GetTransform(packet.originator);
		// Knockback from another player is ignored, while a player's own impacts still apply.
		if (originator && originator.CompareTag("Player") && originator != this.transform)
		{
			return;
		}
		if (this.photonView.isMine)
		{
			this.AddImpactNetwork(packet.direction, packet.force, packet.shake);
		}
		else
		{
			this.photonView.RPC("AddImpactNetwork", this._networkPlayer, packet.direction, packet.force, packet.shake);
		}
	}

	[RPC]
	private void AddImpactNetwork(Vector3 direction, float force, bool shake)
	{
		if (!this.photonView.isMine)
		{
			return;
		}
		if (this._dead)
		{
			return;
		}
		direction.Normalize();
		// Impacts always push upward or level, never downward. The force is capped at 100.
		if (direction.y < 0f)
		{
			direction.y = -direction.y;
		}
		force = Mathf.Min(force, 100f);
		// With _mass at 1, the impulse equals the capped force.
		this._impact += direction.normalized * force / this._mass;
		if (shake)
		{
			float shakeAmount = 0.25f * force / this._mass;
			this.transform.SendMessage("RollShake", shakeAmount, SendMessageOptions.DontRequireReceiver);
		}
	}

	protected virtual void ApplyImpact()
	{
		// The controller is fetched lazily here, and IsGrounded depends on this.
		if (!this._controller)
		{
			this._controller = (CharacterController) this.transform.GetComponent(typeof(CharacterController));
		}
		// Impacts of 0.2 or less no longer move the player but still decay.
		if (this._impact.magnitude > 0.2f)
		{
			this._controller.Move(this._impact * Time.fixedDeltaTime);
		}
		// Decay is 5 × fixedDeltaTime per step. With a 0.02 s step, 90% of the impact remains
		// after each step.
		this._impact = Vector3.Lerp(this._impact, Vector3.zero, 5f * Time.fixedDeltaTime);
	}

	[RPC]
	protected virtual void Colorize(Color newColor, PhotonMessageInfo info)
	{
		this.transform.Find("Graphics").renderer.material.color = newColor;
		// Non-owners record the sender as the owning player. This is what later routes damage, XP
		// and impact RPCs.
		if (!this.photonView.isMine)
		{
			this._networkPlayer = info.sender;
		}
	}

	public virtual void Colorize(Color newColor)
	{
	}

	[RPC]
	protected virtual void GetColorCallback(PhotonMessageInfo info)
	{
		// Only the owner answers, and only to the client that asked.
		if (this.photonView.isMine)
		{
			this.photonView.RPC("Colorize", info.sender, this._color);
		}
	}
}
