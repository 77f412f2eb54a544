using System.Runtime;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using C5;
using GoldParser;
using BridaNia.FrameworkExtensions;
using BridaNia.MetaModel;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model;
using BridaNia.Model.Plugins;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.SOAP.Introspection;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.ExpressionParser;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.ModelFeatures;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using Timer = System.Timers.Timer;

namespace ServiceStudio.Model
{
    public static partial class Variables
    {
        public sealed partial class JSInputParameter : AbstractInputParameter
        {
            private class JSInputParameterScopeEntry : AbstractInputParameterScopeEntry
            {
                private JSInputParameter Owner => (JSInputParameter)OwnerObject;

                public JSInputParameterScopeEntry(ScopeEntry parent, AbstractObject context, JSInputParameter owner)
                    : base(parent, context, owner)
                {
                }

                public override string ScopeTreeFolder => "Locals";
            }
        }
        
        public sealed partial class JSOutputParameter : AbstractOutputParameter
        {
            /// <summary>
            ///     <para>Defines the context for the subset of all JavaScript Output Parameters.</para>
            /// </summary>
            public sealed partial class Kind : AbstractOutputParameterKind<Kind>
            {
                /// <summary>
                ///     <para>Gets the Kind's name.
                ///     <br/>This should not be used for human-readable labels or for presentation purposes. Instead, use <see cref="DisplayName"/>.</para>
                ///     <para>Kind names are only meant to identify a subset of model elements in an unambiguous way for internal purposes.</para>
                /// </summary>
                public override string TagName => "Variables.JSOutputParameter";

                /// <summary>
                ///     <para>Gets the human readable name of the Kind.</para>
                /// </summary>
                public override string DisplayName => "Output Parameter";

                /// <summary>Creates a manifest instance from a loader</summary>
                /// <param name="key">The key of the instance to create</param>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    return new JSOutputParameter(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    return new JSOutputParameter(key);
                }

                protected override string ESpaceTreeFolder => "Parameters";

                /// <summary>
                ///     <para>Checks whether a given parent Kind is a valid parent for this Kind and virtual descentents of this Kind.</para>
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    return BaseIsAllowedInKind(parentKind) && ReferenceEquals(parentKind, NRNodes.JavascriptNode.Kind.Instance);
                }

                /// <summary>
                ///     <para>Gets the default name to use when inserting a new model element of this Kind.</para>
                /// </summary>
                public override string DefaultName => "Out";

                /// <summary>
                ///     <para>Gets the enumeration value that corresponds to this Kind.</para>
                /// </summary>
                /// <remarks>
                ///     <para>This value is serialized along with the model and thus must not be modified.</para>
                /// </remarks>
                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass => BridaNia.Model.Implementation.SoftwareUnitClass.JSOutputParameter;

                /// <summary>
                ///     <para>Gets all <see cref="ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor"/>/<see cref="PropertyMetadata"/> pairs for this Kind.</para>
                ///     <para>Changing, reordering or deleting items in this list is NOT backwards compatible.</para>
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        //<auto-generated id="Properties">
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractVariable.NamePropertyDescriptor, AbstractVariable.NamePropertyMetadataDefault);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DefaultValuePropertyDescriptor, DefaultValuePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractOutputParameter.DescriptionPropertyDescriptor, AbstractOutputParameter.DescriptionPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(TypePropertyDescriptor, TypePropertyMetadata);
                        yield return Pair.Create(CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
                        yield return Pair.Create(LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
                        yield return Pair.Create(LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
                        yield return Pair.Create(LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
                        yield return Pair.Create(LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(FolderPropertyDescriptor, FolderPropertyMetadata);
                        //</auto-generated>
                    }
                }

                /// <summary>
                ///     <para>Gets all runtime properties for this Kind.</para>
                ///     <para>Changing, reordering or deleting items in this list is NOT backwards compatible.</para>
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties => Enumerable.Empty<Triplet<string, bool, string>>();

                /// <summary>
                ///     <para>Gets all <see cref="CollectionMetadata"/> belonging to this Kind.</para>
                ///     <para>Changing, reordering or deleting items in this list is NOT backwards compatible.</para>
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        //<auto-generated id="Children">
                        yield return JSOutputParameter.MetadataCollectionMetadata;
                        //</auto-generated>
                    }
                }

                /// <summary>
                ///     <para>Returns true if this Kind participates in the Service Explorer hierarchy and false otherwise.</para>
                /// </summary>
                public override bool IsShownInESpaceTree => false;
            }
            private class JSOutputParameterScopeCache : AbstractOutputParameterScopeCache
            {
                private JSOutputParameter Owner => (JSOutputParameter)owner;

                public JSOutputParameterScopeCache(JSOutputParameter owner)
                    : base(owner)
                {
                }

                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            private class JSOutputParameterScopeEntry : AbstractOutputParameterScopeEntry
            {
                private JSOutputParameter Owner => (JSOutputParameter)OwnerObject;

                public JSOutputParameterScopeEntry(ScopeEntry parent, AbstractObject context, JSOutputParameter owner)
                    : base(parent, context, owner)
                {
                }

                public override string ScopeTreeFolder => "Locals";
            }
        }
    }
}
