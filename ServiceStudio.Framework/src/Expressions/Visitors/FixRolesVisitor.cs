/*
 * Renames references after a name clash, extending the base visitor with two extra cases. When
 * TryFix relinks a CallFunction, its argument names are cleared. A CompoundIdentifier is first
 * tried as a prefixed execute-action name and handed to the base TryFix only when that attempt
 * fails. Each attempt swaps in a name-only reference and calls Rebind on the owner expression,
 * then restores the old reference and rebinds again when nothing links.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Model;
using ServiceStudio.Model.Concurrency;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;


namespace ServiceStudio.Expressions.Visitors;

internal sealed class FixRolesVisitor : FixNameClashedElements
{
    public FixRolesVisitor(string oldName, HashSet<string> newNames, Predicate<ReferenceExpressionElement> refElementFilter)
        : base(oldName, newNames, refElementFilter)
    {
    }

    public override VisitorResult OnEnter(CallFunction element)
    {
        // HasName is cleared only when the call was actually relinked and has an argument list.
        if (TryFix(element) && element.Arguments != null)
        {
            foreach(var argument in element.Arguments)
            {
                argument.HasName = false;
            }
        }
        return base.OnEnter(element);
    }

    public override VisitorResult OnEnter(CompoundIdentifier element)
    {
        // Execute Action References are pointing to the As attribute of the element(s)
        if (TryFixExecuteActionReferences(element))
        {
            // Returning here skips the base override, so TryFix never sees an identifier already
            // relinked by prefix.
            return VisitorResult.Continue;
        }

        return base.OnEnter(element);
    }

    private bool TryFixExecuteActionReferences(CompoundIdentifier element)
    {
        var oldReference = element.Reference;

        // Example: with oldName "Adm", a reference shown as "AdmEdit" qualifies and "EditAdm" does
        // not.
        if (oldReference is ObjectElementReference || !oldReference.DisplayValue.StartsWith(oldName))
        {
            return false;
        }
        
        var matchingNewFilteredNames = newNames.Where(n => n.StartsWith(oldName));
        if (matchingNewFilteredNames.IsEmpty())
        {
            return false;
        }
        
        // Keeps the text after the old prefix, so "AdmEdit" yields "Edit" and the candidate
        // "AdmNew" becomes "AdmNewEdit".
        var oldNaming = oldReference.DisplayValue.Substring(oldName.Length);
        foreach(var newName in matchingNewFilteredNames) {
            element.Reference = new InvalidElementReference(newName + oldNaming);
            element.OwnerExpression.Rebind();

            // Rebinding alone is not enough: the target must be a suffix-named execute action
            // whose prefix is this exact candidate.
            if ((element.ReferedObject as AbstractExecuteAction) is IObjectWithCalculatedName referedObject && referedObject.CustomNameIsSuffix && referedObject.NamePrefix == newName)
            {
                return true; // the identifier was auto-linked with a new source element, reference is valid now
            }
        }
        
        element.Reference = oldReference; // restore the reference for non-null asserts
        element.OwnerExpression.Rebind();

        return false;
    }
}
