/*
 * Supplies the edited object, its availability and a command target, signalling
 * CommandTargetChanged for that target.
 */
using ServiceStudio.Commands;
using ServiceStudio.Model;

namespace ServiceStudio.Presenter.StylesEditor;

public interface IStylesProvider {
    event Action CommandTargetChanged;

    ICommandTarget GetCommandTarget();

    AbstractObject ObjectInEdition { get; }
    bool IsAvailable { get; }
}
