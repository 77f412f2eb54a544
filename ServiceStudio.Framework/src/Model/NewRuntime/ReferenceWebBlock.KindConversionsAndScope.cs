using System.Collections.Immutable;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using BridaNia.RuntimeCommon;
using ServiceStudio.Properties;

using AttributeResource = ServiceStudio.Properties.Resources;

namespace ServiceStudio.Model.NewRuntime 
{
    /// <summary>
    /// Sealed concrete element for a web block referenced from another module; all behaviour comes
    /// from AbstractReferenceWebBlock.
    /// </summary>
    public sealed partial class ReferenceWebBlock : AbstractReferenceWebBlock
    {
        /// <summary>
        /// Kind passes itself as the generic argument, so each element type gets its own kind
        /// descriptor.
        /// </summary>
        public sealed partial class Kind : AbstractReferenceWebBlockKind<Kind> { }
    }
}

// The kind, conversions, scope classes and backing fields below come from ReferenceWebBlock.OverridesAndCollectionHandlers.cs
// (left out of the build: its remaining part belongs to another generator design).
namespace ServiceStudio.Model.NewRuntime
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using BridaNia.RuntimeCommon;
    using ServiceStudio.Model.Interfaces;
    using Import;
    using WeakReferences;
    using Undo;
    using Scope;
    using Hashes;
    using Model;

    public sealed partial class ReferenceWebBlock : AbstractReferenceWebBlock
    {
        #region Kind

        /// <summary>
        /// The kind which, beyond having the same properties as the model, tells
        /// how to create another one.
        /// </summary>
        public sealed partial class Kind : AbstractReferenceWebBlockKind<Kind>
        {
            #region Constructors

            /// <summary>
            /// The icon is loaded once per process, when the kind type is first used.
            /// </summary>
            static Kind()
            {
                _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/WebBlock.ico");
            }

            #endregion

            #region Members

            /// <inheritdoc/>
            public override IEnumerable<Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    // The order here is the order of the properties as this kind describes them;
                    // keep it in step with the field declarations and with DeserializeValues.
                    yield return Pair.Create((PropertyDescriptors.PropertyDescriptor)NamePropertyDescriptor, NamePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptors.PropertyDescriptor)DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptors.PropertyDescriptor)ImagePropertyDescriptor, ImagePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptors.PropertyDescriptor)HiddenPropertyDescriptor, HiddenPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptors.PropertyDescriptor)HasScreenDestinationPropertyDescriptor, HasScreenDestinationPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptors.PropertyDescriptor)CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptors.PropertyDescriptor)LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptors.PropertyDescriptor)LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptors.PropertyDescriptor)LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptors.PropertyDescriptor)LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptors.PropertyDescriptor)OriginalKeyPropertyDescriptor, OriginalKeyPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptors.PropertyDescriptor)OriginalNamePropertyDescriptor, OriginalNamePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptors.PropertyDescriptor)FullSignatureHashPropertyDescriptor, FullSignatureHashPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptors.PropertyDescriptor)CompatibilitySignatureHashPropertyDescriptor, CompatibilitySignatureHashPropertyMetadata);
                }
            }

            /// <inheritdoc/>
            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
            {
                // This kind declares no runtime properties, so callers always get an empty
                // sequence.
                get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
            }

            /// <inheritdoc/>
            public override IEnumerable<CollectionMetadata> Children
            {
                get
                {
                    // The child collection order matches the order DeserializeSpecificChildNodes
                    // reads them in; reordering one without the other misaligns stored children.
                    yield return InputParametersCollectionMetadata;
                    yield return StyleSheetCollectionMetadata;
                    yield return ReferenceWidgetsCollectionMetadata;
                    yield return JavaScriptCollectionMetadata;
                    yield return OnRenderJavascriptCollectionMetadata;
                    yield return CustomEventsCollectionMetadata;
                }
            }

            /// <inheritdoc/>
            public override AbstractObject CreateReferenceOnImport(CreateReferenceOnImportArgs args)
            {
                // The base import conversion wins when it yields an object; only a null result
                // falls back to resolving a top-level reference, or a reference element, from the
                // referer by the original identifier.
                return base.CreateReferenceOnImport(args) ?? args.Referer.GetTopLevelReferenceOrReferenceElementOnImport(args.OriginallyReferedObjectIdentifier, args.Importer);
            }

            /// <inheritdoc/>
            protected override void SetAdditionalData(AbstractObject self, Action<IImportAdditionalData> additionalDataSetter, bool forReference)
            {
                // Base data is set first, then the top-level reference element adds its own
                // through the same setter; the cast assumes every object of this kind implements
                // that interface.
                base.SetAdditionalData(self, additionalDataSetter, forReference);
                ((ITopLevelReferenceElement)self).SetAdditionalData(additionalDataSetter, forReference);
            }

            #endregion
        }

        #endregion

        #region Conversions

        /// <summary>
        /// The implicit conversion from <term>reference</term> <see cref="NRWebFlows.ReferenceWebBlock"/>
        /// <term>reference</term> to <see cref="NRWebFlows.ReferenceWebFlow"/>.
        /// </summary>
        public sealed class FromReferenceWebBlockToReferenceWebFlowConversion : FromTopLevelReferenceElementToTopLevelReferenceElementParentConversion<FromReferenceWebBlockToReferenceWebFlowConversion>
        {
            #region Members

            /// <inheritdoc/>
            public override AbstractObjectKind SourceKind
            {
                // The perceived target kind stays this block kind, so after conversion to the
                // parent flow the object is still seen as a block reference.
                get { return AbstractReferenceWebBlockKind<Kind>.Instance; }
            }

            /// <inheritdoc/>
            public override AbstractObjectKind TargetKind
            {
                get { return AbstractObjectKind<ReferenceWebFlow.Kind>.Instance; }
            }

            /// <inheritdoc/>
            public override AbstractObjectKind PerceivedTargetKind
            {
                get { return AbstractReferenceWebBlockKind<Kind>.Instance; }
            }

            #endregion
        }

        /// <summary>
        /// The implicit conversion from <term>reference</term> <see cref="NRWebFlows.ReferenceWebBlock"/>
        /// <term>reference</term> to <see cref="Reference"/>.
        /// </summary>
        public sealed class FromReferenceWebBlockToReferenceConversion : FromTopLevelReferenceElementToReferenceConversion<FromReferenceWebBlockToReferenceConversion>
        {
            #region Members

            /// <inheritdoc/>
            public override AbstractObjectKind SourceKind
            {
                get { return AbstractReferenceWebBlockKind<Kind>.Instance; }
            }

            /// <inheritdoc/>
            public override AbstractObjectKind TargetKind
            {
                // Converts to the generic reference kind while the perceived kind remains this
                // block kind.
                get { return AbstractObjectKind<ServiceStudio.Model.Reference.Kind>.Instance; }
            }

            /// <inheritdoc/>
            public override AbstractObjectKind PerceivedTargetKind
            {
                get { return AbstractReferenceWebBlockKind<Kind>.Instance; }
            }

            #endregion
        }

        #endregion

        #region ScopeCache / ScopeEntry

        /// <summary>
        /// Scope cache that adds this block's input parameters to what the base cache already
        /// holds.
        /// </summary>
        private class ReferenceWebBlockScopeCache : AbstractReferenceWebBlockScopeCache
        {
            #region Attributes

            private new ReferenceWebBlock Owner
            {
                get
                {
                    return (ReferenceWebBlock)owner;
                }
            }

            #endregion

            #region Contructors

            public ReferenceWebBlockScopeCache(ReferenceWebBlock owner)
                : base(owner)
            {
            }

            #endregion

            #region Methods

            protected override void AddEntries()
            {
                base.AddEntries();

                #region InputParameters
                
                // Input parameters are skipped when the cache is told to avoid that collection;
                // otherwise every parameter becomes a scope entry.
                if (!AvoidEntry(InputParametersCollectionMetadata))
                {
                    // InputParameters stays null until the first append or deserialization, so
                    // this assumes the collection has been initialized by then.
                    Owner.InputParameters.Apply(obj =>
                    {
                        Add(obj);
                    });
                }
                
                #endregion
            }

            #endregion
        }

        /// <summary>
        /// Scope entry for this block; it adds no entries of its own beyond the base entry.
        /// </summary>
        private class ReferenceWebBlockScopeEntry : AbstractReferenceWebBlockScopeEntry
        {
            #region Attributes

            private new ReferenceWebBlock Owner
            {
                get
                {
                    return (ReferenceWebBlock)OwnerObject;
                }
            }

            #endregion
            #region Constructors

            public ReferenceWebBlockScopeEntry(ScopeEntry parent, AbstractObject context, ReferenceWebBlock owner)
                : base(parent, context, owner)
            {
            }

            #endregion
        }

        #endregion

        #region Intrinsic properties

        #region Name

        /// <summary>
        /// The backing field for the <term>reference</term> <see cref="NRWebFlows.ReferenceWebBlock"/>
        /// <term>reference</term> <see cref="Name"/> property.
        /// </summary>
        private string _name = NamePropertyDescriptor.DefaultValue;

        #endregion

        #region Description

        /// <summary>
        /// The backing field for the <term>reference</term> <see cref="NRWebFlows.ReferenceWebBlock"/>
        /// <term>reference</term> <see cref="Description"/> property.
        /// </summary>
        private string _description = DescriptionPropertyDescriptor.DefaultValue;

        #endregion

        #region Image

        /// <summary>
        /// The backing field for the <term>reference</term> <see cref="NRWebFlows.ReferenceWebBlock"/>
        /// <term>reference</term> <see cref="Image"/> property.
        /// </summary>
        private byte[] _image = ImagePropertyDescriptor.DefaultValue;

        #endregion

        #region Hidden

        /// <summary>
        /// The backing field for the <term>reference</term> <see cref="NRWebFlows.ReferenceWebBlock"/>
        /// <term>reference</term> <see cref="Hidden"/> property.
        /// </summary>
        private bool _hidden = HiddenPropertyDescriptor.DefaultValue;

        #endregion

        #region HasScreenDestination

        /// <summary>
        /// The backing field for the <term>reference</term> <see cref="NRWebFlows.ReferenceWebBlock"/>
        /// <term>reference</term> <see cref="HasScreenDestination"/> property.
        /// </summary>
        private bool _hasScreenDestination = HasScreenDestinationPropertyDescriptor.DefaultValue;

        #endregion

        #region CreatedBy

        /// <summary>
        /// The backing field for the <term>reference</term> <see cref="NRWebFlows.ReferenceWebBlock"/>
        /// <term>reference</term> <see cref="CreatedBy"/> property.
        /// </summary>
        private string _createdBy = CreatedByPropertyDescriptor.DefaultValue;

        #endregion

        #region LastModifiedBy

        /// <summary>
        /// The backing field for the <term>reference</term> <see cref="NRWebFlows.ReferenceWebBlock"/>
        /// <term>reference</term> <see cref="LastModifiedBy"/> property.
        /// </summary>
        private string _lastModifiedBy = LastModifiedByPropertyDescriptor.DefaultValue;

        #endregion

        #region LastModifiedDate

        /// <summary>
        /// The backing field for the <term>reference</term> <see cref="NRWebFlows.ReferenceWebBlock"/>
        /// <term>reference</term> <see cref="LastModifiedDate"/> property.
        /// </summary>
        private DateTime _lastModifiedDate = LastModifiedDatePropertyDescriptor.DefaultValue;

        #endregion

        #region LastMergedBy

        /// <summary>
        /// The backing field for the <term>reference</term> <see cref="NRWebFlows.ReferenceWebBlock"/>
        /// <term>reference</term> <see cref="LastMergedBy"/> property.
        /// </summary>
        private string _lastMergedBy = LastMergedByPropertyDescriptor.DefaultValue;

        #endregion

        #region LastMergedDate

        /// <summary>
        /// The backing field for the <term>reference</term> <see cref="NRWebFlows.ReferenceWebBlock"/>
        /// <term>reference</term> <see cref="LastMergedDate"/> property.
        /// </summary>
        private DateTime _lastMergedDate = LastMergedDatePropertyDescriptor.DefaultValue;

        #endregion

        #region OriginalKey

        /// <summary>
        /// The backing field for the <term>reference</term> <see cref="NRWebFlows.ReferenceWebBlock"/>
        /// <term>reference</term> <see cref="OriginalKey"/> property.
        /// </summary>
        private BridaNia.ObjectKeys.ObjectKey _originalKey = OriginalKeyPropertyDescriptor.DefaultValue;

        #endregion

        #region OriginalName

        /// <summary>
        /// The backing field for the <term>reference</term> <see cref="NRWebFlows.ReferenceWebBlock"/>
        /// <term>reference</term> <see cref="OriginalName"/> property.
        /// </summary>
        private string _originalName = OriginalNamePropertyDescriptor.DefaultValue;

        #endregion

        #region FullSignatureHash

        /// <summary>
        /// The backing field for the <term>reference</term> <see cref="NRWebFlows.ReferenceWebBlock"/>
        /// <term>reference</term> <see cref="FullSignatureHash"/> property.
        /// </summary>
        private Guid _fullSignatureHash = FullSignatureHashPropertyDescriptor.DefaultValue;

        #endregion

        #region CompatibilitySignatureHash

        /// <summary>
        /// The backing field for the <term>reference</term> <see cref="NRWebFlows.ReferenceWebBlock"/>
        /// <term>reference</term> <see cref="CompatibilitySignatureHash"/> property.
        /// </summary>
        private Guid _compatibilitySignatureHash = CompatibilitySignatureHashPropertyDescriptor.DefaultValue;

        #endregion

        #endregion

        #region Children

        #region InputParameters

        /// <summary>
        /// The backing field for the <term>reference</term> <see cref="NRWebFlows.ReferenceWebBlock"/>
        /// <term>reference</term> <see cref="InputParameters"/> list.
        /// </summary>
        private ISSSequence<Variables.ReferenceSerializableInputParameter> _inputParameters = null;

        #endregion

        #region StyleSheet

        /// <summary>
        /// The backing field for the <term>reference</term> <see cref="NRWebFlows.ReferenceWebBlock"/>
        /// <term>reference</term> <see cref="StyleSheet"/> node.
        /// </summary>
        private ReferenceWebStyleSheet _styleSheet = null;

        #endregion

        #region ReferenceWidgets

        /// <summary>
        /// The backing field for the <term>reference</term> <see cref="NRWebFlows.ReferenceWebBlock"/>
        /// <term>reference</term> <see cref="ReferenceWidgets"/> list.
        /// </summary>
        private ISSSequence<global::ServiceStudio.Model.NRWebWidgets.AbstractReferenceTopLevelWidget> _referenceWidgets = null;

        #endregion

        #region JavaScript

        /// <summary>
        /// The backing field for the <term>reference</term> <see cref="NRWebFlows.ReferenceWebBlock"/>
        /// <term>reference</term> <see cref="JavaScript"/> node.
        /// </summary>
        private JavaScript _javaScript = null;

        #endregion

        #region OnRenderJavascript

        /// <summary>
        /// The backing field for the <term>reference</term> <see cref="NRWebFlows.ReferenceWebBlock"/>
        /// <term>reference</term> <see cref="OnRenderJavascript"/> node.
        /// </summary>
        private RichJavaScript _onRenderJavascript = null;

        #endregion

        #region CustomEvents

        /// <summary>
        /// The backing field for the <term>reference</term> <see cref="NRWebFlows.ReferenceWebBlock"/>
        /// <term>reference</term> <see cref="CustomEvents"/> list.
        /// </summary>
        private ISSCollection<ReferenceWebBlockCustomEvent> _customEvents = null;

        #endregion

        #endregion
    }
}
