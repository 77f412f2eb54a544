/*
 * Supplies commands contributed by plugins to the context menu and other interactions.
 * CustomCommandProvider looks at the target and yields plugin commands for command targets, add
 * commands for top-level integrations on matching folders, and add commands for child descriptors
 * on custom objects. CustomParameterizedCommand adapts a plugin CustomCommand: name, icon,
 * shortcuts, order and recording. It also turns the plugin result into a CommandResult that opens
 * or selects the first new object. NewCustomObjectCommand creates an object of a plugin-described
 * kind under the real parent, and the descriptor can take over creation through OnBeforeCreate.
 */
using BridaNia.RuntimeCommon;
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Framework.Recorder;
using ServiceStudio.Model;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Presenter;
using IObject = ServiceStudio.Model.Interfaces.IObject;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Model;
using BridaNia.Model.Implementation.Enumerations;
using CustomCommand = ServiceStudio.PluginAPI.Commands.CustomCommand;
using ICommandTarget = ServiceStudio.Commands.ICommandTarget;
using IFolder = ServiceStudio.Model.IFolder;
using CustomObjectDescriptor = ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor;

namespace ServiceStudio.Commands.CustomObjects
{
    public sealed class CustomCommandProvider : AutoRegistryCommandProvider<CustomCommandProvider>
    {
        public override bool AppliesTo(InteractionType interactionType)
        {
            // Applies to any interaction type whose plugin mapping is nonzero.
            return interactionType.AsPluginInteractionType() != 0;
        }

        protected override IEnumerable<ICommand> GetCommands(ICommandTarget target, IPresenter targetPresenter)
        {
            // Both casts can succeed on the same target. The three sections below are independent,
            // so one target can receive commands from more than one of them.
            var typedTarget = target as ICustomCommandTarget;
            var typedObjectTarget = target as PluginAPI.Model.ICustomObject;

            if (typedTarget != null)
            {
                // With a null presenter the aggregator passed to AppliesTo is null.
                foreach (var actualCommand in PluginProvider.Commands.Where(c => c.AppliesTo(typedTarget, targetPresenter?.Aggregator)))
                {
                    if (typedObjectTarget != null)
                    {
                        // On a custom object, a command is offered only when its declared target
                        // descriptor equals the object's own descriptor. Other command targets get
                        // the command typed on IObject.
                        if (typedObjectTarget.GetCustomObjectDescriptor() == actualCommand.GetTarget())
                        {
                            yield return new CustomParameterizedCommand<Model.Interfaces.ICustomObject>(actualCommand);
                        }
                    }else
                    {
                        yield return new CustomParameterizedCommand<IObject>(actualCommand);
                    }
                }
            }        

            var folderTarget = target as IFolder;
            if (folderTarget != null)
            {
                foreach (var objectDescriptor in PluginProvider.Implementations)
                {
                    // On a folder, only top-level integration descriptors that have an add command
                    // qualify, and only when the folder's name equals the descriptor's parent
                    // folder.
                    if (objectDescriptor.GetHasAddCommand() && objectDescriptor is ITopLevelIntegrationDescriptor topLevelIntegrationDescriptor)
                    {
                        if (folderTarget.Name == topLevelIntegrationDescriptor.GetParentFolder())
                            yield return new NewCustomObjectCommand<IFolder>(objectDescriptor);
                    }

                }
            }

            if (typedObjectTarget != null)
            {
                foreach (var objectDescriptor in PluginProvider.Implementations)
                {
                    // Since we can't have top level integrations inside other top level integrations, we don't add the option to add to top level integrations parent.
                    if (objectDescriptor.GetHasAddCommand() && !(objectDescriptor is ITopLevelIntegrationDescriptor) && typedObjectTarget.GetCustomObjectDescriptor() == objectDescriptor.GetParent())
                    {
                        // These are add commands for child kinds whose parent descriptor is the
                        // target object's descriptor.
                        yield return new NewCustomObjectCommand<Model.Interfaces.ICustomObject>(objectDescriptor);
                    }
                }
            }
        }
    }

