// Stand-in for UniRx (reactive extensions for Unity): UniRx.Triggers, the mouse messages of a
// GameObject as observables.
extern alias rx;

using System;
using UnityEngine;
using Unit = rx::System.Reactive.Unit;

namespace UniRx.Triggers
{
    /// <summary>
    /// Added once per GameObject; the engine sends it the mouse messages like any MonoBehaviour.
    /// </summary>
    public class ObservableMouseTrigger : MonoBehaviour
    {
        /// <summary>
        /// Only these three messages can be observed, and the streams are never completed when the
        /// GameObject is destroyed, unlike UniRx, whose trigger also offers drag and up and
        /// completes on destroy.
        /// </summary>
        private Broadcast<Unit> mouseDown;
        private Broadcast<Unit> mouseEnter;
        private Broadcast<Unit> mouseExit;

        internal IObservable<Unit> MouseDown => mouseDown ??= new Broadcast<Unit>();

        internal IObservable<Unit> MouseEnter => mouseEnter ??= new Broadcast<Unit>();

        internal IObservable<Unit> MouseExit => mouseExit ??= new Broadcast<Unit>();

        private void OnMouseDown()
        {
            mouseDown?.Publish(Unit.Default);
        }

        private void OnMouseEnter()
        {
            mouseEnter?.Publish(Unit.Default);
        }

        private void OnMouseExit()
        {
            mouseExit?.Publish(Unit.Default);
        }
    }

    public static class ObservableTriggerExtensions
    {
        public static IObservable<Unit> OnMouseDownAsObservable(this Component component)
        {
            return GetTrigger(component).MouseDown;
        }

        public static IObservable<Unit> OnMouseEnterAsObservable(this Component component)
        {
            return GetTrigger(component).MouseEnter;
        }

        public static IObservable<Unit> OnMouseExitAsObservable(this Component component)
        {
            return GetTrigger(component).MouseExit;
        }

        private static ObservableMouseTrigger GetTrigger(Component component)
        {
            var trigger = component.GetComponent<ObservableMouseTrigger>();
            if (trigger == null)
            {
                trigger = component.gameObject.AddComponent<ObservableMouseTrigger>();
            }
            return trigger;
        }
    }
}
