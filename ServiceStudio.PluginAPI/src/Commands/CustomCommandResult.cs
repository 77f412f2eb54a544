/*
 * Result a command returns: the model objects it created and whether the host should open them.
 */
using System.Collections.Generic;
using ServiceStudio.PluginAPI.Model;

namespace ServiceStudio.PluginAPI.Commands
{
    public class CustomCommandResult
    {
        /// <summary>
        /// One shared result with no new objects and OpenObject false.
        /// </summary>
        public static readonly CustomCommandResult AbortCommandResult = new CustomCommandResult();

        public readonly List<IModelObject> NewObjects = new List<IModelObject>();

        public CustomCommandResult()
        {
            OpenObject = false;
        }

        public CustomCommandResult(IEnumerable<IModelObject> newObjects, bool openObject = false)
        {
            // AddRange enumerates the sequence immediately; a null sequence throws
            // ArgumentNullException.
            this.NewObjects.AddRange(newObjects);
            this.OpenObject = openObject;
        }

        public CustomCommandResult(IModelObject newObjects, bool openObject = false)
        {
            // The single object is added as given, even when null.
            this.NewObjects.Add(newObjects);
            this.OpenObject = openObject;
        }

        public bool OpenObject { get; private set; }
    }
}
