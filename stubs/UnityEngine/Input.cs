// Stand-in for the Unity engine: the legacy Input class and the Input System's InputAction. The
// start sets what the player does through the hooks marked as such.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { F1, F2, F3, F4, F5 }

    public static class Input
    {
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();

        /// <summary>The pointer in pixels; the start sets it.</summary>
        public static Vector3 mousePosition { get; set; } = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);

        /// <summary>True during the one frame after the key was pressed.</summary>
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        /// <summary>Stand-in hook: presses the key for the next frame.</summary>
        public static void PressKey(KeyCode key) => pressed.Add(key);

        internal static void BeginFrame()
        {
            down.Clear();
            down.UnionWith(pressed);
            pressed.Clear();
        }
    }
}

namespace UnityEngine.InputSystem
{
    public class InputAction
    {
        Vector2 value;
        public string name { get; }
        public bool enabled { get; private set; }
        public event Action<CallbackContext> started, canceled;

        public InputAction(string name = null) => this.name = name;

        public void Enable() => enabled = true;
        public void Disable() => enabled = false;

        /// <summary>A disabled action reads zero.</summary>
        public T ReadValue<T>() where T : struct => enabled && value is T v ? v : default;

        /// <summary>Stand-in hook: the control's value, held until set again.</summary>
        public void Set(Vector2 v) => value = v;

        /// <summary>Stand-in hook: the button goes down.</summary>
        public void Press()
        {
            if (enabled) started?.Invoke(new CallbackContext { action = this });
        }

        /// <summary>Stand-in hook: the button comes up.</summary>
        public void Release()
        {
            if (enabled) canceled?.Invoke(new CallbackContext { action = this });
        }

        public struct CallbackContext
        {
            public InputAction action;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        static int active = -1, pending = -1;

        /// <summary>Stand-in hook: the build list, from index to the action that builds the scene.</summary>
        public static readonly List<Action> buildList = new List<Action>();

        public static Scene GetActiveScene() => new Scene { buildIndex = active };

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void LoadScene(int sceneBuildIndex) => pending = sceneBuildIndex;

        internal static void Apply()
        {
            if (pending < 0) return;
            active = pending;
            pending = -1;
            Engine.Load(buildList[active]);
            Debug.Log($"Loaded scene {active}");
        }
    }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public Vector3 destination;
        public float speed = 3.5f;

        /// <summary>Walks on the horizontal plane toward the destination, landing exactly on it.</summary>
        internal void Advance()
        {
            var p = transform.position;
            var to = new Vector3(destination.x, p.y, destination.z) - p;
            float step = speed * Time.deltaTime;
            transform.position = to.magnitude <= step ? new Vector3(destination.x, p.y, destination.z) : p + to.normalized * step;
        }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text;
    }

    public class TMP_Dropdown : UnityEngine.Behaviour
    {
        public int value;
    }
}
