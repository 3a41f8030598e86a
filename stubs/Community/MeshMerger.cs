// Stands in for the community MeshMerger script, a Behaviour that merges its children's meshes once enabled; with nothing drawn here there is nothing to merge.
using UnityEngine;

public class MeshMerger : MonoBehaviour
{
}
