/*
 * Forwards each broadcast that Unity's NetworkDiscovery receives to onReceivedBroadcastHandler,
 * and does nothing when no handler is attached.
 */
using UnityEngine;
using System;
using UnityEngine.Networking;

namespace Assets.Game.Scripts.LANGame.Hook
{
	[AddComponentMenu ("Game/LANGame/Hook/DiscoveryHook")]
	public class DiscoveryHook : NetworkDiscovery
	{
		public Action<string,string> onReceivedBroadcastHandler;

		public override void OnReceivedBroadcast (string fromAddress, string data)
		{
			if (onReceivedBroadcastHandler != null) {
				onReceivedBroadcastHandler (fromAddress, data);
			}
		}
	}
}