    /// <summary>
    /// The attribute marks the type recordable, but RecordCommand records only when the wrapped
    /// plugin command is recordable too.
    /// </summary>
    [Command(IsRecordable = true)]
    public class CustomParameterizedCommand<TargetType> : ParameterizedCommand<TargetType>, ICustomParameterizedCommand where TargetType : class, ICommandTarget, ICustomCommandTarget
    {
        private readonly PluginAPI.Commands.CustomCommand actualCommand;

        public CustomParameterizedCommand(PluginAPI.Commands.CustomCommand actualCommand)
        {
            this.actualCommand = actualCommand;
        }

        protected override string GetDisplayName(TargetType target, IPresenter targetPresenter)
        {
            return actualCommand.DisplayName;
        }

        protected override Model.Icon GetIcon(TargetType target, IPresenter targetPresenter)
        {
            // Icons fall back in order: the plugin icon, then the icon of a target that is a model
            // object, then Empty.
            var pluginIcon = actualCommand.Icon.ToIcon();
            if (pluginIcon != Model.Icon.Empty)
            {
                return pluginIcon;
            }

            if (target is PluginAPI.Model.IModelObject modelObject)
            {
                return modelObject.AsAbstractObject().Icon;
            }

            return Model.Icon.Empty;
        }

        protected override void RecordCommand(EventRecorder recorder, ICommandTarget target, IPresenter targetPresenter)
        {
            if (actualCommand.IsRecordable)
            {
                // The plugin serialises its own recorder info from a fresh workspace. That string
                // is handed back as additionalInfo when RecorderExecute replays the command.
                var commandArgs = new CustomCommandArgs(Runtime.Instance.GetPluginWorkspace(targetPresenter.Aggregator));
                recorder.RecordCommand(this, target, targetPresenter, actualCommand.SerializeRecorderInfo(commandArgs));
            }
        }

        public override CommandResult RecorderExecute(ICommandTarget target, IPresenter targetPresenter, string additionalInfo = null)
        {
            // The local function ignores its own parameters. It uses the outer target, cast to
            // ICustomCommandTarget, together with the outer presenter and additionalInfo.
            CommandResult action(TargetType _target, IPresenter _targetPresenter) => InnerExecute(args => actualCommand.RecorderExecute((ICustomCommandTarget)target, args, additionalInfo), targetPresenter);
            return InternalExecute(action, target, targetPresenter);
        }

        protected override CommandResult InnerExecute(TargetType target, IPresenter targetPresenter)
        {
            return InnerExecute(args => actualCommand.Execute(target, args), targetPresenter);
        }

        private static CommandResult InnerExecute(Func<CustomCommandArgs, CustomCommandResult> action, IPresenter targetPresenter)
        {
            // Fresh args are built on every call, with the workspace resolved from the presenter's
            // aggregator, so targetPresenter must not be null here.
            var pluginArgs = new CustomCommandArgs(Runtime.Instance.GetPluginWorkspace(targetPresenter.Aggregator));
            var pluginResult = action(pluginArgs);

            // The plugin's abort sentinel is mapped to the host abort result before any other
            // check.
            if (pluginResult == PluginAPI.Commands.CustomCommandResult.AbortCommandResult)
                return CommandResult.AbortCommandResult;

            if (pluginResult != null)
            {
                // Only the first new object that is an AbstractObject counts. A null result, or
                // one with no such object, yields null.
                var newObject = pluginResult.NewObjects.OfType<AbstractObject>().FirstOrDefault();
                if (newObject != null)
                {
                    // The plugin's OpenObject flag picks between opening and just selecting the
                    // new object.
                    return pluginResult.OpenObject ? CommandResult.OpenNew(newObject) : CommandResult.SelectNew(newObject);
                }
            }
            return null;
        }

        protected override bool InnerAppliesTo(TargetType target)
        {
            return true;
        }

