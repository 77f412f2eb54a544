/*
 * Base for JavaScript elements that point at a model object, holding either a resolved object
 * reference or an invalid reference that keeps only the written name. Changes made through
 * Reference are recorded as undoable operations and reported to the owning expression. Binary, XML
 * and undo paths all read and write the same reference field, and the merge atom carries the
 * referred object when there is one.
 */
using System;
using ServiceStudio.Expressions;
using ServiceStudio.Model;
using ServiceStudio.Undo;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using ServiceStudio.Merge.LCS;

namespace ServiceStudio.JavascriptExpressions
{
    public abstract class ReferenceElement : JavascriptElement
    {
        /// <summary>
        /// Either an ObjectElementReference when resolved or an InvalidElementReference keeping the
        /// written name.
        /// </summary>
        private ExpressionElementReference reference;

        internal ReferenceElement(JavascriptExpression owner)
            : base(owner)
        { }

	    /// <summary>
	    /// The name is kept only for a null reference, so unresolved text still displays and can
	    /// later be rebound.
	    /// </summary>
	    public ReferenceElement(string ownerName, AbstractObject reference)
		    : base()
	    {
			if (reference == null)
			    this.reference = new InvalidElementReference(ownerName);
			else
			    this.reference = new ObjectElementReference(reference, false);
		}

        /// <summary>
        /// Reads the reference after the base element data, mirroring the order in Serialize.
        /// </summary>
        public ReferenceElement(IUndoDeserializer reader, JavascriptExpression owner)
            : base(reader, owner)
        {
            this.reference = ExpressionElementReference.Read(reader);
        }

        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);

            reference.Serialize(writer);
        }

        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            // The reference is resolved against the owning expression when loaded.
            this.reference = ExpressionElementReference.Load(this.OwnerJavascriptExpression, loader);
        }

        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);

            this.Reference.Save(this.OwnerJavascriptExpression, saver);
        }

        internal ExpressionElementReference Reference
        {
	        get
	        {
	            return this.reference;
	        }
	        set
	        {
                // Setting an equal value does nothing: no undo entry and no notification.
                if (!this.reference.Equals(value))
                {
	                // The undo operation captures the current reference, so it must be created
	                // before the field is overwritten. The owner is notified with both old and new
	                // values before the assignment.
	                ReferenceElement.ChangeReferenceField.Create(this);

			        this.OwnerJavascriptExpression.ChangeReference(this, this.reference, value, true);
			        this.reference = value;
		        }
	        }
        }

        /// <summary>
        /// Returns null for invalid references, which is what IsValidReference tests.
        /// </summary>
        public AbstractObject GetObjectReference()
        {
	        var obj = this.reference as ObjectElementReference;
	        if (obj != null)
	        {
		        return obj.ReferedObject;
	        }
	        return null;
        }

        internal bool RebindObject(AbstractObject reference)
        {
	        // Only an unresolved reference can be rebound; the new binding goes through the
	        // Reference setter, so it is undoable.
	        if(CanRebind(reference))
	        {
			    Reference = new ObjectElementReference(reference, false);

				return true;
	        }

	        return false;
        }

        public bool IsValidReference
        {
            get { return this.GetObjectReference() != null; }
        }

        internal bool CanRebind(AbstractObject reference)
        {
	        // Depends only on the current reference being unresolved, not on the object passed in.
	        return !this.IsValidReference;
        }

        public string ReferenceName
        {
            get { return this.Reference.DisplayValue; }
        }

        internal void SetReferenceWithoutTracking(ValueHolder<ExpressionElementReference> holder)
        {
            // Assigns directly, skipping the equality check, the undo record and the owner
            // notification.
            this.reference = holder.GetValue();
        }

        #region Undo system machinery

	    /// <summary>
	    /// An undo entry that swaps the element's current reference with the stored one, so the
	    /// same swap serves as both undo and redo.
	    /// </summary>
	    private class ChangeReferenceField : Operation
        {
		    private ValueHolder<ReferenceElement> obj;
		    private ValueHolder<ExpressionElementReference> previousValue;

		    /// <summary>
		    /// Example: after a change from A to B the stored value is A. Undo stores B and
		    /// restores A; Redo stores A and restores B.
		    /// </summary>
		    private void SwapValue()
		    {
				ReferenceElement refElem = this.obj.GetValue();

			    ExpressionElementReference newValue = refElem.reference;
			    ExpressionElementReference prevValue = this.previousValue.GetValue();

			    this.previousValue.SetValue(newValue); // so that it can be restored afterwards

			    // The final false flag tells the owner that this change must not record another
			    // undo entry.
			    refElem.OwnerJavascriptExpression.ChangeReference(refElem, newValue, prevValue, false);
			    refElem.reference = prevValue;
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
                // CreateAndAdd receives a factory, so when and whether the operation is built is
                // left to the undo system.
                CreateAndAdd(obj, () => new ChangeReferenceField(obj));
            }

            public override void Dispose()
            { }
        }

	    #endregion

	    #region LCS Merge

	    /// <summary>
	    /// Unresolved references give an atom with the element text and no object, so they merge by
	    /// text alone.
	    /// </summary>
	    internal override LCSAtom AsLCSAtom
	    {
		    get
		    {
				ObjectElementReference refSimpleRecord = this.reference as ObjectElementReference;
				if (refSimpleRecord == null)
				    return new LCSAtom(Text, (AbstractObject)null);

			    return new LCSAtom(Text, refSimpleRecord.ReferedObject);
		    }
	    }

	    #endregion
    }
}
