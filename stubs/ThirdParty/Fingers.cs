// Small working replacement of the Fingers gesture library (DigitalRubyShared): FingersScript reads the
// engine's pointer each frame and updates its swipe gestures. Own code, written from the callers.
using System.Collections.Generic;
using UnityEngine;

namespace DigitalRubyShared
{
    public enum GestureRecognizerState { Possible, Executing, Ended }

    public enum SwipeGestureRecognizerDirection { Any }

    public delegate void GestureRecognizerStateUpdatedDelegate(GestureRecognizer gesture);

    public class GestureRecognizer
    {
        public GestureRecognizerState State { get; protected set; }
        public float FocusX { get; protected set; }
        public float FocusY { get; protected set; }
        public event GestureRecognizerStateUpdatedDelegate StateUpdated;

        internal virtual void Update(Vector2 pointer, bool down) { }

        protected void RaiseStateUpdated() { if (StateUpdated != null) StateUpdated(this); }
    }

    /// <summary>Ends when a touch has moved far enough, mostly along one axis, and lifts.</summary>
    public class SwipeGestureRecognizer : GestureRecognizer
    {
        public SwipeGestureRecognizerDirection Direction;
        /// <summary>How many times longer the main axis of the move must be than the other.</summary>
        public float DirectionThreshold = 1.5f;
        /// <summary>Pointer units a swipe must cover.</summary>
        public float MinimumDistanceUnits = 50;
        public float StartFocusX { get; private set; }
        public float StartFocusY { get; private set; }

        internal override void Update(Vector2 pointer, bool down)
        {
            if (down && State != GestureRecognizerState.Executing)
            {
                State = GestureRecognizerState.Executing;
                StartFocusX = pointer.x;
                StartFocusY = pointer.y;
            }
            if (State != GestureRecognizerState.Executing) return;
            FocusX = pointer.x;
            FocusY = pointer.y;
            if (down) return;
            float dx = Mathf.Abs(FocusX - StartFocusX), dy = Mathf.Abs(FocusY - StartFocusY);
            bool swiped = Mathf.Max(dx, dy) >= MinimumDistanceUnits && Mathf.Max(dx, dy) >= DirectionThreshold * Mathf.Min(dx, dy);
            State = swiped ? GestureRecognizerState.Ended : GestureRecognizerState.Possible;
            if (swiped) RaiseStateUpdated();
            State = GestureRecognizerState.Possible;
        }
    }

    public class FingersScript : MonoBehaviour
    {
        public static FingersScript Instance { get; private set; }
        private readonly List<GestureRecognizer> gestures = new List<GestureRecognizer>();

        private void Awake() { Instance = this; }

        public bool AddGesture(GestureRecognizer gesture)
        {
            if (gestures.Contains(gesture)) return false;
            gestures.Add(gesture);
            return true;
        }

        private void Update()
        {
            foreach (GestureRecognizer g in gestures.ToArray()) g.Update(Input.mousePosition, Input.GetMouseButton(0));
        }
    }
}
