/*
 * Defines the metadata kind of the exception-handling flow reference: its tag name, display name,
 * icon, runtime kind, software unit class, allowed parent kind and property list. The kind creates
 * instances through the key-only constructor for both XML load and merge, and resolves references
 * during import. The element also makes itself its own breakpoint target and reports its async
 * state from the IsAsync flag.
 */
using ServiceStudio;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.Scope;
using ServiceStudio.Verify;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.MetaModel.Enumerations;
using System;
using System.Collections;
using System.Collections.Generic;
using ServiceStudio.DragDrop;
using ServiceStudio.PluginAPI.DragDrop;
using BridaNia.Model.Implementation;
using System.Linq;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.PluginAPI.Commands;
using BridaNia.Model.UI;
using BridaNia.MetaModel.ModelFeatures;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model.NewRuntime
{
    public sealed partial class ReferenceFlowExceptionHandlingFlow : AbstractReferenceFlowExceptionHandlingFlow, IBreakpointable, IAsyncAction
    {
        public sealed partial class Kind : AbstractReferenceFlowExceptionHandlingFlowKind<Kind>
        {
            /// <summary>
            /// Loaded once from the resource path and shared by every use of the kind.
            /// </summary>
            private static Icon _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/ClientEvent.ico");

            public override string TagName => "NewRuntime.ReferenceFlowExceptionHandlingFlow";

            #region Kind overrides
            public override String DisplayName => "ReferenceFlowExceptionHandlingFlow";

            public override Icon Icon => _icon;

            /// <summary>
            /// Uses the key-only constructor, which has no parent and does not run OnAfterInit;
            /// property values are filled in later by LoadPropertyAttributes.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) //XML load
            {
                return new ReferenceFlowExceptionHandlingFlow(key);
            }
            /// <summary>
            /// The merge path also creates a bare keyed instance; its values arrive later through
            /// MergeRegularProperties.
            /// </summary>
            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                
                return new ReferenceFlowExceptionHandlingFlow(key);
            }

            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                // The base rules are checked first, and the exact parent-kind check runs only if
                // they pass.
                if (!BaseIsAllowedInKind(parentKind))
                {
                    return false;
                }

                //exact search because check box option allow subclasses is not defined
                if (parentKind != ReferenceWebFlow.Kind.Instance)
                {
                    // Any other parent kind is rejected, including subclasses of
                    // ReferenceWebFlow's kind.
                    return false;
                }

                return true;
            }

            public override RuntimeKind RuntimeKind => RuntimeKind.ReferenceFlowExceptionHandling;

            public override SoftwareUnitClass SoftwareUnitClass => SoftwareUnitClass.Service;

            /// <summary>
            /// Pairs each descriptor with its metadata in a fixed order, with IsAsync last.
            /// </summary>
            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(HandlesAllErrorsPropertyDescriptor, HandlesAllErrorsPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(OriginalKeyPropertyDescriptor, OriginalKeyPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(OriginalNamePropertyDescriptor, OriginalNamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(FullSignatureHashPropertyDescriptor, FullSignatureHashPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CompatibilitySignatureHashPropertyDescriptor, CompatibilitySignatureHashPropertyMetadata);
                    yield return Pair.Create(IsAsyncPropertyDescriptor, IsAsyncPropertyMetadata);
                }
            }


            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
            {
                get
                {
                    // Declares no runtime properties.
                    return Enumerable.Empty<Triplet<string, bool, string>>();
                }
            }
            public override IEnumerable<CollectionMetadata> Children
            {
                get
                {
                    // Declares no child collections, so the element holds no child objects.
                    return Enumerable.Empty<CollectionMetadata>();
                }
            }

            #endregion
            #region Import

            public override AbstractObject CreateReferenceOnImport(CreateReferenceOnImportArgs args)
            {
                // The base lookup is tried first; if it returns null, the referer resolves the
                // top-level reference from the originally referred identifier.
                return base.CreateReferenceOnImport(args) ??
                        args.Referer.GetTopLevelReferenceOrReferenceElementOnImport(args.OriginallyReferedObjectIdentifier, args.Importer);
            }
            protected override void SetAdditionalData(AbstractObject self, Action<IImportAdditionalData> additionalDataSetter, bool forReference)
            {
                // The base data is set first; the cast to ITopLevelReferenceElement throws
                // InvalidCastException if self does not implement it.
                base.SetAdditionalData(self, additionalDataSetter, forReference);
                ((ITopLevelReferenceElement)self).SetAdditionalData(additionalDataSetter, forReference);
            }
        }
            #endregion
        #region IBreakpointable Members

        /// <summary>
        /// The element serves as its own breakpoint target.
        /// </summary>
        IBreakpointable IBreakpointable.BreakpointTarget { get { return this; } }

        #endregion

        #region IAsyncAction
        bool IAsyncAction.InvalidateIsAsync()
        {
            // Returns false and recomputes nothing, because IsAsync here changes only when it is
            // set explicitly.
            return false;
        }

        bool IAsyncAction.IsAsyncByDefinition
        {
            // The element counts as async by definition exactly when its stored IsAsync flag is
            // true.
            get { return IsAsync; }
        }
        #endregion
    }
}
