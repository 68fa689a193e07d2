/*
 * Serves cat sprites by numeric id and ornament sprites by asset name, all from arrays filled in
 * the inspector.
 */
using UnityEngine;

public class AllCatSprite : SingletonMono<AllCatSprite>
{
    [SerializeField]
    private Sprite[] CatSprite = new Sprite[44];

    public void Start()
    {

    }

    public Sprite GetCatSprite(int id)
    {
        // Ids are 1-based and clamped into 1..Length. With 44 sprites, id 0 reads the first sprite
        // and id 50 reads the last.
        if (id - 1 < 0)
        {
            id = 1;
        }

        if (id - 1 > CatSprite.Length - 1)
        {
            id = CatSprite.Length;
        }
        return CatSprite[id - 1];
    }

    public int GetCatSpriteCount()
    {
        return CatSprite.Length;
    }


    [SerializeField] private Sprite[] OrnamentPhotoSprite = null;
    [SerializeField] private Sprite[] OrnamentIconSprite = null;

    public Sprite GetOrnamentPhotoSprite(string name)
    {
        // Searches linearly by sprite name and returns null when no sprite matches.
        return System.Array.Find(OrnamentPhotoSprite, (Sprite it) => it.name == name);
    }

    public Sprite GetOrnamentIconSprite(string name)
    {
        return System.Array.Find(OrnamentIconSprite, (Sprite it) => it.name == name);
    }
}