        public override bool AppliesTo(InteractionType interactionType)
        {
            var pluginInteractionType = interactionType.AsPluginInteractionType();
            // Each allowed type is a bit mask that must be fully contained in the current type.
            // For example, an allowed value of ContextMenu matches ContextMenu combined with other
            // flags. Zero entries are skipped, because zero would match everything.
            foreach (var actualObject in actualCommand.AllowedInteractionTypes)
            {
                if ((pluginInteractionType & actualObject) == actualObject && actualObject != 0)
                    return true;
            }

            return false;
        }

        protected override bool InnerCanExecute(TargetType target)
        {
            return actualCommand.CanExecute(target);
        }

        public override ShortcutKey GetShortcutKey(ICommandTarget target, IPresenter targetPresenter, ShortcutKeysMappings mappings)
        {
            // A default-action command uses Enter as its main key and Tab as its alternative.
            // Other commands use the plugin's mapping and have no alternative.
            return !actualCommand.IsDefaultAction ? actualCommand.GetShortcutKey(mappings) : ShortcutKey.Enter;
        }

        public override bool GetOnlyShowIconInToolbar(ICommandTarget target, IPresenter targetPresenter)
        {
            return actualCommand.OnlyShowIconInToolbar;
        }

        public override ShortcutKey GetAlternativeShortcutKey(ICommandTarget target, IPresenter targetPresenter, ShortcutKeysMappings mappings)
        {
            return !actualCommand.IsDefaultAction ? ShortcutKey.None : ShortcutKey.Tab;
        }

        /// <summary>
        /// The position comes from the plugin's group number and its order within that group.
        /// </summary>
        public override InteractionItemOrder Order => 
            new InteractionItemOrder(actualCommand.GroupOrder, actualCommand.InGroupOrder);

        public override bool IsCustomCommand => true;

        /// <summary>
        /// Recordable names come from the runtime type of the plugin command, not from this generic
        /// wrapper.
        /// </summary>
        string ICustomParameterizedCommand.RecordableName => actualCommand.GetType().Name;
        string ICustomParameterizedCommand.RecordableFullName => actualCommand.GetType().FullName;

    }

    public sealed class NewCustomObjectCommand<TargetType> : ParameterizedCommand<TargetType> where TargetType : class, ICommandTarget
    {
        private readonly PluginAPI.Descriptors.CustomObjectDescriptor customObject;
        private readonly AbstractObjectKind targetObjectKind;
        private readonly ICustomObjectKind newObjectKind;

        public NewCustomObjectCommand(PluginAPI.Descriptors.CustomObjectDescriptor customObject)
        {
            this.customObject = customObject;
            // This is null when the descriptor's kind is not an ICustomObjectKind. InnerAppliesTo
            // then rejects the command, and the members that dereference it depend on that.
            newObjectKind = customObject.ToObjectKind() as ICustomObjectKind;
            // The kind of the descriptor's parent. The real target must be exactly this kind.
            targetObjectKind = customObject.GetParent().ToObjectKind();
        }

        public override bool IsVisible => customObject.AddCommandIsVisible;

        protected override string GetDisplayName(TargetType target, IPresenter targetPresenter)
        {
            var customObjectDisplayName = customObject.GetAddCommandDisplayName();
            // The default name is the descriptor's display name, or the kind's name when that is
            // empty. "Add " is prefixed only when GetParentDisplayName is empty. For example,
            // "Tables" with an empty parent display name becomes "Add Tables".
            if (customObjectDisplayName.IsEmpty())
            {
                var objectPluralName = customObject.GetDisplayName().IsEmpty() ? newObjectKind.AsAbstractObjectKind.DisplayName : customObject.GetDisplayName();
                customObjectDisplayName =
                $"{(GetParentDisplayName(target, targetPresenter).IsEmpty()? "Add " : string.Empty)}{objectPluralName}";
            }
            return customObjectDisplayName;            
        }

