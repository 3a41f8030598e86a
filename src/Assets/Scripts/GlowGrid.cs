using UnityEngine;

//Add this script to the main camera. Be sure to assign the glowglobe prefab to it. 

[System.Serializable]
public class GlowGrid : MonoBehaviour {

	public GameObject glowglobe;
	
	private int distance = 35;
	
	public virtual void Start () {
	
		// Places a globe every 5 units, x and y from -35 to 30 and z from 0 to 30. Points within
		// 20 units of the origin are skipped, leaving the centre empty.
		for(int x = -distance; x < distance; x+=5){
		                	for(int y = -distance; y < distance; y+=5){
		                    	for(int z = 0; z < distance; z+=5){
									Vector3 pos = new Vector3(x, y, z);
									if(Vector3.Distance(pos, Vector3.zero) < 20)
									continue;
									Instantiate(glowglobe, new Vector3(x, y, z), Quaternion.identity);
								}
							}
						}
		
	}
}
