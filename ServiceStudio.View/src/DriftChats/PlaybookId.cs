/*
 * Playbook identifiers with explicit numeric values; Default is zero, so any PlaybookId property
 * that is never set equals it.
 */
namespace ServiceStudio.View.DriftChats;

public enum PlaybookId
{
    Default = 0,
    ChatWithUsStuck = 327835
}
