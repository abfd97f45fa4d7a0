/*
 * Keeps a list of LAN servers heard through the DiscoveryHook and starts or stops that hook as
 * broadcaster or listener. Awake subscribes to the hook, so hook must be assigned before then.
 * Each broadcast creates or replaces the entry for its sender address with a 4-second expiry, and
 * while listening, Update prunes expired entries about every 2 seconds. StartBroadcast and
 * StartListen clear the list, stop any running discovery, wait one second, then reinitialise the
 * hook in the chosen role.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using Assets.Game.Scripts.LANGame.Hook;

namespace Assets.Game.Scripts.LANGame
{
	[AddComponentMenu ("Game/LANGame/LANDiscovery")]
	public class LANDiscovery : MonoBehaviour
	{
		private float _checkTimer;

		public DiscoveryHook hook;

		public List<ServerBroadcastData> receivedDatas = new List<ServerBroadcastData> ();

		void Awake ()
		{
			hook.onReceivedBroadcastHandler += OnReceivedBroadcast;
		}

		void Update ()
		{
			if (hook.running && hook.isClient) {
				if (_checkTimer >= 2F) {
					_checkTimer = 0F;
					for (int i = receivedDatas.Count - 1; i >= 0; i--) {
						// Example: an entry heard at time 10 expires at 14, but with a 2-second
						// sweep it can stay in the list until about 16.
						if (receivedDatas [i].expirationTime <= Time.time) {
							receivedDatas.RemoveAt (i);
						}
					}
				} else {
					_checkTimer += Time.deltaTime;
				}
			}
		}

		public void OnReceivedBroadcast (string fromAddress, string data)
		{
			int index = GetReceivedDatasIndex (fromAddress);
			ServerBroadcastData serverBroadcastData = new ServerBroadcastData ();
			serverBroadcastData.address = fromAddress;
			serverBroadcastData.data = data;
			serverBroadcastData.expirationTime = Time.time + 4F;

			// Replacing in place keeps one entry per address and refreshes its expiry.
			if (index >= 0) {
				receivedDatas [index] = serverBroadcastData;
			} else {
				receivedDatas.Add (serverBroadcastData);
			}
		}

		public int GetReceivedDatasIndex (string address)
		{
			for (int i = receivedDatas.Count - 1; i >= 0; i--) {
				if (receivedDatas [i].address.Equals (address)) {
					return i;
				}
			}
			return -1;
		}

		public void StartBroadcast (Action onStart, Action onComplete, Action<string> onError)
		{
			receivedDatas.Clear ();
			// StartCoroutine runs the coroutine up to its first yield at once, so only failures in
			// onStart and Stop reach onError; errors after the one-second wait do not.
			try {
				StartCoroutine (startBroadcast (onStart, onComplete));
			} catch (System.Exception ex) {
				if (onError != null) {
					onError (ex.Message);
				}
			}
		}

		IEnumerator<YieldInstruction> startBroadcast (Action onStart, Action onComplete)
		{
			if (onStart != null) {
				onStart ();
			}
			Stop ();
			yield return new WaitForSeconds (1);
			hook.Initialize ();
			hook.StartAsServer ();
			if (onComplete != null) {
				onComplete ();
			}
		}

		public void StartListen (Action onStart, Action onComplete, Action<string> onError)
		{
			receivedDatas.Clear ();
			_checkTimer = 0;
			try {
				StartCoroutine (startListen (onStart, onComplete));
			} catch (System.Exception ex) {
				if (onError != null) {
					onError (ex.Message);
				}
			}
		}

		IEnumerator<YieldInstruction> startListen (Action onStart, Action onComplete)
		{
			if (onStart != null) {
				onStart ();
			}
			Stop ();
			yield return new WaitForSeconds (1);
			hook.Initialize ();
			hook.StartAsClient ();
			if (onComplete != null) {
				onComplete ();
			}
		}

		public void Stop ()
		{
			if (hook.running) {
				hook.StopBroadcast ();
			}
		}
	}
}
