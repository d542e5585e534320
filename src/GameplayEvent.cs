/*
 * Wraps seven typed delegate slots behind one named event that fires at most once unless marked
 * repeatable. Initialize attaches the no-op Stopper to every slot, so it must run before either
 * Invoke, which calls a slot directly and would otherwise hit a null delegate on a slot nobody
 * subscribed to. Invoke picks the slot from the serialized delegate type or from its argument, and
 * the AddEvent and RemoveEvent pairs route a handler into a slot either by its exact runtime type
 * or by an explicit type tag. Both Invoke overloads share IsTriggered.
 */
namespace Solitaire
{
    using System;
    using UnityEngine;

    [Serializable]
    public class GameplayEvent
    {
        [SerializeField]
        private String name;

        [Space]
        [SerializeField]
        private DelegatesTypes delegateEventType;

        /// <summary>
        /// Set by every Invoke that passes its gate. For a non-repeatable event it blocks later
        /// calls, and because it is serialized, a true value set in the inspector blocks the first
        /// call as well.
        /// </summary>
        [Space]
        [SerializeField]
        private bool isTriggered;

        /// <summary>
        /// When true, Invoke ignores IsTriggered and fires on every call.
        /// </summary>
        [Space]
        [SerializeField]
        private bool isRepeatable;

        [Space]
        [HideInInspector]
        private VoidDelegate voidEvent;

        [HideInInspector]
        private BoolDelegate boolEvent;

        [HideInInspector]
        private IntDelegate intEvent;

        [HideInInspector]
        private StringDelegate stringEvent;

        [HideInInspector]
        private FloatDelegate floatEvent;

        [HideInInspector]
        private DoubleDelegate doubleEvent;

        [HideInInspector]
        private ObjectDelegate objectEvent;

        public String Name { get => name; set => name = value; }

        /// <summary>
        /// The setter is private, so only the serialized field sets the value; only the
        /// parameterless Invoke reads it.
        /// </summary>
        private DelegatesTypes DelegateEventType { get => delegateEventType; set => delegateEventType = value; }

        public bool IsTriggered { get => isTriggered; set => isTriggered = value; }

        public bool IsRepeatable { get => isRepeatable; set => isRepeatable = value; }

        public VoidDelegate VoidEvent { get => voidEvent; set => voidEvent = value; }

        public BoolDelegate BoolEvent { get => boolEvent; set => boolEvent = value; }

        public IntDelegate IntEvent { get => intEvent; set => intEvent = value; }

        public StringDelegate StringEvent { get => stringEvent; set => stringEvent = value; }

        public FloatDelegate FloatEvent { get => floatEvent; set => floatEvent = value; }

        public DoubleDelegate DoubleEvent { get => doubleEvent; set => doubleEvent = value; }

        public ObjectDelegate ObjectEvent { get => objectEvent; set => objectEvent = value; }

        /// <summary>
        /// Each call appends another Stopper to every slot; since Stopper does nothing, repeated
        /// calls only lengthen the invocation lists.
        /// </summary>
        public void Initialize()
        {
            this.VoidEvent += this.Stopper;
            this.BoolEvent+= this.Stopper;
            this.IntEvent+= this.Stopper;
            this.StringEvent+= this.Stopper;
            this.FloatEvent+= this.Stopper;
            this.DoubleEvent+= this.Stopper;
            this.ObjectEvent+= this.Stopper;
        }

