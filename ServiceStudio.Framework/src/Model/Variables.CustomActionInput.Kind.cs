/*
 * Defines the object kind for input parameters of custom actions whose behaviour comes from a
 * plugin descriptor. Naming, display, copy-paste and import checks all follow one pattern: read
 * the CustomObjectDescriptor from the object, decide from it, and fall back to the base kind when
 * it is missing or gives an empty answer. Creation either builds a CustomActionInput directly or
 * hands off to the kind the descriptor maps to. The constructor registers every instance of the
 * kind with CustomObjectExtensions. The virtual members that return null here (Descriptor,
 * ConcreteInterfaceType, ConcreteClassTagName, ReferenceObjectKind) leave room for derived kinds
 * to supply concrete values.
 */
using System;
using System.ComponentModel;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.Integration;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model;
using BridaNia.Model.Concurrency;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.Plugins;

namespace ServiceStudio.Model
{
    public static partial class Variables
    {

        public partial class CustomActionInput
        {
            public partial class Kind : AbstractSerializableInputParameterKind<Kind>, ICustomObjectKind
            {
                public virtual ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor Descriptor => null;
        
                /// <summary>
                /// Sealed so every derived kind shares this base tag, with only the
                /// ConcreteClassTagName part varying through FormatTagName.
                /// </summary>
                public sealed override string TagName => "Variables.CustomActionInput".FormatTagName(ConcreteClassTagName);

                public virtual System.Type ConcreteInterfaceType => null;

                protected virtual string ConcreteClassTagName => null;

                public Kind() : base() 
                {
                    // Registration runs in the constructor, so any derived kind is registered as
                    // soon as it is created.
                    CustomObjectExtensions.RegisterKind(this);
                }

                public bool IsReferenceObjectKind => false;

                /// <summary>
                /// Descriptor-based kinds are normalised to the kind CustomObjectExtensions maps
                /// from the descriptor's object type. Kinds without a descriptor, which includes
                /// this base kind since Descriptor returns null, return themselves.
                /// </summary>
                public ICustomObjectKind MostGeneralCustomObjectKind
                {
                    get
                    {
                        ICustomObjectKind currentObjectKind = this;

                        // The null test on currentObjectKind cannot fail because it is always
                        // this; only the Descriptor test decides the branch.
                        if (currentObjectKind != null && currentObjectKind.Descriptor != null)
                        {
                            // This kind reports IsReferenceObjectKind as false, so through it the
                            // ToObjectKind branch is the one taken.
                            return (ICustomObjectKind)(currentObjectKind.IsReferenceObjectKind ?
                                CustomObjectExtensions.ToReferenceObjectKind(currentObjectKind.Descriptor.GetObjectType()) :
                                CustomObjectExtensions.ToObjectKind(currentObjectKind.Descriptor.GetObjectType()));
                        }

                        return this;
                    }
                }

                public virtual AbstractObjectKind ReferenceObjectKind => null;

                public override string DisplayName
                {
                    get { return "Input Parameter"; }
                }

                public override bool ExcludeFromAutoDoc => true;

                /// <summary>
                /// Loader and merge both build the object from its key alone, passing null for the
                /// second constructor argument.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    return new CustomActionInput(key, null);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    return new CustomActionInput(key, null);
                }

                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    // Both checks must pass: the base rules, and a parent that is a custom action
                    // or a custom action flow kind.
                    return BaseIsAllowedInKind(parentKind) && (parentKind is CustomAction.Kind || parentKind is Flows.AbstractCustomActionFlowKind);
                }
                
                /// <summary>
                /// The base kind writes its data first, then the object adds its own custom-object
                /// data through the same setter.
                /// </summary>
                protected override void SetAdditionalData(AbstractObject self, Action<IImportAdditionalData> additionalDataSetter, bool forReference)
                {
                    base.SetAdditionalData(self, additionalDataSetter, forReference);
                    ((Interfaces.ICustomObject)self).SetAdditionalData(additionalDataSetter, forReference);
                }

