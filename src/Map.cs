/*
 * Reads map half-sizes and a background index from MapData in Start. It shows that background and
 * encloses the origin with a rectangular edge collider.
 */
using UnityEngine;

public class Map : MonoBehaviour
{
    [SerializeField] Sprite[] backgroundSprites;
    float xSize;
    float ySize;
    Sprite background;
    public MapData initialMapData;

    SpriteRenderer _spriteRenderer;
    EdgeCollider2D _edgeCollider2D;

    void Start()
    {
        _spriteRenderer = GetComponent<SpriteRenderer>();
        _edgeCollider2D = GetComponent<EdgeCollider2D>();
        LoadMap(initialMapData);
    }

    public void LoadMap(MapData newMapData) 
    {
        xSize = newMapData.XSize;
        ySize = newMapData.YSize;
        // BackgroundID indexes backgroundSprites, so it must lie within the array set in the
        // inspector.
        background = backgroundSprites[newMapData.BackgroundID];

        _spriteRenderer.sprite = background;
        UpdateMapCollider();

    }

    void UpdateMapCollider() 
    {
        // Five points, with the last repeating the first, close the loop. The sizes are
        // half-extents, so 25 by 20 gives a box from (-25,-20) to (25,20).
        Vector2[] newColPositions = { new Vector2(-xSize, ySize), new Vector2(-xSize, -ySize), new Vector2(xSize, -ySize), new Vector2(xSize, ySize), new Vector2(-xSize, ySize), };
        _edgeCollider2D.points = newColPositions;
    }
}
