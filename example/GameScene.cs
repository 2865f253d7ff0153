using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UIElements;

/// <summary>
/// Does Unity's part for the game: builds its scene in code, sets the serialized fields as a scene
/// load would, and runs frames.
/// </summary>
public class GameScene
{
    public const float Step = 0.02f;
    const int PopLayer = 8;

    public BubbleBoardController board;
    public BoardComboController combo;
    public List<BubbleController> bubbles = new List<BubbleController>();
    public UIDocument credits;

    /// <summary>
    /// An empty scene with a camera, a board of 4 columns x 3 rows of bubbles, the kill zone and the
    /// credits screen. Nothing has run yet.
    /// </summary>
    public static GameScene Build()
    {
        Engine.NewScene();
        var scene = new GameScene();
        var camera = new GameObject("Main Camera").AddComponent<Camera>();
        camera.orthographicSize = 8;
        camera.transform.position = new Vector3(0, 0, -10);

        var board = new GameObject("Board");
        scene.board = board.AddComponent<BubbleBoardController>();
        Set(scene.board, "falling_speed", 1);
        scene.combo = board.AddComponent<BoardComboController>();
        Set(scene.combo, "bubbleBoard", scene.board);
        for (int row = 0; row < 3; row++)
        {
            for (int column = 0; column < 4; column++)
            {
                scene.bubbles.Add(BuildBubble(board.transform, $"Bubble {scene.bubbles.Count + 1}", new Vector3(column * 2 - 3, row * 2 + 2, 0)));
            }
        }

        var killZone = Child(null, "KillZone", new Vector3(0, -7, 0));
        Box(killZone, new Vector2(20, 1), default, true);
        killZone.AddComponent<KillZone>();

        var credits = new GameObject("Credits");
        scene.credits = credits.AddComponent<UIDocument>();
        scene.credits.visualTreeAsset = new VisualTreeAsset(Path.Combine(AppContext.BaseDirectory, "Credits.uxml"));
        Set(credits.AddComponent<CreditsEvents>(), "uiDocument", scene.credits);
        return scene;
    }

    /// <summary>
    /// A new scene after its first frame, in which Awake and Start run.
    /// </summary>
    public static GameScene Started()
    {
        var scene = Build();
        Engine.Frame(0);
        return scene;
    }

    static BubbleController BuildBubble(Transform board, string name, Vector3 position)
    {
        var gameObject = Child(board, name, position);
        Box(gameObject, new Vector2(1.5f, 1.5f), default, false);
        var bubble = gameObject.AddComponent<BubbleController>();
        bubble.bubbleAnimator = gameObject.AddComponent<BubbleAnimator>();
        bubble.BubbleSound = gameObject.AddComponent<BubbleSoundController>();
        Set(bubble.BubbleSound, "popSound", gameObject.AddComponent<AudioSource>());
        bubble.ComboActivator = gameObject.AddComponent<BubbleComboActivator>();
        bubble.popLayer = new LayerMask { value = 1 << PopLayer };

        bubble.bubbleOk = Child(gameObject.transform, "bubbleOk", position);
        var image = bubble.bubbleOk.AddComponent<BubbleImageController>();
        foreach (var field in new[] { "bubbleBlankImage", "bubbleOneImage", "bubbleTwoImage", "bubbleThreeImage" })
        {
            var sprite = Child(bubble.bubbleOk.transform, field, position);
            sprite.AddComponent<SpriteRenderer>();
            Set(image, field, sprite);
        }
        bubble.bubbleBad = Child(gameObject.transform, "bubbleBad", position);

        Projectile(bubble, "comboAnimatorHorizontal", new Vector2(8, 0.5f), default);
        Projectile(bubble, "comboAnimatorUpRight", new Vector2(1, 1), new Vector2(2, 2));
        Projectile(bubble, "comboAnimatorUpLeft", new Vector2(1, 1), new Vector2(-2, 2));
        return bubble;
    }

    /// <summary>
    /// An inactive projectile with a pop-layer trigger and a 0.5 s ColliderProjectiles clip that ends
    /// in AnimationEnd.
    /// </summary>
    static void Projectile(BubbleController bubble, string field, Vector2 size, Vector2 offset)
    {
        var projectile = Child(bubble.transform, $"{bubble.name} {field}", bubble.transform.position);
        projectile.layer = PopLayer;
        Box(projectile, size, offset, true);
        var animator = projectile.AddComponent<Animator>();
        animator.AddClip("ColliderProjectiles", 0.5f, "AnimationEnd");
        projectile.AddComponent<ComboAnimation>();
        projectile.SetActive(false);
        Set(bubble.ComboActivator, field, animator);
    }

    static GameObject Child(Transform parent, string name, Vector3 position)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent);
        child.transform.position = position;
        return child;
    }

    static void Box(GameObject gameObject, Vector2 size, Vector2 offset, bool isTrigger)
    {
        var box = gameObject.AddComponent<Collider2D>();
        box.size = size;
        box.offset = offset;
        box.isTrigger = isTrigger;
    }

    static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    /// <summary>
    /// Runs frames of Step seconds for this long.
    /// </summary>
    public static void Wait(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds / Step); i++)
        {
            Engine.Frame(Step);
        }
    }

    public static Vector2 ScreenPoint(Component component)
    {
        return Camera.main.WorldToScreenPoint(component.transform.position);
    }

    /// <summary>
    /// A touch that begins at this screen point, for one frame.
    /// </summary>
    public static void Tap(Vector2 screenPoint)
    {
        Engine.Tap(screenPoint);
        Engine.Frame(Step);
    }

    /// <summary>
    /// A mouse press at this screen point, for one frame.
    /// </summary>
    public static void Click(Vector2 screenPoint)
    {
        Engine.Click(screenPoint);
        Engine.Frame(Step);
    }

    /// <summary>
    /// A click on the credits screen's ReturnButton.
    /// </summary>
    public void Return()
    {
        credits.rootVisualElement.Q("ReturnButton").SendEvent(new ClickEvent());
    }
}
