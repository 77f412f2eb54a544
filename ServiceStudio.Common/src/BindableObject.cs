/*
 * Base for objects that raise PropertyChanged from a property getter expression, with a way to
 * mute notifications while an action runs. Notify turns the expression into a property name and
 * raises the event. While notifications are suspended, it instead queues the name, but only if
 * queuing was requested. FlushPendingNotifications later replays the queue in its original order.
 * Event args are memoized per property name and shared by every instance.
 */
using BridaNia.FrameworkExtensions;
using BridaNia.RuntimeCommon;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;

using static BridaNia.RuntimeCommon.CollectionsExtensions;

namespace ServiceStudio.Common
{
	[Serializable]
	public abstract class BindableObject : INotifyPropertyChanged
	{
		[NonSerialized] PropertyChangedEventHandler propertyChanged;
		[NonSerialized] bool suspendNotifications;
		[NonSerialized] bool queueSuspendedNotifications;
		/// <summary>
		/// Names stay queued after SuspendNotificationsIn returns, until FlushPendingNotifications
		/// is called; repeated names are queued again each time.
		/// </summary>
		Queue<string> pendingNotifications = new Queue<string>();
		static readonly Func<string, PropertyChangedEventArgs> createEventArgs = new Func<string, PropertyChangedEventArgs>(propertyName => new PropertyChangedEventArgs(propertyName)).AsFunc().Memoize();

		protected BindableObject() {}

		public virtual event PropertyChangedEventHandler PropertyChanged {
			add { propertyChanged += value; }
			remove { propertyChanged -= value; }
		}

		public void ClearPropertyChangedEventHandlers() {
			propertyChanged = null;
		}

		[System.Diagnostics.DebuggerNonUserCode]
		protected static void Notify<T, R>(T obj, Expression<Func<T, R>> propertyGetter) where T : BindableObject {
			if (!obj.suspendNotifications) {
				obj.Notify(obj.GetPropertySymbol(propertyGetter));
			} else {
				if (obj.queueSuspendedNotifications) {
					obj.pendingNotifications.Enqueue(obj.GetPropertySymbol(propertyGetter));
				}
			}
		}

		public void FlushPendingNotifications() {
			while(!pendingNotifications.IsEmpty()) {
				Notify(pendingNotifications.Dequeue());
			}
		}

		[System.Diagnostics.DebuggerNonUserCode]
		void Notify(string propertyName) {
			if (propertyChanged != null) {
				PropertyChangedEventArgs eventArgs;
				// The memoized factory is static and shared by all instances, so calls to it are
				// serialized on the class type.
				lock (typeof(BindableObject)) {
					eventArgs = createEventArgs(propertyName);
				}
				propertyChanged(this, eventArgs);
			}
		}

		[System.Diagnostics.DebuggerNonUserCode]
		public void SuspendNotificationsIn(Action action) {
			SuspendNotificationsIn(action, false);
		}

		[System.Diagnostics.DebuggerNonUserCode]
		public void SuspendNotificationsIn(Action action, bool queueSuspendedNotifications) {
			// Expects that no suspension is already active on this object.
			DebugExtensions.MustBeFalse(suspendNotifications);
			suspendNotifications = true;
			this.queueSuspendedNotifications = queueSuspendedNotifications;
			try {
				action();
			} finally {
				// Only the suspended flag is reset; queued names wait for an explicit flush.
				suspendNotifications = false;
			}
		}
	}
}
