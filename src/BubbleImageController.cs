/*
 * Shows exactly one of four child images, chosen by bubble type; BubbleController calls SwapImage
 * whenever it rerolls its type.
 */
using System;
using UnityEngine;

public class BubbleImageController : MonoBehaviour
{
    [SerializeField] private GameObject bubbleBlankImage;
    [SerializeField] private GameObject bubbleOneImage;
    [SerializeField] private GameObject bubbleTwoImage;
    [SerializeField] private GameObject bubbleThreeImage;

    public void SwapImage(BubbleController.BubbleType bubbleType)
    {
        // All four are hidden first, so the previous type's image never stays on; an unknown type
        // throws with all of them hidden.
        bubbleBlankImage.SetActive(false);
        bubbleOneImage.SetActive(false);
        bubbleTwoImage.SetActive(false);
        bubbleThreeImage.SetActive(false);
        
        switch (bubbleType)
        {
            
            case BubbleController.BubbleType.BLANK:
                bubbleBlankImage.SetActive(true);
                break;
            case BubbleController.BubbleType.ONE:
                bubbleOneImage.SetActive(true);
                break;
            case BubbleController.BubbleType.TWO:
                bubbleTwoImage.SetActive(true);
                break;
            case BubbleController.BubbleType.THREE:
                bubbleThreeImage.SetActive(true);
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(bubbleType), bubbleType, null);
        }
    }
}
