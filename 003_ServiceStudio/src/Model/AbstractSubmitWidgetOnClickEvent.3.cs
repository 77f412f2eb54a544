using System.Collections.Generic;

using C5;
using BridaNia.Model.Implementation.Enumerations;

using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;

namespace ServiceStudio.Model
{
	public static partial class WebWidgetEvents
	{
		public abstract partial class AbstractSubmitWidgetOnClickEvent : AbstractBuiltinWebWidgetEvent
		{
			/// <summary>
			/// Copies the submit-specific settings and the arguments collection onto a clone of
			/// this event. Both objects must be AbstractSubmitWidgetOnClickEvent instances, or the
			/// casts throw InvalidCastException.
			/// </summary>
			public static void CopyPasteDeepCopyForCloneDestination(AbstractObject livingObject, AbstractObject copy, Dictionary<string, string> referencesMapping, ICopyMergeChildFilter filter)
			{
				// The base copy runs first, so the shared event state is already in place before
				// the subclass fields are set.
				AbstractBuiltinWebWidgetEvent.CopyPasteDeepCopyForCloneDestination(livingObject, copy, referencesMapping, filter);

				var copyCasted = (AbstractSubmitWidgetOnClickEvent)copy;

				// Method, Validation and ConfirmationMessage are assigned directly from the living
				// object, so the clone starts with the same values.
				copyCasted.Method = ((AbstractSubmitWidgetOnClickEvent)livingObject).Method;
				copyCasted.Validation = ((AbstractSubmitWidgetOnClickEvent)livingObject).Validation;
				copyCasted.ConfirmationMessage = ((AbstractSubmitWidgetOnClickEvent)livingObject).ConfirmationMessage;

				// Arguments are merged last through the filter and the references mapping, so
				// references inside them can point at objects that are already copied.
				CopyPasteMergeOnDeepCopyForCloneChild(livingObject, copy, referencesMapping, filter, AbstractSubmitWidgetOnClickEvent.ArgumentsCollectionMetadata);
			}

			// Properties

            public override IEnumerable<AbstractObject> SemanticChildren
            {
                get
                {
                    // The ordinary children are yielded first; the destination comes after them,
                    // only when one is set.
                    foreach (AbstractObject obj in AbstractChildren)
                        yield return obj;
                    if (_destination != null)
                        yield return ((IObject)_destination).AsAbstractObject;
                }
            }

            public override IEnumerable<BridaNia.ObjectKeys.ObjectKey> ModelReferences
            {
                get
                {
                    // A new empty list is returned on each call, so this event exposes no model
                    // references of its own.
                    return new List<BridaNia.ObjectKeys.ObjectKey>();                
                }
            }
		}
	}
}
