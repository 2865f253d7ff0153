/*
 * Turns sequences of popped bubble types into combos. A combo starts only on a ONE bubble, which
 * also starts a timer coroutine lasting MAX_COMBO_TIME. Later pops are matched against the bubbles
 * collected so far and either finish the combo at once, wait for more, or fail it. When the timer
 * runs out holding ONE then TWO, that counts as ONE_TWO. Each ending raises an event, stops the
 * timer and clears the collected bubbles, and a success then runs its pattern's effect from the
 * last bubble.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BoardComboController : MonoBehaviour
{
    public enum ComboPattern
    {
        ONE_ONE,
        ONE_TWO,
        ONE_THREE,
        ONE_TWO_THREE
    }

    [SerializeField] private BubbleBoardController bubbleBoard;
    /// <summary>
    /// Window length in seconds; combo bubbles also get pop animations of this length, so they
    /// finish as the window closes.
    /// </summary>
    private float MAX_COMBO_TIME = 2f;
    /// <summary>
    /// Bubbles collected in pop order; the count is the combo stage, with 0 meaning no combo is
    /// running.
    /// </summary>
    List<BubbleController> comboBubbles = new List<BubbleController>();
    private Coroutine comboTimer;
    private float comboStartTime;
    private bool comboActive;

    public event Action<ComboPattern> comboCompleted;
    public event Action comboFailed;

    /// <summary>
    /// The board fills _sceneBubbles in its Awake, which runs before Start for objects loaded with
    /// the scene; bubbles added to the list later are not watched.
    /// </summary>
    void Start()
    {
        foreach (var bubble in bubbleBoard._sceneBubbles)
        {
            bubble.bubblePopped += OnBubblePopped;
        }
    }
    
    /// <summary>
    /// An empty list lets any pop try to start a combo, and a BLANK pop fails a running one. At
    /// stage 1, ONE and THREE finish at once while TWO waits; at stage 2 only THREE succeeds.
    /// Example: ONE, TWO, THREE popped within the window give ONE_TWO_THREE.
    /// </summary>
    private void OnBubblePopped(BubbleController bubble)
    {
        if(comboBubbles.Count == 0)
        {
            Debug.Log($"Combo: OnBubblePopped: No bubbles start combo!");
            TryStartCombo(bubble);
        } 
        else if (bubble.currentBubbleType == BubbleController.BubbleType.BLANK)
        {
            Debug.Log($"Combo: OnBubblePopped: Blank tryStopCombo");
            TryStopCombo();
        }
        else switch (comboBubbles.Count)
        {
            case 1:
            {
                Debug.Log($"Combo: OnBubblePopped: got 1 check second stage ");
                switch (bubble.currentBubbleType)
                {
                    case BubbleController.BubbleType.ONE:
                        comboBubbles.Add(bubble);
                        ComboSuccess(ComboPattern.ONE_ONE);
                        break;
                    case BubbleController.BubbleType.TWO:
                        comboBubbles.Add(bubble);
                        ComboContinue(bubble);
                        break;
                    case BubbleController.BubbleType.THREE:
                        comboBubbles.Add(bubble);
                        ComboSuccess(ComboPattern.ONE_THREE);
                        break;
                    default:
                        ComboFailed();
                        break;
                }

                break;
            }
            case 2:
            {
                Debug.Log($"Combo: OnBubblePopped: got 2 check third stage ");
                if (bubble.currentBubbleType == BubbleController.BubbleType.THREE)
                {
                    comboBubbles.Add(bubble);
                    ComboSuccess(ComboPattern.ONE_TWO_THREE);
                }
                else
                {
                    ComboFailed();
                }
                break;
            }
            default:
                Debug.Log($"Combo: OnBubblePopped: - pass all ");
                ComboFailed();
                break;
        }
    }
    
    /// <summary>
    /// Restarts the second bubble's pop so it lasts only the window's remaining time. Example: the
    /// combo started at 10.0 s and TWO popped at 10.5 s, so the pop runs 2 − 0.5 = 1.5 s and ends
    /// as the timer fires.
    /// </summary>
    void ComboContinue(BubbleController bubble)
    {
        Debug.Log($"Combo Continue: {bubble.currentBubbleType}");
        ResetBubbleAnimation(bubble, MAX_COMBO_TIME - (Time.time - comboStartTime));
    }

    void ComboSuccess(ComboPattern pattern)
    {
        Debug.Log($"Combo End Completed: {pattern}, cst: {comboStartTime} - {Time.time}");
        comboCompleted?.Invoke(pattern);
        // The combo stops before its effect runs, so a bubble the effect pops counts as a new pop.
        // ResetCombo clears the list, so the last bubble is taken first.
        var lastBubble = comboBubbles.Last();
        StopCombo();
        ExecuteComboPattern(pattern, lastBubble);
    }

    /// <summary>
    /// ONE_ONE pops a bubble near the last one, ONE_TWO and ONE_THREE fire that bubble's projectile
    /// animators, and ONE_TWO_THREE pops the rest of the board in a wave spreading from it.
    /// </summary>
    private void ExecuteComboPattern(ComboPattern pattern, BubbleController lastBubble)
    {
        switch (pattern)
        {
            case ComboPattern.ONE_ONE:
                bubbleBoard.PopFirstNearRandomBubble(lastBubble);
                break;
            case ComboPattern.ONE_TWO:
                lastBubble.ComboActivator.ActivateCombo(pattern);
                break;
            case ComboPattern.ONE_THREE:
                lastBubble.ComboActivator.ActivateCombo(pattern);
                break;
            case ComboPattern.ONE_TWO_THREE:
                bubbleBoard.ClearStageFrom(lastBubble);
                break;
        }
    }
    
    void ComboFailed()
    {
        Debug.Log($"Combo End Failed:, cst: {comboStartTime}- {Time.time}");
        comboFailed?.Invoke();
        StopCombo();
    }

    /// <summary>
    /// Any other first pop is ignored. The starting bubble's pop is stretched to the full window
    /// before the timer starts.
    /// </summary>
    void TryStartCombo(BubbleController bubble)
    {
        Debug.Log($"Combo TryStart ");
        if (!StartCondition(bubble.currentBubbleType))
        {
            Debug.Log($"Combo End TryStart: fail wrong bubble ");
            return;
        }
        Debug.Log($"Combo TryStart: success ");
        comboBubbles.Add(bubble);
        comboActive = true;
        ResetBubbleAnimation(bubble, MAX_COMBO_TIME);
        StartComboTimer();
    }

    private void StartComboTimer()
    {
        Debug.Log($"Combo: Started Combo Coroutine");
        comboTimer = StartCoroutine(ComboTimer());
    }
    
    /// <summary>
    /// StartCoroutine runs this up to its first yield at once, so comboStartTime is set before
    /// StartComboTimer returns. After the wait, stage 1 fails, and stage 2 succeeds as ONE_TWO only
    /// when its second bubble is TWO.
    /// </summary>
    IEnumerator ComboTimer() {
        comboStartTime = Time.time;
        Debug.Log($"Combo: Started Coroutine at timestamp : {comboStartTime}");
        yield return new WaitForSeconds(MAX_COMBO_TIME);
        
        if (!comboActive)
        {
            Debug.Log($"Combo End: not active");
            yield break;
        }

        if (comboBubbles.Count != 2)
        {
            Debug.Log($"Combo End: size is not 2 ");
            ComboFailed();
            yield break;
        }

        if (comboBubbles[1].currentBubbleType == BubbleController.BubbleType.TWO)
        {
            Debug.Log($"Combo End Success: second bubble is TWO ");
            ComboSuccess(ComboPattern.ONE_TWO);
            yield break;
        }
        Debug.Log($"Combo End failed other reason");
        ComboFailed();
        Debug.Log($"Combo End: Finished Coroutine at timestamp : {Time.time}");
    }
    
    void StopCombo()
    {
        StopComboTimer();
        ResetCombo();
    }

    private void StopComboTimer()
    {
        Debug.Log($"Combo End - Stop - comboStartTime: {comboStartTime} to {Time.time}");
        if (comboTimer != null)
        {
            StopCoroutine(comboTimer);
        }

        comboTimer = null;
    }

    /// <summary>
    /// Replays each collected bubble's pop at SIMPLE_POP_TIME so stretched pops finish quickly,
    /// then empties the list so the next pop can start a new combo.
    /// </summary>
    private void ResetCombo()
    {
        comboActive = false;
        
        foreach (var bubble in comboBubbles)
        {
            ResetBubbleAnimation(bubble, BubbleController.SIMPLE_POP_TIME);
        }
        comboBubbles.Clear();
    }

    /// <summary>
    /// Old tweens are rewound and killed first, so the pop restarts from full size and opacity with
    /// the new length instead of layering on top of them.
    /// </summary>
    private static void ResetBubbleAnimation(BubbleController bubble, float duration)
    {
        var count = bubble.RewindTweens();
        Debug.Log($"Combo End: Reset {count} animation to : {duration}");
        bubble.RunPopAnimation(duration);
    }

    bool StartCondition(BubbleController.BubbleType bubbleType)
    {
        return bubbleType == BubbleController.BubbleType.ONE;
    }

    /// <summary>
    /// Outside a combo, a BLANK pop does nothing.
    /// </summary>
    void TryStopCombo()
    {
        Debug.Log($"Combo TryStopCombo - active: {comboActive}");
        if (!comboActive)
        {
            Debug.Log($"Combo End NotStarted - active: {comboActive}");
            return;
        }

        Debug.Log($"Combo End TryStop: - active: {comboActive}");
        ComboFailed();
    }

    void Update()
    {
        
    }
}
