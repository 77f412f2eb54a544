/*
 * Defines the model kind for plugin-defined custom actions and the scope classes attached to them.
 * The Kind class creates instances when they are loaded, merged or added under a parent, and
 * registers itself with the custom-object registry when it is constructed. Names, display names
 * and import checks go to the plugin's custom object descriptor first, and the base kind's
 * behaviour is used when no descriptor is present or it gives nothing. The nested scope cache and
 * scope entry only bind the shared custom-action scope logic to this owner type.
 */
namespace ServiceStudio.Model
{

    using System.Linq;
    using System.Collections.Generic;
    using BridaNia.Model;
    using BridaNia.Model.Logic;
    using BridaNia.ObjectKeys;
    using BridaNia.Model.Implementation;
    using ServiceStudio.Model.Interfaces;
    using static ServiceStudio.Model.Variables;
    using static ServiceStudio.Model.Flows;
    using ServiceStudio.Model.PropertyDescriptors;
    using BridaNia.RuntimeCommon;
    using System;
    using System.Drawing;
    using BridaNia.Model.Logic.Integrations;
    using ServiceStudio.Commands;
    using ServiceStudio.Import;
    using ServiceStudio.PluginAPI.Model;
    using ServiceStudio.PluginAPI;
    using ServiceStudio.Scope;
    using System.IO;

    public static partial class Flows
    {

        public partial class CustomActionFlow
        {

            /// <summary>
            /// Kind describes custom action objects, whose parent must be a custom service kind.
            /// Most of its behaviour defers to the descriptor supplied by the plugin that owns the
            /// object.
            /// </summary>
            public class Kind : AbstractCustomActionFlowKind<Kind>,
            ICustomObjectKind, IDiscoverable
            {
                /// <summary>
                /// Loaded once and shared by every Kind instance through the Icon property.
                /// </summary>
                private static readonly Icon _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/Action.ico");

                /// <summary>
                /// Uses the same tree tab as the parent object, except that a parent on the "All"
                /// tab puts the action on "Logic". For example, a parent that reports "All" gives
                /// "Logic", and a parent that reports "Logic" keeps it. This assumes obj has a
                /// parent.
                /// </summary>
                public override string GetESpaceTreeTabForObject(AbstractObject obj)
                {
                    AbstractObject parent = obj.GetParent();
                    string tab = parent.AbstractObjectKind.GetESpaceTreeTabForObject(parent);
                    if (tab == "All")
                    {
                        tab = "Logic";
                    }
                    return tab;
                }

                /// <summary>
                /// Each construction registers this instance, so every derived kind created also
                /// ends up in the registry.
                /// </summary>
                public Kind()
                {
                    CustomObjectExtensions.RegisterKind(this);
                }

                /// <summary>
                /// This kind has no descriptor of its own, which makes MostGeneralCustomObjectKind
                /// resolve to this instance.
                /// </summary>
                public virtual ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor Descriptor { get { return null; } }
                /// <summary>
                /// Builds the tag from a fixed prefix and ConcreteClassTagName, so derived kinds
                /// that override that name get distinct tags.
                /// </summary>
                public sealed override string TagName { get { return TagNameExtensions.FormatTagName("Flows.CustomActionFlow", ConcreteClassTagName); } }

                public virtual Type ConcreteInterfaceType { get { return null; } }
                protected virtual string ConcreteClassTagName { get { return null; } }
                public bool IsReferenceObjectKind { get { return false; } }

                /// <summary>
                /// t is this, so the null check never passes. With no descriptor the result is this
                /// kind. Otherwise the descriptor's object type is converted to a reference kind or
                /// a plain kind, chosen by IsReferenceObjectKind, which is false here.
                /// </summary>
                public ICustomObjectKind MostGeneralCustomObjectKind { get { ICustomObjectKind t = this; return (t == null || t.Descriptor == null) ? this : (ICustomObjectKind)(t.IsReferenceObjectKind ? t.Descriptor.GetObjectType().ToReferenceObjectKind() : t.Descriptor.GetObjectType().ToObjectKind()); } }

                public virtual AbstractObjectKind ReferenceObjectKind { get { return null; } }
                public override string DisplayName { get { return "Action"; } }
                public override Icon Icon { get { return _icon; } }
                public override bool ExcludeFromAutoDoc { get { return true;} }

                /// <summary>
                /// Objects created while loading get only their key, with no descriptor. The merge
                /// path below does the same.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    return new CustomActionFlow(key, null);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    return new CustomActionFlow(key, null);
                }

