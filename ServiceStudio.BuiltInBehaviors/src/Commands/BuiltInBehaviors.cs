/*
 * Defines commands that add a new child object (output parameters, input parameters, local
 * variables) to a model element, plus two commands that act on a web service. Almost every add
 * command derives from NewObjectChildCommand, names an AbstractObjectKind for the child, and in
 * InnerExecute builds the child against the target before wrapping it in CommandResult.SelectNew.
 * The generic output parameter command first checks whether the target action is a function that
 * already has its one output, and asks the user before going on. The web service commands either
 * build and open a new method or open the service's .asmx page.
 */
using System;
using System.Resources;

using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.ShortcutKeys;

using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.ScriptFlows;
using static ServiceStudio.Model.Variables;

using ServiceStudio.Presenter;

namespace ServiceStudio.Commands
{
    /// <summary>
    /// Holds one nested command class per parameter or variable kind; the generic arguments tie
    /// each command to the parent interface it accepts.
    /// </summary>
    public static class VariableCommands
    {
        // output parameters
        // serializable output
        // process output
        // activity output
        #region Serializable Output Parameter

        public sealed class AddSerializableOutputParameter : NewObjectChildCommand<AddSerializableOutputParameter, IParent<SerializableOutputParameter>>
        {
            /// <summary>
            /// Each add command pairs its kind with the Kind nested in the type it constructs.
            /// </summary>
            protected override AbstractObjectKind AbstractObjectKind
            {
                get { return AbstractSerializableOutputParameterKind<SerializableOutputParameter.Kind>.Instance; }
            }

            protected override CommandResult InnerExecute(IParent<SerializableOutputParameter> target)
            {
                // The second constructor argument is null here, as in most add commands; only
                // AddDynamicURL passes a value ("URL").
                return CommandResult.SelectNew(new SerializableOutputParameter(target, null));
            }
        }

        #endregion

        #region Process Output Parameter

        public sealed class AddProcessOutput : NewObjectChildCommand<AddProcessOutput, IParent<ProcessOutput>>
        {
            protected override AbstractObjectKind AbstractObjectKind
            {
                get { return AbstractProcessOutputKind<ProcessOutput.Kind>.Instance; }
            }

            protected override CommandResult InnerExecute(IParent<ProcessOutput> target)
            {
                return CommandResult.SelectNew(new ProcessOutput(target, null));
            }
        }

        #endregion

        #region Activity Output Parameter

        public sealed class AddActivityOutput : NewObjectChildCommand<AddActivityOutput, IParent<ActivityOutput>>
        {
            protected override AbstractObjectKind AbstractObjectKind
            {
                get { return AbstractActivityOutputKind<ActivityOutput.Kind>.Instance; }
            }

            protected override CommandResult InnerExecute(IParent<ActivityOutput> target)
            {
                return CommandResult.SelectNew(new ActivityOutput(target, null));
            }
        }

        #endregion

        #region Script Task Output Parameter

        public sealed class AddScriptTaskOutputParameter : NewObjectChildCommand<AddScriptTaskOutputParameter, IParent<ScriptTaskOutputParameter>>
        {
            protected override AbstractObjectKind AbstractObjectKind
            {
                // Script task outputs report the same AbstractGenericOutputParameterKind family as
                // GenericOutputParameter, closed over ScriptTaskOutputParameter.Kind.
                get { return AbstractGenericOutputParameterKind<ScriptTaskOutputParameter.Kind>.Instance; }
            }

            protected override CommandResult InnerExecute(IParent<ScriptTaskOutputParameter> target)
            {
                return CommandResult.SelectNew(new ScriptTaskOutputParameter(target, null));
            }
        }

        #endregion

        // input parameters
        // serializable input
        // url serializable input
        // url
        // process input
        #region Generic Input Parameter

        public sealed class AddGenericInputParameter : NewObjectChildCommand<AddGenericInputParameter, IParent<GenericInputParameter>>
        {
            protected override AbstractObjectKind AbstractObjectKind
            {
                get { return AbstractGenericInputParameterKind<GenericInputParameter.Kind>.Instance; }
            }

            protected override CommandResult InnerExecute(IParent<GenericInputParameter> target)
            {
                return CommandResult.SelectNew(new GenericInputParameter(target, null));
            }
        }

        #endregion

        #region Serializable Input Parameter

        public sealed class AddSerializableInputParameter : NewObjectChildCommand<AddSerializableInputParameter, IParent<SerializableInputParameter>>
        {
            protected override AbstractObjectKind AbstractObjectKind
            {
                get { return AbstractSerializableInputParameterKind<SerializableInputParameter.Kind>.Instance; }
            }

            protected override CommandResult InnerExecute(IParent<SerializableInputParameter> target)
            {
                return CommandResult.SelectNew(new SerializableInputParameter(target, null));
            }
        }

        #endregion

        #region URLSerializable Input Parameter

