// A stand-in for the Unity engine, not the engine: only what the game's scripts call.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Base of all that the engine owns. A destroyed object compares equal to null.
    /// </summary>
    public class Object
    {
        internal bool Destroyed;

        public virtual string name { get; set; }

        public static bool operator ==(Object a, Object b)
        {
            return IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return base.Equals(other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Copies the object with its components, public field values and children. References to
        /// objects inside the original point into the copy; the others stay. Then each copied
        /// component is woken.
        /// </summary>
        public static GameObject Instantiate(GameObject original)
        {
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
            List<Component> components = new List<Component>();
            GameObject copy = CopyTree(original, copies, components);
            foreach (KeyValuePair<Object, Object> pair in copies)
            {
                if (pair.Key is Component)
                    CopyFields(pair.Key, pair.Value, copies);
            }
            foreach (Component component in components)
                Engine.Wake(component);
            return copy;
        }

        /// <summary>
        /// Takes effect at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            Engine.DestroyAtEndOfFrame(obj);
        }

        /// <summary>
        /// No scene is ever loaded here, so there is nothing to survive.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }

        internal static Object Clone(Object original)
        {
            Object copy = (Object)Activator.CreateInstance(original.GetType());
            CopyFields(original, copy, new Dictionary<Object, Object>());
            return copy;
        }

        private static bool IsNull(Object obj)
        {
            return ReferenceEquals(obj, null) || obj.Destroyed;
        }

        private static GameObject CopyTree(GameObject original, Dictionary<Object, Object> copies, List<Component> components)
        {
            GameObject copy = new GameObject(original.name);
            copy.ActiveSelf = original.activeSelf;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localScale = original.transform.localScale;
            copies[original] = copy;
            copies[original.transform] = copy.transform;
            foreach (Component component in original.Components)
            {
                Component componentCopy = (Component)Activator.CreateInstance(component.GetType());
                componentCopy.gameObject = copy;
                copy.Components.Add(componentCopy);
                copies[component] = componentCopy;
                components.Add(componentCopy);
                if (component is Animator animator)
                    ((Animator)componentCopy).CopyStates(animator);
            }
            foreach (Transform child in original.transform)
                CopyTree(child.gameObject, copies, components).transform.SetParent(copy.transform, false);
            return copy;
        }

        private static void CopyFields(Object original, Object copy, Dictionary<Object, Object> copies)
        {
            // Only public instance fields are copied, so a private field marked SerializeField
            // keeps its default in the copy, unlike Unity, which copies it too. A public array or
            // list of plain values also ends up shared with the original rather than copied,
            // unlike Unity, which gives the copy its own.
            foreach (FieldInfo field in original.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                object value = field.GetValue(original);
                if (value is Object[] array)
                {
                    Object[] remapped = (Object[])array.Clone();
                    for (int index = 0; index < array.Length; index++)
                        remapped[index] = Remap(array[index], copies);
                    value = remapped;
                }
                else if (value is Object reference)
                {
                    value = Remap(reference, copies);
                }
                field.SetValue(copy, value);
            }
        }

        private static Object Remap(Object reference, Dictionary<Object, Object> copies)
        {
            return !ReferenceEquals(reference, null) && copies.TryGetValue(reference, out Object copy) ? copy : reference;
        }
    }
}
