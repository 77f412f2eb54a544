/*
 * Holds a single Text value plus an optional type reference. Edits to the type go through a
 * private setter that records the change, keeps referer registration on the referenced type in
 * step and raises an update. Merging picks the incoming text by checking, in a fixed order,
 * preview, style-placeholder and static-record conditions; it then rebuilds the type through a
 * caller-supplied mapper. The type reference is the only object reported in ReferedObjects and the
 * only object ReplaceReferences and CleanupReferences act on. Record and List types are treated as
 * not worth serialising, which also keeps them out of merges.
 */
using System;
using System.Collections.Generic;

using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;

using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.NRWebWidgets;
using ServiceStudio.Undo;
using ServiceStudio.Serialization;
using ServiceStudio.Scope;
using ServiceStudio.Verify;

using ServiceStudio.Merge;
using BridaNia.Model.Implementation.Expressions;
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.ExpressionElements;
using System.Linq;
using ServiceStudio.Merge.LCS;
using ServiceStudio.Common.FeatureManagement;

namespace ServiceStudio.Expressions
{
    // EXPRB466
    public sealed partial class ReferenceExpression : AbstractExpression, IReferenceElement, ServiceStudio.Model.Interfaces.IReferer
    {
        /// <summary>
        /// Backing field for the type reference; most edits go through the private type property so
        /// that referer lists stay correct.
        /// </summary>
        private ExpressionTypeReference _type;
        #region Constructors

        // We can't have a public constructor. However, the metamodel requires one so that it can instanciate elements.
        // In an attempt to protect the user from creating this element, with wrong parameters, we would not declare the constructor anyway.
        // Luckily, this class has no implementation details, so we use this fact to declare the constructor
        internal ReferenceExpression(AbstractObject parent, IExpressionPropertyDescriptor associatedProperty) :
            base(parent, associatedProperty)
        {
        }

        #endregion Constructors

        /// <summary>
        /// Returns the shared Kind singleton that describes this element to the metamodel.
        /// </summary>
        public sealed override AbstractExpressionKind AbstractExpressionKind => AbstractExpressionKind<Kind>.Instance;

        #region Properties

        // BEGIN EXPRE426
        private ExpressionTypeReference type
        {
            // Returns the reference as stored; it may be null.
            get { return _type; }
            set
            {
                // Nothing happens when the same reference object is assigned again.
                if (_type != value)
                {
                    // The old value is kept so its referer registration can be removed after the
                    // switch.
                    ExpressionTypeReference old_type = _type;
                    // Called before the assignment, so the getter it receives still reads the old
                    // value.
                    Operations.CreateChangeField<ReferenceExpression, ExpressionTypeReference>(this, _typeGetter, _typeSetter);
                    _type = value;
                    // Registers on the new type first. Changing from type A to B adds this
                    // expression to B's referers and then removes it from A's.
                    if (_type != null && _type.Type != null)
                        _type.Type.AddReferer(this);
                    if (old_type != null)
                    {
                        if (old_type.Type != null)
                            old_type.Type.RemoveReferer(this);
                    }
                    // Notifies listeners once, after the field and both referer lists have been
                    // updated.
                    OnPropertyObjectUpdate(this);
                }
            }
        }

        /// <summary>
        /// Public read goes through the private property, which simply returns _type.
        /// </summary>
        public override ExpressionTypeReference Type { get { return type; } }

        /// <summary>
        /// Public write path; it uses the same change-recording setter as merge and reference
        /// replacement.
        /// </summary>
        public void SetType(ExpressionTypeReference value) { type = value; }
        // END EXPRE426

        public override bool IsAVariable { get { return false; } }

        /// <summary>
        /// There is no parsed element tree; the content exists only as Text.
        /// </summary>
        public override ExpressionElement RootExpressionElement { get { return null; } }

        /// <summary>
        /// Always false, whatever object is passed; the type reference is exposed through
        /// ReferedObjects instead.
        /// </summary>
        public override bool ContainsReferenceToObject(AbstractObject obj)
        {
            return false;
        }

        /// <summary>
        /// Yields zero items, or one item: the referenced type when both the reference and its Type
        /// are set.
        /// </summary>
        public override IEnumerable<AbstractObject> ReferedObjects
        {
            get
            {

                if (type != null && type.Type != null)
                {
                    yield return type.Type;
                }

            }
        }

