using ServiceStudio.Model.Interfaces;


namespace ServiceStudio.Model {

	public static partial class EntityActions {

		public sealed partial class DeleteEntity: AbstractEntityAction, IEntityAction {
			/// <summary>
			/// Each Kind passes its own type to the generic base, so every action gets a distinct
			/// kind type.
			/// </summary>
			public sealed partial class Kind: AbstractEntityActionKind<EntityActions.DeleteEntity.Kind> {
			}
		}

		public sealed partial class GetEntityForUpdate: AbstractEntityAction, IEntityAction {
			public sealed partial class Kind: AbstractEntityActionKind<EntityActions.GetEntityForUpdate.Kind> {
			}
		}

		/// <summary>
		/// Of these three actions, only this one also implements IEntityActionUpdate.
		/// </summary>
		public sealed partial class UpdateEntity: AbstractEntityAction, IEntityActionUpdate, IEntityAction {
			public sealed partial class Kind: AbstractEntityActionKind<EntityActions.UpdateEntity.Kind> {
			}
		}

	}
}
