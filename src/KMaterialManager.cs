/*
 * Swaps the main textures and tint colours of configured materials to match a theme index, loading
 * textures from the Resources "Textures/" folder through a reference-counted cache. UpdateTexture
 * releases a material's current main texture with UnloadTexture before taking the new one from
 * LoadTexture, so each material holds one count on the texture it shows. When a count reaches
 * zero, the entry is dropped and the asset is unloaded. SetTheme runs every texture and colour
 * config through this path, and Awake publishes the component as the static Instance.
 */
using UnityEngine;
using System.Collections.Generic;


public class KMaterialManager : MonoBehaviour
{
	[System.Serializable]
	public class TextureConfig : System.IComparable
	{
		public Material material;
		public Material[] otherMaterials; // These materials also use this texture (e.g. the characters' face also used by the earpieces)
		public string[] textureNames; // Texture names for each theme

		/// <summary>
		/// Orders configs by material name, so a config without a material sorts first.
		/// </summary>
		public int CompareTo(object obj)
		{
			if (!material)
			{
				return -1;
			}

			TextureConfig config = obj as TextureConfig;

			if (config == null || !config.material)
			{
				return 1;
			}

			return material.name.CompareTo(config.material.name);
		}
	}

	[System.Serializable]
	public class ColourConfig : System.IComparable
	{
		public Material material;
		public Color[] colours; // Textures colours for each theme

		public int CompareTo(object obj)
		{
			ColourConfig config = obj as ColourConfig;

			if (config == null || !config.material)
			{
				return 1;
			}

			if (!material)
			{
				return -1;
			}

			return material.name.CompareTo(config.material.name);
		}
	}

	[System.Serializable]
	public class SkinMaterial
	{
		public string name;
		public Material material;
	}


	public static KMaterialManager Instance;

	// Themeable materials
	public TextureConfig[] textureConfigs;
	public ColourConfig[] colourConfigs;

	// Skin materials
	public SkinMaterial[] skinMaterials;

	/// <summary>
	/// Keyed by the name passed to LoadTexture, while UnloadTexture looks entries up by the texture
	/// asset's own name. The two must match for counts to drop.
	/// </summary>
	private Dictionary<string, ReferencedTexture> m_referencedTextures = new Dictionary<string, ReferencedTexture>();


	private class ReferencedTexture
	{
		public Texture texture;
		public int refCount;
	}


	private SkinMaterial FindSkinMaterial(string materialName)
	{
		foreach (SkinMaterial mat in skinMaterials)
		{
			if (mat.name == materialName)
			{
				return mat;
			}
		}

		Debug.LogError("Could not find skin material: " + materialName);
		return null;
	}


	public void SetSkinTexture(string materialName, string textureName)
	{
		SkinMaterial skinMat = FindSkinMaterial(materialName);
		UpdateTexture(skinMat.material, textureName);
	}


	// Replace texture, unloading as needed
	public void UpdateTexture(Renderer renderer, string textureName)
	{
		Material mat = renderer.material;
		UpdateTexture(mat, textureName);
		// Reading renderer.material yields the renderer's own material instance, which is assigned
		// back after the texture change.
		renderer.material = mat; // It appears we need to set back the material for prefabs
	}


	public void UpdateTexture(Material material, string textureName)
	{
		// If the material already shows a texture with that name, nothing is released or loaded,
		// so the count is not raised twice.
		if (material.mainTexture)
		{
			if (material.mainTexture.name == textureName)
			{
				return;
			}

			UnloadTexture(material.mainTexture);
		}

		// A null or empty name, or a failed load, leaves the material with no main texture after
		// the old one is released.
		material.mainTexture = LoadTexture(textureName);
	}


	// Get texture
	public Texture LoadTexture(string textureName)
	{
		if (string.IsNullOrEmpty(textureName))
		{
			return null;
		}

		ReferencedTexture refTex;
		// A cache hit only raises the count. Example: two materials loading "sky" leave one entry
		// with refCount 2.
		if (m_referencedTextures.TryGetValue(textureName, out refTex))
		{
			refTex.refCount++;
			return refTex.texture;
		}

		// A failed load adds no cache entry, so a later call with the same name tries
		// Resources.Load again.
		Texture tex = Resources.Load("Textures/" + textureName) as Texture;
		if (tex)
		{
			refTex = new ReferencedTexture {texture = tex, refCount = 1};
			m_referencedTextures[textureName] = refTex;
			return tex;
		}

		return null;
	}


	public void UnloadTexture(Renderer renderer)
	{
		if (renderer != null)
		{
			UnloadTexture(renderer.material.mainTexture);
			renderer.material.mainTexture = null;
		}
	}


	public void UnloadTexture(Material material)
	{
		UnloadTexture(material.mainTexture);
		material.mainTexture = null;
	}


	public void UnloadTexture(Texture texture)
	{
		if (!texture)
		{
			return;
		}

		ReferencedTexture refTex;
		if (m_referencedTextures.TryGetValue(texture.name, out refTex))
		{
			// Continuing the "sky" example, the first unload drops the count to 1. The second
			// drops it to 0, which removes the entry and unloads the asset.
			if (--refTex.refCount <= 0)
			{
				m_referencedTextures.Remove(texture.name);
				Resources.UnloadAsset(texture);
			}
		}
		else
		{
			// Textures that did not come through LoadTexture are unloaded at once, with no
			// counting.
			Resources.UnloadAsset(texture);
		}
	}


	/// <summary>
	/// The index must be in range for every textureNames and colours array, or the lookup throws.
	/// </summary>
	public void SetTheme(int index)
	{
		foreach (TextureConfig tex in textureConfigs)
		{
			UpdateTexture(tex.material, tex.textureNames[index]);
			if (tex.otherMaterials != null)
			{
				foreach (Material mat in tex.otherMaterials)
				{
					UpdateTexture(mat, tex.textureNames[index]);
				}
			}
		}

		foreach (ColourConfig col in colourConfigs)
		{
			// Writes the "_TintColor" shader property, so the material's shader needs that
			// property for the colour to show.
			col.material.SetColor("_TintColor", col.colours[index]);
		}
	}


	public void DumpReferencedTextures()
	{
		string desc = "Referenced textures\n";
		foreach (var pair in m_referencedTextures)
		{
			// Each line shows the key, whether the cached texture reference is still non-null, and
			// its count.
			desc = string.Format("{0}{1}: {2}, {3}\n", desc, pair.Key, pair.Value.texture != null, pair.Value.refCount);
		}

		Debug.Log(desc);
	}


	// Not currently being used, but might be useful.
	private void SwitchTextureQuality(string qualityPrefix)
	{
		foreach (Material mat in Resources.FindObjectsOfTypeAll(typeof(Material)))
		{
			// Only materials that have a main texture
			if (mat.HasProperty("_MainTex") && mat.mainTexture)
			{
				// Use Resources.Load on a common path
				Texture newTex = Resources.Load(qualityPrefix + mat.mainTexture.name) as Texture;
				if (newTex)
				{
					ReferencedTexture refTex;
					if (m_referencedTextures.TryGetValue(mat.mainTexture.name, out refTex))
					{
						if (refTex.texture != newTex)
						{
							Resources.UnloadAsset(refTex.texture);
							refTex.texture = newTex;
						}
					}

					mat.mainTexture = newTex;
				}
			}
		}
	}


	private void Awake()
	{
		// Each Awake overwrites Instance, so the component that wakes last is the one reachable
		// statically.
		Instance = this;
	}


	private void OnDisable()
	{
	}


	private void Update()
	{
	}
}
