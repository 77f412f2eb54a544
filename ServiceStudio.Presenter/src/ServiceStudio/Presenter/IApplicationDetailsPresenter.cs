using System;

using ServiceStudio.ServerCommunications.API;

namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Encapsulates the logic for showing and editing application details.
    /// </summary>
    public interface IApplicationDetailsPresenter : IServerPageListPresenter, IBasePresenter, IDisposable
    {
        /// <summary>
        /// Gets or sets the application instance to edit/view.
        /// </summary>
        /// <value>
        /// The application instance to edit/view.
        /// </value>
        ApplicationInfo ApplicationInfo { get; set; }

        /// <summary>
        /// Gets if the application is new.
        /// </summary>
        /// <value>
        /// If it is true the application is new, if it is false the application has already been created.
        /// </value>
        bool IsNew { get; }

        /// <summary>
        /// Gets the new module name to create if any.
        /// </summary>
        /// <value>
        /// The new module name to create.
        /// </value>
        string NewModuleName { get; }

        /// <summary>
        /// Gets if the new module selected will be created.
        /// </summary>
        /// <value>
        /// If it is true the new selected module will be created, if it is false the module already exists.
        /// </value>
        bool IsCreatingModule { get; }

        /// <summary>
        /// Edits the application and returns the newly created/edited application's key
        /// </summary>
        /// <param name="name">The application's name</param>
        /// <param name="description">The application's description</param>
        /// <returns>The new application's key</returns>
        string EditApplication(string name, string description);
    }
}
