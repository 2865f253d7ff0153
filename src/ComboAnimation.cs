using UnityEngine;

/// <summary>
/// Deactivates a projectile object. PlayAnimation turns it back on before each play.
/// </summary>
public class ComboAnimation : MonoBehaviour
{
    public void AnimationEnd()
    {
        gameObject.SetActive(false);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        Debug.Log($"Combo trigger enter: {other.name}");
    }

    private void OnCollisionEnter2D(Collision2D other)
    {
        Debug.Log($"Combo collision {other.gameObject.name}");
    }
}
