/*
 * Supplies the import conversion's perceived target kind and the scope cache and scope entry
 * classes for a reference web block. The scope cache first lets the base class add its entries. It
 * then adds the owner's input parameters, reference parameters, custom runtime properties and,
 * when set, its valid runtime property. Each of these groups is skipped when AvoidEntry returns
 * true for its collection metadata. The scope entry only adds a typed view of its owner.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model
{
    public sealed partial class ReferenceWebBlock : AbstractReferenceWebBlock, ISignatureVisibleReferenceElement, IReferenceWebBlock
    {
        #region ImportConversion

        public sealed partial class FromReferenceWebBlockToReferenceConversion : FromTopLevelReferenceElementToReferenceConversion<FromReferenceWebBlockToReferenceConversion>
        {
            /// <summary>
            /// Returns the one shared instance of the abstract reference web block kind for Kind,
            /// so every conversion of this type reports the same target kind.
            /// </summary>
            public override AbstractObjectKind PerceivedTargetKind
            {
                get
                { return AbstractReferenceWebBlockKind<Kind>.Instance; }
            }
        }

        #endregion

        #region ScopeCache

        private class ReferenceWebBlockScopeCache : AbstractReferenceWebBlockScopeCache
        {
            /// <summary>
            /// Hides the base Owner with a typed view of the owner field; the constructor only
            /// accepts a ReferenceWebBlock, so the cast matches what it was given.
            /// </summary>
            private new ReferenceWebBlock Owner
            {
                get
                { return ((ReferenceWebBlock)(this.owner)); }
            }

            public ReferenceWebBlockScopeCache(ReferenceWebBlock owner)
                : base(owner)
            { }

            protected override void AddEntries()
            {
                // Base entries are added first, so this block's own members follow them in the
                // cache.
                base.AddEntries();

                #region InputParameters

                if (!AvoidEntry(InputParametersCollectionMetadata))
                {
                    this.Owner.InputParameters.Apply(obj => this.Add(obj));
                }

                #endregion

                #region ReferenceParameters

                if (!AvoidEntry(ReferenceParametersCollectionMetadata))
                {
                    this.Owner.ReferenceParameters.Apply(obj => this.Add(obj));
                }

                #endregion

                #region CustomRuntimeProperties

                if (!AvoidEntry(CustomRuntimePropertiesCollectionMetadata))
                {
                    this.Owner.CustomRuntimeProperties.Apply(obj => Add(obj));
                }

                #endregion

                #region ValidRuntimeProperty

                if (!AvoidEntry(ValidRuntimePropertyCollectionMetadata))
                {
                    // ValidRuntimeProperty is a single optional element rather than a collection,
                    // so a null check takes the place of Apply and nothing is added when it is
                    // unset.
                    if (Owner.ValidRuntimeProperty != null)
                    { Add(Owner.ValidRuntimeProperty); }
                }

                #endregion
            }
        }

        private class ReferenceWebBlockScopeEntry : AbstractReferenceWebBlockScopeEntry
        {
            /// <summary>
            /// Same typed view as in the cache, but read through OwnerObject, which the base
            /// constructor receives as owner.
            /// </summary>
            private new ReferenceWebBlock Owner
            {
                get
                { return ((ReferenceWebBlock)base.OwnerObject); }
            }

            public ReferenceWebBlockScopeEntry(ScopeEntry parent, AbstractObject context, ReferenceWebBlock owner)
                : base(parent, context, owner)
            {
            }
        }

        #endregion
    }
}
