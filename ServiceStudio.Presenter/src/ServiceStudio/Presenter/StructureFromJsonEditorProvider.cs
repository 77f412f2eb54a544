/*
 * Opens a modal dialog where the user enters a name and a JSON sample, then tries to build a
 * Structure from that JSON in the given eSpace. The dialog's submit handler stores the name and
 * text in local variables and closes the dialog. Once the modal call returns, those locals are
 * handed to the creation step. A cancel, empty input, unparsable JSON or a failed creation
 * produces a null command result.
 */
using System;
using System.Collections.Generic;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.Presenter.JSONStructures;
using ServiceStudio.Presenter.JSONStructures.Parser;
using ServiceStudio.View;

using BridaNia.RuntimeCommon;

namespace ServiceStudio.Presenter {
    public static class StructureFromJsonEditorProvider {

        public static CommandResult Show(IAggregatorPresenter target, MergeContext mergeContext, ESpace eSpace,
            ModelFolder targetFolder) {

            var (dialogPresenter, dialogView, structureFromJsonEditorView) = ((ITopLevelPresenter)target).CreateDialog<IStructureFromJsonEditorView>(
                "StructureFromJsonEditor",
                I18NSR.Strings.Dialogs_StructureFromJsonEditor_Title);

            dialogView.Type = DialogType.None;

            string jsonText = null;
            string jsonName = null;

            // Captures the submitted values into the enclosing locals. Cancel closes without
            // calling this, which leaves both of them null.
            void OnStructureSubmitted(string name, string json)
            {
                jsonName = name;

                jsonText = json;
                dialogPresenter.Close();
            }

            structureFromJsonEditorView.CancelClicked += dialogPresenter.Close;
            structureFromJsonEditorView.StructureSubmitted += OnStructureSubmitted;

            structureFromJsonEditorView.Load();
            dialogPresenter.DisplayModal(/*wrapSelectesTab*/false, /*keepLastLayoutDockIfAlone*/ null);

            // Runs after the modal display returns, reading whatever the submit handler stored.
            return CreateStructureAndReturnCommandResult(jsonText, jsonName, eSpace, target);
        }

        private static CommandResult CreateStructureAndReturnCommandResult(string jsonContent, string jsonName, ESpace eSpace, IAggregatorPresenter target)
        {
            Structure structure = null;
            if (!StringUtils.IsEmpty(jsonContent))
            {
                // Parses with an empty set of date formats, so no date format is passed to the
                // parser for this JSON.
                if (JsonParser.TryParse(jsonContent, new HashSet<JsonParser.DateFormat>(), out var structureToken))
                {
                    var structureHelper = new StructureHelper(eSpace);
                    // The success flag is ignored. Only whether structure ends up non-null decides
                    // the outcome below.
                    structureHelper.TryCreateStructure(jsonName, structureToken, out structure);
                }
            }

            if (structure == null)
            {
                return null;
            }

            target.StartStarsAnimation(structure);

            // On success, the new structure is selected, and the eSpace tree is allowed to switch
            // tabs to show it.
            return CommandResult.Select(structure).AllowingToChangeESpaceTreeTab();

        }

    }

}