        public sealed class AddURLSerializableInputParameter : NewObjectChildCommand<AddURLSerializableInputParameter, IParent<URLSerializableInputParameter>>
        {
            protected override AbstractObjectKind AbstractObjectKind
            {
                get { return AbstractURLSerializableInputParameterKind<URLSerializableInputParameter.Kind>.Instance; }
            }

            protected override CommandResult InnerExecute(IParent<URLSerializableInputParameter> target)
            {
                return CommandResult.SelectNew(new URLSerializableInputParameter(target, null));
            }
        }

        #endregion

        #region URL

        /// <summary>
        /// Unlike the other add commands, this one targets WebExternalSite directly rather than an
        /// IParent interface. It reports the constant DB input kind because what it builds is a
        /// ConstantDBInputParameter.
        /// </summary>
        public sealed class AddDynamicURL : NewObjectChildCommand<AddDynamicURL, WebExternalSite>
        {
            protected override AbstractObjectKind AbstractObjectKind
            {
                get { return AbstractConstantDBInputParameterKind<ConstantDBInputParameter.Kind>.Instance; }
            }

            /// <summary>
            /// Overrides the display name with a fixed label instead of whatever the base derives
            /// from the kind.
            /// </summary>
            protected override string GetDisplayName(WebExternalSite target, IPresenter targetPresenter)
            {
                return "Add Dynamic _URL";
            }

            protected override CommandResult InnerExecute(WebExternalSite target)
            {
                // The site itself is passed as the parent, and "URL" replaces the null second
                // argument used everywhere else.
                return CommandResult.SelectNew(new ConstantDBInputParameter(target, "URL"));
            }
        }

        #endregion

        #region Constant DB Input Parameter

        public sealed class AddConstantDBInputParameter : NewObjectChildCommand<AddConstantDBInputParameter, IParent<ConstantDBInputParameter>>
        {
            protected override AbstractObjectKind AbstractObjectKind
            {
                get { return AbstractConstantDBInputParameterKind<ConstantDBInputParameter.Kind>.Instance; }
            }

            protected override CommandResult InnerExecute(IParent<ConstantDBInputParameter> target)
            {
                return CommandResult.SelectNew(new ConstantDBInputParameter(target, null));
            }
        }

        #endregion

        #region Process Input Parameter

        public sealed class AddProcessInput : NewObjectChildCommand<AddProcessInput, IParent<ProcessInput>>
        {
            protected override AbstractObjectKind AbstractObjectKind
            {
                get { return AbstractProcessInputKind<ProcessInput.Kind>.Instance; }
            }

            protected override CommandResult InnerExecute(IParent<ProcessInput> target)
            {
                return CommandResult.SelectNew(new ProcessInput(target, null));
            }
        }

        #endregion

        // local variables
        // generic args
        #region Local Variable

        public sealed class AddLocalVariable : NewObjectChildCommand<AddLocalVariable, IParent<LocalVariable>>
        {
            protected override AbstractObjectKind AbstractObjectKind
            {
                get { return AbstractScopedVariableWithDefaultValueKind<LocalVariable.Kind>.Instance; }
            }

            protected override CommandResult InnerExecute(IParent<LocalVariable> target)
            {
                return CommandResult.SelectNew(new LocalVariable(target, null));
            }

            /// <summary>
            /// Only this command in the file supplies a shortcut, taken from the mappings'
            /// create-new-element key.
            /// </summary>
            public override ShortcutKey GetShortcutKey(ShortcutKeysMappings mappings)
            {
                return mappings.CreateNewElementShortcutKey;
            }
        }

        #endregion

        #region Generic Output Arg

