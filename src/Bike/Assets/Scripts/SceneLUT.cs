/*
 * Publishes a lookup texture to all shaders through the global _LutTex property. While the
 * component is enabled it sends the assigned texture, or a generated neutral one when none is
 * assigned, and disabling sends the neutral one. It also runs in edit mode; only enabling,
 * disabling and ChangeLUT push the global.
 */
using UnityEngine;

namespace LUTSystem
{
	[ExecuteInEditMode]
	public class SceneLUT : MonoBehaviour
	{
		public static SceneLUT instance;

		public Texture lut;

		public const int LutSize = 32;

		public const int LutWidth = 1024;

		public const int LutHeight = 32;

		private Texture2D defaultLut;

		/// <summary>
		/// Generated on first access and reused afterwards.
		/// </summary>
		public Texture2D DefaultLut
		{
			get
			{
				return (defaultLut != null) ? defaultLut : CreateDefaultLut();
			}
		}

		private Texture2D CreateDefaultLut()
		{
			defaultLut = new Texture2D(LutWidth, LutHeight, TextureFormat.RGB24, mipChain: false, linear: true)
			{
				hideFlags = HideFlags.HideAndDontSave
			};
			defaultLut.name = "DefaultLut";
			defaultLut.hideFlags = HideFlags.DontSave;
			defaultLut.anisoLevel = 1;
			defaultLut.filterMode = FilterMode.Bilinear;
			// Laid out as 32 horizontal slices of 32x32: slice i holds blue i/31, column k red
			// k/31 and row j green j/31. For i=1, j=2, k=3 the index is 32 + 2048 + 3 = 2083 and
			// the color is (24, 16, 8).
			Color32[] pixels = new Color32[LutWidth * LutHeight];
			for (int i = 0; i < LutSize; i++)
			{
				int sliceStart = i * LutSize;
				for (int j = 0; j < LutSize; j++)
				{
					int rowStart = sliceStart + j * LutWidth;
					for (int k = 0; k < LutSize; k++)
					{
						float red = k / 31f;
						float green = j / 31f;
						float blue = i / 31f;
						byte r = (byte)(red * 255f);
						byte g = (byte)(green * 255f);
						byte b = (byte)(blue * 255f);
						pixels[rowStart + k] = new Color32(r, g, b, byte.MaxValue);
					}
				}
			}
			defaultLut.SetPixels32(pixels);
			defaultLut.Apply();
			return defaultLut;
		}

		private void SafeRelease<T>(ref T obj) where T : Object
		{
			if (obj != null)
			{
				if (obj.GetType() == typeof(RenderTexture))
				{
					(obj as RenderTexture).Release();
				}
				Object.DestroyImmediate(obj);
				obj = null;
			}
		}

		private void Awake()
		{
			instance = this;
			// Scene persistence is applied only in play mode, because the component also runs in
			// the editor.
			if (Application.isPlaying)
			{
				Object.DontDestroyOnLoad(base.gameObject);
			}
		}

		private void OnEnable()
		{
			UpdateLUT();
		}

		private void OnDisable()
		{
			ResetToDefault();
		}

		public void ResetToDefault()
		{
			Shader.SetGlobalTexture("_LutTex", DefaultLut);
		}

		public void Disable()
		{
			base.enabled = false;
		}

		public void Enable()
		{
			base.enabled = true;
		}

		/// <summary>
		/// Setting enabled triggers OnEnable, and so the push, only if the component was disabled;
		/// while it is already enabled, use ChangeLUT to apply a new texture.
		/// </summary>
		public void Enable(Texture lut)
		{
			this.lut = lut;
			base.enabled = true;
		}

		public void ChangeLUT(Texture lut)
		{
			this.lut = lut;
			UpdateLUT();
		}

		private void UpdateLUT()
		{
			Shader.SetGlobalTexture("_LutTex", (lut == null) ? DefaultLut : lut);
		}
	}
}