                /// <summary>
                /// customObjectDescriptor must not be null, since it is dereferenced to find the
                /// target kind. An empty name is replaced by the descriptor's default name plus
                /// "1": a default of "Param" gives "Param1", and an empty default leaves the name
                /// empty.
                /// </summary>
                public virtual AbstractObject CreateInstanceInParent(AbstractObject parent, string name, CustomObjectDescriptor customObjectDescriptor)
                {
                    if (name.IsEmpty())
                    {
                        name = customObjectDescriptor.GetDefaultName();
                        if (!name.IsEmpty())
                        {
                            name += @"1";
                        }
                    }

                    var providerCustomObjectKind = (ICustomObjectKind)customObjectDescriptor.ToObjectKind();

                    // Objects of exactly this kind are built here; any other kind gets the call.
                    // This keeps a descriptor that maps back to this kind from calling this method
                    // again without end.
                    if(providerCustomObjectKind == CustomActionInput.Kind.Instance)
                        return new CustomActionInput(parent, null, name, customObjectDescriptor);

                    return providerCustomObjectKind.CreateInstanceInParent(parent, name, customObjectDescriptor);
                }
        
                public override bool CanBeRootOfImport(AbstractObject self)
                {
                    ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor descriptor = ((Interfaces.ICustomObject)self).GetCustomObjectDescriptor();
                    // Objects without a descriptor, or whose descriptor forbids copy-paste, cannot
                    // be the root of an import; otherwise the base kind decides.
                    if (descriptor == null || !descriptor.AllowsCopyPaste())
                    {
                        return false;
                    }

                    return base.CanBeRootOfImport(self);
                }

                public override bool AllowImportOf(AbstractObject self, AbstractObjectKind childKind, Func<string, IImportAdditionalData> childAdditionalDataGetter)
                {
                    // The base rules are checked first and can reject the import outright.
                    if (!base.AllowImportOf(self, childKind, childAdditionalDataGetter))
                    {
                        return false;
                    }

                    // The getter's result is cast to CustomObjectAdditionalData, so data stored
                    // under "CustomObject" must be of that type.
                    CustomObjectAdditionalData customObjectAdditionalData = (CustomObjectAdditionalData)childAdditionalDataGetter.Invoke("CustomObject");
    
                    // A child with no custom-object data is allowed. A child that has it must
                    // carry a descriptor whose parent is this object's descriptor, so
                    // descriptor-based children only nest under the descriptor that declares them.
                    if (customObjectAdditionalData != null)
                    {
                        ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor childDescriptor = customObjectAdditionalData.CustomObjectDescriptor;
                        if (childDescriptor == null || childDescriptor.GetParent() != ((Interfaces.ICustomObject)self).GetCustomObjectDescriptor())
                        {
                            return false;
                        }
                    }

                    return true;
                }

                #region ICustomObjectKind Members

                /// <summary>
                /// Implemented explicitly, so this view of the kind is reached only through the
                /// ICustomObjectKind interface.
                /// </summary>
                AbstractObjectKind ICustomObjectKind.AsAbstractObjectKind
                {
                    get { return this; }
                }
                /// <summary>
                /// The descriptor's default name is preferred; the base default is used when there
                /// is no descriptor or it returns an empty name.
                /// </summary>
                public override string GetDefaultName(AbstractObject obj)
                {
                    string defaultName = null;

                    ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor descriptor = ((Interfaces.ICustomObject)obj).GetCustomObjectDescriptor();
                    if (descriptor != null)
                    {
                        defaultName = descriptor.GetDefaultName();
                    }

                    if (defaultName.IsEmpty())
                    {
                        defaultName = base.GetDefaultName(obj);
                    }

                    return defaultName;
                }
 
                /// <summary>
                /// Same fallback as GetDefaultName: the descriptor formats the name from the whole
                /// custom object, and the base kind answers when that result is empty.
                /// </summary>
                public override string GetDisplayName(AbstractObject obj)
                {
                    string displayName = null;

                    Interfaces.ICustomObject customObject = (Interfaces.ICustomObject)obj;
                    ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor descriptor = customObject.GetCustomObjectDescriptor();
                    if (descriptor != null)
                    {
                        displayName = descriptor.GetDisplayName(customObject);
                    }

                    if (displayName.IsEmpty())
                    {
                        displayName = base.GetDisplayName(obj);
                    }

                    return displayName;
                }

                #endregion
                
                /// <summary>
                /// Documentation name has no space, unlike the "Input Parameter" DisplayName shown
                /// in the editor.
                /// </summary>
                public override string DocName
                {
                    get { return "InputParameter"; }
                }
        
                public override SoftwareUnitClass SoftwareUnitClass => SoftwareUnitClass.UserInterface;
            }
        }
    }
}
