/*
 * Compares recent items ignoring case: by Path when both are local files, otherwise by ESpaceKey,
 * so a local file and a non-local item are ordered by their ESpaceKey.
 */
using System;
using System.Collections.Generic;

using ServiceStudio.Common;

internal sealed class RecentItemComparer : IComparer<RecentItemInfo>
{
    private RecentItemComparer() { }
    public static readonly RecentItemComparer Instance = new RecentItemComparer();
    public int Compare(RecentItemInfo x, RecentItemInfo y)
    {
        return x.IsLocalFile && y.IsLocalFile ? StringComparer.OrdinalIgnoreCase.Compare(x.Path, y.Path) :
            StringComparer.OrdinalIgnoreCase.Compare(x.ESpaceKey, y.ESpaceKey);
    }
}
