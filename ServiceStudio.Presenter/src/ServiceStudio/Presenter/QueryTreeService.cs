/*
 * Exposes one shared array of five model kind types, covering queries, their parameters, records,
 * conditions and order items.
 */
using System;
using ServiceStudio.Model;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.QueryCondition;
using static ServiceStudio.Model.Variables;
namespace ServiceStudio.Presenter;

public class QueryTreeService
{
    /// <summary>
    /// Readonly fixes only the array reference, so any caller can still replace its elements.
    /// </summary>
    public static readonly Type[] SupportedKinds =
    [
        typeof(AbstractQueryKind),
        typeof(AbstractQueryParameterKind),
        typeof(AbstractQueryRecordKind),
        typeof(Model.QueryCondition.Kind),
        typeof(AbstractQueryOrderItemKind)
    ];
}
