using System;
using System.Collections.Generic;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Model;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Expressions.Visitors;

/// <summary>
/// Rebinds references whose display name matches oldName (case-insensitive) by trying each of the
/// new names. Elements rejected by the filter, and object references, are left alone.
/// </summary>
internal class FixNameClashedElements : ExpressionElementVisitor
{
    protected readonly string oldName;
    protected readonly HashSet<string> newNames;
    private readonly Predicate<ReferenceExpressionElement> refElementFilter;

    public FixNameClashedElements(string oldName, HashSet<string> newNames, Predicate<ReferenceExpressionElement> refElementFilter)
    {
        this.oldName = oldName;
        this.newNames = newNames;
        this.refElementFilter = refElementFilter;
    }

    public override VisitorResult OnEnter(Identifier element)
    {
        TryFix(element);

        return base.OnEnter(element);
    }

    public override VisitorResult OnEnter(CompoundIdentifier element)
    {
        TryFix(element);

        return base.OnEnter(element);
    }

    /// <summary>
    /// Returns true only when one of the new names binds to a real element. Candidates are tried in
    /// HashSet order, so when several names could bind, the one chosen is not defined.
    /// </summary>
    protected bool TryFix(ReferenceExpressionElement element)
    {
        if (!refElementFilter(element))
        {
            return false;
        }

        if (element.Reference is ObjectElementReference || !StringUtils.EqualsIgnoreCase(element.Reference.DisplayValue, oldName))
        {
            return false;
        }
                
        var oldReference = element.Reference;
        foreach(var newName in newNames) {
            element.Reference = new InvalidElementReference(newName);
            element.OwnerExpression.Rebind();

            if (element.Reference is not InvalidElementReference)
            {
                return true; // the identifier was auto-linked with a new source element, reference is valid now
            }
        }
        
        // if we went down this path, the reference is invalid
        if (element.Reference is InvalidElementReference) // the element.Reference might have become an ObjectElementReference because of the OwnerExpression.Rebind() call during the for loop
        {
            element.Reference = oldReference; // restore the reference for non-null asserts
            element.OwnerExpression.Rebind();
        }

        return false;
    }
}
