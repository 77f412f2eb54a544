/*
 * Copies a submit widget's click event when it is cloned by copy-paste, and gives submit widgets
 * their default values and captions. The copy runs the base event copy first, then carries over
 * the method, validation and confirmation message, and last merges the argument children through
 * their collection metadata. The event's semantic children are its own children followed by the
 * destination, if one is set. Its model references are always an empty list. A submit widget's
 * caption follows a rename only while it still equals the caption built from the old name.
 */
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
			public static void CopyPasteDeepCopyForCloneDestination(AbstractObject livingObject, AbstractObject copy, Dictionary<string, string> referencesMapping, ICopyMergeChildFilter filter)
			{
				// The base event copy runs first, so the shared event state is already on the copy
				// before the submit-specific values are added.
				AbstractBuiltinWebWidgetEvent.CopyPasteDeepCopyForCloneDestination(livingObject, copy, referencesMapping, filter);

				// Both objects must be AbstractSubmitWidgetOnClickEvent instances; any other type
				// throws InvalidCastException at these casts.
				var copyCasted = (AbstractSubmitWidgetOnClickEvent)copy;

				copyCasted.Method = ((AbstractSubmitWidgetOnClickEvent)livingObject).Method;
				copyCasted.Validation = ((AbstractSubmitWidgetOnClickEvent)livingObject).Validation;
				copyCasted.ConfirmationMessage = ((AbstractSubmitWidgetOnClickEvent)livingObject).ConfirmationMessage;

				// Argument children are merged after the scalar values, using
				// ArgumentsCollectionMetadata to find and filter them.
				CopyPasteMergeOnDeepCopyForCloneChild(livingObject, copy, referencesMapping, filter, AbstractSubmitWidgetOnClickEvent.ArgumentsCollectionMetadata);
			}

			// Properties

            public override IEnumerable<AbstractObject> SemanticChildren
            {
                get
                {
                    foreach (AbstractObject obj in AbstractChildren)
                        yield return obj;
                    // The destination is yielded only when it is set, after all the direct
                    // children.
                    if (_destination != null)
                        yield return ((IObject)_destination).AsAbstractObject;
                }
            }

            public override IEnumerable<BridaNia.ObjectKeys.ObjectKey> ModelReferences
            {
                get
                {
                    // Each call builds a new empty list, so this event reports no model
                    // references.
                    return new List<BridaNia.ObjectKeys.ObjectKey>();                
                }
            }
		}
	}

	// Moved from AbstractSubmitWidget.ScopeCacheAndScopeEntry.cs: members of another generator design (overrides with no base member).
	public static partial class WebWidgets
	{
		public abstract partial class AbstractSubmitWidget
		{

            /// <summary>
            /// Resets properties to their default values.
            /// </summary>
            public override void ResetToDefault()
            {
                base.ResetToDefault();
                // The backing fields are set straight from each property's metadata default, after
                // the base reset.
                _name = (string)NamePropertyMetadata.DefaultValue;
                _isDefault = (bool)IsDefaultPropertyMetadata.DefaultValue;
            }

            public override void AddFunctionUsageInExpression(IExpressionFunction expressionFunction)
            {
                // The function usage is passed to every related event, so each event's expressions
                // record it.
                foreach (global::BridaNia.Model.Plugins.AbstractEvent aEvent in this.EventRelations)
                {
                    aEvent.AddFunctionUsageInExpression(expressionFunction);
                }
            }

            protected override void SetDefaultCaption()
            {
                this.Caption = "Submit";
            }

            protected override void RefreshDefaultCaption()
            {
                var currentCaption = this.Caption;
                // Both "Submit" and "Submit1" count as untouched default captions.
                bool hasDefaultCaption = currentCaption == "Submit" || currentCaption == "Submit1";

                // For an old name X, this gives "Submit " plus the formatted X. For an empty old
                // name, it gives just "Submit".
                var oldWidgetName = "Submit" + (OldName.Length > 0 ? " " + Util.FormatObjectName(OldName) : "");
                bool hadDefaultCaption = currentCaption == oldWidgetName;
                    
                // The caption is rewritten only when it matched the old name-based caption and is
                // not a plain default. For example, with old name X, a caption of "Submit " plus
                // formatted X becomes "Submit " plus the formatted new name. A caption of "Submit"
                // is left unchanged.
                if (!hasDefaultCaption && hadDefaultCaption)
                {
                    var caption = "Submit" + (Name.Length > 0 ? " " + Util.FormatObjectName(Name) : "");
                    this.Caption = caption;
                }
            }
		}
	}
}
