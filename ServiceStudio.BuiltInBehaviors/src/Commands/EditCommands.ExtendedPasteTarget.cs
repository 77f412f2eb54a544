using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using ServiceStudio.CopyPaste;
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Links;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.ProcessNodes;
using static ServiceStudio.Model.Variables;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Presenter;

#nullable enable

namespace ServiceStudio.Commands
{
  public static partial class EditCommands
	{
    /// <summary>
    /// Holds the adjusted paste target plus whether the paste may fall back to the parent or
    /// related views.
    /// </summary>
    public sealed class ExtendedPasteTarget
    {
      public readonly IPasteTarget? Target;
      public readonly bool AllowPasteFromSibling;

      public ExtendedPasteTarget(IPasteTarget target, IPresenter targetPresenter, bool allowPasteFromSibling)
      {
        this.AllowPasteFromSibling = allowPasteFromSibling;

        this.Target = GetRealPasteTarget(target, targetPresenter);
      }

      private IPasteTarget GetRealPasteTarget(IPasteTarget target, IPresenter targetPresenter)
      {
        // First, handle the case of pasting template elements in an UI Builder Plugin's containing widget:
        // redirect (on the fly,without changing anything) to the first placeholder.
        if (target is PluginAPI.Model.UI.ICustomWidget customWidget)
        {
          // Redirects only when the custom widget has exactly one placeholder; otherwise the
          // widget itself stays the target.
          var placeholder = customWidget.Placeholders.FirstIfSingleOrDefault();
          if (placeholder != null)
          {
            return placeholder.AsAbstractWidget();
          }
        }

        // Second, handle the case of pasting NodesFolder elements in the respective Folder. NodesFolder are
        // not shown as selectable elements, only their folders are.
        // This way the user doesn't see NodesFolder as available for Copy&Paste while Folders are not, which can bring usability issues.
        if (target is ModelFolder folder && targetPresenter is IFrameworkESpaceTreePresenter treePresenter)
        {
          // The tree presenter maps the folder to the NodesFolder that actually owns the elements.
          return (IPasteTarget)treePresenter.GetFolderContaining(folder)!;
        }

        // Lastly, leave the given target untouched.
        return target;
      }
    }
  }
}
