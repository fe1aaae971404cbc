// Stand-in for PUN classic's PhotonView, written from the game's calls: a component that
// PhotonNetwork.Instantiate numbers, and RPC(name, target, args), which the relay forwards to the
// same view on the other games, where the [PunRPC] method of that name runs.
using UnityEngine;

public class PhotonView : MonoBehaviour
{
	public int viewID { get; internal set; }

	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		PhotonNetwork.RPC(this, methodName, target, parameters ?? new object[0]);
	}
}
