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

		public Texture2D DefaultLut
		{
			get
			{
				return (!(defaultLut == null)) ? defaultLut : CreateDefaultLut();
			}
		}

		private Texture2D CreateDefaultLut()
		{
			defaultLut = new Texture2D(1024, 32, TextureFormat.RGB24, mipChain: false, linear: true)
			{
				hideFlags = HideFlags.HideAndDontSave
			};
			defaultLut.name = "DefaultLut";
			defaultLut.hideFlags = HideFlags.DontSave;
			defaultLut.anisoLevel = 1;
			defaultLut.filterMode = FilterMode.Bilinear;
			Color32[] array = new Color32[32768];
			for (int i = 0; i < 32; i++)
			{
				int num = i * 32;
				for (int j = 0; j < 32; j++)
				{
					int num2 = num + j * 1024;
					for (int k = 0; k < 32; k++)
					{
						float num3 = (float)k / 31f;
						float num4 = (float)j / 31f;
						float num5 = (float)i / 31f;
						byte r = (byte)(num3 * 255f);
						byte g = (byte)(num4 * 255f);
						byte b = (byte)(num5 * 255f);
						array[num2 + k] = new Color32(r, g, b, byte.MaxValue);
					}
				}
			}
			defaultLut.SetPixels32(array);
			defaultLut.Apply();
			return defaultLut;
		}

		private void SafeRelease<T>(ref T obj) where T : Object
		{
			if (!(obj == null))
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
			Shader.SetGlobalTexture("_LutTex", (!(lut != null)) ? DefaultLut : lut);
		}
	}
}
