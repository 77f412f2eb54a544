/*
 * Lets a command that creates a child object also run when a model folder is picked in an object
 * tree, by acting on the folder's parent instead. It applies only when the folder's tree name
 * equals the folder the command's object kind uses in the folder's eSpace. After the base command
 * creates objects, the presenter is told, each new object that has a folder is put in the picked
 * folder, and a new object is selected.
 */
using System.Linq;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Presenter;
using ServiceStudio.Undo;
using ServiceStudio.Clone;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Commands
{
	public abstract partial class NewObjectChildWithFolderCommand<ConcreteCommandType, TargetType> : MultipleTargetCommand<ConcreteCommandType, TargetType>
		where ConcreteCommandType : NewObjectChildWithFolderCommand<ConcreteCommandType, TargetType>, new()
		where TargetType : class, IObject
	{

		[Command(InteractionType = InteractionType.AllAbstractObjectTreesContextMenus)]
		public class FromModelFolder : InnerCommand<FromModelFolder, ModelFolder>
		{
			protected override TargetType GetRealTarget(ModelFolder target, IPresenter targetPresenter)
			{
				// The cast goes through object because TargetType is a generic parameter.
				// InnerAppliesTo has already checked that the parent is a TargetType.
				return (TargetType)(object)target.Parent;
			}

			protected override bool InnerAppliesTo(ModelFolder target, IPresenter targetPresenter)
			{
				var realTarget = target.Parent as TargetType;
				var folder = target.ESpaceTreeFolder;

				// Service action and system action folders are compared as the Logic folder, so
				// commands whose kind files objects under Logic are offered on them too.
				if (folder.IsOneOf(BridaNia.Model.Implementation.Enumerations.ESpaceTreeFolder.ServiceActions, BridaNia.Model.Implementation.Enumerations.ESpaceTreeFolder.SystemActions))
				{
					folder = BridaNia.Model.Implementation.Enumerations.ESpaceTreeFolder.Logic;
				}

				return realTarget != null
					&& BridaNia.Model.Implementation.Enumerations.DisplayNames.DisplayName(folder) == MultipleTargetCommand.AbstractObjectKind.GetESpaceTreeFolderForObject(target.OwnerESpace)
					&& MultipleTargetCommand.InnerAppliesTo(realTarget, targetPresenter)
					&& !(MultipleTargetCommand.AbstractObjectKind is AbstractSystemActionKind);
			}

			protected override CommandResult InnerExecute(ModelFolder target, IPresenter targetPresenter)
			{
				// The description gets the "Add " prefix only when the real target has a non-empty
				// parent display name for this presenter.
				if (!MultipleTargetCommand.GetParentDisplayName(GetRealTarget(target, targetPresenter), targetPresenter).IsEmpty())
				{
					Command.ChangeCurrentCommandDescription(targetPresenter.Aggregator, "Add " + Command.GetCurrentCommandDescription(targetPresenter.Aggregator));
				}

				CommandResult result = base.InnerExecute(target, targetPresenter);

				if (result != null)
				{
					targetPresenter.OnAfterNewObjectChild(result);
					// Objects without a folder property are skipped, and the rest are moved into
					// the folder the user picked.
					result.Objects.OfType<IObjectWithModelFolder>().Apply(o => o.Folder = target);
					return CommandResult.SelectNew(result.Objects?.FirstOrDefault());
				}

				return result;
			}
		}
	}
}