        /// <summary>
        /// Swaps the type only when previousObject is the current type. A null newObject clears it;
        /// otherwise newObject is wrapped as an AbstractType.
        /// </summary>
        public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
        {

            // Assignments below use the type setter, so referers are moved and the change is
            // recorded.
            if (previousObject == type.Type)
            {
                if (newObject == null)
                    type = null;
                else
                    type = new ExpressionTypeReference((AbstractType)newObject);
            }

        }

        /// <summary>
        /// Writes _type directly: no change is recorded, no referer is removed and no update event
        /// is raised.
        /// </summary>
        public override void CleanupReferences(AbstractObject previousObject)
        {
            if (previousObject == type.Type)
            {
                _type = null;
            }
        }

        /// <summary>
        /// Takes text and type from another expression, choosing the text source by the first
        /// condition that matches.
        /// </summary>
        protected override void MergeWith(AbstractExpression other, Func<IReferer, AbstractObject, AbstractObject> mapper)
        {
            // Inside a parent that affects preview, and when the other expression is not under a
            // skip-validation parent, the preview text (argument true) is used.
            if (GetParent() is IPropertyThatCanAffectPreview expr && expr.AffectsPreview && !other.IsInsideParentWithSkipValidation)
            {
                Text = other.TryGetPreviewText(true);
            }
            else if (AssociatedProperty == ReferencePlaceholder.StylePropertyDescriptor)
            {
                // Style placeholder properties take the preview text with argument false.
                Text = other.TryGetPreviewText(false);
            }
            else if (FeaturesProvider.Values.FixStaticRecordReferenceDefaultValue &&
                     other.TryGetStaticRecord() is not null)
            {
                // With the feature flag on and a static record present, the preview text is
                // preferred, and the other's own text is used when the preview text is null or
                // empty.
                string previewText = other.TryGetPreviewText(true);
                Text = string.IsNullOrEmpty(previewText) ? other.GetText() : previewText;
            }
            else
            {
                // Default case: copy the text as-is.
                Text = other.GetText();
            }

            // A Record or List type is passed to the mapper as null. The result is always wrapped
            // in a new reference and assigned through the setter.
            type = new ExpressionTypeReference((AbstractType)mapper(this, ShouldSerializeType(other.Type) ? other.Type.Type : null));
        }

        /// <summary>
        /// True when the base excludes the expression, or when its parent is a
        /// ReferenceExtendedProperty that does not affect preview and is not under a
        /// skip-validation parent.
        /// </summary>
        public override bool ExcludeFromSignature
        {
            get
            {
                if (base.ExcludeFromSignature)
                {
                    return true;
                }

                if (GetParent() is ReferenceExtendedProperty expr && !expr.AffectsPreview && !expr.IsInsideParentWithSkipValidation)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// The text form of this expression is the stored Text.
        /// </summary>
        public override string GetText() { return Text; }

        #region Atoms

        /// <summary>
        /// Diffs work on Text split into LCS atoms at the requested detail level.
        /// </summary>
        protected override IEnumerable<LCSAtom> InnerGetAtoms(LCSStringMinimumDetailLevel detailLevel)
        {
            return Text.AsLCSAtomEnumerable(detailLevel);
        }

        /// <summary>
        /// Goes through the Text setter, so a change is recorded only when normalisation actually
        /// alters the string.
        /// </summary>
        internal override void NormalizeNewLines()
        {
            if (Text != null) // might happen on some instances created through loaders.
            {
                Text = Text.NormalizeNewLines();
            }
        }
        #endregion Atoms

        /// <summary>
        /// False for a null reference or when the underlying type is a Record or List; this
        /// controls XML saving and what merge passes to the mapper.
        /// </summary>
        private bool ShouldSerializeType(ExpressionTypeReference type)
        {
            return type != null && !type.UnderlyingType.IsOneOf(TypeKind.Record, TypeKind.List);
        }

        /// <summary>
        /// Empty, since there is no element tree to rebuild from Text.
        /// </summary>
        internal override void Reparse()
        {
        }
        #endregion Properties
    }
}
