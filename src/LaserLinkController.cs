using UnityEngine;
using System.Collections;

/// <summary>
/// A beam from the hacker to a hit point. It shows hack progress as a packet moving along the beam,
/// and it damages enemies along the full beam while the hack runs.
/// </summary>
[System.Serializable]
public class LaserLinkController : LinkController
{
	public AudioClip InFlightSound;
	Transform _distortionBeam;
	
	public override void Awake()
	{
		base.Awake();
		_distortionBeam=transform.Find("DistortionBeam");
	}
	
	protected override void UpdateLinkDisplay()
	{
		//Update distance
		float distance=Vector3.Distance(StartTransform.position,EndPoint);
		
		//Set starting point
		Vector3 startPoint=StartTransform.position;
		// The start is raised 0.5 above the hacker. Every drawn point below comes from this raised
		// point, but distance is measured from the unraised position.
		startPoint.y+=0.5f;
		Line1.SetPosition(0,startPoint);
		
		Package.renderer.enabled=true;
		
		//Hack timer in sec
		float hackPercentage=Mathf.Min(1,_hackTimer/_hackLength);

		// Progress is clamped to 1, so the packet never passes EndPoint. For example, a timer of
		// 1.5 s on a 3 s hack puts it halfway. At half progress over a distance of 8, the texture
		// scale is 1.5*8*0.5 = 6.
		Vector3 curPoint=startPoint + (EndPoint-startPoint)*hackPercentage;
		Line1.SetPosition(1,curPoint);
		
		//Line texture scale is the length of the line divided by the range of the line times the percentage of the hack done 
		//1/4 = 1 length scale for every 4 range
		//Negative 1 on the y scale to make it run left instead of right
		Line1.material.SetTextureScale("_MainTex", new Vector2(1.5f*distance*hackPercentage,-1));
		//Make the color go from Cyan to magenta to indicate distance
		Line1.material.SetColor("_TintColor",ColorLerp(1-(distance/_range)));
		// This is a global shader colour, so every material that reads LineBinary turns red, not
		// just this beam.
		Shader.SetGlobalColor("LineBinary",Color.red);
		
		Line2.SetPosition(0,curPoint);
		Package.position=curPoint;
		// While paused, the packet stops spinning and the second line is tinted red instead of
		// white.
		if(!_paused)
		{
			Line2.material.SetColor("_TintColor",Color.white);
			// This spins the packet at 90 degrees per second on each axis.
			Package.Rotate(90*Time.deltaTime,90*Time.deltaTime,90*Time.deltaTime);
		}
		else
			Line2.material.SetColor("_TintColor",Color.red);
		
		// The beam's centre sits at 48% of the way from start to end. Its y length is 0.54 of the
		// distance, so a distance of 10 gives a y scale of 5.4.
		_distortionBeam.position=startPoint+0.48f*(EndPoint-startPoint);
		_distortionBeam.LookAt(EndPoint);
		// LookAt aims the z axis at the end point. The -90 tilt lays the mesh's y axis along the
		// beam, which the y scaling below relies on.
		_distortionBeam.Rotate(new Vector3(-90,0,0));
		//Make y scale the length of the beam, as that's the direction it points
		float yScale=distance*0.54f;
		_distortionBeam.localScale=new Vector3(_distortionBeam.localScale.x,yScale,_distortionBeam.localScale.z);
		//Texture goes VERY SLOWLY, and the start point was picked opaquely
		_distortionBeam.renderer.material.SetTextureScale("_NoiseTex",new Vector2(0.25f,distance * 0.25f));
	}
	
	public override void StartHack(int hackerViewID, RaycastHit hit, Icebreaker startingIcebreaker)
	{
		base.StartHack(hackerViewID, hit, startingIcebreaker);
		// Damage ticks every 0.2 s, starting 0.25 s after the hack begins. Each tick deals 0.2 of
		// DPS, so the rate comes to about DPS per second.
		InvokeRepeating("DealDamage",0.25f,0.2f);
	}
	
	/// <summary>
	/// This runs on every client that gets the call. The range becomes an int one above the given
	/// value: 7.5 gives 8. _hackStarted is set only after the lines, start transform and end point
	/// are in place.
	/// </summary>
	[RPC]
	protected override void SetupHack(float hackLength, int hackerViewID, Vector3 hitPoint,float range,int targetBuildingViewID)
	{
		TargetBuilding=PhotonViewHelper.GetBuildingManager(targetBuildingViewID) as BuildingManager;
		
		_hackLength=hackLength;
		hacker=PhotonViewHelper.GetPlayer(hackerViewID);
		//We'll allow one a bit outside the range, but not too far outside
		_range=(int)(range+1);
		
		Line1.renderer.enabled=true;
		Line2.renderer.enabled=true;
		Line1.SetVertexCount(2);
		Line2.SetVertexCount(2);
		StartTransform=hacker;
		// Both points start at the hacker, so the progress line has zero length until the first
		// display update.
		Line1.SetPosition(0,StartTransform.position);
		Line1.SetPosition(1,StartTransform.position);
		
		EndPoint=hitPoint;
		Line2.SetPosition(0,StartTransform.position);
		Line2.SetPosition(1,EndPoint);
		
		StartCoroutine(PackageSound());
		SetupRangeIndicator();
		
		_hackStarted=true;
	}
	
