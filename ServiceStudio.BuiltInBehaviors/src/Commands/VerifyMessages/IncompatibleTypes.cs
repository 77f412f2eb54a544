/*
 * Offers verify-message quick fixes that resolve a type mismatch by changing the declared type of
 * a variable or query parameter to the type found on the other side of an expression. Each command
 * delegates to TryFixTypeInBinaryOperation or TryFixTypeInAssignment. These helpers read the
 * expression from the property, choose a target object and a new type, check them with CanFix, and
 * then either only report the choice (testOnly) or apply it through Fix. AppliesTo, GetDisplayName
 * and GetIcon all run the same lookup in test mode, so the menu label and icon name the object
 * that InnerExecute later changes.
 */
using BridaNia.RuntimeCommon;
using System;
using BridaNia.Model.Implementation.Expressions;
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Presenter;

namespace ServiceStudio.Commands.VerifyMessages;
public static class IncompatibleTypes
{
    /// <summary>
    /// Succeeds only when the property holds an expression whose root element is a BinaryOperation.
    /// A side yields an object only if it is an Identifier referring to something with a type
    /// property. A literal or call side therefore gives a null object but can still give a type. On
    /// failure every out is reset, so callers never see partial results.
    /// </summary>
    static bool TryGetBinaryOperator(AbstractObject obj,
        PropertyDescriptor prop,
        out BinaryOperator @operator,
        out IObjectWithTypeProperty? leftObj,
        out AbstractType? leftType,
        out IObjectWithTypeProperty? rightObj,
        out AbstractType? rightType)
    {
        if (prop.GetValue(obj) is not AbstractExpression expression || expression.RootExpressionElement is not BinaryOperation binaryOperation)
        {
            @operator = 0;
            leftObj = null;
            leftType = null;
            rightObj = null;
            rightType = null;
            return false;
        }

        @operator = binaryOperation.Operator;

        leftObj = (binaryOperation.LeftSide as Identifier)?.ReferedObject as IObjectWithTypeProperty;
        leftType = binaryOperation.LeftSide.Type == null ? null : binaryOperation.LeftSide.Type.Type;

        rightObj = (binaryOperation.RightSide as Identifier)?.ReferedObject as IObjectWithTypeProperty;
        rightType = binaryOperation.RightSide.Type == null ? null : binaryOperation.RightSide.Type.Type;

        return true;
    }

