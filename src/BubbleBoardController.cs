/*
 * Owns the bubbles placed as its children and the board-wide pop effects that combos trigger.
 * Awake gathers every child that has a BubbleController, gives it the serialized falling speed and
 * subscribes it to speedChanged. The pop helpers then pick targets from that list and skip bubbles
 * already popped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BubbleBoardController : MonoBehaviour
{
    [SerializeField] private int falling_speed;
    private BubbleController bubble_controller;
    public event Action<int> speedChanged;
    public List<BubbleController> _sceneBubbles = new List<BubbleController>();

    void Awake()
    {
        foreach (Transform child in transform)
        {
            BubbleController bubble = child.GetComponent<BubbleController>();
            if (bubble == null)
            {
                continue;
            }

            bubble.ChangeSpeed(falling_speed);
            
            InitialBubbleSetup(bubble);
        }
    }

    private void InitialBubbleSetup(BubbleController bubble)
    {
        _sceneBubbles.Add(bubble);
        
        this.speedChanged += (speed => {
            bubble.ChangeSpeed(speed);
        });
    }

    BubbleController CreateBubble()
    {
        var bubble = Instantiate(bubble_controller);
        bubble.transform.SetParent(transform, false);
        return bubble;
    }

    public BubbleController GetRandomBubble()
    {
        // The integer upper bound is exclusive, so every index can come up; with no bubbles, index
        // 0 is out of range and the indexer throws.
        return _sceneBubbles[UnityEngine.Random.Range(0, _sceneBubbles.Count)];
    }

    public void PopFirstNearRandomBubble(BubbleController bubble)
    {
        // This takes the first bubble in list order that is within 4 units and unpopped, not the
        // nearest one. If there is none, a random unpopped bubble pops, if one is left.
        var proximity = 4;
        var randomPop = true;
        foreach (var current in _sceneBubbles)
        {
            if (current == bubble || GetDistance(current.gameObject, bubble.gameObject) > proximity || current.isPopped) continue;
            current.PopBubble();
            randomPop = false;
            break;
        }

        if (randomPop) PopRandomBubble();
    }

    public void PopRandomBubble()
    {
        // Returning when all bubbles are popped lets the retry loop below end, since at least one
        // unpopped bubble remains; an empty list also returns here.
        if (_sceneBubbles.TrueForAll(current => current.isPopped)) return;
        var bubble = GetRandomBubble();

        while (bubble.isPopped)
        {
            bubble = GetRandomBubble();
        }
        
        bubble.PopBubble();
    }

    /// <summary>
    /// Each other bubble pops after 0.1 s per unit of distance, so one 5 units away pops after 0.5
    /// s and the pops spread outward; bubbles popped in the meantime are skipped.
    /// </summary>
    public void ClearStageFrom(BubbleController bubble)
    {
        foreach (var current in _sceneBubbles)
        {
            if (bubble == current) continue;
            var distance = GetDistance(bubble.gameObject, current.gameObject);
            const float speedFactor = 0.1f;
            StartCoroutine(DelayedPop(current, distance * speedFactor));
        }
    }

    private IEnumerator DelayedPop(BubbleController bubble, float delay)
    {
        yield return new WaitForSeconds(delay);
        if (bubble.isPopped)yield break;
        bubble.PopBubble();
    }

    private float GetDistance(GameObject go, GameObject other)
    {
        return Vector3.Distance(go.transform.position, other.transform.position);
    }
}
