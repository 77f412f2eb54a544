using System.Collections.Generic;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using ServiceStudio.CopyPaste;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;

namespace ServiceStudio.Model
{
	public static partial class WebWidgets
	{
		/// <summary>
		/// The built-in Container widget (new web stack).
		/// </summary>
		public sealed partial class Container : AbstractContainer,
			IContainerWidget,
			WebWidgetInterfaces.IContainer
		{
			// ESpace management
			
			/// <summary>
			/// Nested class with methods to manage the built-in widget kind
			/// </summary>
			public sealed partial class Kind : AbstractContainerKind<Kind>
			{
				// Kind management
				
				/// <summary>
				/// The xml tag name without namespace prefix.
				/// Only to be used in Load and Save methods
				/// </summary>
				public override string TagName
                {
                    // This string is written to and matched against the saved model file, so
                    // changing it breaks loading of existing files that use the old tag.
                    get { return "WebWidgets.Container"; }
                }
				
				/// <summary>
				/// The name displayed to the user for this kind
				/// </summary>
                public override string DisplayName
                {
                    get { return "Container"; }
                }

                // Loader / Merger

                /// <summary>
                /// Create a new instance object to be deserialized from file
                /// </summary>
                /// <param name="key">a key identifying the Object instance to be created by the loader</param>
                /// <returns>the newly created object instance, ready to be deserialized</returns>
                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
                {
                    // Loader and merge paths build the instance from a key alone, leaving its
                    // contents to be filled from the file or merge source afterwards.
                    return new Container(key);
                }

                /// <summary>
                /// Create a new instance object to be merged into another Object
                /// </summary>
                /// <param name="key">a key identifying the Object instance to be created by the loader</param>
                /// <returns>the newly created object instance, ready to be deserialized</returns>
                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
                {
                    return new Container(key);
                }
                
                /// <summary>
                /// Creates an instance of a widget in a parent with GridRow layout.
                /// </summary>
                /// <param name="parent">The GridRow parent</param>
                /// <returns>The newly created instance of the widget</returns>
                public override AbstractTopLevelWidget CreateInstanceInParent(IParent<AbstractTopLevelWidget> parent)
                {
                    // Unlike the key-based paths, this attaches the new Container to the given
                    // parent at creation.
                    return new Container(parent, null);
                }
                
                /// <summary>
                /// Defines if the built-in Container is allowed in emails
                /// </summary>
                public override bool NotAllowedInEmail
                {
                    // The property is phrased as a prohibition, so returning true excludes the
                    // Container from email screens despite the summary's wording.
                    get { return true; }
                }

                /// <summary>
                /// Returns the default name of the docx documentation page of this widget
                /// </summary>
                public override string DocName
                {
                    get { return "Container"; }
                }
                
                /// <summary>
                /// Returns the class kind that is used for the feature reports
                /// </summary>
                public override SoftwareUnitClass SoftwareUnitClass
                {
                    // Feature reports count the widget under this class, so changing it moves
                    // Container usage to another category.
                    get { return SoftwareUnitClass.WebWidgets_Container; }
                }

                /// <summary>
                /// The property descriptors of this widget kind.
                /// </summary>
                public override IEnumerable<Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
                {
                    // The yield order is the order the descriptors are enumerated; consumers that
                    // list or serialize properties see them in this sequence.
                    get
                    {
                        yield return Pair.Create(CustomStylePropertyDescriptor, CustomStylePropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(WidthPropertyDescriptor, WidthPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(HeightPropertyDescriptor, HeightPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(MarginLeftPropertyDescriptor, MarginLeftPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(MarginTopPropertyDescriptor, MarginTopPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AlignPropertyDescriptor, AlignPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(StylePropertyDescriptor, StylePropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(DisplayPropertyDescriptor, DisplayPropertyMetadata);
                        // The Effective entries come after Width and MarginLeft and pair with
                        // them, so keep each next to its source property when reordering.
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(EffectiveWidthPropertyDescriptor, EffectiveWidthPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(EffectiveMarginLeftPropertyDescriptor, EffectiveMarginLeftPropertyMetadata);
                    }
                }
			}
		}
	}
}
