/*
 * Fetches text through a WWW request and reports it through one of two callbacks. GetText fails at
 * once when there is no network. Otherwise it creates a host object that persists across scene
 * loads; the host's coroutine polls the request and destroys the host when finished.
 */
using UnityEngine;
using System.Collections;
using System;

namespace MIVEFEN.Rater.Controller
{
	public class DownloadManager : MonoBehaviour
	{
		static string Tag = "[DownloadManager] ";
	
		/// <summary>
		/// Gets the text.
		/// </summary>
		/// <param name="request">WWW to use, with its URL already specified.</param>
		/// <param name="onSuccess">On success callback.</param>
		/// <param name="onFailure">On failure callback.</param>
		public static void GetText(WWW request, Action<string> onSuccess, Action<string> onFailure)
		{
			if (Application.internetReachability == NetworkReachability.NotReachable)
			{
				onFailure.Invoke("No internet");
				return;
			}
			GameObject downloadInstance = new GameObject ("DownloadManagerInstance");
			GameObject.DontDestroyOnLoad (downloadInstance);
			DownloadManager downloadComponent = downloadInstance.AddComponent<DownloadManager>();
			downloadComponent.StartCoroutine(downloadComponent.GetTextFromUrl(request, onSuccess, onFailure));
		}

		private IEnumerator GetTextFromUrl(WWW request, Action<string> onSuccess, Action<string> onFailure)
		{
			yield return null;
			// Gives up after about five seconds of real time, measured with realtimeSinceStartup
			// so the time scale has no effect. The request is disposed on leaving the using block
			// in either case.
			float waitTime = 5f;
			float lastTime = Time.realtimeSinceStartup;

			using (request)
			{
				while (!request.isDone && waitTime >= 0)
				{
					waitTime -= (Time.realtimeSinceStartup - lastTime);
					lastTime = Time.realtimeSinceStartup;
					yield return new WaitForSeconds(0.1f);
				}

				if (waitTime < 0)
				{
					Error("TimeOutError");
					onFailure.Invoke("Timed out");
				}
				else if (string.IsNullOrEmpty(request.error))
				{
					onSuccess.Invoke(request.text);
				}
				else
				{
					Error(request.error);
					onFailure.Invoke(request.error);
				}
			}

			// Each call gets its own host object, which is removed here after a callback has run.
			GameObject.Destroy (this.gameObject);
		}


		private void Error(string msg)
		{
		}
	}
}
