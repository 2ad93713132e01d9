/*
 * On Start, tiles instances of the sprite prefab as children in a grid. A rows or columns value of
 * -1 is replaced by how many probe-sprite sizes fit the scaled resolution. Each row starts at this
 * object's position, raised by r sprite heights. Each later sprite in a row is placed to the right
 * of the previous one with their edges touching.
 */
using UnityEngine;

public class tk2dRepeatingSprite : MonoBehaviour
{
    public GameObject sprite;
    public int rows = 1;
    public int columns = 1;

	void Start ()
    {
        CreateRepeatingSprite();
	}
	
    tk2dBaseSprite CreateSprite()
    {
        GameObject g = (GameObject)GameObject.Instantiate(sprite);
        return g.GetComponent<tk2dBaseSprite>();
    }

    void CreateRepeatingSprite()
    {
        tk2dBaseSprite lastSprite = null;
        tk2dBaseSprite sprite = null;

        int numRows = rows;
        int numColumns = columns;

        if (rows == -1 || columns == -1)
        {
            sprite = CreateSprite();
            Vector2 viewport = CameraUtils.GetScaledResolution();

            if (rows == -1)
            {
                // Example: a scaled height of 768 and a sprite 256 high give 3 rows.
                numRows = (int)(Mathf.Round(viewport.y/(sprite.GetBounds().extents.y*2)));
            }

            if (columns == -1)
            {
                numColumns = (int)(Mathf.Round(viewport.x/(sprite.GetBounds().extents.x*2)));
            }

            Destroy(sprite.gameObject);
        }

        for (int r = 0; r < numRows; r++)
        {
            // The <= bound makes numColumns + 1 sprites per row.
            for (int c = 0; c <= numColumns; c++)
            {
                sprite = CreateSprite();

                if (lastSprite != null)
                {
                    // The previous sprite's right edge is its centre plus its extent, and the new
                    // sprite's pivot goes its extent minus its centre beyond that edge; two
                    // sprites 2 wide and centred on their pivots end up 2 apart.
                    sprite.transform.position = lastSprite.transform.position + new Vector3(lastSprite.GetBounds().extents.x + lastSprite.GetBounds().center.x + sprite.GetBounds().extents.x - sprite.GetBounds().center.x, 0);
                }
                else
                {
                    sprite.transform.position = transform.position + new Vector3(0, sprite.GetBounds().extents.y*2*r);
                }

                sprite.transform.parent = transform;

                lastSprite = sprite;
            }
            // Resetting makes the next row start from this object's position.
            lastSprite = null;
        }
    }
}
