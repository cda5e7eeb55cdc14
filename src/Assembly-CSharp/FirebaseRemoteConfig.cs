/*
 * Persists across scenes and sets up remote config once the Firebase dependency check reports
 * Available. It registers a default summary_ads_amount of 1, turns on developer mode and fetches
 * with a zero cache expiration. When the fetch task ends, it activates the fetched values and
 * reads the value after a successful fetch. Any other dependency status is only logged.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Firebase.RemoteConfig;
using UnityEngine;

public class FirebaseRemoteConfig : MonoBehaviour
{
	public static string TAG
	{
		get
		{
			return "[FirebaseRemoteConfig] ";
		}
	}

	private void Awake()
	{
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
	}

	private void Start()
	{
		try
		{
			// The try block covers only starting the dependency check; exceptions inside the
			// continuation happen later and aren't caught here.
			Firebase.FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(delegate(Task<Firebase.DependencyStatus> task)
			{
				Firebase.DependencyStatus result = task.Result;
				if (result == Firebase.DependencyStatus.Available)
				{
					Dictionary<string, object> dictionary = new Dictionary<string, object>();
					dictionary.Add("summary_ads_amount", 1);
					Firebase.RemoteConfig.FirebaseRemoteConfig.SetDefaults(dictionary);
					ConfigSettings settings = Firebase.RemoteConfig.FirebaseRemoteConfig.Settings;
					settings.IsDeveloperMode = true;
					Firebase.RemoteConfig.FirebaseRemoteConfig.Settings = settings;
					// A zero expiration treats cached values as stale, so each start fetches from
					// the server.
					Task task2 = Firebase.RemoteConfig.FirebaseRemoteConfig.FetchAsync(new TimeSpan(0L));
					// The continuation runs whether the fetch succeeded or failed; FetchComplete
					// checks the status itself.
					task2.ContinueWith(FetchComplete);
				}
				else
				{
					UnityEngine.Debug.LogError(FirebaseRemoteConfig.TAG + string.Format("Could not resolve all Firebase dependencies: {0}", result));
				}
			});
		}
		catch
		{
		}
	}

	private void FetchComplete(Task fetchTask)
	{
		Firebase.RemoteConfig.FirebaseRemoteConfig.ActivateFetched();
		ConfigInfo info = Firebase.RemoteConfig.FirebaseRemoteConfig.Info;
		LastFetchStatus lastFetchStatus = info.LastFetchStatus;
		if (lastFetchStatus == LastFetchStatus.Success)
		{
			string text = Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("summary_ads_amount", null).StringValue;
		}
	}
}