                /// <summary>
                /// The base rule and the parent kind check must both pass.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    // the parent is always a CustomService
                    return BaseIsAllowedInKind(parentKind) && parentKind is CustomService.Kind;
                }

                /// <summary>
                /// Base data is written first, then the object's own custom data. self must
                /// implement the model ICustomObject interface, or the cast fails.
                /// </summary>
                protected override void SetAdditionalData(AbstractObject self, System.Action<IImportAdditionalData> additionalDataSetter, bool forReference)
                {
                    base.SetAdditionalData(self, additionalDataSetter, forReference);
                    ((ServiceStudio.Model.Interfaces.ICustomObject)self).SetAdditionalData(additionalDataSetter, forReference);
                }

                /// <summary>
                /// With an empty name, the descriptor's default name gets a "1" suffix, so a
                /// default of "Action" gives "Action1". An empty default stays empty. When the
                /// descriptor maps back to this kind's singleton, the object is built here. Any
                /// other kind creates the object itself.
                /// </summary>
                public virtual AbstractObject CreateInstanceInParent(AbstractObject parent, string name, ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor customObjectDescriptor)
                {
                    if (name.IsEmpty())
                    {
                        name = customObjectDescriptor.GetDefaultName();
                        if (!name.IsEmpty())
                            name = name + "1";
                    }
                    ICustomObjectKind objectKind = (ICustomObjectKind)customObjectDescriptor.ToObjectKind();
                    if (objectKind == AbstractCustomActionFlowKind<Kind>.Instance)
                    {
                        return new CustomActionFlow(parent, null, name, customObjectDescriptor);
                    }
                    else
                    {
                        return objectKind.CreateInstanceInParent(parent, name, customObjectDescriptor);
                    }
                }

                /// <summary>
                /// The base rule is consulted only after the descriptor permits copy and paste.
                /// </summary>
                public override bool CanBeRootOfImport(AbstractObject self)
                {
                    ServiceStudio.PluginAPI.Model.ICustomObject obj = (ServiceStudio.PluginAPI.Model.ICustomObject)self;
                    ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor customObjectDescriptor = obj.GetCustomObjectDescriptor();
                    // Only allow pasting an object with a custom descriptor, since the ToolboxNode and the TreeNode shown in the tree will break on paste.
                    // I.e. a plugin must specify a custom descriptor when allowing copy-paste for its objects.
                    if (customObjectDescriptor == null || !customObjectDescriptor.AllowsCopyPaste())
                    {
                        return false;
                    }
                    return base.CanBeRootOfImport(self);
                }

                /// <summary>
                /// When the base rule passes and the child carries no "CustomObject" data, the
                /// import is allowed. When it does carry that data, its descriptor must exist and
                /// its parent must be this object's descriptor, compared with !=. For example, a
                /// child whose descriptor's parent belongs to another plugin type is refused.
                /// </summary>
                public override bool AllowImportOf(AbstractObject self, AbstractObjectKind childKind, Func<string, IImportAdditionalData> childAdditionalDataGetter)
                {
                    if (!base.AllowImportOf(self, childKind, childAdditionalDataGetter))
                    {
                        return false;
                    }
                    // disallow import different types of custom actions
                    CustomObjectAdditionalData additionalData = (CustomObjectAdditionalData)childAdditionalDataGetter("CustomObject");
                    if (additionalData != null)
                    {
                        ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor descriptor = additionalData.CustomObjectDescriptor;
                        if (descriptor == null || descriptor.GetParent() != ((ServiceStudio.PluginAPI.Model.ICustomObject)self).GetCustomObjectDescriptor())
                        {
                            return false;
                        }
                    }
                    return true;
                }

                /// <summary>
                /// The explicit implementation lets interface callers get this kind as an
                /// AbstractObjectKind without a cast.
                /// </summary>
                AbstractObjectKind ICustomObjectKind.AsAbstractObjectKind { get { return this; } }

                /// <summary>
                /// The result stays null when there is no descriptor, so the base default is used
                /// both in that case and when the descriptor returns an empty name.
                /// </summary>
                public override string GetDefaultName(AbstractObject obj)
                {
                    string result = null;
                    ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor customObjectDescriptor = ((ServiceStudio.PluginAPI.Model.ICustomObject)obj).GetCustomObjectDescriptor();
                    if (customObjectDescriptor != null)
                    {
                        result = customObjectDescriptor.GetDefaultName();
                    }
                    if (result.IsEmpty())
                    {
                        result = base.GetDefaultName(obj);
                    }
                    return result;
                }

