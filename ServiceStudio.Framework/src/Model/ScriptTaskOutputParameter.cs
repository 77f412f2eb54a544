/*
 * Defines the model object for an output parameter declared on a script task node, together with
 * its scope classes and its kind descriptor. The Kind class tells the framework how to create
 * instances when a model is loaded or merged, which parent kind may hold one, which four editable
 * properties it exposes and that its only child collection is metadata. The scope entry class adds
 * one rule to the base scope behaviour: the parameter can be edited only from within the task that
 * owns it, so references seen from elsewhere are read-only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.ModelFeatures;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Scope;
using ServiceStudio.Undo;
using System.Diagnostics.CodeAnalysis;
using ServiceStudio.Commands;
using ServiceStudio.Import;
using ServiceStudio.Model;

namespace ServiceStudio.Model
{
    public static partial class Variables
    {
        [Kind]
        [SoftwareUnitClassSerialization(global::BridaNia.Model.Implementation.SoftwareUnitClass.ScriptTaskVar)]
        public sealed partial class ScriptTaskOutputParameter : AbstractGenericOutputParameter
        {
            #region Scope

            /// <summary>
            /// Scope cache for the parameter; it keeps the base output-parameter entries unchanged.
            /// </summary>
            private class ScriptTaskOutputParameterScopeCache : AbstractGenericOutputParameterScopeCache
            {
                /// <summary>
                /// Casts the base owner field back to this type; this holds because the constructor
                /// below only accepts a ScriptTaskOutputParameter.
                /// </summary>
                private ScriptTaskOutputParameter Owner { get { return (ScriptTaskOutputParameter)owner; } }

                public ScriptTaskOutputParameterScopeCache(ScriptTaskOutputParameter owner) : base(owner) { }

                /// <summary>
                /// Adds exactly the entries the base class adds; entries specific to script task
                /// outputs would go after the base call.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            /// <summary>
            /// This class behaves like the base class, but with one exception related to readonlyness - since <see cref="ScriptTaskOutputParameter"/>s live inside <see cref="ScriptNodes.Task"/> scope, we cannot rename them when not in that scope, hence the extra check for context instanceof <see cref="ScriptNodes.Task"/> to determine readonlyness
            /// </summary>
            private class ScriptTaskOutputParameterScopeEntry : AbstractGenericOutputParameterScopeEntry
            {
                private ScriptTaskOutputParameter Owner { get { return (ScriptTaskOutputParameter)OwnerObject; } }

                public ScriptTaskOutputParameterScopeEntry(ScopeEntry parent, AbstractObject context, ScriptTaskOutputParameter owner) : base(parent, context, owner) { }

                /// <summary>
                /// Decides editability from the context the entry is viewed in, not from the
                /// parameter itself.
                /// </summary>
                public override bool IsReadOnly
                {
                    get
                    {
                        // Walks from the context upward and stops at the parameter's parent task;
                        // for example, with the owning task as context the result is false
                        // (editable), while from another task or flow it is true (read-only).
                        return !context.IsOrIsInside(obj => obj == Owner.GetParent());
                    }
                }
            }

            #endregion

            #region Kind

            [Kind]
            public new sealed partial class Kind : AbstractGenericOutputParameterKind<Kind>
            {
                /// <summary>
                /// The serialized tag name carries the "Variables." prefix, while DisplayName is
                /// the label shown to the user.
                /// </summary>
                public override String TagName { get { return "Variables.ScriptTaskOutputParameter"; } }
                public override String DisplayName { get { return "Output Parameter"; } }

                /// <summary>
                /// Keeps this kind out of generated documentation.
                /// </summary>
                public override Boolean ExcludeFromAutoDoc { get { return true; } }

                /// <summary>
                /// Loading and merging both create a bare instance from the key; property values
                /// are filled in afterwards by the caller.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    return new ScriptTaskOutputParameter(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    return new ScriptTaskOutputParameter(key);
                }

                /// <summary>
                /// Requires both the base checks and a parent of exactly the script task kind;
                /// because it compares with ==, a kind derived from the task kind is rejected.
                /// </summary>
                public override Boolean IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    return BaseIsAllowedInKind(parentKind) &&
                           parentKind == ScriptNodes.Task.Kind.Instance;
                }

                /// <summary>
                /// Reports that this kind holds no text resources and produces no scripting
                /// metadata.
                /// </summary>
                public override Boolean StoresTextResources { get { return false; } }

                public override Boolean GenerateScriptingMetadata { get { return false; } }

                public override global::BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass { get { return global::BridaNia.Model.Implementation.SoftwareUnitClass.ScriptTaskVar; } }

                /// <summary>
                /// Property order here is the order consumers receive: Name, DefaultValue,
                /// Description, Type; the default value descriptor is the one shared from
                /// AbstractScopedVariableWithDefaultValue.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadataDefault);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractScopedVariableWithDefaultValue.DefaultValuePropertyDescriptor, AbstractScopedVariableWithDefaultValue.DefaultValuePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(TypePropertyDescriptor, TypePropertyMetadata);
                    }
                }

                /// <summary>
                /// No runtime properties, so the sequence is always empty.
                /// </summary>
                public override IEnumerable<Triplet<String, Boolean, String>> RuntimeProperties
                {
                    get
                    {
                        return Enumerable.Empty<Triplet<String, Boolean, String>>(); //No ota properties
                    }
                }

                /// <summary>
                /// Metadata is the only child collection this kind declares.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return MetadataCollectionMetadata;
                    }
                }
            }

            #endregion
        }
    }
}
