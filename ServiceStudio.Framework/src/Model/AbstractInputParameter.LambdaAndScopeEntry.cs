namespace ServiceStudio.Model
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Commands;
    using CopyPaste;
    using DragDrop;
    using Expressions;
    using Hashes;
    using Import;
    using Interfaces;
    using static Metadata;
    using static NRFlows;
    using static NRNodes;
    using static Nodes;
    using BridaNia.RuntimeCommon;
    using PluginAPI.Commands;
    using PluginAPI.DragDrop;
    using Properties;
    using Serialization;
    using Settings;
    using Telemetry;
    using Undo;
    using WeakReferences;
    using AbstractAction = NRActions.AbstractAction;

    public static partial class Variables
    {
        /// <summary>
        /// Base class for all input parameters that can be indirectly accessed by their name.<br/>
        /// The <see cref="Name"/> property points can be changed at runtime and is intrinsic to the model meaning the reference are kept up to date.<br/>
        /// This way, dragging is supported since intrinsic references are updated.<br/>
        /// </summary>
        [PluginModelObject(nameof(IInputParameter))]
        [PropertyTab(PropertyTab.Categories.General, InheritsParent = true)]
        [PropertyTab(PropertyTab.Categories.Layout, InheritedFromModule = AbstractAction.ActionsModuleName, InheritedExceptProperties = new[] { nameof(Description) })]
        [ExcludePropertyTab(PropertyTab.CategoryContent.General, InheritedFromModule = BlockType.BlockTypeName, InheritsParent = true)]
        [ExcludePropertyTab(PropertyTab.CategoryContent.Layout, InheritedFromPlugin = ServiceStudio.PluginAPI.PluginAPI.BlocksPluginName, InheritsParent = true)]
        public abstract partial class AbstractInputParameter : AbstractScopedVariableWithDefaultValue, IInputParameter, IDraggableModelObject<ServiceStudio.PluginAPI.Model.IInputParameter>
        {
            // The instance is its own input-parameter view, and being sealed, no subclass can
            // return a different object here.
            public sealed override AbstractInputParameter AsInputParameter { get { return this; } }
            /// <summary>
            /// A default input parameter can only be removed by <see cref="UpdateModelCommand"/> or when the screen gets refreshed.<br/>
            /// We handle these flows when creating(<see cref="UiScopedVariablesManager.CreateDefaultParameter"/> and refresh to clean up par values <see cref="Screen.UpdateModelFromExtraDataOnDataReceived"/>
            /// </summary>
            public override bool IsDefault => parent is Screen && NameConstants.DefaultParameterNames.Contains(Name);

            // The design-time root is the nearest enclosing content node, not the immediate
            // parent, so parameters nested deeper still resolve to the same node.
            public override AbstractNode GetDesignTimeRootNode()
            {
                return ModelExtensions.FindParent<AbstractContentNode>(this).AsNode;
            }

            // Optional parameters expose no lambda nodes, so lambda handling only reaches
            // mandatory parameters; clearing IsMandatory hides the lambda nodes without touching
            // LambdaParameterType.
            public override IEnumerable<LambdaNode> GetLambdaNodes()
            {
                return IsMandatory ? base.GetLambdaNodes() : Enumerable.Empty<LambdaNode>();
            }

            /// <summary>
            /// Redefinition of the LambdaParameterType to add support for undo/redo operations, see <see cref="UpdateModelCommand"/>.
            /// </summary>
            public void UpdateLambdaParameterType(AbstractType type, bool affectChoice = true)
            {
                // The type is assigned first so that the rule verifier, when invalidated below,
                // re-checks other objects against the new type.
                LambdaParameterType = type;

                // Callers that pass false skip invalidating other objects, so dependents keep
                // their cached verification until something else invalidates them.
                if (affectChoice)
                {
                    var verifier = GetRuleVerifier();
                    verifier?.InvalidateOtherObjects();
                }
            }

            /// <inheritdoc />
            public override IEnumerable<AbstractType> GetReferencedTypes()
            {
                // The lambda parameter's types are appended after the inherited ones, so callers
                // that take the first match still get the variable's own type first.
                return Enumerable.Concat(base.GetReferencedTypes(), GetLambdaParameterReferencedTypes());
            }

            // This reads the backing field rather than the abstract property, so it yields the
            // stored lambda type without going through any override of the accessor.
            internal override IEnumerable<AbstractObject> YieldReferencedTypes()
            {
                foreach (var obj in base.YieldReferencedTypes())
                {
                    yield return obj;
                }
                if (_lambdaParameterType != null)
                    yield return _lambdaParameterType;
            }

            // The list builder may expand the lambda type into more than one entry; with no lambda
            // type the result is empty rather than null.
            protected virtual IEnumerable<AbstractType> GetLambdaParameterReferencedTypes()
            {
                return LambdaParameterType != null
                    ? TypeListBuilder.Default.Add(LambdaParameterType).List
                    : Enumerable.Empty<AbstractType>();
            }

            /// <summary>
            /// Loose check to validate whether the parameter has or not a type created from the same name.
            /// </summary>
            public bool DoesLambdaHaveTypeByName(string lambdaName)
            {
                // Type is dereferenced below without a null check, so this method requires the
                // parameter to have a type.
                var references = GetReferences();
                // When Type is not a ReferenceType this is null, and the comparison below then
                // counts only references whose parent is also null.
                var ownReference = Type as ReferenceType;
                // The count starts at one for the parameter's own type, so a single sibling
                // reference with the same parent makes the result true.
                var refCount = 1;
                // A lambda name different from the type's own name always answers false without
                // scanning the references.
                if (lambdaName == Type.Name)
                {
                    foreach (var reference in references)
                    {
                        if (reference is ReferenceType asRefType && asRefType.Parent == ownReference?.Parent)
                        {
                            ++refCount;
                        }
                    }
                    // Example: two references sharing the parent of the parameter's type give
                    // refCount 3, which is greater than 1, so the answer is true.
                    return refCount > 1;
                }
                return false;
            }

            #region Undo/Redo Operations
            protected PreviousValue _previousLambdaParameterTypeValue;
            #endregion
            #region Generated Code
            //
            // This region contains serializable programmatically defined properties and
            // their respective getters and setters.
            //
            // Any changes made here might be lost, as this source code is automatically
            // generated from the Service Studio model.
            //

            #region IsMandatory
            private bool _isMandatory;
            // Changing IsMandatory invalidates the compilation-interface hash, because
            // mandatory-ness is part of the parameter's interface.
            public static readonly PropertyMetadata IsMandatoryPropertyMetadata = new PropertyMetadata("IsMandatory", "IsMandatory", false, string.Empty, true, false, false, false, false, true, false, false, false, false, false, false, false, false, null);
            #endregion

            #region LambdaParameterType
            private AbstractType _lambdaParameterType;
            // The default value is null, so a parameter starts with no lambda parameter type.
            public static readonly PropertyMetadata LambdaParameterTypePropertyMetadata = new PropertyMetadata("LambdaParameterType", "LambdaParameterType", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            #endregion

            #region PreviousLambdaParameterTypeValue
            // Setting or clearing the previous value invalidates the self-verify cache, so stale
            // verification results are dropped whenever undo state changes.
            private static readonly PropertyMetadata PreviousLambdaParameterTypeValuePropertyMetadata = new PropertyMetadata("PreviousLambdaParameterTypeValue", "PreviousLambdaParameterTypeValue", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            #endregion

            /// <inheritdoc />
            protected sealed override void InitializePropertyMetadata()
            {
                base.InitializePropertyMetadata();

                // The metadata lists are built once per metadata path and then shared, so every
                // later instance reuses the cached map and list instead of rebuilding them.
                if (CachedTypes.TryGet(MetadataPath, out var cacheObject))
                {
                   var cache = (PropertyMetadataTypeCache)cacheObject;
                   this.propertyMetadataMap = cache.Map;
                   this.propertyMetadataList = cache.List;
                   return;
                }

                var propertyMetadataMap = new List<KeyValuePair<System.String, PropertyMetadata>>(3);
                var propertyMetadataList = new List<KeyValuePair<System.String, PropertyMetadata>>(11);

                // The map keeps every addition, while the list skips names already present, so a
                // redefinition of an inherited property appears once in the list but twice in the
                // map.
                void AddProperty(String name, PropertyMetadata metadata)
                {
                    propertyMetadataMap.Add(new KeyValuePair<String, PropertyMetadata>(name, metadata));
                    foreach (var property in propertyMetadataList)
                    {
                       if (property.Key == name)
                          return;
                    }
                    propertyMetadataList.Add(new KeyValuePair<String, PropertyMetadata>(name, metadata));
                }
                // Own properties are added before the base class's, so when a name repeats, the
                // list keeps this class's metadata.
                AddProperty(nameof(IsMandatory), Variables.AbstractInputParameter.IsMandatoryPropertyMetadata);
                AddProperty(nameof(LambdaParameterType), Variables.AbstractInputParameter.LambdaParameterTypePropertyMetadata);
                AddProperty(nameof(PreviousLambdaParameterTypeValue), Variables.AbstractInputParameter.PreviousLambdaParameterTypeValuePropertyMetadata);
                base.AddSuperPropertyMetadata(propertyMetadataMap, propertyMetadataList);

                // TryAdd leaves an existing entry in place if another instance cached the same
                // path first; this instance still uses the lists it just built.
                CachedTypes.TryAdd(MetadataPath, new PropertyMetadataTypeCache(propertyMetadataMap, propertyMetadataList));
                this.propertyMetadataMap = propertyMetadataMap;
                this.propertyMetadataList = propertyMetadataList;
                
            }
            #endregion

            protected partial class AbstractInputParameterScopeCache : AbstractScopedVariableWithDefaultValueScopeCache
            {
            }

            protected partial class AbstractInputParameterScopeEntry : AbstractScopedVariableWithDefaultValueScopeEntry, ServiceStudio.Scope.IParameterScopeEntry
            {

                public override string ScopeTreeFolder
                {
                    get
                    {
                        // Parameters whose parent is a content node, such as a screen, are shown
                        // under the screen data folder instead of the inherited one.
                        if (Owner.GetParent() is AbstractContentNode)

                        // Parameters of screen data actions are read-only, since they should only be set on the action
                        if (Owner.GetParent() is AbstractContentNode && Context.IsInside<DataScreenActionFlow>())
                            return true;

                        return false;
                    }
                }

                ServiceStudio.Scope.ScopeEntry ServiceStudio.Scope.IParameterScopeEntry.AsScopeEntry { get { return this; } }

                bool ServiceStudio.Scope.IParameterScopeEntry.IsMandatory { get { return Owner.IsMandatory; } }
                bool ServiceStudio.Scope.IParameterScopeEntry.DelayEvaluation { get { return false; } }
                /// <summary>
                /// The parameter's own type is the single type required for an argument.
                /// </summary>
                IEnumerable<ExpressionTypeReference> ServiceStudio.Scope.IParameterScopeEntry.RequiredArgumentTypes { get { return new ExpressionTypeReference(Type).ToEnumerable<ExpressionTypeReference>(); } }

                }
            }
        }
    }
}
