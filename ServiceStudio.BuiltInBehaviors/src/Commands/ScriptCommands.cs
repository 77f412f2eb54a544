/*
 * Imports a script file that the user picks into an ESpace, or creates a new script. Both import
 * commands apply only to new-runtime ESpaces and only to the Scripts folder, which one matches by
 * folder name and the other by tree-folder kind. Both share ImportScriptFromFileSystem, and the
 * model-folder variant also moves the new script into the folder it was invoked on.
 */
using System;
using System.IO;
using System.Linq;
using BridaNia.Model.Implementation;
using Enumerations = BridaNia.Model.Implementation.Enumerations;
using BridaNia.RuntimeCommon;
using ServiceStudio.Framework.Commands;
using ServiceStudio.Model;
using ServiceStudio.Presenter;
using static ServiceStudio.Runtime;

namespace ServiceStudio.Commands;

public static class ScriptCommands
{
    /// <summary>
    /// Convenience overload that uses the Scripts collection, the script open-file location and the
    /// script file filter.
    /// </summary>
    public static CommandResult ImportScriptFromFileSystem(IPresenter presenter, ESpace eSpace, string displayName)
    {
        return ImportScriptFromFileSystem(presenter.Aggregator, eSpace, CollectionIndex.Scripts, displayName,
            LastUsedFolder.OpenScript, FileDialogFilter.Script);
    }

    public static CommandResult ImportScriptFromFileSystem(IBaseAggregatorPresenter aggregator, ESpace eSpace,
        CollectionIndex targetCollection, string dialogTitle, LastUsedFolder lastUsedFolder, FileDialogFilter filter)
    {
        string filePath = Runtime.Instance.ShowOpenFileDialog(aggregator, dialogTitle, lastUsedFolder, null, filter);

        // A cancelled dialog or a missing file returns null, which callers pass on or check with a
        // null-conditional.
        if (StringUtils.IsEmpty(filePath) || !File.Exists(filePath))
        {
            return null;
        }

        // Only the Scripts collection is supported; any other value throws, and this happens after
        // the dialog has already been shown.
        if (targetCollection != CollectionIndex.Scripts)
        {
            throw new InvalidOperationException();
        }

        // The script's name is the file name without its extension, so lib/util.js gives util, and
        // its content is the whole file text.
        string fileName = Path.GetFileNameWithoutExtension(filePath);
        string content = File.ReadAllText(filePath);

        return CommandResult.Select(new Script(eSpace, fileName, content));
    }

    public static CommandResult CreateScript(ESpace targetESpace) => CommandResult.SelectNew(new Script(targetESpace, null));

    [Command(InteractionType.ESpaceTreeContextMenu, "Import Script", "ServiceStudio.Framework/Images/JavaScript.png")]
    public sealed class ImportScript : AutoRegistryCommand<ImportScript, IFolder>
    {
        protected override bool InnerAppliesTo(IFolder target) =>
            target.OwnerESpace.IsNewRuntime &&
            target.Name == "Scripts";

        protected override CommandResult InnerExecute(IFolder target, IPresenter targetPresenter)
        {
            return ImportScriptFromFileSystem(targetPresenter, target.OwnerESpace, GetDisplayName(target, targetPresenter));
        }
    }

    [Command(InteractionType.ESpaceTreeContextMenu, "Import Script", "ServiceStudio.Framework/Images/JavaScript.png")]
    public sealed class ImportScriptFromModelFolder : AutoRegistryCommand<ImportScriptFromModelFolder, ModelFolder>
    {
        protected override bool InnerAppliesTo(ModelFolder target) =>
            target.OwnerESpace.IsNewRuntime &&
            target.ESpaceTreeFolder == Enumerations.ESpaceTreeFolder.Scripts;

        protected override CommandResult InnerExecute(ModelFolder target, IPresenter targetPresenter)
        {
            CommandResult scriptResult = ImportScriptFromFileSystem(targetPresenter, target.OwnerESpace,
                GetDisplayName(target, targetPresenter));
            // The new script is recovered from the result's objects because the shared import
            // returns only a CommandResult; when the import was cancelled, nothing is moved.
            Script script = scriptResult?.Objects.OfType<Script>().FirstOrDefault();
            if (script != null)
            {
                script.Folder = target;
            }

            return scriptResult;
        }
    }
}
