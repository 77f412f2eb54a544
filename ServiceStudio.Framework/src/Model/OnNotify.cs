/*
 * Defines the OnNotify built-in Ajax event, owned by a web block instance. It adapts the event to
 * the BridaNia IBuiltinEvent and IOnNotify interfaces through explicit members that forward to its
 * own arguments, metadata, text resources, translations and destination. Visitors and
 * parent-dependent actions dispatch on the concrete type, and collection queries tell which child
 * collections may hold a given type. InnerVerify checks the destination against whether the source
 * block calls NotifyWidget.
 */
using System.Collections.Generic;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.Model.UI.Web.Events;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Undo;
using BridaNia.Model.Enumerations;
using ServiceStudio.Model;
using ServiceStudio.Model.API;
using BridaNia.Model;
using BridaNia.ObjectKeys;
using ServiceStudio.Scope;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Properties;
using ServiceStudio.Serialization;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using ServiceStudio.Import;
using C5;
using ServiceStudio.PluginAPI.Commands;
using System;
using System.Linq;

namespace ServiceStudio.Model {
	public static partial class WebWidgetEvents {
        /// <summary>
        /// OnNotify buiten-in event
        /// </summary>
        public sealed partial class OnNotify : AbstractBuiltinAjaxEvent, BridaNia.Model.UI.Web.Events.IOnNotify {
            private sealed partial class OnNotifyScopeEntry : AbstractBuiltinAjaxEventScopeEntry {

                public OnNotifyScopeEntry(ScopeEntry parent, AbstractObject context, OnNotify owner) : base(parent, context, owner) {
                }
            }

            private sealed partial class OnNotifyScopeCache : AbstractBuiltinAjaxEventScopeCache {

                public OnNotifyScopeCache(OnNotify owner) : base(owner) { }

                protected override void AddEntries() {
                    base.AddEntries();
                }
            }

			/// <summary>
			/// Filters Arguments down to the elements that implement the BridaNia IArgument
			/// interface.
			/// </summary>
			IEnumerable<BridaNia.Model.IArgument> IBuiltinEvent.Arguments => Arguments.OfType<BridaNia.Model.IArgument>();

			/// <summary>
			/// Wraps the Metadata collection in a sequence view whose conversion returns each
			/// element unchanged.
			/// </summary>
			BridaNia.Model.ISequence<BridaNia.Model.IMetadata> IBuiltinEvent.Metadata =>
				new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c);

			/// <summary>
			/// A null TextResources yields an empty sequence instead of null.
			/// </summary>
			IEnumerable<BridaNia.Model.ITextResource> IBuiltinEvent.TextResources =>
				TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();

			T IBuiltinEvent.CreateMetadata<T>(string name, string managedBy) {
				// Passes managedBy as the single extra constructor argument, with null as the
				// second factory argument.
				return ModelFactory.Create<T>(this, null, name, new object[] { managedBy });
			}

			void IBuiltinEvent.CreateOrUpdateTranslation(Culture culture, string id, string value) {
				CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
			}

			void IBuiltinEvent.SetTranslationBehavior(string id, TranslationBehavior behavior) {
				CreateOrUpdateTranslationBehavior(id, behavior);
			}

			BridaNia.Model.IObject BridaNia.Model.UI.Web.Events.IOnNotify.Destination {
				get { return (BridaNia.Model.IObject)Destination; }
				// The setter converts the incoming object with TryCast to
				// IExecutableWebDestination, naming the Destination property for that conversion.
				set { Destination = ServiceStudio.Model.API.V1.ModelExtensions.TryCast<IExecutableWebDestination>(this, value, nameof(Destination)); }
			}

			public sealed override AbstractBuiltinAjaxEventKind AbstractBuiltinAjaxEventKind => AbstractBuiltinAjaxEventKind<Kind>.Instance;

			/// <summary>
			/// The cast throws if the parent is not a WebBlockInstance.
			/// </summary>
			public WebWidgets.WebBlockInstance Parent => (WebWidgets.WebBlockInstance)GetParent();

			public sealed override void Execute(ParentDependentAction action) {
				action.Execute<OnNotify>(Parent, this);
			}

