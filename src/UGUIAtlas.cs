/*
 * Loads sprite atlases from Resources on first use, from "UI/" plus the type name, for example
 * "UI/Game". Each atlas and each sprite fetched by name is cached, so repeated lookups skip the
 * atlas.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.U2D;

public class UGUIAtlas
{
    static Dictionary<AtlasType, SpriteAtlasInfo> atlas = new Dictionary<AtlasType, SpriteAtlasInfo>();

    public static Sprite GetSprite(AtlasType type, string name)
    {
        SpriteAtlasInfo info = null;
        if (atlas.ContainsKey(type))
        {
            info = atlas[type];
        }
        else
        {
            info = new SpriteAtlasInfo();
            atlas[type] = info;
            info.spriteAtlas = Resources.Load<SpriteAtlas>("UI/" + type);
            info.sprites = new Dictionary<string, Sprite>();
        }
        if (!info.sprites.ContainsKey(name))
        {
            // Each name is asked of the atlas once; later calls return the stored result.
            info.sprites[name] = info.spriteAtlas.GetSprite(name);
        }
        return info.sprites[name];
    }

    public class SpriteAtlasInfo
    {
        public SpriteAtlas spriteAtlas;
        public Dictionary<string, Sprite> sprites;
    }

    public enum AtlasType
    {
        Game,
        Sight,
    }
}
