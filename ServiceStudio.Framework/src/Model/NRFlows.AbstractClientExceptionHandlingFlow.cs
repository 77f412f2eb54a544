/*
 * Implements a client-side exception-handling flow that keeps a cached async flag and a property
 * list shared by every instance. IsAsyncOverride decides the flag: Yes and No fix it, and
 * Inherited defers to AsyncActionExtensions.RecalculateIsAsyncAction. Imports, merges and override
 * edits invalidate the cache, and OnAfterLoad marks it valid again. When the other flow is a
 * client screen flow, this flow is visible on it only if both share a parent; other flows go
 * straight to the base check.
 */
using System;
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model
{
    public static partial class NRFlows
    {
        /// <summary>
        /// A flow invoked automatically when an exception occurs in any action in the scope of the
        /// service, in any screen or client block.
        /// </summary>
        public abstract partial class AbstractClientExceptionHandlingFlow : Flows.AbstractExceptionHandlingFlow, IClientActionFlow
        {
        public abstract global::ServiceStudio.Model.NRFlows.AbstractClientExceptionHandlingFlowKind AbstractClientExceptionHandlingFlowKind { get; }
            /// <summary>
            /// Per-type caches, filled lazily on first read and then reused by every instance of
            /// this class.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;
            /// <inheritdoc />
            internal override void OnAfterLoad()
            {
                // Runs after the base load finishes; from then on the cached async value counts as
                // current until something invalidates it.
                base.OnAfterLoad();
                _isAsyncValueIsValid = true;
            }

            /// <inheritdoc />
            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, Import.IImportAdditionalData> additionalDataGetter)
            {
                // Only import and merge invalidate the caches here; any other refresh reason goes
                // straight to the base class.
                if ((reason == RefreshReason.ImportedObject) ||
                    (reason == RefreshReason.MergedObject))
                {
                    InvalidateAllCacheProperties();
                }

                base.InnerRefreshState(reason, wasSet, additionalDataGetter);
            }

            /// <inheritdoc />
            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                // Built lazily without its own lock; PropertyCollection reads it while holding the
                // type lock.
                get { return specificProperties ?? (specificProperties = new List<IPropertyDescriptor> { IsAsyncPropertyDescriptor, IsAsyncOverridePropertyDescriptor }); }
            }

            /// <inheritdoc />
            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // Locking the type object makes the first build happen once across threads;
                    // before CustomizePropertiesOrder runs, the list is Name, Description,
                    // IsAsync, IsAsyncOverride.
                    lock (typeof(AbstractClientExceptionHandlingFlow))
                    {
                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new List<IPropertyDescriptor>(){NamePropertyDescriptor, DescriptionPropertyDescriptor};
                        }

                        if (propertyCollection == null)
                        {
                            propertyCollection = new List<IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);

                            // The order is customized only on the first build, and every later
                            // call returns that same list.
                            CustomizePropertiesOrder(propertyCollection);
                        }

                        return propertyCollection;
                    }
                }
            }


            public void InvalidateTopLevelScopeEntriesCachesOfPossibleReferers()
            {
                // Every JavascriptNode under this flow's parent drops its top-level scope caches.
                this.GetParent().GetAllChildrenOfType<NRNodes.JavascriptNode>().Apply(node => node.InvalidateTopLevelScopeEntriesCaches());
            }

            /// <summary>Wether to show the Local Variables tree node for this object</summary>
            protected virtual bool ShowInContext(CollectionIndex collectionIndex)
            {
                // Returns IsExcludedFromClientSideScope for the index unchanged; subclasses can
                // override this.
                return collectionIndex.IsExcludedFromClientSideScope();
            }

            /// <inheritdoc />
            public override bool IsVisibleOnActionFlow(Flows.AbstractActionFlow actionFlow, Nodes.AbstractExecuteActionKind kindToMatch)
            {
                // Only client screen flows are checked against the owner here; a null or any other
                // flow kind goes to the base check.
                var clientActionFlow = actionFlow as AbstractClientScreenActionFlow;
                // Async exception handlers don't fall in the same scope as the screen itself
                // we also need to make sure the current screen matches the flow's owner screen
                if (clientActionFlow != null && this.GetParent() != clientActionFlow.GetParent())
                {
                    return false;
                }
                
                return base.IsVisibleOnActionFlow(actionFlow, kindToMatch);
            }
            
            private bool CalculateIsAsync()
            {
                // Yes and No fix the result, Inherited asks RecalculateIsAsyncAction, and any
                // other enum value throws.
                switch (IsAsyncOverride)
                {
                    case BooleanWithInheritance.Inherited:
                        return AsyncActionExtensions.RecalculateIsAsyncAction(this);
                    case BooleanWithInheritance.No:
                        return false;
                    case BooleanWithInheritance.Yes:
                        return true;
                    default:
                        throw new InvalidOperationException($"There's a case missing in this switch: {IsAsyncOverride}");
                }
            }

            /// <inheritdoc />
            protected override void InnerOnPropertyUpdate(PropertyMetadata metadata)
            {
                base.InnerOnPropertyUpdate(metadata);
                if (metadata == IsAsyncOverridePropertyMetadata)
                {
                    // Outside Service Center and unit tests, an edited override is put back to
                    // Inherited, so the value is derived rather than user set.
                    if (!OwnerESpace.IsServiceCenter && !Runtime.Instance.RunningUnitTests)
                    {
                        IsAsyncOverride = BooleanWithInheritance.Inherited;
                    }

                    // Dependents are invalidated in every environment, after any reset above.
                    this.RecursivelyInvalidateIsAsync();
                }
            }
            
            /// <summary>
            /// Null here; a subclass can return comment text instead.
            /// </summary>
            protected virtual string DefaultComment
            {
                get { return null; }
            }
            
            /// <inheritdoc />
            bool IAsyncAction.InvalidateIsAsync()
            {
                // Reports success to the IAsyncAction caller in every case, after invalidating.
                InvalidateIsAsync();
                return true;
            }
            
            /// <inheritdoc />
            bool IAsyncAction.IsAsyncByDefinition
            {
                get
                {
                    // True only for an explicit Yes; an Inherited override that calculates to
                    // async does not count as async by definition.
                    return IsAsyncOverride == BooleanWithInheritance.Yes;
                }
            }
            
            ISSSequence<Variables.LocalVariable> IAction.LocalVariables => LocalVariables;
        }
    }
}
