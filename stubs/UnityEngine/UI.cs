// Stand-in for UnityEngine.UI (Text, Image, Slider, Button), UnityEngine.Events and UnityEngine.AI's
// NavMeshAgent: each keeps the state a screen would show; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveListener(UnityAction call) { listeners.Remove(call); }

        /// <summary>Runs every listener; one that throws is logged, as Unity does, and the rest still run.</summary>
        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
            {
                try { call(); }
                catch (Exception e) { Host.Report("onClick " + call.Method.Name, e); }
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public float fillAmount = 1;
        public Color color = Color.white;
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class Slider : MonoBehaviour
    {
        public float minValue;
        public float maxValue = 1;
        [SerializeField] private float m_Value;
        /// <summary>
        /// Only clamps; Unity's Slider also rounds in whole-numbers mode and raises onValueChanged,
        /// which this stub lacks.
        /// </summary>
        public float value { get { return m_Value; } set { m_Value = Mathf.Clamp(value, minValue, maxValue); } }
    }

    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : Events.UnityEvent { }
        public bool interactable = true;
        [NonSerialized] private ButtonClickedEvent clicked = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return clicked; } }
    }
}

namespace UnityEngine.AI
{
    /// <summary>Walks its object straight toward the destination at its speed; no navigation mesh.</summary>
    public class NavMeshAgent : MonoBehaviour
    {
        public float speed = 3.5f;
        public float stoppingDistance;
        public Vector3 velocity;
        public bool isStopped;
        private Vector3 destination;
        private bool hasDestination;

        public float remainingDistance { get { return hasDestination ? Vector3.Distance(transform.position, destination) : 0; } }

        /// <summary>
        /// Always accepts the target, where Unity's agent returns false when it is not placed on a
        /// NavMesh.
        /// </summary>
        public bool SetDestination(Vector3 target) { destination = target; hasDestination = true; return true; }

        public void Resume() { isStopped = false; }

        private void Update()
        {
            if (!hasDestination || isStopped || remainingDistance <= stoppingDistance) { velocity = Vector3.zero; return; }
            Vector3 next = Vector3.MoveTowards(transform.position, destination, speed * Time.deltaTime);
            velocity = (next - transform.position) / Math.Max(Time.deltaTime, 1e-6f);
            transform.position = next;
        }
    }
}
