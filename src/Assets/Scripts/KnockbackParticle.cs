/*
 * Expanding ring that knocks back enemies once each: every frame the radius grows, the line
 * renderer is redrawn as a circle, and an overlap sphere of that radius is checked. Ability spawns
 * it and sets originator, RAM, force and duration by SendMessage. When a wait coroutine finishes,
 * Die gives the RAM back to the Player object's inventory once and destroys the object.
 */
using UnityEngine;
using System;
using System.Collections;

[System.Serializable]
public class KnockbackParticle : MonoBehaviour {
    float knockbackForce = 100;
    float radius;

    int ramConsumed;

    float duration;

    int vertexCount; //The number of vertexes in our line renderer circle. More vertexes makes a rounder circle, fewer vertexes, a more angular circle.
    int RADIUS_INCREASE_RATE; //The knockback radius increases by this much every second.

    float delay = 0.25f;

    Transform originator; //The player.

    bool haveReturnedRam;

    LineRenderer lineRenderer;

    /// <summary>
    /// Holds the transforms already pushed, so each target is knocked back only once.
    /// </summary>
    Hashtable haveHit;

    public KnockbackParticle () {
        knockbackForce = 100;
        radius = 0.05f;

        duration = 30;
        vertexCount = 20;
        RADIUS_INCREASE_RATE = 20;
        delay = 0.25f;

        haveHit = new Hashtable();
    }

    public virtual void Start() {
        lineRenderer = (LineRenderer) GetComponent(typeof(LineRenderer));
        // One extra vertex lets the last point, at angle 2 pi, close the circle onto the first.
        lineRenderer.SetVertexCount(vertexCount+1);

        StartCoroutine(WaitThenDie((int) duration));
    }

    public virtual void Update() {
        // Starting at 0.05 and growing 20 per second, the radius reaches about 10 after half a
        // second.
        radius += RADIUS_INCREASE_RATE * Time.deltaTime;
        UpdateLineRenderer();
        CheckCollision();
    }

    void CheckCollision() {
        var colliders = Physics.OverlapSphere(transform.position, radius);
        foreach (Collider hit in colliders) {
            //Check this collider, if valid, add to buffer list.
            TryKnockback(hit);
        }
    }

    void UpdateLineRenderer() {
        if (!lineRenderer) return;
        for (int i = 0; i <= vertexCount; i++) {
            float t = (float)i/(float)vertexCount * Mathf.PI * 2;
            Vector3 pos = new Vector3(Mathf.Cos(t), 0.0f, Mathf.Sin(t)) * radius;
            pos += transform.position;
            lineRenderer.SetPosition(i, pos);
        }
        // Tiles the texture along the circumference 2 pi r, with -1 flipping it vertically.
        lineRenderer.material.SetTextureScale("_MainTex", new Vector2(Mathf.PI * 2 * radius, -1));
    }

    void TryKnockback(Collider other) {
        if(haveHit.ContainsKey(other.transform)) return;
        haveHit.Add(other.transform, 1);
        Vector3 knockbackDirection = other.transform.position - transform.position;
        knockbackDirection.Normalize();
        // Adds upward lift: a flat direction (1,0,0) becomes (1,0.5,0), normalized to about
        // (0.89,0.45,0).
        knockbackDirection += new Vector3(0, 0.5f, 0);
        knockbackDirection.Normalize();
        if (other.CompareTag("Enemy")) {
            EnemyAI ai = (EnemyAI)other.transform.GetComponent(typeof(EnemyAI));
            if (!ai) return;
            ai.AddImpact(new ImpactPacket(knockbackDirection, knockbackForce, PhotonViewHelper.GetViewID(originator)));
        }
    }

    public virtual void setOriginator(Transform who) { originator = who; }
    public virtual void setRamConsumed(int value) { ramConsumed = value; }
    public virtual void setEffect(float value) { knockbackForce = value; }
    public virtual void setDuration(float value) {
        duration = value;
        // This timer runs alongside the 30-second one from Start, and whichever ends first
        // destroys the object; the cast truncates, so 1.9 waits 1 second.
        StartCoroutine(WaitThenDie((int) duration));
    }

    public virtual System.Collections.IEnumerator WaitThenDie(int seconds) {
        yield return new WaitForSeconds(seconds);
        Die();
    }

    public virtual void Die() {
        var inven = (InventoryControl)GameObject.Find(@"Player").GetComponent(typeof(InventoryControl));
        if (inven && !haveReturnedRam) {
            inven.AddRAM(ramConsumed);
            haveReturnedRam = true;
        }

        Destroy(gameObject);
    }
}
