/*
 * Checks that on the first frame the board collects only its child bubbles and each bubble shows
 * the single image for its type, and that bubbles in a started scene fall one unit per second.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in keeps its scene in static state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class BoardTests
{
    /// <summary>
    /// Indexed by the bubble type cast to int, so the order must follow the type's numeric values;
    /// a type whose value is 2 expects bubbleTwoImage.
    /// </summary>
    static readonly string[] Images = { "bubbleBlankImage", "bubbleOneImage", "bubbleTwoImage", "bubbleThreeImage" };

    [Fact]
    public void FirstFrameTakesTheChildBubblesAndShowsTheImageOfEachType()
    {
        var scene = GameScene.Build();
        // A plain child with no bubble on it checks that the board leaves non-bubbles out of what
        // it collects.
        new GameObject("Not a bubble").transform.SetParent(scene.board.transform);

        Engine.Frame(0);

        Assert.Equal(scene.bubbles, scene.board._sceneBubbles);
        foreach (var bubble in scene.bubbles)
        {
            var shown = bubble.bubbleOk.GetComponentsInChildren<SpriteRenderer>().Select(s => s.name).ToArray();
            Assert.Equal(new[] { Images[(int)bubble.currentBubbleType] }, shown);
        }
    }

    [Fact]
    public void BubblesFallAtTheBoardSpeed()
    {
        var scene = GameScene.Started();
        var start = scene.bubbles.Select(b => b.transform.position.y).ToArray();

        GameScene.Wait(1);

        // Each bubble's drop over one second must equal 1 to three decimal places.
        Assert.All(scene.bubbles.Select((b, i) => start[i] - b.transform.position.y), fall => Assert.Equal(1, fall, 3));
    }
}
