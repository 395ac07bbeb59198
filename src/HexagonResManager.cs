/*
 * Returns cell textures and cell-group prefabs by index from HexagonSetup's arrays. Initialize
 * needs HexagonSetup.instance to be set, and cellGroupPrefabs must follow ShapeType's order.
 */
using UnityEngine;
using strange.extensions.injector.api;

public class HexagonResManager
{
    Texture2D[] numTextures;
    Texture2D[] bgTextures;

    public void Initialize()
    {
        numTextures = HexagonSetup.instance.colorSkins;
    }

    public Texture GetCellNumSprite(int num)
    {
        return numTextures[num];
    }

    public Texture GetCellBgTexture(int bgSkinId)
    {
        return bgTextures[bgSkinId];
    }

    public GameObject GetCellGroupPrefab(ShapeType type)
    {
        return HexagonSetup.instance.cellGroupPrefabs[(int)type];
    }
}
