/*
 * Represents a single reference inside a lightweight expression: a target reference, either to a
 * live object or an invalid one that keeps only a name, plus literal suffix text. Its displayed
 * text is the reference name followed by the suffix. Changes made through the Reference and Suffix
 * setters are recorded as undo operations before the field is overwritten, and reference changes
 * are also reported to the owning expression. Binary and XML persistence store the reference and
 * then the suffix. Cloning rebuilds the reference through a caller-supplied object mapper.
 */
using BridaNia.Model.Implementation.Expressions;
using BridaNia.MetaModel;
using ServiceStudio.Expressions;
using ServiceStudio.Merge.LCS;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Undo.OperationClasses;
using ServiceStudio.WeakReferences;
using PropertyTypes = BridaNia.Model.Implementation.Expressions.ExpressionProperties;
using System;

namespace ServiceStudio.LightweightExpressions
{
    public class LightweightReferenceElement : LightweightElement
    {
        private ExpressionElementReference reference;
        private string suffix;

        internal LightweightReferenceElement(LightweightExpression owner) : base(owner)
        {
        }

        public LightweightReferenceElement(string ownerName, string suffix, AbstractObject reference)
        {
            this.suffix = suffix;
            // A null target produces an InvalidElementReference that keeps ownerName, so the
            // element still has a name to display. Otherwise the reference wraps the object.
            if (null == reference)
            {
                this.reference = new InvalidElementReference(ownerName);
            }
            else
            {
                this.reference = new ObjectElementReference(reference, false);
            }
        }

        public LightweightReferenceElement(IUndoDeserializer reader, LightweightExpression owner) : base(reader, owner)
        {
            // Reads the reference and then the suffix, matching the order that Serialize writes.
            reference = ExpressionElementReference.Read(reader);
            reader.Read(out suffix);
        }

        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);
            reference.Serialize(writer);
            writer.Write(suffix);
        }

        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            reference = ExpressionElementReference.Load(OwnerLightweightExpression, loader);
            suffix = loader.GetString(PropertyTypes.Suffix);
        }

        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            Reference.Save(OwnerLightweightExpression, saver);
            saver.AddAttribute(PropertyTypes.Suffix, suffix);
        }

        internal ExpressionElementReference Reference
        {
            get
            {
                return reference;
            }
            // No-op when the new value equals the current one. Otherwise the undo operation is
            // created first, so it captures the old reference. The owner is then notified with the
            // old and new values, and only then is the field assigned. Assigning earlier would
            // make undo store the new value.
            set
            {
                if (!reference.Equals(value))
                {
                    ChangeReferenceField.Create(this);
                    OwnerLightweightExpression.ChangeReference(this, reference, value, true);
                    reference = value;
                }
            }
        }

        internal string Suffix
        {
            get
            {
                return suffix;
            }
            set
            {
                // Same pattern as Reference: the undo change is recorded before assignment so it
                // captures the previous suffix. The owner is not notified of suffix changes.
                if (suffix != value)
                {
                    ChangeField<LightweightReferenceElement, string>.Create(
                        this,
                        elem => elem.suffix,
                        (elem, new_value) => elem.suffix = new_value,
                        false);
                    suffix = value;
                }
            }
        }

        public AbstractObject GetObjectReference()
        {
            // Returns null for any reference that is not an ObjectElementReference, which is how
            // invalid references are told apart.
            var objRef = reference as ObjectElementReference;
            if (objRef != null)
                return objRef.ReferedObject;
            return null;
        }

        /// <summary>
        /// Goes through the Reference setter, so a successful rebind is undoable and reported to
        /// the owner. It succeeds only when the current reference is invalid.
        /// </summary>
        internal bool RebindObject(AbstractObject reference)
        {
            if (CanRebind(reference))
            {
                Reference = new ObjectElementReference(reference, false);
                return true;
            }
            else
                return false;
        }

        public bool IsValidReference
        {
            get
            {
                return GetObjectReference() != null;
            }
        }

        internal bool CanRebind(AbstractObject reference)
        {
            // The decision depends only on the current reference being invalid. The argument is
            // not inspected.
            return !IsValidReference;
        }

        public string ReferenceName
        {
            get
            {
                // Prefers the referred object's NameForExpression when it provides one, and
                // otherwise falls back to the reference's DisplayValue, which also covers invalid
                // references.
                var objRef = Reference as ObjectElementReference;
                if (objRef != null)
                {
                    var objReferredInLightweight = objRef.ReferedObject as IObjectReferredInLightweightExpressions;
                    if (objReferredInLightweight != null)
                        return objReferredInLightweight.NameForExpression;
                }
                return Reference.DisplayValue;
            }
        }

        /// <summary>
        /// Assigns directly, skipping both undo recording and owner notification.
        /// </summary>
        internal void SetReferenceWithoutTracking(ValueHolder<ExpressionElementReference> holder)
        {
            reference = holder.GetValue();
        }

        internal override LCSAtom AsLCSAtom
        {
            get
            {
                var referenceElement = Reference as ObjectElementReference;
                // An invalid reference gives an atom with a null object, so the merge can compare
                // it only by text.
                return referenceElement != null ? new LCSAtom(Text, referenceElement.ReferedObject) : new LCSAtom(Text, (AbstractObject)null);
            }
        }

        public override string TagName
        {
            get { return "LightweightReference"; }
        }

        public override LightweightElement CreateClone(Func<AbstractObject, AbstractObject> mapper)
        {
            // The mapper receives null for an invalid reference. Passing ReferenceName as
            // ownerName means that when the mapper yields null, the clone becomes an invalid
            // reference that keeps the current display name.
            var newReference = new LightweightReferenceElement(ReferenceName, suffix,
                                                 mapper(GetObjectReference()));
            return newReference;
        }

        public override string Text
        {
            get { return ReferenceName + suffix; }
        }

        /// <summary>
        /// Undo operation for a reference change. It holds the element and the value to restore,
        /// each in a ValueHolder.
        /// </summary>
        private class ChangeReferenceField : Operation
        {
            private ValueHolder<LightweightReferenceElement> obj;
            private ValueHolder<ExpressionElementReference> previousValue;

            /// <summary>
            /// Exchanges the stored value with the element's current reference and notifies the
            /// owner with the final argument false. Because it is a swap, Undo and Redo share it.
            /// For a change from A to B, the operation stores A. Undo sets the reference to A and
            /// stores B. Redo then sets the reference back to B and stores A.
            /// </summary>
            private void SwapValue()
            {
                LightweightReferenceElement obj = this.obj.GetValue();
                ExpressionElementReference currentValue = obj.reference;
                ExpressionElementReference previousValue = this.previousValue.GetValue();
                this.previousValue.SetValue(currentValue);
                obj.OwnerLightweightExpression.ChangeReference(obj, currentValue, previousValue, false);
                obj.reference = previousValue;
            }

            private ChangeReferenceField(LightweightReferenceElement obj)
            {
                this.obj = ValueHolderFactory<LightweightReferenceElement>.Create(obj);
                // Captures the reference at construction time, which is why the Reference setter
                // creates this operation before it assigns the new value.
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

            public static void Create(LightweightReferenceElement obj)
            {
                // The operation is built lazily through the factory lambda handed to CreateAndAdd.
                CreateAndAdd(obj, () => new ChangeReferenceField(obj));
            }

            public override void Dispose()
            {
            }
        }
    }
}
