using ServiceStudio.Model.Interfaces;


namespace ServiceStudio.Model {

	public static class EntityActions {

		public sealed class DeleteEntity: AbstractEntityAction, IEntityAction {
			/// <summary>
			/// Each Kind passes its own type to the generic base, so every action gets a distinct
			/// kind type.
			/// </summary>
			public sealed class Kind: AbstractEntityActionKind<EntityActions.DeleteEntity.Kind> {
			}
		}

		public sealed class GetEntityForUpdate: AbstractEntityAction, IEntityAction {
			public sealed class Kind: AbstractEntityActionKind<EntityActions.GetEntityForUpdate.Kind> {
			}
		}

		/// <summary>
		/// Of these three actions, only this one also implements IEntityActionUpdate.
		/// </summary>
		public sealed class UpdateEntity: AbstractEntityAction, IEntityActionUpdate, IEntityAction {
			public sealed class Kind: AbstractEntityActionKind<EntityActions.UpdateEntity.Kind> {
			}
		}

	}
}
