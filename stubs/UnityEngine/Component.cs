// A stand-in for the Unity engine, not the engine: only what the game's scripts call.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name => gameObject.name;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    /// <summary>
    /// Position and scale only: nothing here rotates.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        private readonly List<Transform> _children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent { get; private set; }

        internal string Path => parent == null ? name : parent.Path + "/" + name;

        private Vector3 Position => parent == null ? localPosition : parent.Position + Vector3.Scale(parent.LossyScale, localPosition);

        private Vector3 LossyScale => parent == null ? localScale : Vector3.Scale(parent.LossyScale, localScale);

        /// <summary>
        /// Keeps the world position.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            SetParent(newParent, true);
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 position = Position;
            Detach();
            parent = newParent;
            newParent._children.Add(this);
            if (worldPositionStays)
            {
                Vector3 origin = newParent.Position;
                Vector3 scale = newParent.LossyScale;
                localPosition = new Vector3((position.x - origin.x) / scale.x, (position.y - origin.y) / scale.y, (position.z - origin.z) / scale.z);
            }
        }

        public IEnumerator GetEnumerator()
        {
            return _children.ToArray().GetEnumerator();
        }

        internal void Detach()
        {
            if (parent != null)
                parent._children.Remove(this);
            parent = null;
        }
    }

    public class MonoBehaviour : Component
    {
        /// <summary>
        /// Each running coroutine with the frame it was started in: it resumes from the next one.
        /// </summary>
        private readonly Dictionary<IEnumerator, int> _coroutines = new Dictionary<IEnumerator, int>();

        internal bool Started;

        /// <summary>
        /// Runs the routine to its first yield at once; each yield resumes in the next frame.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            _coroutines[routine] = Time.frameCount;
            Resume(routine);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            _coroutines.Remove(routine);
        }

        internal void ResumeCoroutines()
        {
            foreach (KeyValuePair<IEnumerator, int> coroutine in new List<KeyValuePair<IEnumerator, int>>(_coroutines))
            {
                if (coroutine.Value < Time.frameCount && _coroutines.ContainsKey(coroutine.Key))
                    Resume(coroutine.Key);
            }
        }

        /// <summary>
        /// Calls the script's own Awake, Start or Update, where it has one.
        /// </summary>
        internal void SendMessage(string methodName)
        {
            GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
        }

        private void Resume(IEnumerator routine)
        {
            if (!routine.MoveNext())
                _coroutines.Remove(routine);
        }
    }

    public class Camera : Component
    {
        public TransparencySortMode transparencySortMode;
    }

    public enum TransparencySortMode
    {
        Default,
        Perspective,
        Orthographic
    }
}
