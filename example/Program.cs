// The example host: builds the game scene, runs its first frame, then reads commands from standard input.
using System;
using System.Globalization;
using UnityEngine;

// Started builds the scene and runs its first frame, so every Awake and Start has run before the
// first command is read.
var scene = GameScene.Started();
string line;
while ((line = Console.ReadLine()) != null)
{
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    // The invariant culture makes "0.5" read as a half in any locale; a word that is not a number
    // makes float.Parse throw, and nothing here catches it.
    float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
    // A blank or all-space line splits into no words, so it reaches the default help text.
    switch (words.Length > 0 ? words[0] : "")
    {
        case "show":
            foreach (var bubble in scene.bubbles)
            {
                // The printed tap point is this bubble's centre on screen, ready to pass to tap or
                // click.
                var screen = GameScene.ScreenPoint(bubble);
                Console.WriteLine($"{bubble.name}: {bubble.currentBubbleType}, popped {bubble.isPopped}, at {bubble.transform.position}, tap {screen.x:0} {screen.y:0}");
            }
            break;
        // A wrong count of words, such as "wait" alone, matches no case and also gets the help
        // text.
        case "wait" when words.Length == 2:
            GameScene.Wait(Number(1));
            break;
        case "tap" when words.Length == 3:
            GameScene.Tap(new Vector2(Number(1), Number(2)));
            break;
        case "click" when words.Length == 3:
            GameScene.Click(new Vector2(Number(1), Number(2)));
            break;
        case "return":
            scene.Return();
            break;
        default:
            Console.WriteLine("Commands: show | wait S | tap X Y | click X Y | return");
            break;
    }
}