        protected override Model.Icon GetIcon(TargetType target, IPresenter targetPresenter)
        {
            
            // Only client and service kinds can use the descriptor's own icon. Every other kind,
            // or a missing descriptor icon, falls back to the kind's icon.
            if (newObjectKind.AsAbstractObjectKind is Model.CustomClient.Kind || newObjectKind.AsAbstractObjectKind is Model.CustomService.Kind)
            {
                if (customObject.GetIcon() == null)
                    return newObjectKind.AsAbstractObjectKind.Icon;

                return new Model.Icon(customObject.GetIcon(), true);
            }
            return newObjectKind.AsAbstractObjectKind.Icon;
        }

        public override InteractionItemOrder Order => 
            new InteractionItemOrder(customObject.GetCommandsGroupOrder(), customObject.GetCommandsInGroupOrder());

        protected override CommandResult InnerExecute(TargetType target, IPresenter targetPresenter)
        {
            AbstractObject newObject = null;
            // For a folder target the object is created in the folder's parent.
            var realParent = GetRealTarget(target);

            // Creation is deferred so OnBeforeCreate can decide whether to run it.
            CreateCustomObjectDelegate action = () => CreateNewObject(realParent, customObject);

            var pluginArgs = new CustomEventArgs(Runtime.Instance.GetPluginWorkspace(targetPresenter.Aggregator));
            // realParent is passed as null when it is not a plugin custom object. Its OwnerESpace
            // is read directly, which relies on InnerAppliesTo having rejected a null real target.
            customObject.OnBeforeCreate(realParent as PluginAPI.Model.ICustomObject, action, pluginArgs, realParent.OwnerESpace);
            // A handled event supplies the result itself, taking the first AbstractObject.
            // Otherwise the default creation runs here.
            if (pluginArgs.Handled)
            {
                newObject = pluginArgs.Result.NewObjects.OfType<AbstractObject>().FirstOrDefault();
            }
            else
            {
                newObject = (AbstractObject)action();
            }

            if (newObject == null)
            {
                return null;
            }

            // The plugin can choose through the args whether the new object opens or is only
            // selected.
            return pluginArgs.OpenNewObject ? CommandResult.OpenNew(newObject) : CommandResult.SelectNew(newObject);
        }

        private AbstractObject GetRealTarget(TargetType target)
        {
            // A folder resolves to its parent. Any other target is cast and may resolve to null.
            var folder = target as IFolder;
            if (folder != null)
                return folder.Parent;
            return target as AbstractObject;
        }

        protected override bool InnerAppliesTo(TargetType target)
        {
            if (newObjectKind == null)
                return false;

            // A folder target qualifies only for a top-level integration whose parent folder
            // matches the folder's name.
            if (target is IFolder)
            {
                if (!(customObject is ITopLevelIntegrationDescriptor topLevelIntegrationDescriptor) || ((IFolder)target).Name != topLevelIntegrationDescriptor.GetParentFolder())
                    return false;
            }

            var realTarget = GetRealTarget(target);
            if (realTarget == null)
                return false;

            // The parent must be exactly the descriptor's parent kind, and the new kind must also
            // accept that parent.
            if (realTarget.AbstractObjectKind != targetObjectKind || !newObjectKind.AsAbstractObjectKind.IsAllowedIn(realTarget))
                return false;

            var objectTarget = realTarget as Model.Interfaces.ICustomObject;
            if (objectTarget != null)
            {
                // Under a custom object, the parent's descriptor must be this descriptor's parent.
                // In that case the base check is not consulted.
                return ((PluginAPI.Model.ICustomObject)objectTarget).GetCustomObjectDescriptor() == customObject.GetParent();
            }
            return base.InnerAppliesTo(target);
        }

        public override bool AppliesTo(InteractionType interactionType)
        {
            // Add commands appear only in context menus.
            return (interactionType & InteractionType.ContextMenu) != 0;
        }

        private Model.Interfaces.ICustomObject CreateNewObject(AbstractObject parent, CustomObjectDescriptor pluginObject)
        {
            // The instance is created by the kind with default for the second argument, and the
            // plugin descriptor is passed along.
            return (Model.Interfaces.ICustomObject)newObjectKind.CreateInstanceInParent(parent, default, pluginObject);
        }

    }
}
