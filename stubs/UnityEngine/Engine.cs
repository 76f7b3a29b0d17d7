// A stand-in for the Unity engine, not the engine: the host's side, which runs the frames and
// presses the keys, and the input and time that the scripts read.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Engine
    {
        private static readonly List<Component> _components = new List<Component>();
        private static readonly List<Object> _destroyed = new List<Object>();
        private static readonly HashSet<KeyCode> _pressed = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();

        /// <summary>
        /// The key is down in the next frame. KeyCode.None stands for any key that has no code.
        /// </summary>
        public static void Press(KeyCode key)
        {
            _pressed.Add(key);
        }

        /// <summary>
        /// Runs one frame: Start of new scripts, Update, coroutines, animators, then the destroys.
        /// </summary>
        public static void RunFrame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.frameCount++;
            KeysDown.Clear();
            KeysDown.UnionWith(_pressed);
            _pressed.Clear();
            foreach (MonoBehaviour script in Running<MonoBehaviour>())
            {
                if (!script.Started)
                {
                    script.Started = true;
                    script.SendMessage("Start");
                }
            }
            foreach (MonoBehaviour script in Running<MonoBehaviour>())
            {
                if (script.Started)
                    script.SendMessage("Update");
            }
            foreach (MonoBehaviour script in Running<MonoBehaviour>())
                script.ResumeCoroutines();
            foreach (Animator animator in Running<Animator>())
                animator.Step(deltaTime);
            foreach (Object obj in _destroyed)
                Remove(obj);
            _destroyed.Clear();
            _components.RemoveAll(component => component.Destroyed);
        }

        /// <summary>
        /// Destroys every object, as loading a new scene would.
        /// </summary>
        public static void Reset()
        {
            foreach (Component component in _components)
            {
                component.Destroyed = true;
                component.gameObject.Destroyed = true;
            }
            _components.Clear();
            _destroyed.Clear();
            _pressed.Clear();
            KeysDown.Clear();
        }

        internal static void Wake(Component component)
        {
            _components.Add(component);
            if (component is MonoBehaviour script && component.gameObject.activeInHierarchy)
                script.SendMessage("Awake");
        }

        internal static void DestroyAtEndOfFrame(Object obj)
        {
            _destroyed.Add(obj);
        }

        private static List<T> Running<T>() where T : Component
        {
            List<T> running = new List<T>();
            foreach (Component component in _components)
            {
                if (component is T match && !component.Destroyed && component.gameObject.activeInHierarchy)
                    running.Add(match);
            }
            return running;
        }

        private static void Remove(Object obj)
        {
            obj.Destroyed = true;
            if (obj is Component component)
            {
                component.gameObject.Components.Remove(component);
                return;
            }
            GameObject gameObject = (GameObject)obj;
            gameObject.transform.Detach();
            foreach (Component attached in gameObject.Components)
                attached.Destroyed = true;
            foreach (Transform child in gameObject.transform)
                Remove(child.gameObject);
        }
    }

    public static class Input
    {
        public static bool anyKeyDown => Engine.KeysDown.Count > 0;

        public static bool GetKeyDown(KeyCode key)
        {
            return Engine.KeysDown.Contains(key);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }

        public static int frameCount { get; internal set; }
    }

    /// <summary>
    /// The keys that the scripts name; None is any other key.
    /// </summary>
    public enum KeyCode
    {
        None,
        A,
        C,
        D,
        J,
        K,
        L,
        S,
        JoystickButton6,
        Joystick1Button0,
        Joystick1Button1,
        Joystick1Button2,
        Joystick2Button0,
        Joystick2Button1,
        Joystick2Button2
    }
}
