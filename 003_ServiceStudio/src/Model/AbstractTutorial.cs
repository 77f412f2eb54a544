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
            /// Null until set through SetName; the name metadata reports null as its default.
            /// </summary>
            private string _name = null;
            private string _description = null;
            /// <summary>
            /// Right is the initial position for a new tutorial window.
            /// </summary>
            private BridaNia.Model.Implementation.Enumerations.TutorialWindowPosition _tutorialWindowPosition = BridaNia.Model.Implementation.Enumerations.TutorialWindowPosition.Right;
            /// <summary>
            /// A new tutorial starts out as not using multiple ESpaces.
            /// </summary>
            private bool _usesMultipleESpaces = false;
            private string _windowTitle = null;

            /// <summary>
            /// Metadata for accessing and managing the Name property.
            /// </summary>
            private static readonly PropertyMetadata NamePropertyMetadata = new PropertyMetadata(new PropertyMetadata.Parameters<PropertyMetadata.PropString>(
                (owner) => NamePropertyMetadata,
                delegate(AbstractObject owner, out string value, out bool isDefault, ref bool __invalid) {
                    // Reads through the property, not the field, so any logic in the Name getter
                    // applies to persisted values.
                    value = ((AbstractTutorial)owner).Name;
                    // isDefault is always false, so name, description and title are treated as
                    // explicitly set even when null.
                    isDefault = false;
                },
                (owner, val) => ((AbstractTutorial)owner).SetName(val),
                (obj) => null));

            /// <summary>
            /// Metadata for accessing and managing the Description property.
            /// </summary>
            private static readonly PropertyMetadata DescriptionPropertyMetadata = new PropertyMetadata(new PropertyMetadata.Parameters<PropertyMetadata.PropString>(
                (owner) => DescriptionPropertyMetadata,
                delegate(AbstractObject owner, out string value, out bool isDefault, ref bool __invalid) {
                    value = ((AbstractTutorial)owner).Description;
                    isDefault = false;
                },
                (owner, val) => ((AbstractTutorial)owner).Description = val,
                (obj) => null));

            /// <summary>
            /// Metadata for accessing and managing the TutorialWindowPosition property.
            /// </summary>
            private static readonly PropertyMetadata TutorialWindowPositionPropertyMetadata = new PropertyMetadata(new PropertyMetadata.Parameters<PropertyMetadata.PropAbstractType>(
                (owner) => TutorialWindowPositionPropertyMetadata,
                delegate(AbstractObject owner, out Enum value, out bool isDefault, ref bool __invalid) {
                    // The enum is boxed as Enum because this metadata uses the abstract-type
                    // property kind.
                    value = ((AbstractTutorial)owner).TutorialWindowPosition;
                    isDefault = false;
                },
                (owner, val) => ((AbstractTutorial)owner).TutorialWindowPosition = (BridaNia.Model.Implementation.Enumerations.TutorialWindowPosition)val,
                (obj) => ((AbstractTutorial)obj).TutorialWindowPositionDefaultValue));

            /// <summary>
            /// Metadata for accessing and managing the UsesMultipleESpaces property.
            /// </summary>
            private static readonly PropertyMetadata UsesMultipleESpacesPropertyMetadata = new PropertyMetadata(new PropertyMetadata.Parameters<PropertyMetadata.PropBoolean>(
                (owner) => UsesMultipleESpacesPropertyMetadata,
                delegate(AbstractObject owner, out bool value, out bool isDefault, ref bool __invalid) {
                    value = ((AbstractTutorial)owner).UsesMultipleESpaces;
                    isDefault = false;
                },
                (owner, val) => ((AbstractTutorial)owner).UsesMultipleESpaces = val,
                (obj) => ((AbstractTutorial)obj).UsesMultipleESpacesDefaultValue));

            /// <summary>
            /// Metadata for accessing and managing the WindowTitle property.
            /// </summary>
            private static readonly PropertyMetadata WindowTitlePropertyMetadata = new PropertyMetadata(new PropertyMetadata.Parameters<PropertyMetadata.PropString>(
                (owner) => WindowTitlePropertyMetadata,
                delegate(AbstractObject owner, out string value, out bool isDefault, ref bool __invalid) {
                    value = ((AbstractTutorial)owner).WindowTitle;
                    isDefault = false;
                },
                (owner, val) => ((AbstractTutorial)owner).WindowTitle = val,
                (obj) => null));
        }

    #pragma warning restore CS0660 // Type defines operator == or operator != but does not override Object.Equals(object o)
    #pragma warning restore CS0661 // Type defines operator == or operator != but does not override Object.GetHashCode()
    }
}
