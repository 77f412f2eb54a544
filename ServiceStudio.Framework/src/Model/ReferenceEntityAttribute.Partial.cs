/*
 * Keeps a reference entity attribute's cached "is unused" flag, its property lists and its merge
 * identity consistent with the model around it. IsUnused is computed on first read by scanning
 * Referers, skipping the owning reference entity. It stays cached until a referer is added or
 * removed; that change clears the flag, the save cache and the compilation hashes, because the
 * flag is serialized. A type change also retypes this attribute's reference values in static
 * records. The property lists are static and built once, under a lock, for all instances.
 */
using System.Diagnostics;
using ServiceStudio.Import;
using BridaNia.MetaModel.Enumerations;
using BridaNia.RuntimeCommon;
using System.Linq;
using ServiceStudio.Verify;
using BridaNia.MetaModel.ModelFeatures;
using ServiceStudio.Expressions;
using ServiceStudio.Scope;
using ServiceStudio.Undo;
using System.Collections.Generic;
using ServiceStudio.Serialization;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Hashes;

namespace ServiceStudio.Model
{
    public sealed partial class ReferenceEntityAttribute
    {
        /// <summary>
        /// Built lazily by SpecificPropertyCollection and shared by every instance.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;
        /// <summary>
        /// When the attribute's type changes on a static entity, every static record value stored
        /// for this attribute that is a ReferenceExpression is retyped, so record values keep the
        /// attribute's new type. Values of other expression kinds are left untouched.
        /// </summary>
        protected override void OnTypeChanged(RefreshReason reason)
        {
            base.OnTypeChanged(reason);
            if (Parent.IsStaticEntity)
            {
                Parent.StaticRecords.SelectMany(rec => rec.AttributeValues)
                    .Where(attr => attr.Attribute == this)
                    .Select(attr => attr.Value)
                    .OfType<ReferenceExpression>()
                    .Apply(exp => exp.SetType(new ExpressionTypeReference(Type)));
            }
        }

        #region Accept & Execute
        public sealed override void Execute(ParentDependentAction action)
        {
            action.Execute(Parent, this);
        }

        [DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor)
        {
            visitor.Visit(this);
        }
        #endregion

        #region AbstractObject
        public override global::BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
        {
            get
            {
                return IsHiddenIdentifier
                    ? global::BridaNia.Model.Implementation.SoftwareUnitClass.Undefined
                    : AbstractObjectKind.SoftwareUnitClass;
            }
        }

        internal override bool PropertyIsReadOnly(PropertyDescriptor prop)
        {
            // For a static-entity reference the label is reported writable even though users
            // should treat it as read-only.
            if (Parent.Parent.ReferenceKind == ReferenceKind.StaticEntity && prop == LabelPropertyDescriptor)
            {
                return false; // This is read-only, but we need the setter in order to assign the default name.
            }
            return base.PropertyIsReadOnly(prop);
        }

        /// <summary>
        /// Hidden identifiers get an extra marker in their merge id, so a hidden and a visible
        /// attribute that share the base id stay distinct during merge.
        /// </summary>
        protected override MergeId InnerGetMergeId()
        {
            var mergeId = base.InnerGetMergeId();
            if (IsHiddenIdentifier)
            {   //Fake property to signal the intended value
                mergeId.Append("IsHiddenIdentifier");
            }
            return mergeId;
        }
        #endregion

        #region AbstractAttribute
        public override bool IsTenantIdAttribute => OriginalKey != null && OriginalKey.IsLocal && (int)OriginalKey.LocalPart == 363; //Const from runtime
        #endregion

        /// <summary>
        /// Falls back to Name when DatabaseName is null or empty; for example, Name "Code" with
        /// DatabaseName "" gives "Code", while DatabaseName "CODE_COL" gives "CODE_COL".
        /// </summary>
        public override string GetPhysicalName()
        {
            if (string.IsNullOrEmpty(DatabaseName))
            {
                return Name;
            }
            else
            {
                return DatabaseName;
            }
        }

        /// <summary>
        /// Returns false at the first referer, other than the parent entity, that IsBeingUsed
        /// accepts. With no referers, or only the parent, the result is true.
        /// </summary>
        private bool CalculateIsUnused()
        {
            foreach (AbstractObject referer in Referers)
            {
                // The reference entity itself doesn't count as a referer
                if (
                    !ReferenceEquals(referer, Parent)
                    && this.IsBeingUsed(referer, this)
                )
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Registers a cache invalidation for IsUnused that calls ClearUnused through its callback,
        /// then clears the cache at once as well.
        /// </summary>
        private void InvalidateIsUnused()
        {
            Operations.CreateInvalidateCache(this, Operations.CacheType.IsUnused, obj => obj.ClearUnused());

            ClearUnused();
        }

        /// <summary>
        /// The save cache and compilation hashes are invalidated together with the flag because
        /// Serialize and SavePropertyAttributes both write IsUnused.
        /// </summary>
        private void ClearUnused()
        {
            OwnerESpace.InvalidateSaveCache(BridaNia.Model.Implementation.CollectionIndex.ReferenceEntityAttribute);
            InvalidateHashes(HashType.Compilation);
            _isUnused = null;
        }

        /// <summary>
        /// The check and the assignment here are not locked by themselves; PropertyCollection calls
        /// this getter while it holds the type lock.
        /// </summary>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                return specificProperties ?? (specificProperties = new List<IPropertyDescriptor>
                    {
                        OriginalKeyPropertyDescriptor
                    }
                );
            }
        }

        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // Locking on the type makes concurrent first reads build the shared lists only
                // once.
                lock (typeof(ReferenceEntityAttribute))
                {
                    if (inheritedProperties == null)
                    {
                        inheritedProperties = new List<IPropertyDescriptor>
                        {
                            NamePropertyDescriptor,
                            DescriptionPropertyDescriptor,
                            LabelPropertyDescriptor,
                            TypePropertyDescriptor,
                            LengthPropertyDescriptor,
                            DecimalsPropertyDescriptor,
                            IsAutoNumberPropertyDescriptor,
                            IsMandatoryPropertyDescriptor,
                            DeleteRulePropertyDescriptor,
                            DefaultValuePropertyDescriptor,
                            DatabaseNamePropertyDescriptor, // used only about database related stuff
                            OriginalTypePropertyDescriptor  // used only in databases metadata comparison
                        };
                    }

                    if (propertyCollection == null)
                    {
                        propertyCollection = new List<IPropertyDescriptor>();
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);
                        // The order is customized once, and the result is reused by every later
                        // call and every instance.
                        CustomizePropertiesOrder(propertyCollection);
                    }

                    return propertyCollection;
                }
            }
        }

        /// <summary>
        /// A referer added or removed can change IsUnused, so the cached value is dropped and
        /// recomputed on the next read.
        /// </summary>
        protected override void InvalidateDependentsOnRefererAddedOrRemoved()
        {
            InvalidateIsUnused();
        }
    }
}
