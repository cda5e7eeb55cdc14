using System;
using UnityEngine;

namespace MIVEFEN.Connectivity.Internal
{
	/// <summary>
	/// Watches the device's connection (Application.internetReachability) and raises
	/// onNetworkStateChangeEvent with the new state each time it goes online or offline.
	/// The watcher object is created with the first subscriber and lives across scenes.
	/// </summary>
	public class ConnectivityBase : MonoBehaviour
	{
		private static ConnectivityBase watcher;
		private static event Action<bool> networkStateChangeEvent;

		private bool lastState;

		public static event Action<bool> onNetworkStateChangeEvent
		{
			add
			{
				EnsureWatcher ();
				networkStateChangeEvent += value;
			}
			remove
			{
				networkStateChangeEvent -= value;
			}
		}

		public static bool IsConnected()
		{
			return Application.internetReachability != NetworkReachability.NotReachable;
		}

		private static void EnsureWatcher()
		{
			if (watcher == null)
			{
				GameObject watcherGO = new GameObject ("Connectivity");
				DontDestroyOnLoad (watcherGO);
				watcher = watcherGO.AddComponent<ConnectivityBase> ();
			}
		}

		private void Awake()
		{
			lastState = IsConnected ();
		}

		private void Update()
		{
			bool state = IsConnected ();
			if (state != lastState)
			{
				lastState = state;
				if (null != networkStateChangeEvent)
					networkStateChangeEvent (state);
			}
		}
	}
}
