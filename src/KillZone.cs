/*
 * Kills whatever enters it by trigger or collision, through the IKillable component on the other
 * object; objects without one are ignored. BubbleController is one such killable, and its Kill
 * resets the bubble for reuse.
 */
using UnityEngine;

public class KillZone : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D other)
    {
        Debug.Log($"trigger enter: {other.name}");
        Kill(other.gameObject.GetComponent<IKillable>());
    }

    private void OnCollisionEnter2D(Collision2D other)
    {
        Debug.Log($"collision {other.gameObject.name}");
        Kill(other.gameObject.GetComponent<IKillable>());
    }

    void Kill(IKillable killable)
    {
        Debug.Log("Try Kill ");
        if (killable == null)
        {
            return;
        }

        Debug.Log("Kill " + gameObject.name);
        killable.Kill();
    }
}