	public override void SetupHackLength()
	{
		//We'll calculate the time that it will take to hack the building!
		//Calculate from the level of the building gun worked on
		//The HackSpeed Affix lowers the hack time
		float hackSpeedMod=1/(1+(inventory.GetAffixTotal(Affix.HackSpeed)*0.0075f));
		// With loot level 10, damage 5 and no affixes, the hack takes 2 s. A HackSpeed total of
		// 100 gives a modifier of 1/1.75, so about 1.14 s. If both getters return integers, the
		// quotient truncates before the modifier is applied.
		_hackLength=(TargetBuilding.getLootLevel()/StartingIcebreaker.getDamage())*hackSpeedMod;
		
		//Flat time mod
		_hackLength-=0.75f * inventory.GetAffixTotal(Affix.HackTimeFlat);
		// Each HackTimeFlat point removes 0.75 s, but the result never drops below the building's
		// minimum hack time.
		_hackLength=Mathf.Max(TargetBuilding.getMinHackTime(),_hackLength);
	}
	
	protected virtual void DealDamage()
	{
		//Only need to do collision on master client, as it'll be more accurate (and will work against non-master clients)
		if(!photonView.isMine)
			return;
		
		//Now we test a sphere cast across. All colliders it hits on the enemies/enemysecondary layer will be dealt damage
		Ray ray=new Ray(StartTransform.position,EndPoint-StartTransform.position);
		float dist=Vector3.Distance(EndPoint,StartTransform.position);
		LayerMask layerMask=(1<<LayerMask.NameToLayer("Enemies")|1<<LayerMask.NameToLayer("EnemySecondary"));
		// The sphere cast has radius 0.125 and spans the whole current beam, not just the part
		// shown as progressed.
		RaycastHit[] hits=Physics.SphereCastAll(ray,0.125f,dist,layerMask);
		
		// This set is rebuilt every tick, so each enemy takes at most one hit per tick.
		// EnemySecondary colliders are keyed by their parent, so they count as the same target as
		// that parent.
		Hashtable targetsHit=new Hashtable();
		for(int i=0;i<hits.Length;i++)
		{
			RaycastHit hit=hits[i];
			if(!isFriendly(hit.transform) && !targetsHit.Contains(hit.transform.gameObject.layer==LayerMask.NameToLayer("EnemySecondary") ? hit.transform.parent : hit.transform))
			{
				if(hit.transform.gameObject.layer==LayerMask.NameToLayer("Enemies"))
					targetsHit[hit.transform]=true;
				else if(hit.transform.gameObject.layer==LayerMask.NameToLayer("EnemySecondary"))
					targetsHit[hit.transform.parent]=true;
					
				DealDamage(hit.transform,hit.point);
			}
			
			// Sparks are spawned for every hit, including friendly and repeated ones.
			Quaternion rot=Quaternion.FromToRotation(Vector3.up,hit.normal);

			GameObject impactParticle = (GameObject)Instantiate(PrefabContainer.instance.getSparks(),hit.point,rot);
			// This requires an object named Temporary Objects in the scene.
			impactParticle.transform.parent=GameObject.Find("Temporary Objects").transform;
			Destroy(impactParticle,0.5f);
		}
	}
	
	protected virtual void DealDamage(Transform target, Vector3 hitPoint)
	{
		SoundManager.Play(audio,InFlightSound,Random.Range(0.2f, 0.5f));
		DamagePacket dp=new DamagePacket(StartingIcebreaker.getDPSFinal()*0.2f, PhotonViewHelper.GetViewID(hacker));
		dp.Location=hitPoint;
		
		target.SendMessage("TakeDamage",dp,SendMessageOptions.DontRequireReceiver);
	}

	//Any collider in the scene
	protected virtual bool isFriendly(Transform other)
	{
		// An object is friendly if it is the hacker, a direct child of the hacker, an enemy or
		// effect whose originator is the hacker, or any Player when the hacker is a Player. Enemy-
		// and Effect-tagged colliders need their component on themselves or their parent.
		if(other)
		{
			Transform playerTransform=hacker;
			if(playerTransform)
			{
				//Tests
				if(other==playerTransform)
					return true;
				if(other.parent==playerTransform)
					return true;
			
				Transform otherPlayer=null;
				if(other.CompareTag("Enemy"))
				{
					EnemyAI eAI=(EnemyAI)other.GetComponent(typeof(EnemyAI));
					if(!eAI)
						eAI=(EnemyAI)other.parent.GetComponent(typeof(EnemyAI));
					otherPlayer=eAI.GetOriginator();
				}
				else if(other.CompareTag("Effect"))
				{
					Effect e=(Effect)other.GetComponent(typeof(Effect));
					if(!e)
						e=(Effect)other.parent.GetComponent(typeof(Effect));
					otherPlayer=e.GetOriginator();
				}
				else if(other.CompareTag("Player") && playerTransform.CompareTag("Player"))
					return true;
					
				if(playerTransform==otherPlayer)
					return true;
			}
		}
		return false;
	}
}
