/*
 * Two merge contracts: one supplies LCS atoms for the origin, modified and result texts, also
 * selectable by source kind; the other exposes left and right diff decorations, mappings and
 * conflicts, and can refresh them.
 */
using ServiceStudio.Framework.Merge;
using ServiceStudio.Framework.Merge.LCS;
using ServiceStudio.Merge.LCS;
using ServiceStudio.View;
using System.Collections.Generic;

internal interface IDiffAtomProvider
{
    IEnumerable<LCSAtom> OriginAtoms { get; }

    IEnumerable<LCSAtom> ModifiedAtoms { get; }
    IEnumerable<LCSAtom> ResultAtoms { get; }

    IEnumerable<LCSAtom> GetAtoms(ServiceStudio.Presenter.Merge.TextMergeEditorPresenter.MergeSourceKind source);
}
internal interface IMergeDiffPresenter
{
    DiffDecoration[] LeftDecorations { get; }

    DiffDecoration[] RightDecorations { get; }

    IEnumerable<DiffMapping> Mappings { get; }

    IEnumerable<MergeTextConflict> GetConflicts();

    void Refresh(bool force = false);
}
