/*
 * Retextures the shared themeMaterials by loading, from the Resources folder at the theme path, a
 * texture with each material's current texture name, and does so only when a new, non-empty path
 * differs from the current one.
 */
using UnityEngine;

/// <summary>
/// 加载关卡主题，设置贴图
/// </summary>
public class KTheme : MonoBehaviour {

    public static KTheme Instance;

    public Material[] themeMaterials;

    private string _themePath = "Textures/Chapter1/Day/";

    public void LoadTheme(string themePath){
        if(!string.IsNullOrEmpty(themePath) && _themePath != themePath)
        {
            _themePath = themePath;
            LoadTheme();
        }
    }

    void LoadTheme(){
        if(string.IsNullOrEmpty(_themePath)){
            return;
        }
        foreach(Material mat in themeMaterials){
            Texture tex = mat.mainTexture;
            if(tex != null){
                string texName = tex.name;
                // With the default path, a texture named "grass" loads
                // "Textures/Chapter1/Day/grass". A failed load leaves null, and later themes skip
                // that material.
                mat.mainTexture = Resources.Load(_themePath + texName) as Texture;
                if(tex != mat.mainTexture){
                    Resources.UnloadAsset(tex);
                }
            }
        }        
    }
	
    void Awake()
    {
        Instance = this;
    }
    
}
