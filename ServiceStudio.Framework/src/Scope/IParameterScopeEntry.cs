/*
 * One function parameter in scope: its scope entry, whether it is mandatory, its type, whether
 * evaluation is delayed, and its required argument types.
 */
using System.Collections.Generic;
using ServiceStudio.Expressions;

namespace ServiceStudio.Scope {
    public interface IParameterScopeEntry {
        ScopeEntry AsScopeEntry { get; }
        bool IsMandatory { get; }
        ServiceStudio.Model.AbstractType Type { get; }
        bool DelayEvaluation { get; }
        IEnumerable<ExpressionTypeReference> RequiredArgumentTypes { get; }
    }
}
