/*
 * Persistent object that caps the frame rate at 60. It sets the global shader float named by
 * transparent to 0.7 in multiplayer and 1 otherwise.
 */
using UnityEngine;

public class ShaderGlobalVariable : MonoBehaviour {

	public string transparent;

	[Range(0,1)]
	public float _AlphaTransparent;

	public static ShaderGlobalVariable instance;

	void Awake(){

		Application.targetFrameRate = 60;
		
		DontDestroyOnLoad (gameObject);
		instance = this;

		_AlphaTransparent = 1;
	}

	void Start(){

		Refresh();
	}

	public void Refresh(){

		if(Global.isMultiplayerMode)
			 _AlphaTransparent = 0.7f;
		else
			 _AlphaTransparent = 1f;

		Shader.SetGlobalFloat (transparent, _AlphaTransparent);
	}

	public void TransparentOff(){

			 _AlphaTransparent = 1;
		
			Shader.SetGlobalFloat (transparent, _AlphaTransparent);
	}

	/// <summary>
	/// Reapplies the value when inspector fields change in the editor.
	/// </summary>
	void OnValidate(){

		Refresh();
	}
}
