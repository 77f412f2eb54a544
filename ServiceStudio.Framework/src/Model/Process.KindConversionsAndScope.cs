/*
 * Describes how a process presents itself to the model: the editable properties and the runtime
 * property its kind exposes, its conversions into reference kinds, and the names it contributes to
 * scope lookups. Scope works along two paths. ProcessScopeCache fills a process's own scope with
 * the base entries, its input and output parameters, and a "ProcessId" runtime property.
 * ProcessScopeEntry appends the same "ProcessId" property to the children of a process browsed as
 * a scope entry. Both paths ask Owner.GetProcessIdType for the property's type only when the type
 * is read, passing the lookup context, rather than when the entry is built.
 */
#nullable enable
using System.Collections.Generic;
using System.Linq;
using C5;
using BridaNia.Model;
using BridaNia.Model.Implementation.Enumerations;
using Newtonsoft.Json;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Extensions;
using BridaNia.Model.Implementation.Keys;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Import;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        public sealed partial class Process : Flows.AbstractFlowWithScope, ServiceStudio.Model.API.V1.ITriggerOwner, BridaNia.Model.IFlow, BridaNia.Model.IFlowSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, BridaNia.Model.Processes.IProcess, BridaNia.Model.Processes.IProcessSignature, BridaNia.Model.IShareable<BridaNia.Model.Processes.IProcess, BridaNia.Model.Processes.IProcessSignature>, BridaNia.Model.IShareable, ServiceStudio.Model.Interfaces.IInputParametersProvider, ServiceStudio.Model.Interfaces.IReferedByName, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.ITopLevelReferenceableElement, ServiceStudio.Model.Interfaces.IUserVisibleReferenceableElement, ServiceStudio.Model.Interfaces.IReferenceableElement, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IObjectWithDescription, ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget, ServiceStudio.Model.Interfaces.IObjectWithChangeTracking, ServiceStudio.Model.Interfaces.ITopLevelReferenceableElementParent, ServiceStudio.Model.Interfaces.IProcess, ServiceStudio.Model.Interfaces.IReferedInScope, ServiceStudio.Model.Interfaces.IEventConsumer, ServiceStudio.Model.Interfaces.IObjectWithCustomizableIcon, ServiceStudio.Model.Interfaces.IObjectWithExtendedActions, ServiceStudio.Model.Interfaces.IObjectWithEntities, ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName, ServiceStudio.Model.Interfaces.IReferer, ServiceStudio.Model.Interfaces.IObjectWithModelFolder
        {
            public sealed partial class Kind : AbstractFlowWithScopeKind<Flows.Process.Kind>
            {
                /// <summary>
                /// Yields one descriptor and metadata pair per property in a fixed order, and
                /// consumers see them in that order. Each descriptor is cast to PropertyDescriptor
                /// because Pair.Create infers its type arguments from the arguments it gets.
                /// Without the cast it would build a pair of the concrete descriptor type, which
                /// does not match the declared element type.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return Pair.Create((PropertyDescriptor)UserReadOnlySessionsInScreensPropertyDescriptor, UserReadOnlySessionsInScreensPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)NamePropertyDescriptor, NamePropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)PublicPropertyDescriptor, PublicPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)LabelPropertyDescriptor, LabelPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)InboxDetailPropertyDescriptor, InboxDetailPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)EventTriggerPropertyDescriptor, EventTriggerPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)EventProviderPropertyDescriptor, EventProviderPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)ExposeEntityPropertyDescriptor, ExposeEntityPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)ImagePropertyDescriptor, ImagePropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)FolderPropertyDescriptor, FolderPropertyMetadata);
                    }
                }

                /// <summary>
                /// Yields a single runtime property named "ProcessId". The same literal name is
                /// used by ProcessScopeCache.AddEntries and ProcessScopeEntry.GetRuntimeProperties,
                /// so a rename must change all three places together.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        yield return Triplet.Create<string, bool, string>("ProcessId", true, "");
                    }
                }

                /// <summary>
                /// Runs once, before the Kind type is first used, so the icon is loaded a single
                /// time and shared by every use of the kind.
                /// </summary>
                static Kind()
                {
                    _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/Process.ico");
                }
            }

            // Declares the conversion from a process to a reference process, naming the process
            // kind as source and the reference process kind as target.
            public sealed class FromProcessToReferenceProcessConversion : FromTopLevelReferenceableElementToTopLevelReferenceElementConversion<FromProcessToReferenceProcessConversion>
            {
                public override AbstractObjectKind SourceKind => (AbstractObjectKind)Flows.AbstractFlowWithScopeKind<Flows.Process.Kind>.Instance;

                public override AbstractObjectKind TargetKind => (AbstractObjectKind)AbstractObjectKind<ReferenceProcess.Kind>.Instance;
            }

            // Declares the conversion from a process to a plain reference. The real target is the
            // generic Reference kind, while PerceivedTargetKind reports the reference process kind
            // instead.
            public sealed class FromProcessToReferenceConversion : FromTopLevelReferenceableElementToReferenceConversion<FromProcessToReferenceConversion>
            {
                public override AbstractObjectKind SourceKind => (AbstractObjectKind)Flows.AbstractFlowWithScopeKind<Flows.Process.Kind>.Instance;

                public override AbstractObjectKind TargetKind => (AbstractObjectKind)AbstractObjectKind<Reference.Kind>.Instance;

                public override AbstractObjectKind PerceivedTargetKind => (AbstractObjectKind)AbstractObjectKind<ReferenceProcess.Kind>.Instance;
            }

            private partial class ProcessScopeCache : Flows.AbstractFlowWithScope.AbstractFlowWithScopeScopeCache
            {
                /// <summary>
                /// Casts the base owner back to a process. This cast cannot fail because the only
                /// constructor accepts a Flows.Process.
                /// </summary>
                private Flows.Process Owner => ((Flows.Process)(this.owner));

                public ProcessScopeCache(Flows.Process owner) : base(owner: owner)
                {

                }

                /// <summary>
                /// Adds entries in this order: inherited entries, input parameters, output
                /// parameters, then "ProcessId". Each parameter group is skipped when AvoidEntry
                /// reports that its collection metadata should be left out of this cache.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                    if (!this.AvoidEntry(InputParametersCollectionMetadata))
                    {
                        // Apply calls AddInputParameter once for each input parameter. An empty
                        // collection adds nothing.
                        Owner.InputParameters.Apply(AddInputParameter);
                    }

                    if (!this.AvoidEntry(OutputParametersCollectionMetadata))
                    {
                        Owner.OutputParameters.Apply(AddOutputParameter);
                    }
                    // The lookup kind is NotFunction. The owning eSpace's
                    // IsIgnoringDuplicateScopeEntries flag is passed to Add, so a parameter
                    // already added under the name "ProcessId" meets this entry under that
                    // eSpace's duplicate setting.
                    this.Add("ProcessId", lookupKind: ServiceStudio.Scope.ScopeLookupKind.NotFunction, CreateProcessIdEntry, Owner.OwnerESpace.IsIgnoringDuplicateScopeEntries);
                }

                // ***************************************************
                // Auxiliary Lambda functions from AddEntries
                // ***************************************************

                private void AddInputParameter(Variables.ProcessInput obj)
                {
                    // The cast to IReferedInScope picks the Add overload that registers an object
                    // by the name it is referred to in scope.
                    Add((ServiceStudio.Model.Interfaces.IReferedInScope)obj);
                }

                private void AddOutputParameter(Variables.ProcessOutput obj)
                {
                    Add((ServiceStudio.Model.Interfaces.IReferedInScope)obj);
                }

                /// <summary>
                /// Factory that Add calls to build the "ProcessId" entry for a given parent and
                /// lookup context.
                /// </summary>
                private ServiceStudio.Scope.ScopeEntry CreateProcessIdEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context)
                {
                    // The parent argument is not passed on; the entry is created with a null
                    // parent. The type delegate captures context, so GetProcessIdType runs against
                    // the lookup's context each time the type is read, not when the cache is
                    // filled.
                    return (ServiceStudio.Scope.ScopeEntry)(new ServiceStudio.Scope.RuntimeProperty(parent: null, context: context, "ProcessId", true, () => Owner.GetProcessIdType(context)));

                }
            }

            private partial class ProcessScopeEntry : AbstractFlowWithScope.AbstractFlowWithScopeScopeEntry
            {
                /// <summary>
                /// Casts the entry's owner object back to a process. The constructor accepts only a
                /// Flows.Process, so the cast holds for entries built through it.
                /// </summary>
                private Flows.Process Owner => ((Flows.Process)(this.OwnerObject));

                public ProcessScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, Flows.Process owner) : base(parent: parent, context: context, owner: owner)
                {

                }

                /// <summary>
                /// Concat is lazy, so runtime properties are created only while the children are
                /// enumerated. "ProcessId" always comes after every inherited child.
                /// </summary>
                protected override IEnumerable<ServiceStudio.Scope.ScopeEntry> GetChildren()
                {
                    return base.GetChildren().Concat(GetRuntimeProperties());
                }

                /// <summary>
                /// Unlike the cache entry, this runtime property takes this entry as its parent, so
                /// it sits beneath the process in the scope tree.
                /// </summary>
                private IEnumerable<ServiceStudio.Scope.ScopeEntry> GetRuntimeProperties()
                {
                    // Passes GetOwnerProcessIdType as a method group, so the type is resolved when
                    // the property's type is requested.
                    yield return new ServiceStudio.Scope.RuntimeProperty(parent: this, context: this.context, "ProcessId", true, GetOwnerProcessIdType);
                }

                // ***************************************************
                // Auxiliary Lambda functions from GetRuntimeProperties
                // ***************************************************

                private AbstractType GetOwnerProcessIdType()
                {
                    // Uses the context this entry was created with, which keeps the resolved type
                    // consistent with the lookup that produced the entry.
                    return Owner.GetProcessIdType(context);
                }
            }
        }
    }
}
#nullable disable
