using UnityEngine;

public partial class TerrainManager
{
	// The local player, network-instantiated where SetupLoadedPlayer puts a player back, in the clear zone at the centre.
	private void SpawnPlayer()
	{
		Player = PhotonNetwork.Instantiate("Player", new Vector3(1f, 1.5f, 1f), Quaternion.identity, 0).transform;
		GameStateMachine.instance.SetPlayer(Player);
	}
}