			[System.Diagnostics.DebuggerNonUserCode]
			public sealed override void Accept(Visitor visitor) {
				visitor.Visit(this);
			}

			[System.Diagnostics.DebuggerNonUserCode]
			protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) {
				return visitor.OnEnter(this);
			}

			[System.Diagnostics.DebuggerNonUserCode]
			protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) {
				visitor.OnExit(this);
			}

			[System.Diagnostics.DebuggerNonUserCode]
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
				// As an iterator, this body only runs when the result is enumerated.
				// IIntermediateObject yields both the metadata and arguments collections, and the
				// listed argument-related types yield only arguments. Any other type yields
				// nothing after CheckIfTypeIsInTypesForESpaceElementSelector is called with it.
				if (typeof(Type) == typeof(IIntermediateObject)) {
					yield return MetadataCollectionMetadata;
					yield return ArgumentsCollectionMetadata;
				} else if (typeof(Type) == typeof(Argument)
					|| typeof(Type) == typeof(IObjectWithMetadata)
					|| typeof(Type) == typeof(IObjectWithPropertiesReferedByName)
					|| typeof(Type) == typeof(IObjectWithTypeConversions)
					|| typeof(Type) == typeof(IReferenceableElement)) {
					yield return ArgumentsCollectionMetadata;
				} else {
					CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
				}
			}

			[System.Diagnostics.DebuggerNonUserCode]
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
				// Direct children use the same collections as the general query.
				return GetCollectionsThatMayHaveChildrenOfType<Type>();
			}

			public sealed override IEnumerable<CollectionMetadata> ChildCollections {
				get {
					// Enumerates the three child collections in this fixed order: text resources,
					// arguments, metadata.
					yield return TextResourcesCollectionMetadata;
					yield return ArgumentsCollectionMetadata;
					yield return MetadataCollectionMetadata;
				}
			}

			public OnNotify(WebWidgets.WebBlockInstance parent) : this((IParent<OnNotify>)parent) { }

			[ModelAPIConstructor]
			public OnNotify(IParent<OnNotify> parent) : base(parent.AsAbstractObject) {
				EnterWriteLock();
				try {
					OnAfterInit();
				} finally {
					ExitWriteLock();
				}
			}

			private OnNotify(ObjectKey key) : base(key) { }

			/// See <see cref="ISSDeserializable"/>	
			public OnNotify(IUndoDeserializer reader) : base(reader) { }


			public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) {
				return new OnNotifyScopeEntry(parent, context, this);
			}

			protected override ScopeCache CreateTopLevelScopeEntriesCache() {
	            return new OnNotifyScopeCache(this);
	        }

			internal override void InnerVerify(Action<VerifyMessage> addMessage) {
				base.InnerVerify(addMessage);
				// There are two cases. If the source block calls NotifyWidget, a destination is
				// mandatory except on charts block instances. Otherwise, any current or previous
				// destination is reported as unused.
				var sourceWebBlock = Parent.SourceWebBlock;
				if (sourceWebBlock != null && sourceWebBlock.CallsNotifyWidget) {
					if (!WidgetExtensions.IsChartsWebBlockInstance(Parent)) {
						DestinationPropertyDescriptor.ValidateMandatory(this, addMessage);
					}
				} else if (Destination != null || PreviousDestinationValue != null) {
					// Falls back to the recorded previous names when the current references are
					// null. For example, a null Destination whose previous value is named X, with
					// a source block present, gives the message arguments X and the block's name
					// as referenced from this event.
					var destinationName = Destination == null
						? PreviousDestinationValue.PreviousName
						: Destination.AsAbstractObject.DisplayName;
					var webBlockName = sourceWebBlock == null
						? Parent.PreviousSourceWebBlockValue.PreviousNameUsedInReference
						: sourceWebBlock.AsAbstractObject.GetNameUsedInReference(this);
					addMessage(new VerifyMessage(this, DestinationPropertyDescriptor, VerifyMessageId.UnusedOnNotify, new[] { destinationName, webBlockName }));
				}
			}
		}
	}
}
