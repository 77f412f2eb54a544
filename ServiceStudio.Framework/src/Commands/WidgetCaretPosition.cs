/*
 * Caret placed before or after a visible widget whose parent is a top-level widget parent, usable
 * as paste, command and import target. As an import target it points at the widget's parent with
 * no collections, and it takes its eSpace from the wrapped command target.
 */
using System.Collections.Generic;
using ServiceStudio.CopyPaste;
using ServiceStudio.Import;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Commands;

public sealed class WidgetCaretPosition : IPasteTarget, ICommandTarget, IImportTarget
{
    public IWidgetCommandTarget WidgetCommandTarget => Target;

    private readonly IWidgetCommandTarget Target;
    private readonly bool CaretAfter;

    public WidgetCaretPosition(IWidgetCommandTarget target, bool after)
    {
        // Both checks run before any field is set, so no instance exists for hidden widgets or
        // other parents.
        target.Widget.IsUserVisible.MustBeTrue();
        target.Widget.GetParent().MustBe<ITopLevelWidgetParent>();
        Target = target;
        CaretAfter = after;
    }

    public AbstractWidget Widget => Target.Widget;

    public bool After => CaretAfter;

    /// <summary>
    /// Imported objects go into the widget's parent, beside the widget.
    /// </summary>
    AbstractObject IImportTarget.Object => Widget.GetParent();
    IEnumerable<CollectionMetadata> IImportTarget.Collections => global::System.Linq.Enumerable.Empty<CollectionMetadata>();
    ESpace ICommandTarget.OwnerESpace => Target.OwnerESpace;
}
