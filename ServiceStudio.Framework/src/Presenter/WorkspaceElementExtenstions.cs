/*
 * Round-trips WorkspaceElement values through their enum-name strings. The parse direction is an
 * extension on string and throws for any name Enum.Parse cannot match.
 */
using System;

namespace ServiceStudio.Presenter
{
    public static class WorkspaceElementExtenstions
    {
        public static string GetWorkspaceElementStaticRecordId(this WorkspaceElement workspaceElement)
        {
            return workspaceElement.ToString();
        }

        public static WorkspaceElement WithWorkspaceElementMetaEntityStaticRecordId(this string id)
        {
            return (WorkspaceElement)Enum.Parse(typeof(WorkspaceElement), id);
        }
    }
}