        public void Invoke()
        {
            // The condition reduces to IsRepeatable or not IsTriggered: a one-shot event fires on
            // its first call (false, false), sets IsTriggered, and is skipped on the second (true,
            // false); a repeatable one fires every time.
            if ((this.IsTriggered == false && this.IsRepeatable == false) || this.IsRepeatable == true)
            {
                // The flag is set before the handlers run, so a handler that invokes this same
                // one-shot event again is blocked.
                this.IsTriggered = true;
                switch (this.DelegateEventType)
                {
                    case DelegatesTypes.Void:
                        // Slots are called with no arguments, so every delegate type here takes no
                        // parameters; a slot left null because Initialize never ran throws
                        // NullReferenceException.
                        this.VoidEvent();
                        break;
                    case DelegatesTypes.Bool:
                        this.BoolEvent();
                        break;
                    case DelegatesTypes.Int:
                        this.IntEvent();
                        break;
                    case DelegatesTypes.String:
                        this.StringEvent();
                        break;
                    case DelegatesTypes.Float:
                        this.FloatEvent();
                        break;
                    case DelegatesTypes.Double:
                        this.DoubleEvent();
                        break;
                    case DelegatesTypes.Object:
                        this.ObjectEvent();
                        break;
                    // A type value outside the seven listed still sets IsTriggered but calls
                    // nothing.
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Fires the slot named by the argument instead of the stored type. The IsTriggered flag is
        /// shared, so a one-shot event fired through either overload is then blocked in both.
        /// </summary>
        public void Invoke(DelegatesTypes type)
        {
            if ((this.IsTriggered == false && this.IsRepeatable == false) || this.IsRepeatable == true)
            {
                this.IsTriggered = true;
                switch (type)
                {
                    case DelegatesTypes.Void:
                        this.VoidEvent();
                        break;
                    case DelegatesTypes.Bool:
                        this.BoolEvent();
                        break;
                    case DelegatesTypes.Int:
                        this.IntEvent();
                        break;
                    case DelegatesTypes.String:
                        this.StringEvent();
                        break;
                    case DelegatesTypes.Float:
                        this.FloatEvent();
                        break;
                    case DelegatesTypes.Double:
                        this.DoubleEvent();
                        break;
                    case DelegatesTypes.Object:
                        this.ObjectEvent();
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Matches the exact runtime type with ==, so a delegate of any other type is dropped
        /// without error, and a null argument throws at GetType. Each match returns at once, since
        /// a delegate has exactly one runtime type.
        /// </summary>
        public void AddEvent(object delegateEvent)
        {
            if (delegateEvent.GetType() == typeof(VoidDelegate))
            {
                this.VoidEvent += delegateEvent as VoidDelegate;
                return;
            }

            if (delegateEvent.GetType() == typeof(BoolDelegate))
            {
                this.BoolEvent += delegateEvent as BoolDelegate;
                return;
            }

            if (delegateEvent.GetType() == typeof(IntDelegate))
            {
                this.IntEvent += delegateEvent as IntDelegate;
                return;
            }

            if (delegateEvent.GetType() == typeof(StringDelegate))
            {
                this.StringEvent += delegateEvent as StringDelegate;
                return;
            }

            if (delegateEvent.GetType() == typeof(FloatDelegate))
            {
                this.FloatEvent += delegateEvent as FloatDelegate;
                return;
            }


            if (delegateEvent.GetType() == typeof(DoubleDelegate))
            {
                this.DoubleEvent += delegateEvent as DoubleDelegate;
                return;
            }

            if (delegateEvent.GetType() == typeof(ObjectDelegate))
            {
                this.ObjectEvent += delegateEvent as ObjectDelegate;
                return;
            }
        }

        /// <summary>
        /// Trusts the tag instead of inspecting the object: a delegate of another type throws
        /// InvalidCastException at the cast, while null casts cleanly and += null leaves the slot
        /// unchanged. An unknown tag does nothing.
        /// </summary>
        public void AddEvent(DelegatesTypes type, object delegateEvent)
        {
            switch (type)
            {
                case DelegatesTypes.Void:
                    this.VoidEvent += (VoidDelegate)delegateEvent;
                    break;
                case DelegatesTypes.Bool:
                    this.BoolEvent += (BoolDelegate)delegateEvent;
                    break;
                case DelegatesTypes.Int:
                    this.IntEvent += (IntDelegate)delegateEvent;
                    break;
                case DelegatesTypes.String:
                    this.StringEvent += (StringDelegate)delegateEvent;
                    break;
                case DelegatesTypes.Float:
                    this.FloatEvent += (FloatDelegate)delegateEvent;
                    break;
                case DelegatesTypes.Double:
                    this.DoubleEvent += (DoubleDelegate)delegateEvent;
                    break;
                case DelegatesTypes.Object:
                    this.ObjectEvent += (ObjectDelegate)delegateEvent;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Mirrors the object-typed AddEvent. -= removes the last occurrence of the handler and
        /// leaves the slot unchanged when the handler is absent, so a handler added twice needs two
        /// removals. The Stopper added by Initialize stays in the list, which keeps the slot
        /// non-null for Invoke.
        /// </summary>
        public void RemoveEvent(object delegateEvent)
        {
            if (delegateEvent.GetType() == typeof(VoidDelegate))
            {
                this.VoidEvent -= delegateEvent as VoidDelegate;
                return;
            }

            if (delegateEvent.GetType() == typeof(BoolDelegate))
            {
                this.BoolEvent -= delegateEvent as BoolDelegate;
                return;
            }

            if (delegateEvent.GetType() == typeof(IntDelegate))
            {
                this.IntEvent -= delegateEvent as IntDelegate;
                return;
            }

            if (delegateEvent.GetType() == typeof(StringDelegate))
            {
                this.StringEvent -= delegateEvent as StringDelegate;
                return;
            }

            if (delegateEvent.GetType() == typeof(FloatDelegate))
            {
                this.FloatEvent -= delegateEvent as FloatDelegate;
                return;
            }


            if (delegateEvent.GetType() == typeof(DoubleDelegate))
            {
                this.DoubleEvent -= delegateEvent as DoubleDelegate;
                return;
            }

            if (delegateEvent.GetType() == typeof(ObjectDelegate))
            {
                this.ObjectEvent -= delegateEvent as ObjectDelegate;
                return;
            }
        }

        /// <summary>
        /// Follows the same tag rules as the tagged AddEvent: a mismatched delegate throws
        /// InvalidCastException, and null or an unknown tag changes nothing.
        /// </summary>
        public void RemoveEvent(DelegatesTypes type, object delegateEvent)
        {
            switch (type)
            {
                case DelegatesTypes.Void:
                    this.VoidEvent -= (VoidDelegate)delegateEvent;
                    break;
                case DelegatesTypes.Bool:
                    this.BoolEvent -= (BoolDelegate)delegateEvent;
                    break;
                case DelegatesTypes.Int:
                    this.IntEvent -= (IntDelegate)delegateEvent;
                    break;
                case DelegatesTypes.String:
                    this.StringEvent -= (StringDelegate)delegateEvent;
                    break;
                case DelegatesTypes.Float:
                    this.FloatEvent -= (FloatDelegate)delegateEvent;
                    break;
                case DelegatesTypes.Double:
                    this.DoubleEvent -= (DoubleDelegate)delegateEvent;
                    break;
                case DelegatesTypes.Object:
                    this.ObjectEvent -= (ObjectDelegate)delegateEvent;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// No-op target whose only job is to keep every slot's invocation list non-empty after
        /// Initialize, so Invoke can call any slot.
        /// </summary>
        private void Stopper() { }
    }
}
