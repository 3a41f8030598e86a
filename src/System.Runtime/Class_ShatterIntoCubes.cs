using UnityEngine;

[System.Serializable]
public class ShatterIntoCubes : MonoBehaviour
{
	public void BigShatter(Mesh mesh, Color color, Vector3 center, Material material, Vector3 velocity, Vector3 hitLocation) { throw new System.NotImplementedException("Enemies issue"); }
}
