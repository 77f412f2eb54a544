/*
 * Defines the event handler model object that belongs to a CustomWidget and carries an event name
 * on top of the Ajax event base. The name lives in a private field and changes only through
 * SetEventName, which normalizes it and, when it differs, records the change, assigns it and
 * raises a property update under the write lock. Name, display-name dependencies, the property
 * list, lookup by name and validation all take the event name into account.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model;
using BridaNia.Model.Enumerations;
using BridaNia.Model.UI.Web.Events;

using ServiceStudio.Model.API.V1;
using ServiceStudio.Scope;
using ServiceStudio.Undo;
using ServiceStudio.Verify;

namespace ServiceStudio.Model
{
    public static partial class WebWidgetEvents
    {
        public sealed partial class EventHandler : AbstractAjaxEvent, IBuiltinEvent, ServiceStudio.PluginAPI.Model.UI.IEventHandler
        {
            /// <summary>
            /// Holds the event name after normalization by SetEventName; read through EventName and
            /// used by Name.
            /// </summary>
            private string _eventName;
            /// <summary>
            /// Cache for the Properties override; filled on first read and reused after that.
            /// </summary>
            private IEnumerable<PropertyDescriptors.PropertyDescriptor> properties;
            /// <summary>
            /// Only items implementing IArgument are exposed, cast to that interface.
            /// </summary>
            IEnumerable<IArgument> IBuiltinEvent.Arguments => Arguments.OfType<IArgument>();

            /// <summary>
            /// Each read builds a fresh wrapper that reads this.Metadata through the supplied
            /// function.
            /// </summary>
            ISequence<BridaNia.Model.IMetadata> IBuiltinEvent.Metadata => new API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(
                                                             () => this.Metadata,
                                                             c => c
                                                             );

            /// <summary>
            /// Returns an empty sequence, not null, when TextResources is unset.
            /// </summary>
            IEnumerable<ITextResource> IBuiltinEvent.TextResources => TextResources?.Resources ?? global::System.Linq.Enumerable.Empty<ITextResource>();

            T IBuiltinEvent.CreateMetadata<T>(string name, string managedBy)
            {
                // The factory is given this event, a null second argument and the requested name
                // and managedBy.
                return API.ModelFactory.Create<T>(this, null, name, managedBy);
            }

            void IBuiltinEvent.CreateOrUpdateTranslation(Culture culture, string id, string value)
            {
                // The platform Culture is converted with ToCultureInfo for the inherited call.
                CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }

            void IBuiltinEvent.SetTranslationBehavior(string id, TranslationBehavior behavior)
            {
                CreateOrUpdateTranslationBehavior(id, behavior);
            }

            /// <summary>
            /// Reports the Ajax event kind as the Instance of the generic kind for this class's
            /// Kind type.
            /// </summary>
            public sealed override AbstractAjaxEventKind AbstractAjaxEventKind => AbstractAjaxEventKind<Kind>.Instance;

            private void SetEventName(string value, SetReason reason)
            {
                // Normalizing before the comparison means an input that normalizes to the current
                // name counts as no change, so no change record or property update is produced.
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if (_eventName != value)
                {
                    EnterWriteLock();
                    try
                    {
                        // The change is recorded before the assignment, so the getter handed to
                        // CreateChangeField still reads the previous name at that moment.
                        Operations.CreateChangeField(this, _eventNameGetter, _eventNameSetter, ((PropertyDescriptors.PropertyDescriptor)EventNamePropertyDescriptor).PropertyCSharpType);
                        _eventName = value;
                        // Raises the EventName property update only after the field holds the new
                        // value.
                        OnPropertyUpdate(EventNamePropertyMetadata);
                    }
                    finally
                    {
                        // The lock is released in finally, so a failure in recording or
                        // notification cannot leave it held.
                        ExitWriteLock();
                    }
                }
            }

            public string EventName
            {
                get
                {
                    return _eventName;
                }
                private set
                {
                    SetEventName(value, SetReason.PropertyChanged);
                }
            }

            /// <summary>
            /// Falls back to the inherited name when EventName is empty by StringUtils.IsEmpty; for
            /// example, an EventName of OnSelect makes Name return OnSelect, while an empty one
            /// returns base.Name.
            /// </summary>
            public sealed override string Name => StringUtils.IsEmpty(EventName) ? base.Name : EventName;

            /// <summary>
            /// Parent must be a CustomWidget; reading this with another parent type throws
            /// InvalidCastException.
            /// </summary>
            public WebWidgets.CustomWidget Parent => (WebWidgets.CustomWidget)GetParent();

            public sealed override void Execute(ParentDependentAction action)
            {
                // Gives the action the CustomWidget parent and this handler.
                action.Execute(Parent, this);
            }

            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor) { visitor.Visit(this); }
            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) { return visitor.OnEnter(this); }
            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) { visitor.OnExit(this); }

            /// <summary>
            /// Only the event name descriptor is listed, matching Name, which shows EventName
            /// whenever it is set.
            /// </summary>
            public sealed override IEnumerable<PropertyDescriptors.PropertyDescriptor> PropertiesThatAffectDisplayName
            {
                get
                {
                    yield return ((PropertyDescriptors.PropertyDescriptor)EventNamePropertyDescriptor);
                }
            }

            /// <summary>
            /// Built once: base properties followed by the EventName descriptor, copied into an
            /// array by ToArray and cached in properties, so later changes to base.Properties are
            /// not seen by subsequent reads.
            /// </summary>
            public override IEnumerable<PropertyDescriptors.PropertyDescriptor> Properties => properties ??= base.Properties.Concat(
                new PropertyDescriptors.PropertyDescriptor[] {((PropertyDescriptors.PropertyDescriptor)EventNamePropertyDescriptor)}
                ).ToArray();

            public override PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name)
            {
                // Checks the EventName descriptor's name first, so a base property with the same
                // name would be shadowed; any other name goes to the base lookup.
                if (name == ((PropertyDescriptors.PropertyDescriptor)EventNamePropertyDescriptor).Name)
                {
                    return (PropertyDescriptors.PropertyDescriptor)EventNamePropertyDescriptor;
                }
                return base.GetPropertyByName(name);
            }

            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                // Inherited checks run first, then EventName is checked as mandatory, with
                // messages reported through the same addMessage callback.
                base.ValidateProperties(addMessage);
                ((PropertyDescriptors.PropertyDescriptor)EventNamePropertyDescriptor).ValidateMandatory(this, addMessage);
            }

            /// <summary>
            /// In this iterator Type is the generic parameter. Arguments come from the Ajax event
            /// base collection metadata; IIntermediateObject reports metadata first, then
            /// arguments, and every other listed interface reports arguments only. Evaluation is
            /// deferred until enumeration.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                if (typeof(Type) == typeof(ServiceStudio.Model.Argument))
                {
                    yield return ServiceStudio.Model.WebWidgetEvents.AbstractAjaxEvent.ArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    yield return AbstractBuiltinWebWidgetEvent.MetadataCollectionMetadata;
                    yield return ServiceStudio.Model.WebWidgetEvents.AbstractAjaxEvent.ArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    yield return ServiceStudio.Model.WebWidgetEvents.AbstractAjaxEvent.ArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return ServiceStudio.Model.WebWidgetEvents.AbstractAjaxEvent.ArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithTypeConversions))
                {
                    yield return ServiceStudio.Model.WebWidgetEvents.AbstractAjaxEvent.ArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IReferenceableElement))
                {
                    yield return ServiceStudio.Model.WebWidgetEvents.AbstractAjaxEvent.ArgumentsCollectionMetadata;
                }
                else
                {
                    // Types outside the list produce no collections and are passed to
                    // CheckIfTypeIsInTypesForESpaceElementSelector when enumerated.
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }
            /// <summary>
            /// Returns the same answer as the non-direct variant for every type it tests.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                if (typeof(Type) == typeof(ServiceStudio.Model.Argument))
                {
                    yield return ServiceStudio.Model.WebWidgetEvents.AbstractAjaxEvent.ArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    yield return AbstractBuiltinWebWidgetEvent.MetadataCollectionMetadata;
                    yield return ServiceStudio.Model.WebWidgetEvents.AbstractAjaxEvent.ArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    yield return ServiceStudio.Model.WebWidgetEvents.AbstractAjaxEvent.ArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return ServiceStudio.Model.WebWidgetEvents.AbstractAjaxEvent.ArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithTypeConversions))
                {
                    yield return ServiceStudio.Model.WebWidgetEvents.AbstractAjaxEvent.ArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IReferenceableElement))
                {
                    yield return ServiceStudio.Model.WebWidgetEvents.AbstractAjaxEvent.ArgumentsCollectionMetadata;
                }
                else
                {
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }

            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    // Fixed order: text resources, then Ajax arguments, then metadata.
                    yield return AbstractObject.TextResourcesCollectionMetadata;
                    yield return ServiceStudio.Model.WebWidgetEvents.AbstractAjaxEvent.ArgumentsCollectionMetadata;
                    yield return AbstractBuiltinWebWidgetEvent.MetadataCollectionMetadata;
                }
            }
        }
    }
}
