/*
 * Handles drops onto an ESpace: a dragged theme becomes its default theme, using the new-runtime
 * theme type and property when IsNewRuntime is set and the classic ones otherwise.
 */
using ServiceStudio.Model;

namespace ServiceStudio.DragDrop;

public sealed class ESpaceDropHandler : OverDropTargetAbstractDropHandler<ESpaceDropHandler, ESpace>
{
    protected override DropResult Handle(ESpace eSpace, DropParameters dropParameters)
    {
        DropResult dropResult;

        if (eSpace.IsNewRuntime)
        {
            dropResult = TryUpdateReference<Model.NewRuntime.AbstractTheme, ESpace>
                (eSpace,
                dropParameters.ObjectBeingDragged,
                dropParameters.AllowedDropTypes,
                dropParameters.TestOnly,
                (e, theme) => e.DefaultThemeNewRuntime = theme);
        }
        else
        {
            dropResult = TryUpdateReference<AbstractTheme, ESpace>
                (eSpace,
                dropParameters.ObjectBeingDragged,
                dropParameters.AllowedDropTypes,
                dropParameters.TestOnly,
                (e, theme) => e.DefaultTheme = theme);
        }

        // A null result means the drag was not a matching theme, so BaseHandle decides instead.
        return dropResult ?? BaseHandle(eSpace, dropParameters);
    }
}
