/*
 * Support-mode command, bound to Alt+F10 and read-only, that opens the telemetry window through
 * the shared view implementation provider.
 */
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Commands;
using ServiceStudio.View;
using KeysEnum = BridaNia.ServiceStudio.ShortcutKeys.ShortcutKey;

namespace ServiceStudio.Presenter.Commands.SupportMode;

/// <summary>
/// Opens the Telemetry window to display all captured telemetry events.
/// </summary>
[Command(InteractionType.SupportMenu, DisplayName = "Open Telemetry Window", IsReadOnly = true, ShortcutKey = KeysEnum.F10 | KeysEnum.Alt)]
public sealed class OpenTelemetryWindowCommand : SupportModeCommand<OpenTelemetryWindowCommand, ITopLevelPresenter>
{
    protected override CommandResult InnerExecute(ITopLevelPresenter target)
    {
        // The window comes from the view provider, not from the target, so the top-level presenter
        // passed in is not consulted.
        ViewImplementationProvider.Instance.ShowTelemetryWatcher();
        return null;
    }
}
