using UnityEngine;

/// <summary>
/// A character that walks left or right. Facing LEFT is no turn; facing RIGHT is turned 180 degrees
/// about Y, so a move along its own axes goes the other way.
/// </summary>
public class BaseCharacterController : MonoBehaviour
{
    public enum Direction { LEFT, RIGHT }

    [HideInInspector]
    public Direction currentDirection = Direction.LEFT;

    /// <summary>
    /// Turns the character round, then steps it offset units the way it now faces, clear of what it met.
    /// </summary>
    public void SwapDirection(float offset)
    {
        currentDirection = currentDirection == Direction.LEFT ? Direction.RIGHT : Direction.LEFT;
        transform.rotation = Quaternion.Euler(0, currentDirection == Direction.LEFT ? 0 : 180, 0);
        transform.Translate(Vector3.left * offset);
    }
}
