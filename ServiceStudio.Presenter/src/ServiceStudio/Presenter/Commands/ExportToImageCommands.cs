/*
 * Saves the diagram of the flow in the selected editor as a PNG file. Two commands share this
 * logic: one in the tree context menu targets a flow, and one in the editor context menus works
 * with no selection. Both are available only when the selected editor can export an image, edits a
 * flow, and that flow matches the target and has at least one node. Execution records a telemetry
 * event, asks for a .png path, then generates, writes and opens the image inside a very slow
 * operation, logging any exception.
 */
using System;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.CrashAPI;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Commands;
using static ServiceStudio.Runtime;
using ServiceStudio.Telemetry;
using ServiceStudio.View;

namespace ServiceStudio.Presenter.Commands;

public static class ExportToImageCommands
{
    // chosen: the tree holds no value for this (telemetry origins of the two entry points; the member access operator of names)
    private static class FileDialogTitleLocation
    {
        /// <summary>
        /// These values are passed to telemetry to tell which entry point started the export.
        /// </summary>
        public const string NavigationTreeExport = "NavigationTree";
        public const string FlowEditorExport = "FlowEditor";
    }

    private static class OperatorKeys
    {
        /// <summary>
        /// Used by the dialog title to replace each "." in a display name with "._", so
        /// "Orders.Get" becomes "Orders._Get".
        /// </summary>
        public const string MemberKey = ".";
    }

    #region Nested classes

    #region ExportDiagramToImageFromTree

    /// <summary>
    /// Only the tree command sets ThrowExceptionOnAccessDenied to false.
    /// </summary>
    [Command(InteractionType.ESpaceTreeContextMenu, "Export Diagram to Image from ESpace Tree", "ServiceStudio.Framework/Images/Image.ico", ThrowExceptionOnAccessDenied = false)]
    public sealed class ExportDiagramToImageFromTree : AutoRegistryCommand<ExportDiagramToImageFromTree, AbstractFlow>
    {
        protected override string GetDisplayName(AbstractFlow target, IPresenter targetPresenter)
        {
            // The editor-based title is used when the selected editor can export an image;
            // otherwise the attribute's display name applies.
            return ExportToImageCommands.GetDisplayName(targetPresenter) ?? base.GetDisplayName(target, targetPresenter);
        }

        protected override bool InnerAppliesTo(AbstractFlow target, IPresenter targetPresenter)
        {
            return ExportToImageCommands.AppliesTo(target, targetPresenter);
        }

        protected override CommandResult InnerExecute(AbstractFlow target, IPresenter targetPresenter)
        {
            // The image comes from the selected editor, not from the tree target; AppliesTo has
            // already required the two to be the same flow.
            return ExportToImageCommands.Execute(targetPresenter.Aggregator(), FileDialogTitleLocation.NavigationTreeExport);
        }
    }
    #endregion

    #region ExportDiagramToImageFromEditor

    [Command(InteractionType.AllEditorContextMenus, "Export Diagram to Image from Flow Editor", "ServiceStudio.Framework/Images/Image.ico")]
    public sealed class ExportDiagramToImageFromEditor : AutoRegistryCommand<ExportDiagramToImageFromEditor, NoSelectionCommandTarget>
    {
        protected override string GetDisplayName(NoSelectionCommandTarget target, IPresenter targetPresenter)
        {
            return ExportToImageCommands.GetDisplayName(targetPresenter) ?? base.GetDisplayName(target, targetPresenter);
        }

        protected override bool InnerAppliesTo(NoSelectionCommandTarget target, IPresenter targetPresenter)
        {
            // Any object in edition that is not a flow makes the command unavailable.
            return target.ObjectInEdition is AbstractFlow flow ? ExportToImageCommands.AppliesTo(flow, targetPresenter) : false;
        }

        protected override CommandResult InnerExecute(NoSelectionCommandTarget target, IPresenter targetPresenter)
        {
            return ExportToImageCommands.Execute(targetPresenter.Aggregator(), FileDialogTitleLocation.FlowEditorExport);
        }
    }
    #endregion

    #endregion

    #region Private methods

	#region Export

    private static CommandResult Execute(IAggregatorPresenter aggregatorPresenter, string fileDialogTitleLocation)
    {
        // The cast is unchecked and relies on AppliesTo having confirmed an exportable editor.
        AbstractEditorPresenter presenterToExport = (AbstractEditorPresenter)aggregatorPresenter.SelectedEditor;

        string fileName;
        string fileDialogTitle = GetFileDialogTitle(presenterToExport);

        // Telemetry is sent before the dialog, so a cancelled export is still recorded.
        SSTelemetry.Command.Export("ExportDiagramToImage", presenterToExport.ToString(), fileDialogTitleLocation);

        // The suggested file name is the edited object's display name plus ".png".
        fileName = Runtime.Instance.ShowSaveFileDialog(aggregatorPresenter, fileDialogTitle, LastUsedFolder.SaveImage, presenterToExport.ObjectInEdition.DisplayName + ".png", Runtime.FileDialogFilter.PngFiles);
            
        if (StringUtils.IsEmpty(fileName)) {
            return null;
        }
            
		// Image generation and writing happen inside the slow operation. The file opens only if
		// the write returned true, and exceptions are logged rather than propagated. The method
		// returns null in every case.
		Runtime.Instance.DoVerySlowOperation(aggregatorPresenter, 
			"It may take some time, depending on Flow size and linked Flows", () => {
				try {
					if (Runtime.Instance.WriteBinary(aggregatorPresenter, fileDialogTitle, fileName, ((IPresenterWithExportableImage)presenterToExport).GetImage(ImageFileType.Png))) {
						Runtime.Instance.Open(aggregatorPresenter, fileName);
					}
				}
				catch (Exception exception) {
					BridaNia.Model.Presenter.FrameworkObjectExtensions.GetGeneralLogger(aggregatorPresenter).LogException(exception);				
				}
			}, VerySlowOperationId.ExportImage);
        
        return null;
    }
    
    /// <summary>
    /// Returns null when the selected editor cannot export an image, which lets callers fall back
    /// to their default name.
    /// </summary>
    private static string GetDisplayName(IPresenter targetPresenter)
    {
        AbstractEditorPresenter editor = targetPresenter.Aggregator.SelectedEditor as AbstractEditorPresenter;
        
        if (editor is not IPresenterWithExportableImage)
        {
            return null;
        }
        
        return GetFileDialogTitle(editor);
    }
    
    /// <summary>
    /// Checks, in order, that the editor can export an image, edits a flow and edits this exact
    /// target.
    /// </summary>
    private static bool AppliesTo(AbstractFlow target, IPresenter targetPresenter)
    {
        AbstractEditorPresenter editor = targetPresenter.Aggregator.SelectedEditor as AbstractEditorPresenter;
        
        if (editor is not IPresenterWithExportableImage)
        {
            return false;
        }
        
        if (editor.ObjectInEdition is not AbstractFlow)
        {
            return false;
        }
        
        if (editor.ObjectInEdition != target)
        {
            return false;
        }
        
        // A flow without any node is not exportable.
        return !target.Nodes.OfType<AbstractNode>().IsEmpty();
    }

    private static string GetFileDialogTitle(AbstractEditorPresenter presenter)
    {
        return $"Select file to export '{presenter.ObjectInEdition.DisplayName.Replace(OperatorKeys.MemberKey, OperatorKeys.MemberKey + "_")}' image to";
    }

	#endregion
    #endregion
}
