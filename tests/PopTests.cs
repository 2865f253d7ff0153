/*
 * Exercises the ways a bubble gets popped (tap, mouse click and trigger collider) and the kill
 * zone that recycles a fallen bubble. Each test starts from an all-BLANK scene, advances frames,
 * then checks pop counts, sound, the fading and growing pop image, and the state a reset bubble
 * returns to.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PopTests
{
    /// <summary>
    /// A started scene whose bubbles are all BLANK, so that no pop starts a combo.
    /// </summary>
    static GameScene BlankScene()
    {
        var scene = GameScene.Started();
        scene.bubbles.ForEach(b => b.currentBubbleType = BubbleController.BubbleType.BLANK);
        return scene;
    }

    /// <summary>
    /// Builds a trigger collider at a world position on the given layer. The tests use layer 0 for
    /// a collider that must be ignored and layer 8 for one that must pop.
    /// </summary>
    static GameObject Probe(Vector3 position, int layer)
    {
        var probe = new GameObject("Probe") { layer = layer };
        probe.transform.position = position;
        probe.AddComponent<Collider2D>().isTrigger = true;
        return probe;
    }

    [Fact]
    public void TapPopsTheBubbleUnderItOnceAndEmptySpaceNothing()
    {
        var scene = BlankScene();
        var bubble = scene.bubbles[0];
        int pops = 0;
        scene.bubbles.ForEach(b => b.bubblePopped += _ => pops++);

        // A tap at (1, 1) hits no bubble and must count no pop.
        GameScene.Tap(new Vector2(1, 1));
        Assert.Equal(0, pops);

        GameScene.Tap(GameScene.ScreenPoint(bubble));
        // A second tap on the already popped bubble must not pop it again, so the count stays at
        // 1.
        GameScene.Tap(GameScene.ScreenPoint(bubble));
        Assert.Equal(1, pops);
        Assert.True(bubble.isPopped);
        var sound = bubble.GetComponent<AudioSource>();
        Assert.True(sound.isPlaying);
        // The pitch is checked within a range rather than at an exact value.
        Assert.InRange(sound.pitch, 0.9f, 1.1f);

        // At 0.06 s the pop image is partly transparent and scaled up. By 0.26 s it is hidden and
        // its scale is back to 1.
        GameScene.Wait(0.06f);
        var image = bubble.bubbleOk.GetComponentsInChildren<SpriteRenderer>().Single();
        Assert.InRange(image.material.color.a, 0.3f, 0.8f);
        Assert.InRange(bubble.bubbleOk.transform.localScale.x, 1.4f, 2.6f);

        GameScene.Wait(0.2f);
        Assert.False(bubble.bubbleOk.activeSelf);
        Assert.Equal(1, bubble.bubbleOk.transform.localScale.x);
    }

    [Fact]
    public void ClickPopsTheBubbleUnderIt()
    {
        var scene = BlankScene();

        GameScene.Click(GameScene.ScreenPoint(scene.bubbles[5]));

        Assert.Equal(new[] { scene.bubbles[5] }, scene.bubbles.Where(b => b.isPopped));
    }

    [Fact]
    public void OnlyAPopLayerTriggerPopsTheBubbleItEnters()
    {
        var scene = BlankScene();
        Probe(scene.bubbles[0].transform.position, 0);
        Probe(scene.bubbles[1].transform.position, 8);

        // A single frame must be enough for the overlap to be handled.
        Engine.Frame(GameScene.Step);

        Assert.False(scene.bubbles[0].isPopped);
        Assert.True(scene.bubbles[1].isPopped);
    }

    [Fact]
    public void KillZoneSendsAFallenBubbleBackUpResetAndIgnoresOtherColliders()
    {
        var scene = BlankScene();
        var bubble = scene.bubbles[0];
        GameScene.Tap(GameScene.ScreenPoint(bubble));
        // A layer-0 collider below the kill point must not be what ends the bubble's fall.
        Probe(new Vector3(0, -7, 0), 0);
        float? killedAt = null;
        bubble.bubbleKilled += b => killedAt = b.transform.position.y;

        // Frames run until the kill event fires, capped at 500 so the loop ends even if it never
        // does.
        for (int i = 0; i < 500 && killedAt == null; i++)
        {
            Engine.Frame(GameScene.Step);
        }

        Assert.InRange(killedAt.Value, -6.5f, -5.5f);
        // The bubble is moved 12.8 up from where it was killed: killed at -6.0, it ends at 6.8,
        // unpopped, with its image shown at scale 1.
        Assert.Equal(killedAt.Value + 12.8f, bubble.transform.position.y, 3);
        Assert.False(bubble.isPopped);
        Assert.True(bubble.bubbleOk.activeSelf);
        Assert.Equal(1, bubble.bubbleOk.transform.localScale.x);
    }
}
