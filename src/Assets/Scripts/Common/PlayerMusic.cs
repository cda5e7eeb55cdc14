using UnityEngine;

public class PlayerMusic : MonoBehaviour
{

	public static bool IsMusicActive()
	{
		#if UNITY_ANDROID && !UNITY_EDITOR
		AndroidJavaClass class_loader = new AndroidJavaClass("com.mivefen.ismusicactive.UnityPlugin");
		return class_loader.CallStatic<bool>("isMusicActive");
		#else
		return false;
		#endif
	}
}
