// Stand-in for Unity's UI Toolkit (a view read from UXML) and scene loading: nothing is drawn or loaded.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace UnityEngine.UIElements
{
    public delegate void EventCallback<in T>(T evt);

    public class ClickEvent
    {
    }

    public class VisualElement
    {
        public string name;
        readonly List<VisualElement> children = new List<VisualElement>();
        readonly List<object> callbacks = new List<object>();

        /// <summary>
        /// The first element of that name in this tree.
        /// </summary>
        public VisualElement Q(string name)
        {
            return this.name == name ? this : children.Select(c => c.Q(name)).FirstOrDefault(e => e != null);
        }

        public void RegisterCallback<T>(EventCallback<T> callback)
        {
            callbacks.Add(callback);
        }

        /// <summary>
        /// Hands the event to the callbacks registered for its type.
        /// </summary>
        public void SendEvent<T>(T evt)
        {
            foreach (var callback in callbacks.OfType<EventCallback<T>>().ToArray())
            {
                callback(evt);
            }
        }

        internal static VisualElement From(XElement element)
        {
            var visual = element.Name.LocalName == "Button" ? new Button() : new VisualElement();
            visual.name = (string)element.Attribute("name");
            visual.children.AddRange(element.Elements().Select(From));
            return visual;
        }
    }

    public class Button : VisualElement
    {
    }

    /// <summary>
    /// A view read from a UXML file.
    /// </summary>
    public class VisualTreeAsset
    {
        readonly XElement root;

        public VisualTreeAsset(string uxmlPath)
        {
            root = XElement.Load(uxmlPath);
        }

        public VisualElement CloneTree() => VisualElement.From(root);
    }

    public class UIDocument : Component
    {
        VisualElement root;
        public VisualTreeAsset visualTreeAsset;

        public VisualElement rootVisualElement => root ??= visualTreeAsset.CloneTree();
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// The name of the scene last asked for.
        /// </summary>
        public static string loadedScene { get; private set; }

        public static void LoadScene(string sceneName)
        {
            loadedScene = sceneName;
            Debug.Log($"Loading scene {sceneName}");
        }
    }
}
