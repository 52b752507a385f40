using UnityEngine;

/// <summary>
/// The player's car. isCrashed is true while it touches any solid collider; triggers don't count.
/// </summary>
public class carBehaviour : MonoBehaviour
{
    private int _contacts = 0;

    void OnCollisionEnter2D(Collision2D collision)
    {
        _contacts++;
    }

    void OnCollisionExit2D(Collision2D collision)
    {
        _contacts--;
    }

    public bool isCrashed
    {
        get { return _contacts > 0; }
    }
}
