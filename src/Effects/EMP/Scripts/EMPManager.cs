/*
 * Expanding EMP ring: each frame the radius grows, and the ring line and distortion meshes are
 * resized to match it. On the owning client, each collider inside the radius is handled once, and
 * enemies are stunned and damaged. Setup supplies the damage, originator and RAM. Die runs only on
 * the owner; it gives back any RAM and destroys the networked object. The light, sound and
 * distortion fade over the second half of GetProgress.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public partial class EMPManager : Effect
{
	private int vertexCount = 20;
	/// <summary>
	/// Units per second, so over the .75 second duration set in Start the radius grows by 7.5.
	/// </summary>
	private int RADIUS_INCREASE_RATE = 10;
	
	// References to sub-objects
	private LineRenderer lineRenderer;
	
	private Transform DistortionHorizontal;
	private Transform DistortionVerticalForward;
	private Transform DistortionVerticalRight;
	private Transform DistortionSphere;
	
	// RAM stuff
	private bool haveReturnedRam = false;
	
	// Achievement stuff
	private Hashtable haveHit = new Hashtable();
	
	private Texture2D noiseTex;
 	private Color[] pix;
	
    int pixWidth = 512;
    int pixHeight = 512;

	public override void Start ()
	{
		_duration = .75f;
		
		// Set up effects
		base.Start();
		
		lineRenderer = GetComponent(typeof(LineRenderer)) as LineRenderer;
		
		// The line gets one point more than it has segments, so with 20 segments it has 21
		// positions. The last position sits at 2π, on top of the first, which closes the ring.
		lineRenderer.SetVertexCount(vertexCount + 1);
		
		DistortionHorizontal = transform.FindChild("DistortionHorizontal");
		DistortionVerticalForward = transform.FindChild("DistortionVerticalForward");
		DistortionVerticalRight = transform.FindChild("DistortionVerticalRight");
		DistortionSphere = transform.FindChild("DistortionSphere");
		
		// Do noise
		noiseTex = new Texture2D (pixWidth,pixHeight);
 		// One colour per texel: 512 × 512 = 262,144 entries.
 		pix = new Color[noiseTex.width * noiseTex.height];
 		CalcNoise();
		
		SoundManager.Play(audio, PrefabContainer.instance.getEMPSound());
	}
	
	public virtual void Update ()
	{
		_radius += RADIUS_INCREASE_RATE * Time.deltaTime;
		
		// Update mesh and checker sphere.
		UpdateLineRenderer();
		UpdateSphere();
		
		// Only the owner tests for hits, so damage and stuns are applied from a single client.
		if (photonView.isMine)
			CheckCollision();
	}
	
	public virtual void OnDrawGizmosSelected()
    {
		Gizmos.color = Color.red;
		// Draws the same sphere that CheckCollision tests against, at its current radius.
		Gizmos.DrawWireSphere(transform.position, _radius);
	}
	
	private void CheckCollision()
	{
		Collider[] overlap = Physics.OverlapSphere(transform.position, _radius);
		for (int i = 0; i < overlap.Length; i++)
		{
			TryEffect(overlap[i]);
		}
	}
	
	private void UpdateLineRenderer()
	{
		if (!lineRenderer) return;
		
		for(int i = 0; i < vertexCount + 1; i++)
		{
			float rads = ((float)i / (float)vertexCount) * Mathf.PI * 2; // Radians we should be at
			// The ring is drawn at 90% of the radius, a little inside the sphere that actually
			// hits.
			Vector3 ringPosition = new Vector3(Mathf.Cos(rads), 0, Mathf.Sin(rads)) * _radius * .9f; // Actual position of the ring point.
			ringPosition += transform.position; // Move to relative position.
			
			lineRenderer.SetPosition(i, ringPosition); // Communicate!
		}
		
		// Make sure the texture tiles properly as we resize
		lineRenderer.material.SetTextureScale("_MainTex", new Vector2(2 * Mathf.PI * _radius, -1));
	}
	
	private void UpdateSphere()
	{
		if (!DistortionHorizontal) return;
		
		DistortionHorizontal.localScale = new Vector3(2 * _radius, 0.05f, 2 * _radius);
		DistortionVerticalForward.localScale = new Vector3(2 * _radius, 0.05f, 2 * _radius);
		DistortionVerticalRight.localScale = new Vector3(2 * _radius, 0.05f, 2 * _radius);
		DistortionSphere.localScale = new Vector3(2 * _radius, 2 * _radius, 2 * _radius);
		
		// Worked example: at progress .75 the fade value is .5, which gives light 4, volume .5,
		// and a bump of 25 (50 on the horizontal plane).
		if (GetProgress() > 0.5f){
			float progress = 2 - 2 * GetProgress(); // Fade over the second half of the progress, from 1 down to 0.
			light.intensity = 8 * progress;
			audio.volume = progress;
			progress = 50 * progress;
			
			DistortionHorizontal.renderer.material.SetFloat("_BumpAmt", 2 * progress);
			DistortionVerticalForward.renderer.material.SetFloat("_BumpAmt", progress);
			DistortionVerticalRight.renderer.material.SetFloat("_BumpAmt", progress);
			DistortionSphere.renderer.material.SetFloat("_BumpAmt", progress);
		}
	}
	
	private void TryEffect(Collider other) {
		// Keyed by transform, so a target with several colliders under the same transform counts
		// once.
		if (haveHit.ContainsKey(other.transform)) return; // Only get a hit once
		haveHit.Add(other.transform, 1);
		// This counts every distinct hit, not only enemies. From the 25th hit onward, Achieve is
		// called again on each new one.
		if (haveHit.Count >= 25)
			AchievementManager.instance.Achieve(AchievementIndex.Shocking);
		
		if (other.CompareTag("Enemy")) 
		{
			EnemyAI enemy = other.transform.GetComponent(typeof(EnemyAI)) as EnemyAI;
			if (!enemy) return;

            // The stun goes on before the damage message, so the target is already stunned when it
            // takes the hit.
            BuffPacket buffPacket = new BuffPacket(BuffEnum.Stunned, new DamagePacket(0, 0)); // Stun at first!
            other.transform.SendMessage("AddBuff", buffPacket, SendMessageOptions.DontRequireReceiver);
            other.transform.SendMessage("TakeDamage", _damage, SendMessageOptions.DontRequireReceiver); // Hit!
		}
	}

	public virtual void Setup(float effectStrength, float ramConsumed, Transform orig)
	{
		_damage = new DamagePacket(effectStrength, PhotonViewHelper.GetViewID(orig)); // Damage is credited to whoever fired this
		Originator = orig;
		_ramConsumed = ramConsumed;
	}
	
	public override void Die()
	{
		if (!photonView.isMine) return; // Master handles death
		
		// RAM is returned only when the amount is positive, and only to an InventoryControl found
		// on the originator.
		if (_ramConsumed > 0) { // Return any RAM left unused
			InventoryControl controller = Originator.GetComponent(typeof(InventoryControl)) as InventoryControl;
			if (controller) controller.AddRAM(_ramConsumed);
		}
		
		PhotonNetwork.Destroy(gameObject); // Destroying photon objects from non-master clients just results in an error.
	}
}
