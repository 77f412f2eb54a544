/*
 * Upload is available only when there is an active module whose key is not a content module. It
 * calls the module's OnUpload before handing the module to ServerOperations.Upload.
 */
using ServiceStudio.Commands;
using ServiceStudio.Model;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Presenter.Commands {
	
	[Command(InteractionType.ModuleMenu, "_Upload", Images.UploadIco)]
	public sealed class Upload : ServerCommand<Upload, IAggregatorPresenter> {

		protected override bool InnerCanExecute(IAggregatorPresenter target) {
			return target.ActiveESpace != null && !target.ActiveESpace.Key.IsContentESpace();
		}

		protected override CommandResult InnerExecute(IAggregatorPresenter target) {
			target.ActiveESpace.OnUpload();
			ServerOperations.Upload(target, target.ActiveESpace);
		    return null;
		}

	}
	
}
