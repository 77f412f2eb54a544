/*
 * Represents a developer by username and display name, with an activity that can be changed, and
 * acts as a command target that reports no owner ESpace. Both are fixed at construction.
 */
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Common;
using BridaNia.RuntimeCommon;
namespace ServiceStudio.View
{
    public class DeveloperEntry : BindableObject, ICommandTarget
    {
        public DeveloperEntry(string username, string name)
        {
            this.Username = username;
            this.Name = name;
        }

        public string Username
        {
            get; private set;
        }

        public string Name
        {
            get; private set;
        }

        public string CurrentActivity
        {
            get; set;
        }

        /// <summary>
        /// Hashes only Username through SafeGetHashCode, which keeps it consistent with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return Username.SafeGetHashCode();
        }

        /// <summary>
        /// Returns false for null and for other types. Usernames are compared with ordinal string
        /// equality, so Name and CurrentActivity play no part.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as DeveloperEntry;

            return other != null && other.Username == Username;
        }

        #region ICommandTarget
        /// <see cref="ICommandTarget" />
        ESpace ICommandTarget.OwnerESpace
        {
            get { return null; }
        }
        #endregion

    }
}
