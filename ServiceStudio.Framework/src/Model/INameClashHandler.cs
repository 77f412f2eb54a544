/*
 * Per-type handler listing the names that clash for an object under a given parent.
 */
using System;

namespace ServiceStudio.Model
{
    interface INameClashHandler
    {
        Type Type { get; }
        Type ParentType { get; }
        bool IsSingleHandler { get; }
        System.Collections.Generic.IEnumerable<string> GetNamesToNameClash(AbstractObject clashAgainst, AbstractObject parent);
    }
}
