/*
 * Converts a reference expression into a parsed expression during import. The target object loads
 * itself from the reference expression's data through the converter. Because SkipChildren is true,
 * the source's children are not converted separately.
 */
using ServiceStudio.Expressions;
using ServiceStudio.Model;
using System;
using System.Collections.Generic;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Import;

public class FromReferenceExpressionToAbstractExpression: AutoRegistryKindConversion<FromReferenceExpressionToAbstractExpression>
{
    public override void Convert(AbstractObject obj, IObjectConverter converter, Func<string, IImportAdditionalData> sourceAdditionalData, ICollection<string> warnings)
    {
        ((ParsedExpression)obj).LoadFromReferenceExpressionData(converter);
        // Asserts that the load left the object marked as loaded.
        obj.IsLoaded.MustBeTrue();
    }
    public override int Order => 0;
    public override AbstractObjectKind SourceKind => AbstractExpressionKind<ReferenceExpression.Kind>.Instance;

    public override AbstractObjectKind TargetKind => AbstractExpressionKind<ParsedExpression.Kind>.Instance;

    public override bool SkipChildren => true;
}
