// Stand-in for NGUI's UIAtlas: the sprites of an atlas asset; a sprite is made on its first lookup, as the asset would have held it.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
    Dictionary<string, UISpriteData> _sprites = new Dictionary<string, UISpriteData>();

    public UISpriteData GetSprite(string spriteName)
    {
        UISpriteData sprite;
        if (!_sprites.TryGetValue(spriteName, out sprite))
        {
            sprite = new UISpriteData();
            _sprites.Add(spriteName, sprite);
        }
        return sprite;
    }
}
