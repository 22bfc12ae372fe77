// Stand-in for the Unity engine's UI (UnityEngine.UI), events (UnityEngine.Events), sound
// (UnityEngine.Audio) and 2D parts, and for TextMesh Pro (TMPro). Plain holders: nothing is drawn and
// sound is only printed. Not Unity's code; only what the game's scripts and UniRx call.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    public class UnityEventBase<TAction> where TAction : Delegate
    {
        protected readonly List<TAction> listeners = new List<TAction>();
        public void AddListener(TAction call) { listeners.Add(call); }
        public void RemoveListener(TAction call) { listeners.Remove(call); }
    }

    public class UnityEvent : UnityEventBase<UnityAction>
    {
        public void Invoke() { listeners.ToArray().ForEach(l => l()); }
    }

    public class UnityEvent<T0> : UnityEventBase<UnityAction<T0>>
    {
        public void Invoke(T0 arg0) { listeners.ToArray().ForEach(l => l(arg0)); }
    }

    /// <summary>
    /// These two-, three- and four-argument events have no Invoke here, unlike Unity's, so
    /// listeners added to them are never called.
    /// </summary>
    public class UnityEvent<T0, T1> : UnityEventBase<UnityAction<T0, T1>> { }
    public class UnityEvent<T0, T1, T2> : UnityEventBase<UnityAction<T0, T1, T2>> { }
    public class UnityEvent<T0, T1, T2, T3> : UnityEventBase<UnityAction<T0, T1, T2, T3>> { }

    static class ArrayExtensions
    {
        public static void ForEach<T>(this T[] items, Action<T> action) { Array.ForEach(items, action); }
    }
}

namespace UnityEngine
{
    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip) { Debug.Log("Sound: " + (clip == null ? "none" : clip.name)); }
    }

    public class SpriteRenderer : Component { public Sprite sprite; }

    public class Animator : Behaviour
    {
        public void Play(string stateName) { Debug.Log("Animation: " + stateName); }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 force;
        public float torque;
        public void AddForce(Vector2 force) { this.force = this.force + force; }
        public void AddTorque(float torque) { this.torque += torque; }
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        public bool SetFloat(string name, float value) { Debug.Log("Mixer: " + name + " = " + value); return true; }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour { public Color color = Color.white; }

    public class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic { public string text = ""; }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Selectable : UIBehaviour { public bool interactable = true; }

    public class Button : Selectable { public UnityEvent onClick = new UnityEvent(); }

    public class Toggle : Selectable
    {
        bool on = true;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        public bool isOn
        {
            get { return on; }
            set { if (on != value) { on = value; onValueChanged.Invoke(value); } }
        }
    }

    public class Slider : Selectable
    {
        /// <summary>
        /// Slider.value is a plain field in this stub, so setting it neither clamps to maxValue nor
        /// raises onValueChanged, unlike Unity's value property, which does both.
        /// </summary>
        public float value;
        public float maxValue = 1f;
        public RectTransform fillRect;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();
    }

    public class Scrollbar : Selectable
    {
        public float value;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();
    }

    public class ScrollRect : UIBehaviour
    {
        public Vector2 normalizedPosition;
        public UnityEvent<Vector2> onValueChanged = new UnityEvent<Vector2>();
    }

    public class InputField : Selectable
    {
        string value = "";
        public UnityEvent<string> onValueChanged = new UnityEvent<string>();
        public UnityEvent<string> onEndEdit = new UnityEvent<string>();

        public string text
        {
            get { return value; }
            set { this.value = value ?? ""; onValueChanged.Invoke(this.value); }
        }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.MaskableGraphic { public string text = ""; }
}
