/*
 * Draws short-lived textured overlays on the GUI: a full-screen damage tint, plus an edge
 * indicator that rotates and moves around the screen to point toward whoever caused the damage.
 * Callers queue entries through FlashDamage, FlashHackTime or FlashRam. Update counts each entry's
 * timer down and removes it once it goes negative, and OnGUI draws the live entries on every GUI
 * pass. Both loops share the _flashes list and step the index back after RemoveAt, so the entry
 * that shifts into the freed slot is not skipped.
 */
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable()]
public class DamageFlashManager : Photon.MonoBehaviour
{
    private Texture2D DamageTexture;
    public Texture2D DamageDirectionTexture;
    [System.NonSerialized()]
    public static DamageFlashManager instance;
    private UnityScript.Lang.Array _flashes;

    /// <summary>
    /// One queued overlay. timer is its remaining lifetime in seconds, so each flash lasts about
    /// one second from creation.
    /// </summary>
    [System.Serializable()]
    private class Flash
    {
        public Rect rect;
        public float timer = 1;
        public int depth = 50;
        public Texture2D texture;
        public Transform target;
        public bool DestroyIfNoTarget;

        public Flash(Rect rectParam, Texture2D textureParam)
        {
            texture = textureParam;
            rect = rectParam;
        }

        public Flash(Rect rectParam, int depthParam, Texture2D textureParam)
        {
            texture = textureParam;
            rect = rectParam;
            depth = depthParam;
        }

        /// <summary>
        /// OnGUI drops a targeted flash as soon as its target transform is destroyed, without
        /// waiting for the timer.
        /// </summary>
        public Flash(Rect rectParam, int depthParam, Texture2D textureParam, Transform targetParam)
        {
            rect = rectParam;
            depth = depthParam;
            texture = textureParam;
            target = targetParam;
            DestroyIfNoTarget = true;
        }
    }
    
    public DamageFlashManager()
    {
        _flashes = new UnityScript.Lang.Array();
    }
    
    public virtual void Awake()
    {
        instance = this;
        if (instance==null)
        {
            Debug.Log("Could not locate a DamageFlashManager object. \n" + "You must have exactly one DamageFlashManager in the scene.");
        }
        // The full-screen texture comes from PrefabContainer, so PrefabContainer.instance needs to
        // be set before this Awake runs.
        DamageTexture = PrefabContainer.instance.getDamageFlashTexture();
    }
    
    public virtual void OnApplicationQuit()
    {
        instance = null;
    }
    
    public virtual void OnGUI()
    {
        for (int i = 0; i<_flashes.length; i++)
        {
            Flash flash = (Flash)_flashes[i];
            if (flash.timer>0)
            {
                if (flash.DestroyIfNoTarget && !flash.target)
                {
                    _flashes.RemoveAt(i);
                    i--;
                }
                else
                {
                    GUI.depth = flash.depth;
                    Rect rect = flash.rect;
                    int angle = 0;
                    Matrix4x4 GUIMatrix = default(Matrix4x4);
                    // For a targeted flash the stored rect is ignored and the position is
                    // recomputed every frame. The GUI matrix is rotated about the rect's centre,
                    // truncated to whole degrees, and restored after drawing so later GUI calls
                    // are not rotated.
                    if (flash.target)
                    {
                        GUIMatrix = GUI.matrix;
                        rect = GetLocationToPointAtTarget(flash.target);
                        angle = (int)GetAngleToTarget(flash.target);
                        GUIUtility.RotateAroundPivot(angle, rect.center);
                    }
                    GUI.DrawTexture(rect, flash.texture);
                    if (flash.target)
                    {
                        GUI.matrix = GUIMatrix;
                    }
                }
            }
        }
    }
    
    public virtual void Update()
    {
        for (int i = 0; i<_flashes.length; i++)
        {
            Flash flash = (Flash)_flashes[i];
            if (flash.timer>0)
            {
                flash.timer = flash.timer-Time.deltaTime;
                if (flash.timer<0)
                {
                    _flashes.RemoveAt(i);
                    i--;
                }
            }
        }
    }
    
    public virtual void FlashDamage(Transform attacker)
    {
        // Every hit adds a full-screen flash. A directional indicator is added too, but only when
        // the attacker transform still exists.
        _flashes.Add(new Flash(new Rect(0, 0, Screen.width, Screen.height), DamageTexture));
        if (attacker)
        {
            Rect location = GetLocationToPointAtTarget(attacker);
            _flashes.Add(new Flash(location, 1, DamageDirectionTexture, attacker));
        }
    }
    
    public virtual float GetAngleToTarget(Transform target)
    {
        float result;
        if (!target)
        {
            result = 0;
        }
        else
        {
            Vector3 playerPosition = GameStateMachine.instance.GetPlayer().position;
            float dx = playerPosition.x-target.position.x;
            float dz = playerPosition.z-target.position.z;
            // Converts the atan2 result from radians to degrees, then offsets it by 270 and by the
            // player's yaw so the angle follows where the player faces. Example: with yaw 0 and
            // the attacker straight ahead on +z, dx is 0 and dz is negative, so atan2 gives 180
            // and 180-270-0 = -90.
            float angle = Mathf.Atan2(dx, dz)*57.29578f-270-GameStateMachine.instance.GetPlayer().eulerAngles.y;
            result = angle;
        }
        return result;
    }
    
    public virtual Rect GetLocationToPointAtTarget(Transform attacker)
    {
        Rect location;
        if (!attacker)
        {
            location = new Rect(0, 0, 0, 0);
        }
        else
        {
            // Places a 100x100 rect whose centre lies on an ellipse inset 100 pixels from the
            // screen edges. Continuing the -90 example: cos 0 and sin -1 give x =
            // Screen.width/2-50 and y = 50, so an attacker straight ahead is marked at the top
            // centre.
            float angle = GetAngleToTarget(attacker);
            float x = Mathf.Cos(angle*Mathf.Deg2Rad);
            float y = Mathf.Sin(angle*Mathf.Deg2Rad);
            x = x*(Screen.width*0.5f-100);
            x = x+(Screen.width*0.5f-50);
            y = y*(Screen.height*0.5f-100);
            y = y+(Screen.height*0.5f-50);
            location = new Rect(x, y, 100, 100);
        }
        return location;
    }
    
    public virtual void FlashHackTime()
    {
        // Reuses the damage texture over the hack area of the RAM display. RamDisplay.instance
        // must be set.
        Rect location = RamDisplay.instance.GetHackRect();
        _flashes.Add(new Flash(location, 1, DamageTexture));
    }
    
    public virtual void FlashRam()
    {
        Rect location = RamDisplay.instance.GetEmptyRamRect();
        _flashes.Add(new Flash(location, 1, DamageTexture));
    }
}