        /// <summary>
        /// Shared base for adding generic output parameters; ConcreteCommandType is the deriving
        /// class itself, so base members typed on it resolve to the concrete command. TargetType
        /// must be a class implementing IParent&lt;GenericOutputParameter&gt;.
        /// </summary>
        public abstract class AbstractAddGenericOutputParameter<ConcreteCommandType, TargetType> : NewObjectChildCommand<ConcreteCommandType, TargetType>
            where ConcreteCommandType : AbstractAddGenericOutputParameter<ConcreteCommandType, TargetType>, new()
            where TargetType : class, IParent<GenericOutputParameter>
        {
            protected override AbstractObjectKind AbstractObjectKind
            {
                get { return AbstractGenericOutputParameterKind<GenericOutputParameter.Kind>.Instance; }
            }

            /// <summary>
            /// Overrides the overload that receives the presenter, because its aggregator is needed
            /// to show the confirmation message.
            /// </summary>
            protected override CommandResult InnerExecute(TargetType target, IPresenter targetPresenter)
            {
                AbstractUserAction userAction = target as AbstractUserAction;
                // Applies only when the target is an AbstractUserAction flagged as a function
                // whose OutputParameters report IsSingle; a non-function user action skips the
                // prompt and is not tested as a UserScriptAction.
                if (userAction != null && userAction.IsFunction && userAction.OutputParameters.IsSingle())
                {
                    // The message id names the one-output rule for functions; the user's answer
                    // decides what happens next.
                    ShowMessageResult result = Runtime.Instance.ShowMessage(targetPresenter.Aggregator,
                                                                            CommandMessageId.UDFOneOutputOnlyWhenAdding);
                    // Answering No clears IsFunction so the action can take a second output; for
                    // example, a function with one output becomes a plain action with two outputs
                    // once this command finishes.
                    if (result == ShowMessageResult.No)
                    {
                        userAction.IsFunction = false;
                    }
                    else
                    {
                        // Any answer other than No returns null before a parameter is constructed,
                        // so the target is left unchanged.
                        return null;
                    }
                }
                else
                {
                    // Runs the same check and prompt for UserScriptAction targets, reached only
                    // when the AbstractUserAction condition failed.
                    UserScriptAction userAction2 = target as UserScriptAction;
                    if (userAction2 != null && userAction2.IsFunction && userAction2.OutputParameters.IsSingle())
                    {
                        ShowMessageResult result = Runtime.Instance.ShowMessage(targetPresenter.Aggregator,
                                                                            CommandMessageId.UDFOneOutputOnlyWhenAdding);
                        if (result == ShowMessageResult.No)
                        {
                            userAction2.IsFunction = false;
                        }
                        else
                        {
                            return null;
                        }
                    }
                }
                // The cast cannot fail because TargetType is constrained to
                // IParent<GenericOutputParameter>; the new parameter is then selected.
                return CommandResult.SelectNew(new GenericOutputParameter((IParent<GenericOutputParameter>)target, null));
            }
        }

        /// <summary>
        /// Concrete generic output command for any IParent&lt;GenericOutputParameter&gt; target.
        /// </summary>
        public sealed class AddGenericOutputParameter : AbstractAddGenericOutputParameter<AddGenericOutputParameter, IParent<GenericOutputParameter>>
        {
            protected override bool InnerAppliesTo(IParent<GenericOutputParameter> target, IPresenter targetPresenter)
            {
                // Web screen actions are excluded even when the base would accept them, so this
                // command is not offered for them.
                return base.InnerAppliesTo(target, targetPresenter) && !(target is WebScreenAction);
            }


            /// <summary>
            /// Defers entirely to the base display name.
            /// </summary>
            protected override string GetParentDisplayName(IParent<GenericOutputParameter> target, IPresenter targetPresenter)
            {
                return base.GetParentDisplayName(target, targetPresenter);
            }
        }

        #endregion
    }

    /// <summary>
    /// Commands that operate on WebService model objects.
    /// </summary>
    public static class WebServiceCommands
    {
        #region Web Service Method

        /// <summary>
        /// Creates a web service method under the service and opens it instead of just selecting
        /// it.
        /// </summary>
        public sealed class AddWebServiceMethod : NewObjectChildCommand<AddWebServiceMethod, WebService>
        {
            protected override AbstractObjectKind AbstractObjectKind
            {
                get { return AbstractStandaloneActionFlowKind<WebServiceMethod.Kind>.Instance; }
            }

            protected override CommandResult InnerExecute(WebService target)
            {
                WebServiceMethod method = new WebServiceMethod(target, null);
                // Standard nodes are created before the method is returned, so the flow that opens
                // already contains them.
                method.CreateStandardNodes();

                return CommandResult.OpenNew(method);
            }
        }

        /// <summary>
        /// The attribute supplies the label and icon, places the command in the eSpace tree context
        /// menu and puts its shortcut in the navigation group; AutoRegistryCommand handles
        /// registration.
        /// </summary>
        [CommandAttribute(DisplayName = "Open Documentation", Icon = "ServiceStudio.Common/Images/HelpMenuGrey.ico", InteractionType = InteractionType.ESpaceTreeContextMenu, ShortcutGroup = ShortcutGroup.Navigation)]
        public sealed class OpenWebServiceDocumentation : AutoRegistryCommand<OpenWebServiceDocumentation, WebService>
        {
            protected override CommandResult InnerExecute(WebService target, IPresenter targetPresenter)
            {
                // Connection details come from the top-level presenter of the target's presenter
                // context, not from the web service object.
                ServerCommunications.IServerCommunicationsProvider serverCommsProvider = targetPresenter.GetPresenterContext().SourceTopLevelPresenter.ServerCommunicationsProvider;
                Uri webServiceDocumentationUri = new Uri(serverCommsProvider.Protocol + "://" + serverCommsProvider.LoginInfo.HostInfo.HostName + "/" + target.OwnerESpace.Name + "/" + target.Name + ".asmx");

                // Hands the URI to the runtime to open, using the presenter's aggregator.
                Runtime.Instance.Open(targetPresenter.Aggregator, webServiceDocumentationUri);
                // Returns null because no model object is created or selected.
                return null;
            }
        }

        #endregion
    }
}
