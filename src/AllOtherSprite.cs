/*
 * Looks up furniture, travel and other sprites and textures by name, each from its own
 * inspector-filled array. Every getter searches only its own category, so a name matches only
 * within the category asked for.
 */
using UnityEngine;

public class AllOtherSprite : SingletonMono<AllOtherSprite>
{
    [SerializeField] private Sprite[] _furnitureIconSprite = null;
    [SerializeField] private Sprite[] _furniturePhotoSprite = null;
    [SerializeField] private Sprite[] _travelSprites = null;
    [SerializeField] private Sprite[] _others = null;
    [SerializeField] private Texture[] _textures = null;

    public Sprite GetFurniturePhotoSprite(string name)
    {
        // Array.Find returns null when no entry has this name, so a missing asset reaches the
        // caller as a null sprite.
        return System.Array.Find(_furniturePhotoSprite, (it) => it.name == name);
    }

    public Sprite GetFurnitureIconSprite(string name)
    {
        return System.Array.Find(_furnitureIconSprite, (it) => it.name == name);
    }

    public Sprite GetTravelSprite(string name)
    {
        return System.Array.Find(_travelSprites, (it) => it.name == name);
    }

    public Sprite GetOtherSprite(string name)
    {
        return System.Array.Find(_others, (it) => it.name == name);
    }

    public Texture GetTexture(string name)
    {
        return System.Array.Find(_textures, (it) => it.name == name);
    }

}
