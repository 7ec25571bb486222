using UnityEngine;

// The overworld map's taps on tiles, enabled once the login popups are done: a tap that did not drag the map
// selects the tile whose 2D collider is under it. Also holds the sprites of the resource tiles (filling, full).
public class TileController : MonoBehaviour
{
    public Sprite regResourceDisplay;
    public Sprite fullResourceDisplay;
    public float tapThreshold = 10f;   // screen pixels a tap may move

    private Vector3 pressPosition;

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            pressPosition = Input.mousePosition;
        }
        else if (Input.GetMouseButtonUp(0) && (Input.mousePosition - pressPosition).magnitude <= tapThreshold)
        {
            Vector2 worldPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            RaycastHit2D hit = Physics2D.Raycast(worldPos, Vector2.zero, 0, ~0);
            if (hit.collider != null && hit.collider.GetComponent<TileData>() != null)
            {
                hit.collider.GetComponent<TileData>().select_tile();
            }
        }
    }
}
