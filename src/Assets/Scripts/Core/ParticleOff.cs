using UnityEngine;

[System.Serializable]
public class ParticleOff : MonoBehaviour
{
}
