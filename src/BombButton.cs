using UnityEngine;

/// <summary>
/// The bomb button: a tap picks a bomb, which then follows the pointer over the ground; the release
/// that ends the next drag drops it where it is.
/// </summary>
public class BombButton : MonoBehaviour
{
    private bool dragging;

    void OnMouseUpAsButton()
    {
        PowerupManager.instance.BombManager("Powerup-Bomb");
    }

    void Update()
    {
        if (!PowerupManager.instance.isDragable)
        {
            return;
        }
        if (Input.GetMouseButtonDown(0))
        {
            dragging = true;
        }
        if (dragging && Input.GetMouseButtonUp(0))
        {
            dragging = false;
            PowerupManager.instance.isDragable = false;
            PowerupManager.instance.ConsumePowerUp("Powerup-Bomb");
        }
    }
}
