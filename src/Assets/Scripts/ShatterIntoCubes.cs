using UnityEngine;

// The cubes an enemy breaks into: they fly apart from the hit, with its colour, and are gone after a while.
[System.Serializable]
public class ShatterIntoCubes : MonoBehaviour
{
    public GameObject Cube;
    public int CubeCount = 8;
    public float Force = 6;

    public void BigShatter(Mesh mesh, Color color, Vector3 center, Material material, Vector3 velocity, Vector3 hitLocation)
    {
        Transform parent = GameObject.Find("Temporary Objects").transform;
        for (int i = 0; i < CubeCount; i++)
        {
            // Each cube starts up to one unit from the centre on each axis.
            Vector3 spot = center + new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f));
            GameObject cube = (GameObject)Instantiate(Cube, spot, Quaternion.identity);
            cube.transform.parent = parent;
            // A given material replaces the prefab's, but the colour is set either way.
            if (material)
                cube.renderer.material = material;
            cube.renderer.material.color = color;
            // The cube keeps the body's velocity, gets Force outward from the hit point and 0 to
            // Force upward. A cube spawned exactly on the hit point gets no outward push.
            cube.rigidbody.velocity = velocity + (spot - hitLocation).normalized * Force + Vector3.up * Random.Range(0f, Force);
            // Each cube lasts 1–2 seconds.
            Destroy(cube, Random.Range(1f, 2f));
        }
    }
}
