/*
 * Checks properties whose expression must be a variable. Validate first rejects any expression
 * that is not a variable, choosing the message by the owner's eSpace and kind. When the owner is a
 * widget or sits in a block instance, it then finds the other variable-expression properties on
 * the same screen that bind the same object through the same chain of references. Two or more such
 * bindings with the same text give a warning if at most one of them is not a combo box special
 * variable or radio button variable, and an error otherwise. The base type checks run only after
 * all of these pass.
 */
using System.Linq;
using System;
using CollectionIndex = BridaNia.Model.Implementation.CollectionIndex;
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Verify;
using static ServiceStudio.Model.WebWidgets;

namespace ServiceStudio.Model.PropertyDescriptors
{
    public class VariableExpressionPropertyDescriptor<ObjectType> : ExpressionPropertyDescriptor<ObjectType> where ObjectType : AbstractObject
    {
        public VariableExpressionPropertyDescriptor(
            PropertyDescriptorInfo info,
            Func<ObjectType, PropertyMetadata> metadataGetter,
            Func<ObjectType, AbstractExpression> propertyGetter,
            Action<ObjectType, AbstractExpression> propertySetter,
            Func<ObjectType, TypeConversion> typeConversionGetter,
            CollectionIndex collectionIndex,
            PropertyMetadata propertyMetadata)
            : base(info, metadataGetter, propertyGetter, propertySetter, typeConversionGetter, collectionIndex, propertyMetadata, false)
        {
        }

        /// <summary>
        /// Always true, so Validate always runs the is-a-variable check. The filter in Validate
        /// also reads this flag on other expressions' descriptors to pick out variable bindings.
        /// </summary>
        public override bool IsVariableExpression
        {
            get
            {
                return true;
            }
        }

        protected override VerifyMessage GetInvalidTypeMessage(ObjectType obj, RequiredTypes requiredTypes, ExpressionTypeReference sourceType)
        {
            VerifyMessageId msg = VerifyMessageId.ExpressionInvalidVariableType;
            // This is a reference comparison, so only the single shared combo box special-variable
            // descriptor gets this message.
            if (this == ComboBox.SpecialVariablePropertyDescriptor.AsPropertyDescriptor)
            {
                msg = VerifyMessageId.InvalidSpecialVariableType;
            }

            return new VerifyMessage(obj, this, msg, requiredTypes.GetTypesDisplayNames(true), sourceType.GetTypeDisplayName(false));
        }

        /// <summary>
        /// Method to know the actual owner widget for variables like RowData and Currentrecord since they don't have their own widget CurrentRecord of type AbstractWidget.
        /// </summary>
        private static AbstractWidget GetActualOwnerWidget(AbstractObject objWithVariable)
        {
            // A widget is returned as is. Otherwise the parent is returned only when it is a block
            // instance, and null comes back for anything else, which skips the multi-widget check.
            return objWithVariable as AbstractWidget ??
                (objWithVariable.GetParent() as global::ServiceStudio.Model.WebWidgets.AbstractWebBlockInstance);
        }

