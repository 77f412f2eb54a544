/*
 * Stores expression element references, type references and implicit parameter references so that
 * the model objects they point to are reached only through nested holders from ValueHolderFactory,
 * and rebuilds the reference objects when they are read. An element reference is stored either as
 * a holder for its object or as its display name, depending on its kind. Type and parameter
 * references each wrap one nested holder. TryGetValue returns null wherever the nested holder's
 * TryGetValue does.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using ServiceStudio.Model;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.WeakReferences
{
    internal partial class ExpressionElementReferenceValueHolder : ValueHolder<ExpressionElementReference>
    {
        /// <summary>
        /// Used only while referenceType is AbstractObject; for the other kinds referedName holds
        /// the display value instead.
        /// </summary>
        private ValueHolder<AbstractObject> referedObj;
        public override void SetValue(ExpressionElementReference value)
        {
            // A null value resets referenceType, so both getters return null; only the field used
            // by the current kind is cleared.
            if (value is null)
            {
                if (this.referenceType == ExpressionElementReferenceType.AbstractObject)
                {
                    this.referedObj = null;
                }
                else
                {
                    this.referedName = null;
                }
                this.referenceType = null;
            }
            else
            {
                ExpressionElementReferenceType type = value.Type;
                if (type == ExpressionElementReferenceType.AbstractObject)
                {
                    AbstractObject referedObjectItem = ((ObjectElementReference)value).ReferedObject;
                    // The existing object holder is retargeted when the previous kind was already
                    // AbstractObject; otherwise a new one is created.
                    if (this.referenceType == ExpressionElementReferenceType.AbstractObject && this.referedObj != null)
                    {
                        this.referedObj.SetValue(referedObjectItem);
                    }
                    else
                    {
                        this.referedName = null;
                        this.referedObj = ValueHolderFactory<AbstractObject>.Create(referedObjectItem);
                    }
                }
                else
                {
                    // Every kind other than AbstractObject, Name included, is kept only as its
                    // display value.
                    this.referedObj = null;
                    this.referedName = value.DisplayValue;
                }
                if (type == ExpressionElementReferenceType.Name)
                {
                    // The iteration flag is stored only for Name references; for other kinds it
                    // keeps its earlier value but is not read.
                    this.isInsideIteration = ((ExpressionElementReferenceByName)value).IsInsideIteration;
                }
                this.referenceType = type;
            }
        }

        public override ExpressionElementReference GetValue()
        {
            if (referenceType == null)
            {
                return null;
            }
            switch (referenceType)
            {
                case ExpressionElementReferenceType.AbstractObject:
                    return new ObjectElementReference(referedObj.GetValue(), false);
                case ExpressionElementReferenceType.Name:
                    return new ExpressionElementReferenceByName(referedName, isInsideIteration);
            }

            // Kinds other than AbstractObject and Name come back as an invalid reference carrying
            // the stored name, or as the shared empty one when that name is empty.
            return StringUtils.IsEmpty(referedName) ? InvalidElementReference.Empty : new InvalidElementReference(referedName);
        }

        public override ExpressionElementReference TryGetValue()
        {
            if (referenceType == null)
            {
                return null;
            }
            switch (referenceType)
            {
                case ExpressionElementReferenceType.AbstractObject:
                    AbstractObject referedObjectItem = referedObj.TryGetValue();
                    return referedObjectItem == null ? null : new ObjectElementReference(referedObjectItem, false);
                case ExpressionElementReferenceType.Name:
                    return new ExpressionElementReferenceByName(referedName, isInsideIteration);
            }
            // Unlike GetValue, an empty name here still yields a new InvalidElementReference
            // rather than InvalidElementReference.Empty.
            return new InvalidElementReference(referedName);
        }

        /// <summary>
        /// Null means the held reference itself is null.
        /// </summary>
        ExpressionElementReferenceType? referenceType = null;
        string referedName;
        bool isInsideIteration;
    }

    public partial class ExpressionTypeReferenceValueHolder : ValueHolder<ExpressionTypeReference>
    {
        private ValueHolder<AbstractType> type;
        public override void SetValue(ExpressionTypeReference value)
        {
            AbstractType newReferedType = value == null ? null : value.Type;
            // The nested holder is created on the first SetValue and retargeted after that; the
            // getters need SetValue to have run, because type is assigned only here.
            if (type == null)
            {
                this.type = ValueHolderFactory<AbstractType>.Create(newReferedType);
                return;
            }
            type.SetValue(newReferedType);
        }

        public override ExpressionTypeReference GetValue()
        {
            AbstractType val = this.type.GetValue();
            return val == null ? null : new ExpressionTypeReference(val);
        }

        public override ExpressionTypeReference TryGetValue()
        {
            AbstractType val = this.type.TryGetValue();
            return val == null ? null : new ExpressionTypeReference(val);
        }
    }

    internal partial class ImplicitParameterReferenceValueHolder : ValueHolder<ImplicitParameterReference>
    {
        private ValueHolder<DataSetImplicitParameter> referedObj;
        public override void SetValue(ImplicitParameterReference value)
        {
            if (value == null)
            {
                referedObj = null;
            }
            else
            {
                // Each SetValue replaces the nested holder rather than retargeting it.
                referedObj = ValueHolderFactory<DataSetImplicitParameter>.Create(value.Parameter);
            }

        }

        public override ImplicitParameterReference GetValue()
        {
            return referedObj == null ? null : new ImplicitParameterReference(referedObj.GetValue());
        }

        public override ImplicitParameterReference TryGetValue()
        {
            if (referedObj == null)
            {
                return null;
            }
            else
            {
                DataSetImplicitParameter val = referedObj.TryGetValue();
                return val == null ? null : new ImplicitParameterReference(val);
            }
        }
    }
}
