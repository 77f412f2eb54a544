/*
 * Clones a template object under a new parent inside one undoable scope. It then raises the
 * template's new-child notification and copies the template's tracked collection states onto the
 * clone.
 */
using ServiceStudio.Clone;
using ServiceStudio.Model;

namespace ServiceStudio.Commands.LegacyIntelliWarp
{
	public static partial class LegacyIntelliWarpModelExtensions
	{
		#region NewDomainObjectChild For Local Model
		public static Type NewDomainObjectChild<Type>(this Type template, IModelContainer container, ILogicDefinition newParent)
			where Type : AbstractObject
		{
			Type clone;

			using (var u = NewUndoableActionScope())
			{
				clone = (Type)(object)ObjectCloner.CloneObject((AbstractObject)template, newParent);

				u.Commit();
			}

			// This runs only after the undo scope has been committed and closed, so handlers
			// receive the finished clone.
			template.OnDomainObjectNewChildPerformed(newParent, template, clone);
			clone.TrackedCollectionStates.AddCollection(template.TrackedCollectionStates);

			return clone;
		}
		#endregion
	}
}
