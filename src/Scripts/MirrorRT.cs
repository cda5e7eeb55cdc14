/*
 * Renders a mirror camera into a 512 by 512 render texture and shows it through mirrorMat. The
 * texture is created on first enable or refresh and released on destroy. Whether the camera and
 * the optional model are active follows the fxEnabled PlayerPrefs value on enable and the static
 * RefreshFX broadcast after that. Fog distances are pulled in while this camera renders and
 * restored afterwards.
 */
using System;
using UnityEngine;

public class MirrorRT : MonoBehaviour
{
	/// <summary>
	/// Subscribers enable on 1 and disable on any other value.
	/// </summary>
	public static Action<int> RefreshFX;

	public RenderTexture rt;
	public Camera mirrorCam;
	public Material mirrorMat;
    public bool initialized = false;
    public GameObject model;

    private bool revertFogState = false;

    void Start()
	{
			// Expects a FlareLayer on the same object.
			gameObject.GetComponent<FlareLayer>().enabled = false;
	}

	void OnEnable()
	{
		// Subscribed only while enabled, so disabled mirrors ignore broadcasts.
		RefreshFX += Refresh;

        // A missing key counts as enabled.
        int val = PlayerPrefs.GetInt("fxEnabled", 1);
        bool ena = (val == 1);

        if (!initialized)
            Initialize();

        mirrorCam.GetComponent<Camera>().enabled = ena;
        if (model != null)
                model.SetActive(ena);
        
	}

	void OnDisable()
	{
		RefreshFX -= Refresh;
	}

	void Refresh(int to)
	{
        if (!initialized)
            Initialize();
        
        bool val = (to == 1);
        
        mirrorCam.GetComponent<Camera>().enabled = val;

        if (model != null)
            model.SetActive(val);
    }

    /// <summary>
    /// Called around the render of this object's camera: fog runs from 0 to 30 for the mirror, then
    /// goes back to 150–220 afterwards.
    /// </summary>
    void OnPreRender()
    {
        // Fog
        RenderSettings.fogStartDistance = 0.0f;
        RenderSettings.fogEndDistance = 30f;
    }

    void OnPostRender()
    {
        // Fog
        RenderSettings.fogStartDistance = 150f;
        RenderSettings.fogEndDistance = 220f;
    }

    void CreateRenderTexture()
	{
        int _aSize = 512;

        // 16-bit depth buffer and no mipmaps.
        rt = new RenderTexture(_aSize, _aSize, 16, RenderTextureFormat.ARGB32);
        rt.autoGenerateMips = false;
        rt.filterMode = FilterMode.Bilinear;
        rt.Create();
	}

    internal void Initialize()
    {
        CreateRenderTexture();
        BindRenderTexture();

        initialized = true;
    }

	void BindRenderTexture()
	{
		mirrorCam.targetTexture = rt;
		mirrorMat.mainTexture = rt;
	}

	void ReleaseRT()
	{
        rt.DiscardContents();
        rt.Release();
        rt = null;
	}

	internal void Release()
	{
		// Detached before release so the camera no longer targets the freed texture; setting
		// initialized to false makes the next enable create a new one.
		mirrorCam.targetTexture = null;
		ReleaseRT();

        initialized = false;
	}

	void OnDestroy()
	{
		Release();
	}
}
