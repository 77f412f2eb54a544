/*
 * Holds the backing fields that AbstractTutorial adds for its name, description, window position,
 * multiple-eSpace flag and window title. The class also takes on the IObjectWithDescription and
 * IObjectWithWritableName interfaces.
 */
using System;

using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;

using ModelPropertyDescriptors = ServiceStudio.Model.PropertyDescriptors;
using BridaNia.ObjectKeys;
using ObjectKey = BridaNia.ObjectKeys.ObjectKey;


namespace ServiceStudio.Model
{
    public static partial class ScriptFlows
    {
        /// <content>
        /// Represents the public class AbstractTutorial from the model
        /// </content>
    #pragma warning disable CS0660 // Type defines operator == or operator != but does not override Object.Equals(object o)
    #pragma warning disable CS0661 // Type defines operator == or operator != but does not override Object.GetHashCode()
        public abstract partial class AbstractTutorial : IObjectWithDescription, IObjectWithWritableName {
            /// <summary>
            /// Starts null, not an empty string.
            /// </summary>
            private string _name = null;
            /// <summary>
            /// Starts null, like the name.
            /// </summary>
            private string _description = null;
            /// <summary>
            /// A new tutorial's window defaults to the right-hand position.
            /// </summary>
            private BridaNia.Model.Implementation.Enumerations.TutorialWindowPosition _tutorialWindowPosition = BridaNia.Model.Implementation.Enumerations.TutorialWindowPosition.Right;
            /// <summary>
            /// A new tutorial defaults to not using multiple eSpaces.
            /// </summary>
            private bool _usesMultipleESpaces = false;
            /// <summary>
            /// Starts null until a title is assigned.
            /// </summary>
            private string _windowTitle = null;
        }

    #pragma warning restore CS0660 // Type defines operator == or operator != but does not override Object.Equals(object o)
    #pragma warning restore CS0661 // Type defines operator == or operator != but does not override Object.GetHashCode()
    }
}
