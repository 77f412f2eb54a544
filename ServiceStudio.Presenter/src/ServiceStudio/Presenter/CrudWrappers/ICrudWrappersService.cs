using System.Collections.Generic;
using BridaNia.Model.Data;
using BridaNia.Model.Logic;
using ServiceStudio.Model;

namespace ServiceStudio.Presenter.CrudWrappers
{
    /// <summary>
    /// Specifies the type of wrapper to use or create for an entity.
    /// </summary>
    public enum CrudWrapperKind
    {
        Create,
        Update,
        Delete,
        CreateOrUpdate
    }

    /// <summary>
    /// Builds create, update and delete wrapper actions for entities and places them in the eSpace
    /// that owns the entity.
    /// </summary>
    public interface ICrudWrappersService
    {
        /// <summary>
        /// Checks if a entity supports wrapper generation
        /// </summary>
        /// <param name="entity">The entity to check</param>
        /// <returns>True if the entity supports wrapper generation, otherwise False</returns>
        bool SupportsEntityWrappers(AbstractEntity entity);

        /// <summary>
        /// Checks if a entity action supports wrapper generation
        /// </summary>
        /// <param name="entityAction">The entity action to check</param>
        /// <returns>True if the entity action supports wrapper generation, otherwise False</returns>
        bool SupportsEntityWrappers(AbstractEntityAction entityAction);

        /// <summary>
        /// Creates all wrappers in the same ESpace where the entity belongs
        /// </summary>
        ModelFolder CreateAllWrappers(IServerEntity entity);

        /// <summary>
        /// Creates the wrapper in the same ESpace where the entity action being wrapped belongs
        /// </summary>
        ModelFolder CreateWrapper(AbstractEntityAction entityAction);

        /// <summary>
        /// Creates a wrapper in the same ESpace where the entity being wrapped belongs
        /// </summary>
        (ModelFolder, IServerAction) CreateWrapper(IServerEntity entity, CrudWrapperKind wrapperKind);

        /// <summary>
        /// Gets the kind of wrapper based on the type of the entity action.
        /// </summary>
        /// <param name="entityAction"></param>
        /// <returns>The kind of wrapper for the entity action, or <see langword="null"/> if unable to tell the type of wrapper</returns>
        CrudWrapperKind? GetWrapperKind(AbstractEntityAction entityAction);

        /// <summary>
        /// Navigates to the target context by expanding and selecting the elements in the eSpace tree and shows an animation on the element list.
        /// </summary>
        /// <param name="folders">List of folders of target elements</param>
        public void NavigateAndShowAnimation(IEnumerable<ModelFolder> folders);
    }
}
