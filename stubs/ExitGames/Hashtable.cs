// Stands in for ExitGames.Client.Photon.Hashtable (Photon's property table): missing keys read as null.
namespace ExitGames.Client.Photon
{
	public class Hashtable : System.Collections.Hashtable
	{
	}
}
