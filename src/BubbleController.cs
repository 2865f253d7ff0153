/*
 * Drives one falling bubble. It moves down each frame and pops on a touch, a mouse click or a
 * trigger from an object on popLayer, and it resets itself for reuse after Kill. A pop plays the
 * pop animation and sound once and raises bubblePopped, which the combo controller listens to.
 * Running tweens are kept in currentTweens so the combo controller can restart them with another
 * length and Reset can clear them. Each reset picks a new random type and the matching image.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class BubbleController : MonoBehaviour, IKillable
{
    public bool isPopped;

    [SerializeField] public GameObject bubbleOk;

    [SerializeField] public GameObject bubbleBad;

    [SerializeField] public BubbleAnimator bubbleAnimator;

    [SerializeField] public BubbleSoundController BubbleSound;

    [SerializeField] public BubbleComboActivator ComboActivator;

    public enum BubbleType
    {
        BLANK,
        ONE,
        TWO,
        THREE
    }

    public BubbleType currentBubbleType;

    private int _currentSpeed;

    private BubbleImageController bubbleImage;

    [SerializeField] public LayerMask popLayer;
    
    /// <summary>
    /// Default pop length in seconds; the combo controller also uses it to speed combo bubbles back
    /// up.
    /// </summary>
    public static float SIMPLE_POP_TIME = 0.2f;
    
    public event Action<BubbleController> bubblePopped;
    public event Action<BubbleController> bubbleKilled;

    public void ChangeSpeed(int speed)
    {
        _currentSpeed = speed;
    }

    void Start()
    {
        // Integer Random.Range excludes its upper bound, so rotations are 0, 90 or 180 here and 0,
        // 60 or 120 below; Range(-1, 1) gives -1 or 0, which Mathf.Sign maps to -1 or 1.
        int randomBadRotation = UnityEngine.Random.Range(0, 3) * 90;
        float randomScaleX = Mathf.Sign(UnityEngine.Random.Range(-1, 1));
        float randomScaleY = Mathf.Sign(UnityEngine.Random.Range(-1, 1));

        int randomOkRotation = UnityEngine.Random.Range(0, 3) * 60;

        bubbleBad.transform.rotation = Quaternion.Euler(0.0f, 0.0f, randomBadRotation);
        bubbleBad.transform.localScale = new Vector3(randomScaleX, randomScaleY, 0.0f);
        bubbleOk.transform.rotation = Quaternion.Euler(0.0f, 0.0f, randomOkRotation);

        // This must be fetched before Reset, because RandomizeBubble calls SwapImage on it.
        bubbleImage = bubbleOk.GetComponent<BubbleImageController>();

        Reset();
    }

    void OnBubbleDied(BubbleController obj)
    {
        Reset();
        GoToStart();
    }

    void Update()
    {
        MoveObject();
        TouchRecognition();
    }

    /// <summary>
    /// Every bubble scans all touches itself and pops only when a touch that just began hits its
    /// own collider.
    /// </summary>
    private void TouchRecognition()
    {
        int count = Input.touchCount;

        if (count == 0)
        {
            return;
        }

        for (int i = 0; i < count; i++)
        {
            var touch = Input.GetTouch(i);

            if (touch.phase == TouchPhase.Began)
            {
                CheckTouch(touch);
            }
        }
    }

    private void CheckTouch(Touch touch)
    {
        Vector3 touchPosition = Camera.main.ScreenToWorldPoint(touch.position);
        RaycastHit2D hit = Physics2D.Raycast(new(touchPosition.x, touchPosition.y), Camera.main.transform.forward);

        if (hit.collider?.gameObject != gameObject)
        {
            return;
        }

        Debug.Log($"Touched {hit.transform.name}");

        PopBubble();
    }

    void MoveObject()
    {
        // Speed is in units per second: at speed 2 and 60 frames a second, the bubble moves about
        // 0.033 units a frame.
        transform.Translate(Vector3.down * _currentSpeed * Time.deltaTime);
    }

    private void OnMouseDown()
    {
        Debug.Log("bubble is clicked ");
        this.PopBubble();
    }

    private void UnpopBubble()
    {
        this.isPopped = false;
        bubbleOk.SetActive(true);
    }

    public void PopBubble()
    {
        if (isPopped)
            return;

        isPopped = true;

        transform.SetSiblingIndex(0);
        RunPopAnimation(SIMPLE_POP_TIME);
        this.BubbleSound.PlayPopSound();
        this.bubblePopped?.Invoke(this);
    }

    /// <summary>
    /// New tweens are appended rather than replacing older ones, so the combo controller calls
    /// RewindTweens first to drop the old ones.
    /// </summary>
    public void RunPopAnimation(float duration)
    {
        Debug.Log($"BubbleController RunPopAnimation Combo: {duration}");
        currentTweens.AddRange(bubbleAnimator.FadeOutAnimation(duration));
        this.currentTweens.Add(this.bubbleAnimator.PopAnimation(duration));
    }

    private List<Tween> currentTweens = new List<Tween>();

    void Reset()
    {
        ClearTweens();
        bubbleOk.transform.localScale = Vector3.one;
        RandomizeBubble();
        UnpopBubble();
    }

    public int RewindTweens()
    {
        var count = currentTweens.Count;
        foreach (var tween in currentTweens)
        {
            tween.Rewind();
            tween.Kill();
        }

        currentTweens.Clear();

        return count;
    }
    public int ClearTweens()
    {
        var count = currentTweens.Count;
        foreach (var tween in currentTweens)
        {
            tween.Complete();
            tween.Rewind();
            tween.Kill();
        }

        currentTweens.Clear();
        return count;
    }

    void RandomizeBubble()
    {
        this.currentBubbleType = RandomBubbleType();
        bubbleImage.SwapImage(this.currentBubbleType);
    }

    private static BubbleType RandomBubbleType()
    {
        // Later checks override earlier ones, so THREE has 5% odds, TWO 10%, ONE 25% and BLANK
        // 60%.
        var randVal = UnityEngine.Random.Range(0.0f, 1.0f);
        var retValue = BubbleType.BLANK;
        if (randVal < 0.4f)
        {
            retValue = BubbleType.ONE;
        }
        if (randVal < 0.15f)
        {
            retValue = BubbleType.TWO;
        }
        if (randVal < 0.05f)
        {
            retValue = BubbleType.THREE;
        }
        
        return retValue;
    }

    public void Kill()
    {
        ClearTweens();
        Debug.Log("I'm killed " + gameObject.name);
        bubbleAnimator.FadeOutAnimation(0.1f);
        var tween = bubbleAnimator.PopAnimation(0.1f);
        // Using += keeps PopAnimation's own hide-and-rewind handler; after it runs, the bubble is
        // reset with a new type and moved back up.
        tween.onComplete += () =>
        {
            this.bubbleKilled?.Invoke(this);
            this.Reset();
            this.GoToStart();
        };
    }

    private void GoToStart()
    {
        // Moves the bubble 128 × 0.1 = 12.8 units along its own up axis.
        transform.Translate(Vector3.up * 128 * 0.1f);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (isPopped)
        {
            return;
        }

        // Shifting 1 by the layer number gives that layer's mask bit, so layer 8 gives 256; the
        // bubble pops only if popLayer has that bit set.
        if ((popLayer.value & 1 << other.gameObject.layer) > 0)
        {
            this.PopBubble();
        }
    }
}
