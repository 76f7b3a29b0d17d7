// A stand-in for the Unity engine, not the engine: only what the game's scripts call.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A plain animator controller: states that the scene code adds, one integer parameter that
    /// picks the state by index and one trigger that goes there. A state either loops or goes to
    /// its next state when it ends.
    /// </summary>
    public class Animator : Component
    {
        private class State
        {
            public string Name;
            public float Length;
            public string Next;
            public StateMachineBehaviour[] Behaviours;
        }

        private readonly List<State> _states = new List<State>();
        private State _current;
        private State _played;
        private float _playedTime;
        private float _time;
        private int _stateIndex;
        private bool _triggered;

        public float speed = 1.0f;

        /// <summary>
        /// Adds a state of the given length in seconds that goes to next when it ends, or loops
        /// when next is null. The first state is the one the animator starts in.
        /// </summary>
        public void AddState(string name, float length, string next, params StateMachineBehaviour[] behaviours)
        {
            _states.Add(new State { Name = name, Length = length, Next = next, Behaviours = behaviours });
        }

        /// <summary>
        /// The controllers here have one integer, the index of the state that the trigger goes to.
        /// </summary>
        public void SetInteger(string name, int value)
        {
            _stateIndex = value;
        }

        public void SetTrigger(string name)
        {
            _triggered = true;
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            _played = _states.Find(state => state.Name == stateName);
            _playedTime = normalizedTime;
        }

        public T[] GetBehaviours<T>() where T : StateMachineBehaviour
        {
            List<T> found = new List<T>();
            foreach (State state in _states)
            {
                foreach (StateMachineBehaviour behaviour in state.Behaviours)
                {
                    if (behaviour is T match)
                        found.Add(match);
                }
            }
            return found.ToArray();
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { normalizedTime = _time, shortNameHash = StringToHash(_current.Name) };
        }

        public static int StringToHash(string name)
        {
            int hash = 17;
            foreach (char character in name)
                hash = unchecked(hash * 31 + character);
            return hash;
        }

        internal void CopyStates(Animator original)
        {
            foreach (State state in original._states)
                AddState(state.Name, state.Length, state.Next, Array.ConvertAll(state.Behaviours, behaviour => (StateMachineBehaviour)Clone(behaviour)));
        }

        internal void Step(float deltaTime)
        {
            if (_current == null)
                Enter(_states[0]);
            if (_triggered)
                Enter(_states[_stateIndex]);
            _triggered = false;
            if (_played != null)
            {
                Enter(_played);
                _time = _playedTime;
                _played = null;
            }
            _time += deltaTime * speed / _current.Length;
            foreach (StateMachineBehaviour behaviour in _current.Behaviours)
                behaviour.OnStateUpdate(this, GetCurrentAnimatorStateInfo(0), 0);
            if (_time >= 1 && _current.Next != null)
                Enter(_states.Find(state => state.Name == _current.Next));
        }

        /// <summary>
        /// The renderer's stand-in: there is no art, so it prints each state entered.
        /// </summary>
        private void Enter(State state)
        {
            if (state == _current)
                return;
            if (_current != null)
            {
                foreach (StateMachineBehaviour behaviour in _current.Behaviours)
                    behaviour.OnStateExit(this, GetCurrentAnimatorStateInfo(0), 0);
            }
            _current = state;
            _time = 0;
            Console.WriteLine(transform.Path + ": " + state.Name);
            foreach (StateMachineBehaviour behaviour in state.Behaviours)
                behaviour.OnStateEnter(this, GetCurrentAnimatorStateInfo(0), 0);
        }
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime;
        public int shortNameHash;
    }

    public class StateMachineBehaviour : Object
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }
}
