/*
 * Static NGUI helpers for sprites, textures and render queues. instance is set on each enable, so
 * SetIcon needs an enabled component. SetIcon finds an atlas holding the icon and passes it to
 * SetSprite. With adjust, SetSprite fits the sprite to its current larger side while keeping the
 * atlas sprite's aspect ratio; AdjustSprite does the same fit on the current atlas. The
 * render-queue helpers give each renderer its own copy of its material.
 */
using UnityEngine;

public class NGUIUtils : MonoBehaviour
{
    public static NGUIUtils instance;

    public UIAtlas[] altlas;

    public UIAtlas globalAtlas;

    #region MonoBehaviour functions
    void OnEnable()
    {
        instance = this;
    }

    #endregion

    #region static functions
    public static void SetIcon(ref UISprite sprite, string icon, bool adjust = true)
    {
        // Only an exactly empty name returns early; SetSprite also rejects names made of
        // whitespace alone.
        if (icon.Equals(string.Empty))
        {
            return;
        }
        UIAtlas atlas = null;
        // Every atlas is tried in turn, and the last one that contains the name wins.
        foreach (UIAtlas al in instance.altlas)
        {
            sprite.atlas = al;
            sprite.spriteName = icon;
            if (sprite.GetAtlasSprite() != null)
            {
                atlas = al;
            }
        }

        if (atlas != null)
        {
            SetSprite(ref sprite, icon, adjust, atlas);
        }
    }

    public static void SetSprite(ref UISprite sprite, string icon, bool adjust, UIAtlas atlas)
    {
        if (icon.Trim().Equals(string.Empty))
        {
            return;
        }
        sprite.atlas = atlas;
        sprite.spriteName = icon;
        if (adjust)
        {
            // Example: widget 100x50 and atlas sprite 40x80 give max 100 and ratio 100/80 = 1.25,
            // hence 50x100. The int casts truncate any fraction.
            int w = sprite.width;
            int h = sprite.height;
            int max = w;
            if (h > w)
            {
                max = h;
            }
            UISpriteData sprData = sprite.GetAtlasSprite();
            if (sprData != null)
            {
                int ratioW = sprData.width;
                int ratioH = sprData.height;
                float ratio = 0;
                if (ratioW > ratioH)
                {
                    ratio = (float)max / (float)ratioW;
                }
                else
                {
                    ratio = (float)max / (float)ratioH;
                }
                sprite.width = (int)(ratio * ratioW);
                sprite.height = (int)(ratio * ratioH);
            }
        }
        else
        {
            // Without adjust, the size comes from the atlas pixels instead.
            sprite.MakePixelPerfect();
        }
    }

    public static void AdjustSprite(ref UISprite sprite, string icon)
    {

        int w = sprite.width;
        int h = sprite.height;
        int max = w;
        if (h > w)
        {
            max = h;
        }
        sprite.spriteName = icon;
        UISpriteData sprData = sprite.GetAtlasSprite();
        if (sprData != null)
        {
            int ratioW = sprData.width;
            int ratioH = sprData.height;
            float ratio = 0;
            if (ratioW > ratioH)
            {
                ratio = (float)max / (float)ratioW;
            }
            else
            {
                ratio = (float)max / (float)ratioH;
            }
            sprite.width = (int)(ratio * ratioW);
            sprite.height = (int)(ratio * ratioH);
        }
    }

    public static void SetRenderQ(GameObject go, int RQ)
    {
        // 模型特效设置
        Renderer[] r = go.GetComponentsInChildren<Renderer>();

        Material mate = null;
        if (r.Length > 0)
        {
            foreach (Renderer render in r)
            {
                // Copying the shared material means that changing renderQueue leaves other objects
                // that use the original unaffected.
                mate = new Material(render.sharedMaterial);
                mate.renderQueue = RQ;
                render.material = mate;
            }
        }
		
        ParticleSystem[] p = go.GetComponentsInChildren<ParticleSystem>();
        if (p.Length > 0)
        {
            foreach (ParticleSystem particle in p)
            {
                mate = new Material(particle.renderer.sharedMaterial);
                mate.renderQueue = RQ;
                particle.renderer.material = mate;
            }
        }
    }

    public static void AdjustRenderQ(GameObject go)
    {
        if (NGUIController.instance != null)
        {
            // Raises the object 100 above NGUIController's current queue; nothing happens when
            // there is no controller.
            NGUIUtils.SetRenderQ(go, NGUIController.instance.currRQ + 100);
        }
    }

    // UITexture贴图显示
    public static void SetTexture(UITexture t, string fileName, string TextureName, bool adjust = true)
    {
        // Loads from Resources at Textures/UI/<fileName>/<TextureName>; if nothing loads, the
        // current texture stays.
        Texture Tex = Resources.Load("Textures/UI/" + fileName + "/" + TextureName) as Texture;
        if (Tex != null)
        {
            t.mainTexture = Tex;
            if (adjust)
            {
                t.height = Tex.height;
                t.width = Tex.width;
            }
        }
    }

    // 基于UIWidget的RQ根节点
    public static void RefreshRQByWidget(UIWidget target, RenderQueueModifier.RenderType type, GameObject go)
    {
        // Each call adds another RenderQueueModifier to go.
        RenderQueueModifier modifier = go.AddComponent<RenderQueueModifier>();
        modifier.m_target = target;
        modifier.m_type = type;
    }

    #endregion

   
};
