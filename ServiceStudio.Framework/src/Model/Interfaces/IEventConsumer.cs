/*
 * Describes a model object that reacts to an entity's events. It exposes the provider entity, the
 * chosen trigger and the allowed triggers, with descriptors for the provider and the trigger. It
 * also declares synchronization and implicit event input members.
 */
using ServiceStudio.Model.PropertyDescriptors;
using System.Collections.Generic;
using Trigger = BridaNia.Model.Implementation.Enumerations.Trigger;

namespace ServiceStudio.Model.Interfaces
{
	public interface IEventConsumer : IObject
	{
		PropertyDescriptor EventProviderPropertyDescriptor { get; }

		/// <summary>
		/// The entity whose events this consumer reacts to.
		/// </summary>
		AbstractEntity EventProvider { get; }

		PropertyDescriptor EventTriggerPropertyDescriptor { get; }

		Trigger EventTrigger { get; }

		IEnumerable<Trigger> AllowedEventTriggers { get; }

		void OnSynchronizeEvent();

		public void RefreshImplicitEventInput();

		public bool RequiresImplicitEventInput { get; }
	}
}
