/*
 * Yields the elements of a reference that look unused, meaning top-level reference elements with
 * no top-level reference children of their own. Folders among them are yielded only when their
 * Entries are empty. Any other candidate goes to the caller-supplied findOperation and is yielded
 * only when its result flag is true. A content-only extension reference yields nothing.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Framework.Model
{
    public static class ReferenceExtensions
    {
        private static readonly TraceSwitch TraceSwitch = new OSTraceSwitch("UnusedElements", string.Empty);

        internal static IEnumerable<ITopLevelReferenceElement> GetUnusedElements(this Reference reference, Func<ITopLevelReferenceElement, (bool res, int count)> findOperation)
        {
            if (reference.IsContentOnlyExtension)
                yield break;
            
            // Where is lazy, so each candidate is tested, and findOperation runs, only as the
            // caller enumerates.
            var unusedFoundChildren = reference.GetAllChildrenOfType<ITopLevelReferenceElement>().Where(elem => elem.AsAbstractObject.GetAllChildrenOfType<ITopLevelReferenceElement>().IsEmpty());
            foreach (var unusedChild in unusedFoundChildren)
            {
                if (unusedChild is ReferenceModelFolder folder)
                {    
                    if (folder.Entries.IsEmpty())
                        yield return folder;
                }
                else
                {
                    TraceSwitch.StartOperation($"Finding usages of element {unusedChild.AsAbstractObject.Name}");
                    // The count from the tuple is used only in the trace text; the result flag
                    // alone decides whether the element is yielded.
                    var (result, count) = findOperation(unusedChild);
                    if (result)
                    {
                        TraceSwitch.EndOperation($"Found {count} usages of element {unusedChild.AsAbstractObject.Name}");
                        yield return unusedChild;
                    }
                }
            }
        }
    }
}