        protected override bool Validate(
            ObjectType owner,
            ExpressionTypeReference expressionType,
            ExpressionElement rootExpressionElement,
            Action<VerifyMessage> addMessage)
        {

            bool ret = true;
            // ret starts true and becomes false on the first failed check. Once it is false, the
            // multi-widget search is skipped and base.Validate is never reached.
            if (IsVariableExpression && !rootExpressionElement.OwnerExpression.IsAVariable)
            {
                ret = false;
                // The order of checks sets the message. A site property referenced from a library
                // eSpace comes first, then an Assignment owner gets the expression text, and any
                // other owner gets its kind.
                if (owner.OwnerESpace.IsLibraryEspace && rootExpressionElement.TryGetReferedVariable() is SiteProperty)
                {
                    // Site Properties are not supported inside libraries
                    addMessage(new VerifyMessage(owner, this,
                        VerifyMessageId.InvalidVariable_SitePropertyInLib,
                        rootExpressionElement.OwnerExpression.GetText()));
                }
                else if (owner is Assignment)
                {
                    addMessage(new VerifyMessage(owner, this,
                        VerifyMessageId.InvalidVariable_UnknownObjInVar,
                        rootExpressionElement.OwnerExpression.GetText()));
                }
                else
                {
                    // For a custom property, the kind of its parent is shown instead of the
                    // property's own kind.
                    string kind = ((owner is CustomProperty) ? owner.GetParent() : owner).DisplayNameWithKind();
                    addMessage(new VerifyMessage(owner, this,
                        VerifyMessageId.InvalidVariable_UnknownVarIn,
                        kind));
                }
            }

            // Check if the target of this expression is a widget that has a RadioButton inside
            // If so then ignore because it is common practice to allow that
            if (ret)
            {
                AbstractWidget ownerWid = GetActualOwnerWidget(owner);
                if (ownerWid != null)
                {
                    // The loop follows Rest links until it reaches the first element that is not a
                    // CompoundIdentifier, which is the innermost part of the reference.
                    var currExprElem = rootExpressionElement;

                    // Find target widget
                    while (currExprElem is IdentifierPart compoundPart)
                    {
                        if (!(compoundPart is CompoundIdentifier parentCompound))
                        {
                            break;
                        }
                        currExprElem = parentCompound.Rest;
                    }

                    // Only an identifier that resolves to an object can be compared with other
                    // references. An unresolved one skips the check and leaves ret true.
                    if (currExprElem is Identifier { ReferedObject: { } } ident)
                    {
                        // look for this expression's owner toplevel screen

                        IWidgetOwner parentScreen = ownerWid.Owner;

                        // compound is null when the root is not a compound identifier. The
                        // matching loop below then accepts only candidates whose root is not
                        // compound either.
                        var compound = rootExpressionElement as CompoundIdentifier;

                        bool widgetIsRadioButton = ownerWid is global::ServiceStudio.Model.WebWidgets.RadioButton;
                        // The query is lazy and runs its filter once, when the foreach enumerates
                        // the groups. It keeps referers of the same object that are variable
                        // expressions, are owned by a widget on the same screen, and point to the
                        // same objects at every compound level.
                        var relatedExpressions =
                            ident.ReferedObject.ReferersOfType<ParsedExpression>()
                                 .Where(e =>
                                 {
                                     // If our target is a widget then a RadioButton widget should own this expression
                                     if (widgetIsRadioButton)
                                     {
                                         // When the owner is a radio button, expressions held by
                                         // radio buttons are dropped, so radio buttons sharing one
                                         // variable do not count against each other.
                                         if (e.GetParent() is RadioButton)
                                         {
                                             return false;
                                         }
                                     }
                                     // check that the references are made from a widget of this descriptor type
                                     var propertyD = e.AssociatedProperty;
                                     if (propertyD != null && propertyD.IsVariableExpression)
                                     {
                                         // check that the references are made from a widget in the same screen
                                         AbstractWidget refWidget = GetActualOwnerWidget(e.GetParent());
                                         if (refWidget != null && refWidget.Owner == parentScreen)
                                         {
                                             CompoundIdentifier refCompound = e.RootExpressionElement as CompoundIdentifier;
                                             CompoundIdentifier thisCompound = compound;
                                             // Both chains are walked in step, and the loop stops
                                             // as soon as either runs out of compound parts. Any
                                             // level that refers to a different object rejects the
                                             // candidate.
                                             while (thisCompound != null && refCompound != null)
                                             {
                                                 // if any part of the compound is referencing something else, then it is not a match
                                                 if (thisCompound.ReferedObject != refCompound.ReferedObject)
                                                     return false;

                                                 thisCompound = thisCompound.Rest as CompoundIdentifier;
                                                 refCompound = refCompound.Rest as CompoundIdentifier;
                                             }

                                             // if both references are matched perfectly, then accept
                                             if (thisCompound == null && refCompound == null)
                                             {
                                                 return true;
                                             }
                                         }
                                     }

                                     return false;
                                 });

                        // Grouping by trimmed text puts references that differ only in surrounding
                        // spaces in the same group.
                        var refGroups = relatedExpressions
                             .GroupBy(
                                 expr => expr.GetText().Trim()
                             );

                        foreach (var refGroupsKV in refGroups)
                        {
                            // A group of zero or one reference passes. Two or more make ret false
                            // even when only a warning is reported, so the base checks are skipped
                            // in that case too.
                            if (!refGroupsKV.IsEmptyOrSingle())
                            {
                                // Report an error or warning if there are two or more ListRecords displaying components using this web variable
                                ret = false;

                                var refGroup = refGroupsKV;
                                bool isWarning = false;
                                var refGroupBridaniaWidgets =
                                    refGroup.Where(re =>
                                             re.AssociatedProperty == ComboBox.SpecialVariablePropertyDescriptor ||
                                             re.AssociatedProperty == RadioButton.VariablePropertyDescriptor
                                        )
                                        .ToList();

                                // This is a warning only when at most one reference is left after
                                // removing combo box and radio button variables. Three radio
                                // buttons plus one input on the same text leave 1, so it is a
                                // warning; two inputs plus one combo box leave 2, so it is an
                                // error.
                                if (refGroup.Except(refGroupBridaniaWidgets).IsEmptyOrSingle())
                                {
                                    // We allow the specific case the widget combobox and radiobuttons since this may be a common practice
                                    isWarning = true;
                                }

                                if (isWarning)
                                {
                                    addMessage(new VerifyMessage(owner, this,
                                        VerifyMessageId.InvalidVariable_MultiWidgetWarning, ident.ReferedObject.DisplayName));
                                }
                                else
                                {
                                    addMessage(new VerifyMessage(owner, this,
                                        VerifyMessageId.InvalidVariable_MultiWidget, ident.ReferedObject.DisplayName));
                                }
                            }
                        }
                    }
                }
            }

            // Because of short-circuiting, the base type checks and their messages are produced
            // only when every check above passed.
            return ret && base.Validate(owner, expressionType, rootExpressionElement, addMessage);
        }

    }
}