                /// <summary>
                /// Same fallback as GetDefaultName, but the descriptor receives the object so the
                /// label can depend on the instance.
                /// </summary>
                public override string GetDisplayName(AbstractObject obj)
                {
                    string result = null;
                    ServiceStudio.Model.Interfaces.ICustomObject iobj = (ServiceStudio.Model.Interfaces.ICustomObject)obj;
                    ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor customObjectDescriptor = ((ServiceStudio.PluginAPI.Model.ICustomObject)iobj).GetCustomObjectDescriptor();
                    if(customObjectDescriptor != null)
                    {
                        result = customObjectDescriptor.GetDisplayName((ServiceStudio.PluginAPI.Model.ICustomObject)iobj);
                    }
                    if (result.IsEmpty())
                    {
                        result = base.GetDisplayName(obj);
                    }
                    return result;
                }

                public override string DefaultName
                {
                    get { return "Action"; }
                }

                /// <summary>
                /// Custom actions count as software units, classed as advanced actions below.
                /// </summary>
                public override bool IsSoftwareUnit { get { return true; } }

                public override string DocName
                {
                    get
                    {
                        return "CustomAction";
                    }
                }

                public override bool DocSummary { get { return true; } }

                public override SoftwareUnitClass SoftwareUnitClass
                {
                    get
                    {
                        return SoftwareUnitClass.ssuActionAdvanced;
                    }
                }

                /// <summary>
                /// Editable properties in display order: audit fields first, then name, description
                /// and the implementation key.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(UserReadOnlySessionsInScreensPropertyDescriptor, UserReadOnlySessionsInScreensPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractActionFlow.CreatedByPropertyDescriptor, AbstractActionFlow.CreatedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractActionFlow.LastModifiedByPropertyDescriptor, AbstractActionFlow.LastModifiedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractActionFlow.LastModifiedDatePropertyDescriptor, AbstractActionFlow.LastModifiedDatePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractActionFlow.LastMergedByPropertyDescriptor, AbstractActionFlow.LastMergedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractActionFlow.LastMergedDatePropertyDescriptor, AbstractActionFlow.LastMergedDatePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CustomObjectImplKeyPropertyDescriptor, CustomObjectImplKeyPropertyMetadata);
                    }
                }

                /// <summary>
                /// Custom actions expose no runtime properties.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        return Enumerable.Empty<Triplet<string, bool, string>>();
                    }
                }

                /// <summary>
                /// The child collections an action owns: the flow nodes shown and hidden in the
                /// tree, metadata, local variables, custom properties, input and output parameters,
                /// and extended properties.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return NodesShownInESpaceTreeCollectionMetadata;
                        yield return NodesNotShownInESpaceTreeCollectionMetadata;
                        yield return MetadataCollectionMetadata;
                        yield return LocalVariablesCollectionMetadata;
                        yield return CustomPropertiesCollectionMetadata;
                        yield return InputParametersCollectionMetadata;
                        yield return OutputParametersCollectionMetadata;
                        yield return ExtendedPropertiesCollectionMetadata;
                    }
                }

                /// <summary>
                /// This kind offers no conversions to other kinds.
                /// </summary>
                public IEnumerable<IKindConversion> ConcreteConversions
                {
                    get
                    {
                        yield break;
                    }
                }

            }//- ends class Kind
            #region Scopes
            /// <summary>
            /// Scope cache for a custom action. AddEntries adds nothing beyond the base entries.
            /// </summary>
            private class CustomActionFlowScopeCache : AbstractCustomActionFlowScopeCache
            {
                /// <summary>
                /// Narrows the base owner field to this flow type for use in overrides.
                /// </summary>
                private CustomActionFlow Owner { get { return (CustomActionFlow)owner; } }

                public CustomActionFlowScopeCache(CustomActionFlow owner) : base(owner) { }

                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            /// <summary>
            /// Scope entry tied to a custom action owner. Its construction and lookups are
            /// inherited unchanged from the base entry.
            /// </summary>
            private class CustomActionFlowScopeEntry : AbstractCustomActionFlowScopeEntry
            {
                /// <summary>
                /// Narrows OwnerObject to this flow type. The cast assumes the entry was built with
                /// a CustomActionFlow owner, which the constructor's parameter type ensures.
                /// </summary>
                private CustomActionFlow Owner { get { return (CustomActionFlow)OwnerObject; } }

                public CustomActionFlowScopeEntry(ScopeEntry parent, AbstractObject context, CustomActionFlow owner) : base(parent, context, owner) { }

            }
            #endregion
        }
    }

    //- ends namespace ServiceStudio.Model

}
