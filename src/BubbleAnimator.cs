/*
 * Runs the DOTween animations for a bubble's visible part, bubbleOk: a shrink, a fade of its
 * sprites and a grow-and-hide pop. Each method returns its tweens so BubbleController can rewind
 * or kill them. Each tween also rewinds itself on completion, so the next play starts from full
 * size or opacity.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

[RequireComponent(typeof(BubbleController))]
public class BubbleAnimator : MonoBehaviour
{
    BubbleController bubble;

    void Start()
    {
        // This reference is set in Start, so the animation methods need Start to have run first.
        this.bubble = GetComponent<BubbleController>();
    }

    public void Unpop()
    {
        bubble.bubbleOk.SetActive(true);
    }

    public Tween DieAnimation()
    {
        Tweener tweener = transform.DOScale(Vector3.one * 0.1f, 0.4f);
        tweener.onComplete = () =>
        {
            bubble.bubbleOk.SetActive(false);
            tweener.Rewind();
        };
        tweener.Play();

        return tweener;
    }
    
    public List<Tween> FadeOutAnimation(float duration = 0.2f)
    {
        var tweens = new List<Tween>();
        Debug.Log("fade out animation");
        var bubbleSprites = bubble.bubbleOk.GetComponentsInChildren<SpriteRenderer>();
        foreach (var bubbleSprite in bubbleSprites)
        {
            if (bubbleSprite?.gameObject.activeSelf == false) continue;
            Debug.Log("FadeOut");
            var tween = bubbleSprite.material.DOFade(0, duration);
            tween.OnComplete(() =>
                {
                    Debug.Log("fadeout completed");
                    tween.Rewind();
                });
            tweens.Add(tween);
            tween.Play();
        }
        return tweens;
    }

    public Tween PopAnimation(float duration = 0.2f)
    {
        // Grows bubbleOk to scale 3 over the given time, for example 0.2 s for a plain pop, then
        // hides it; the rewind restores the scale for the bubble's next use.
        Tweener tweener = bubble.bubbleOk.transform.DOScale(Vector3.one * 3, duration);
        tweener.onComplete = () =>
        {
            bubble.bubbleOk.SetActive(false);
            tweener.Rewind();
        };
        tweener.Play();
        return tweener;
    }
}
