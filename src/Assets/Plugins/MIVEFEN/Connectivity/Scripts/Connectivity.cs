using System;
using MIVEFEN.Connectivity.Internal;

/// <summary>
/// The game's connection check: whether the device is online now, and an event raised with the new state when that changes.
/// </summary>
public static class Connectivity
{
	public static bool IsInternetConnected()
	{
		return ConnectivityBase.IsConnected ();
	}

	public static event Action<bool> networkStateChange
	{
		add { ConnectivityBase.onNetworkStateChangeEvent += value; }
		remove { ConnectivityBase.onNetworkStateChangeEvent -= value; }
	}
}