    /// <summary>
    /// Accepts only assignment and equality. The source type must be non-null and neither compound
    /// nor generic. The target must be a scoped variable or a query parameter, and a null target
    /// fails that pattern check and returns false.
    /// </summary>
    static bool CanFix(BinaryOperator @operator,
                       IObjectWithTypeProperty target,
                       AbstractType sourceType)
    {
        if (!@operator.IsOneOf(BinaryOperator.Assignment,
            BinaryOperator.Eq))
        {
            return false;
        }

        if (sourceType == null || sourceType is ICompoundType || sourceType is AbstractGenericType)
        {
            return false;
        }

        if (target is not (AbstractScopedVariable or AbstractQueryParameter))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Writes the new type through the target's own type property descriptor rather than a typed
    /// setter, so it works for every kind of target that CanFix admits.
    /// </summary>
    static void Fix(IObjectWithTypeProperty target, AbstractType sourceType)
    {
        target.TypePropertyDescriptor.AsPropertyDescriptor.SetValue(target, sourceType);
    }

    /// <summary>
    /// When forAlternative is false, it prefers changing the right side to the left side's type and
    /// falls back to changing the left side to the right side's type. When forAlternative is true,
    /// it succeeds only if both sides are fixable, and then it changes the left side. Example: for
    /// x = y with x Integer and y Text, both locals, the primary fix sets y to Integer and the
    /// alternative sets x to Text. The outs are set even in test mode, so callers can describe the
    /// change before making it.
    /// </summary>
    static bool TryFixTypeInBinaryOperation(AbstractObject obj,
                                            PropertyDescriptor prop,
                                            bool forAlternative,
                                            bool testOnly,
                                            out IObjectWithTypeProperty? objThatWillBeChanged,
                                            out AbstractType? typeThatWillBeSet)
    {
        objThatWillBeChanged = null;
        typeThatWillBeSet = null;

        if (!TryGetBinaryOperator(obj,
            prop,
            out var @operator,
            out var left, out var leftType,
            out var right, out var rightType))
        {
            return false;
        }

        // Right side is fixable, so the primary command targets it; the alternative command goes
        // on to require that the left side is fixable as well.
        if (CanFix(@operator, right, leftType))
        {
            if (forAlternative)
            {
                if (!CanFix(@operator, left, rightType))
                {
                    return false;
                }

                objThatWillBeChanged = left;
                typeThatWillBeSet = rightType;

                if (!testOnly)
                {
                    Fix(left, rightType);
                }

                return true;
            }

            objThatWillBeChanged = right;
            typeThatWillBeSet = leftType;

            if (!testOnly)
            {
                Fix(right, leftType);
            }

            return true;
        }
        else if (forAlternative || !CanFix(@operator, left, rightType))
        {
            // Reached when the right side cannot be fixed. The alternative is refused here, so it
            // is only ever offered alongside a primary fix that targets the right side.
            return false;
        }

        // Primary fallback, for example when the right side is a literal with no referred object
        // but the left side is a variable.
        objThatWillBeChanged = left;
        typeThatWillBeSet = rightType;

        if (!testOnly)
        {
            Fix(left, rightType);
        }

        return true;
    }

    /// <summary>
    /// Handles an expression that is a single identifier whose type differs from the type the
    /// property requires. The target is the referred object and the new type is the single required
    /// type. Assignment is passed to CanFix so the operator check always passes; a missing required
    /// type or a target that is not a variable or query parameter still fails.
    /// </summary>
    static bool TryFixTypeInAssignment(AbstractObject obj,
                                       PropertyDescriptor prop,
                                       bool testOnly,
                                       out IObjectWithTypeProperty? objThatWillBeChanged,
                                       out AbstractType? typeThatWillBeSet)
    {
        objThatWillBeChanged = null;
        typeThatWillBeSet = null;

        if (prop.GetValue(obj) is not AbstractExpression expression || expression.RootExpressionElement is not Identifier id)
        {
            return false;
        }

        objThatWillBeChanged = id.ReferedObject as IObjectWithTypeProperty;
        // The cast requires prop to be an IExpressionPropertyDescriptor; any other descriptor
        // throws InvalidCastException here instead of returning false.
        var requiredType = obj.GetRequiredExpressionTypes((IExpressionPropertyDescriptor)prop).SingleType;
        typeThatWillBeSet = requiredType == null ? null : requiredType.Type;

        if (!CanFix(BinaryOperator.Assignment, objThatWillBeChanged, typeThatWillBeSet))
        {
            return false;
        }

        if (!testOnly)
        {
            Fix(objThatWillBeChanged, typeThatWillBeSet);
        }

        return true;
    }

    private static string GetCommandDisplayName(IObjectWithTypeProperty objThatWillBeChanged, AbstractType typeThatWillBeSet)
    {
        // Underscores in the type's display name are doubled before it is placed in the label,
        // while the object's name comes from DisplayNameForCommand unchanged.
        return @$"Change {objThatWillBeChanged.DisplayNameForCommand()} type to '{typeThatWillBeSet.DisplayName.Replace("_", "__")}'";
    }

    /// <summary>
    /// Primary fix for the incompatible-operator-types message; depending on which side is fixable,
    /// it changes the right side or else the left side.
    /// </summary>
    [Command(InteractionType.VerifyMessageContextMenu)]
    public sealed class FixIncompatibleDataTypesInBinaryOperator : VerifyMessageCommand<FixIncompatibleDataTypesInBinaryOperator, AbstractObject>
    {
        protected override ServiceStudio.Verify.VerifyMessageId VerifyMessageId => ServiceStudio.Verify.VerifyMessageId.OperatorIncompatibleTypes;

        protected override bool InnerAppliesTo(AbstractObject obj, PropertyDescriptor prop)
        {
            return TryFixTypeInBinaryOperation(obj, prop, false, true, out _, out _);
        }

        protected override string GetDisplayName(AbstractObject obj, PropertyDescriptor prop)
        {
            // Repeats the test-only lookup that InnerAppliesTo already passed, so both outs are
            // expected to be non-null here.
            DebugExtensions.AndCheckResult(TryFixTypeInBinaryOperation(obj, prop, false, true, out var objThatWillBeChanged, out var typeThatWillBeSet));
            return GetCommandDisplayName(objThatWillBeChanged, typeThatWillBeSet);
        }

        protected override Icon GetIcon(AbstractObject obj, PropertyDescriptor prop)
        {
            DebugExtensions.AndCheckResult(TryFixTypeInBinaryOperation(obj, prop, false, true, out var objThatWillBeChanged, out _));
            return objThatWillBeChanged.AsAbstractObject.Icon;
        }

        protected override CommandResult InnerExecute(AbstractObject obj, PropertyDescriptor prop)
        {
            // testOnly is false, so the type is actually changed; the result then selects the
            // changed object's type property.
            DebugExtensions.AndCheckResult(TryFixTypeInBinaryOperation(obj, prop, false, false, out var objThatWillBeChanged, out _));
            return CommandResult.Select(objThatWillBeChanged.AsAbstractObject, objThatWillBeChanged.TypePropertyDescriptor.AsPropertyDescriptor);
        }
    }

    /// <summary>
    /// Alternative fix for the same message. It differs from the primary command only by
    /// forAlternative = true, so it appears only when both operands are fixable and it changes the
    /// left operand.
    /// </summary>
    [Command(InteractionType.VerifyMessageContextMenu)]
    public sealed class FixIncompatibleDataTypesInBinaryOperator2 : VerifyMessageCommand<FixIncompatibleDataTypesInBinaryOperator2, AbstractObject>
    {
        protected override ServiceStudio.Verify.VerifyMessageId VerifyMessageId => ServiceStudio.Verify.VerifyMessageId.OperatorIncompatibleTypes;

        protected override bool InnerAppliesTo(AbstractObject obj, PropertyDescriptor prop)
        {
            return TryFixTypeInBinaryOperation(obj, prop, true, true, out _, out _);
        }

        protected override string GetDisplayName(AbstractObject obj, PropertyDescriptor prop)
        {
            DebugExtensions.AndCheckResult(TryFixTypeInBinaryOperation(obj, prop, true, true, out var objThatWillBeChanged, out var typeThatWillBeSet));
            return GetCommandDisplayName(objThatWillBeChanged, typeThatWillBeSet);
        }

        protected override Icon GetIcon(AbstractObject obj, PropertyDescriptor prop)
        {
            DebugExtensions.AndCheckResult(TryFixTypeInBinaryOperation(obj, prop, true, true, out var objThatWillBeChanged, out _));
            return objThatWillBeChanged.AsAbstractObject.Icon;
        }

        protected override CommandResult InnerExecute(AbstractObject obj, PropertyDescriptor prop)
        {
            DebugExtensions.AndCheckResult(TryFixTypeInBinaryOperation(obj, prop, true, false, out var objThatWillBeChanged, out _));
            return CommandResult.Select(objThatWillBeChanged.AsAbstractObject, objThatWillBeChanged.TypePropertyDescriptor.AsPropertyDescriptor);
        }
    }

    /// <summary>
    /// Fix for an invalid-expression-type message where the whole expression is one identifier; it
    /// retypes that identifier's object to the required type.
    /// </summary>
    [Command(InteractionType.VerifyMessageContextMenu)]
    public sealed class FixIncompatibleDataTypesInIdentifier : VerifyMessageCommand<FixIncompatibleDataTypesInIdentifier, AbstractObject>
    {
        protected override ServiceStudio.Verify.VerifyMessageId VerifyMessageId => ServiceStudio.Verify.VerifyMessageId.ExpressionInvalidExpressionType;

        protected override bool InnerAppliesTo(AbstractObject obj, PropertyDescriptor prop)
        {
            return TryFixTypeInAssignment(obj, prop, true, out _, out _);
        }

        protected override string GetDisplayName(AbstractObject obj, PropertyDescriptor prop)
        {
            DebugExtensions.AndCheckResult(TryFixTypeInAssignment(obj, prop, true, out var objThatWillBeChanged, out var typeThatWillBeSet));
            return GetCommandDisplayName(objThatWillBeChanged, typeThatWillBeSet);
        }

        protected override Icon GetIcon(AbstractObject obj, PropertyDescriptor prop)
        {
            DebugExtensions.AndCheckResult(TryFixTypeInAssignment(obj, prop, true, out var objThatWillBeChanged, out _));
            return objThatWillBeChanged.AsAbstractObject.Icon;
        }

        protected override CommandResult InnerExecute(AbstractObject obj, PropertyDescriptor prop)
        {
            DebugExtensions.AndCheckResult(TryFixTypeInAssignment(obj, prop, false, out var objThatWillBeChanged, out _));
            return CommandResult.Select(objThatWillBeChanged.AsAbstractObject, objThatWillBeChanged.TypePropertyDescriptor.AsPropertyDescriptor);
        }
    }
}
