// Stand-in for Unity's Animation and Animator: no curves are sampled; the player gives each clip or state a length
// and what it leaves behind when it ends (and a clip what it does when it starts).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Legacy animation: Play(name) starts a clip the player added, running its start action on the object;
    /// when the clip ends its end action runs. Playing another clip cuts the current one short; playing the
    /// running clip again does not restart it.
    /// </summary>
    public class Animation : Behaviour
    {
        internal List<Clip> clips = new List<Clip>();
        internal string playing;
        internal int plays;

        /// <summary>
        /// For the player: a clip of that length whose start runs atStart and whose end runs atEnd on this object
        /// (either may be null).
        /// </summary>
        public void AddClip(string name, float length, Action<GameObject> atEnd, Action<GameObject> atStart = null)
        {
            clips.Add(new Clip(name, length, atEnd, atStart));
        }

        public bool Play(string animation)
        {
            Clip clip = clips.Find(c => c.name == animation);
            if (clip == null)
            {
                Debug.LogWarning("The AnimationClip '" + animation + "' used by the Animation component '" + name + "' could not be found.");
                return false;
            }
            if (playing == animation) return true;
            playing = animation;
            int play = ++plays;
            clip.atStart?.Invoke(gameObject);
            Engine.Schedule(gameObject, clip.length, () =>
            {
                if (plays != play) return;
                playing = null;
                clip.atEnd?.Invoke(gameObject);
            });
            return true;
        }

        internal sealed class Clip
        {
            internal readonly string name;
            internal readonly float length;
            internal readonly Action<GameObject> atEnd, atStart;

            internal Clip(string name, float length, Action<GameObject> atEnd, Action<GameObject> atStart)
            {
                this.name = name;
                this.length = length;
                this.atEnd = atEnd;
                this.atStart = atStart;
            }
        }
    }

    /// <summary>
    /// Records bool parameters. A state the player added for a parameter and value is entered when SetBool
    /// sets that value, and its end action runs after its length. Each frame it sends OnAnimatorMove to the scripts.
    /// </summary>
    public class Animator : Behaviour
    {
        internal List<string> boolNames = new List<string>();
        internal List<bool> boolValues = new List<bool>();
        internal List<State> states = new List<State>();
        internal string current;
        internal int entries;

        /// <summary>For the player: SetBool(parameter, value) leads to this state, whose end runs atEnd on this object.</summary>
        public void AddState(string parameter, bool value, string state, float length, Action<GameObject> atEnd)
        {
            states.Add(new State(parameter, value, state, length, atEnd));
        }

        public void SetBool(string name, bool value)
        {
            int i = boolNames.IndexOf(name);
            if (i < 0)
            {
                boolNames.Add(name);
                boolValues.Add(value);
            }
            else boolValues[i] = value;

            State state = states.Find(s => s.parameter == name && s.value == value);
            if (state == null || current == state.name) return;
            current = state.name;
            int entry = ++entries;
            Engine.Schedule(gameObject, state.length, () =>
            {
                if (entries == entry) state.atEnd?.Invoke(gameObject);
            });
        }

        void Update()
        {
            Engine.Send(gameObject, "OnAnimatorMove");
        }

        internal sealed class State
        {
            internal readonly string parameter;
            internal readonly bool value;
            internal readonly string name;
            internal readonly float length;
            internal readonly Action<GameObject> atEnd;

            internal State(string parameter, bool value, string name, float length, Action<GameObject> atEnd)
            {
                this.parameter = parameter;
                this.value = value;
                this.name = name;
                this.length = length;
                this.atEnd = atEnd;
            }
        }
    }
}
