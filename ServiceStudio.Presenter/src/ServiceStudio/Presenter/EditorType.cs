/*
 * Whether an editor is docked or standalone, and if standalone, whether it is modal or modeless.
 */
namespace ServiceStudio.Presenter;

public enum EditorType
{
    Docked = 0,
    StandaloneModal = 1,
    StandaloneModeless = 2
}
