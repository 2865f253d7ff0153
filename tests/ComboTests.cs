/*
 * Drives combo detection by forcing a bubble's type and popping it, recording each completed
 * pattern by name and each failure as "failed". The constructor blanks every bubble first, so only
 * the pops a test makes can form a combo. Tests then advance time with GameScene.Wait to check
 * what follows the completing pop: extra pops near a bubble, projectiles and a staged clear of the
 * board.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;
using static BubbleController.BubbleType;

public class ComboTests
{
    /// <summary>
    /// xUnit creates a new instance for each test, so every test gets its own started scene and
    /// result list.
    /// </summary>
    readonly GameScene scene = GameScene.Started();
    readonly List<string> results = new List<string>();

    public ComboTests()
    {
        scene.bubbles.ForEach(b => b.currentBubbleType = BLANK);
        scene.combo.comboCompleted += pattern => results.Add(pattern.ToString());
        scene.combo.comboFailed += () => results.Add("failed");
    }

    /// <summary>
    /// The type is set before PopBubble so the pop happens with that type.
    /// </summary>
    void Pop(int index, BubbleController.BubbleType type)
    {
        scene.bubbles[index].currentBubbleType = type;
        scene.bubbles[index].PopBubble();
    }

    Animator[] Projectiles(int index) => scene.bubbles[index].gameObject.GetComponentsInChildren<Animator>();

    [Fact]
    public void OneThenOnePopsABubbleNearTheSecond()
    {
        Pop(0, ONE);
        Pop(11, ONE);

        Assert.Equal(new[] { "ONE_ONE" }, results);
        var popped = scene.bubbles.Where(b => b.isPopped).Except(new[] { scene.bubbles[0], scene.bubbles[11] }).Single();
        Assert.InRange(Vector3.Distance(popped.transform.position, scene.bubbles[11].transform.position), 0, 4);
    }

    [Fact]
    public void OneThenOneWithEveryOtherBubblePoppedEndsTheCombo()
    {
        scene.bubbles.Where((b, i) => i != 0 && i != 11).ToList().ForEach(b => b.PopBubble());
        Pop(0, ONE);

        // Wait returns false if the pop has not finished within 2000 ms, so a pop that never
        // returns fails the test instead of stalling it.
        Assert.True(Task.Run(() => Pop(11, ONE)).Wait(2000));
        Assert.Equal(new[] { "ONE_ONE" }, results);
    }

    [Fact]
    public void OneThenThreeFiresThreeProjectilesAndCutsTheStretchedPop()
    {
        Pop(0, ONE);
        // A full second after the ONE pop, bubble 0's pop image is still shown while a follow-up
        // is possible.
        GameScene.Wait(1);
        Assert.True(scene.bubbles[0].bubbleOk.activeSelf);

        Pop(1, THREE);
        Assert.Equal(new[] { "ONE_THREE" }, results);
        Assert.Equal(3, Projectiles(1).Count(a => a.state == "ColliderProjectiles"));

        // 0.3 s after the THREE, bubble 0's image is gone and bubbles 4 and 6 are popped. By 0.6 s
        // no projectile remains under bubble 1.
        GameScene.Wait(0.3f);
        Assert.False(scene.bubbles[0].bubbleOk.activeSelf);
        Assert.True(scene.bubbles[4].isPopped && scene.bubbles[6].isPopped);

        GameScene.Wait(0.3f);
        Assert.Empty(Projectiles(1));
    }

    [Fact]
    public void OneThenTwoCompletesWhenTheWindowEndsAndFiresAcrossTheRow()
    {
        Pop(0, ONE);
        Pop(1, TWO);
        // Nothing is reported 1.9 s after the TWO, but ONE_TWO is reported by 2.2 s, so this
        // pattern completes only when its window runs out.
        GameScene.Wait(1.9f);
        Assert.Empty(results);

        GameScene.Wait(0.3f);
        Assert.Equal(new[] { "ONE_TWO" }, results);
        Assert.True(scene.bubbles[3].isPopped);
        // Bubble 3 popped and bubble 6 untouched shows the projectiles reach only part of the
        // board.
        Assert.False(scene.bubbles[6].isPopped);
    }

    [Fact]
    public void OneTwoThreeClearsTheBoardNearestFirst()
    {
        Pop(0, ONE);
        Pop(1, TWO);
        Pop(2, THREE);
        Assert.Equal(new[] { "ONE_TWO_THREE" }, results);

        // At 0.3 s bubble 3 is popped but bubble 8 is not. At 0.7 s every bubble is.
        GameScene.Wait(0.3f);
        Assert.True(scene.bubbles[3].isPopped);
        Assert.False(scene.bubbles[8].isPopped);

        GameScene.Wait(0.4f);
        Assert.All(scene.bubbles, b => Assert.True(b.isPopped));
    }

    [Fact]
    public void ABlankPopAnotherSequenceOrALoneOneFailsTheCombo()
    {
        Pop(0, ONE);
        Pop(1, BLANK);
        Pop(2, ONE);
        Pop(3, TWO);
        Pop(4, ONE);
        Pop(11, ONE);
        // The 2.1 s wait lets any open window run out. Exactly three failures and no completed
        // pattern must then be recorded.
        GameScene.Wait(2.1f);

        Assert.Equal(new[] { "failed", "failed", "failed" }, results);
    }
}
