/*
 * Holds the link from an SQL expression element to a model object, or a name-only invalid
 * reference when nothing is bound. It persists that link through binary undo serialization and XML
 * attributes. Changes made through the Reference setter are recorded as undoable operations and
 * reported to the owning expression. The nested operation swaps the stored and current values, so
 * one step serves both undo and redo. The bound object also drives validity checks, rebinding and
 * the atom used by the merge code's LCS comparison.
 */
namespace ServiceStudio.SQLExpressions.SQLElements
{
    using ServiceStudio.Expressions;
    using ServiceStudio.Merge.LCS;
    using ServiceStudio.Model;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using ServiceStudio.WeakReferences;
    using System;

    public abstract class ReferenceElement : SQLExpressionElement
    {
        /// <summary>
        /// Holds either an ObjectElementReference, which counts as bound, or another
        /// ExpressionElementReference such as InvalidElementReference; only the first kind makes
        /// the element valid.
        /// </summary>
        private ExpressionElementReference reference;

        internal ReferenceElement(AbstractSQLExpression owner)
            : base(owner)
        { }

        public ReferenceElement(string ownerName, AbstractObject reference)
        {
            // A null target yields an InvalidElementReference that records only ownerName, so the
            // element still carries a name.
            if (reference == null)
            {
                this.reference = new InvalidElementReference(ownerName);
            }
            else
            {
                this.reference = new ObjectElementReference(reference, false);
            }
        }

        public ReferenceElement(IUndoDeserializer reader, AbstractSQLExpression owner)
            : base(reader, owner)
        {
            this.reference = ExpressionElementReference.Read(reader);
        }

        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);
            // Written after the base data; the deserializing constructor reads it back in this
            // same order.
            this.reference.Serialize(writer);
        }

        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
            this.reference = ExpressionElementReference.Load(this.OwnerSQLExpression, loader);
        }

        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            this.Reference.Save(this.OwnerSQLExpression, saver);
        }

        internal void SetReferenceWithoutTracking(ValueHolder<ExpressionElementReference> holder)
        {
            // Assigns directly, bypassing both the undo record and the owner notification that the
            // Reference setter performs.
            this.reference = holder.GetValue();
        }

        internal ExpressionElementReference Reference
        {
            get { return this.reference; }
            set
            {
                // Equal values are ignored, so a no-op assignment produces no undo step and no
                // notification.
                if (!this.reference.Equals(value))
                {
                    // Must run before the field is overwritten, because the operation captures the
                    // current reference as the value to restore.
                    ChangeReferenceField.Create(this);

                    this.OwnerSQLExpression.ChangeReference(this, this.reference, value, true);
                    this.reference = value;
                }
            }
        }

        public override AbstractObject GetObjectReference()
        {
            if (this.reference is ObjectElementReference objRef)
            {
                return objRef.ReferedObject;
            }
            else
            {
                return null;
            }
        }

        public string ReferenceName
        {
            get { return this.Reference.DisplayValue; }
        }

        public override Boolean IsValidReference
        {
            get { return this.GetObjectReference() != null; }
        }

        internal virtual Boolean CanRebind(AbstractObject reference)
        {
            // Only an element without a bound object may be rebound; subclasses can narrow this
            // rule further.
            return !this.IsValidReference;
        }

        internal virtual Boolean RebindObject(AbstractObject reference)
        {
            if (this.CanRebind(reference))
            {
                // Goes through the Reference setter, so a rebind is undoable and reported to the
                // owner expression.
                this.Reference = new ObjectElementReference(reference, false);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Undo record for one reference change; it stores the element and the value to swap back
        /// in, each through a ValueHolder.
        /// </summary>
        private class ChangeReferenceField : Operation
        {
            private ValueHolder<ReferenceElement> obj;
            private ValueHolder<ExpressionElementReference> previousValue;

            private void SwapValue()
            {
                // Exchanges the field with the stored value. After Undo the stored value is the
                // newer reference, so Redo restores it with the same swap.
                ReferenceElement refElement = this.obj.GetValue();
                ExpressionElementReference val = refElement.reference;
                ExpressionElementReference prev = this.previousValue.GetValue();

                this.previousValue.SetValue(val);

                refElement.OwnerSQLExpression.ChangeReference(refElement, val, prev, false);
                refElement.reference = prev;

            }

            private ChangeReferenceField(ReferenceElement obj)
            {
                this.obj = ValueHolderFactory<ReferenceElement>.Create(obj);
                this.previousValue = ValueHolderFactory<ExpressionElementReference>.Create(obj.reference);
            }

            public sealed override void Undo()
            {
                SwapValue();
            }

            public sealed override void Redo()
            {
                SwapValue();
            }

            public override string ToString()
            {
                return "ChangeReferenceField " + this.obj;
            }

            public static void Create(ReferenceElement obj)
            {
                Operation.CreateAndAdd(obj, delegate { return new ChangeReferenceField(obj); });
            }

            public override void Dispose()
            { }
        }

        internal override LCSAtom AsLCSAtom
        {
            get
            {
                // Pairs Text with the bound object, or with null when the element is unbound.
                if (!(this.reference is ObjectElementReference objRef))
                {
                    return new LCSAtom(this.Text, (AbstractObject)null);
                }
                else
                {
                    return new LCSAtom(this.Text, objRef.ReferedObject);
                }
            }
        }
    }
}
