/*
 * Builds the ordered list of property descriptors for the contextual tutorial flow and caches it
 * in static fields shared by every instance. The five common descriptors come first, then the
 * type-specific ones, and the combined list is reordered once by CustomizePropertiesOrder. Both
 * lists are filled lazily inside a lock on the type, so concurrent first reads build them only
 * once.
 */
using System.Collections.Generic;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Links;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.RuntimeCommon;
using ServiceStudio.Undo;
using ServiceStudio.Scope;
using ServiceStudio.Commands;
using ServiceStudio.WeakReferences;
using ServiceStudio.Verify;
using BridaNia.ObjectKeys;
using ServiceStudio.CopyPaste;

namespace ServiceStudio.Model
{
	public static partial class ScriptFlows
	{
		/// <summary>
		/// This sealed class represents the ContextualTutorial Flow.
		/// </summary>
		public sealed partial class ContextualTutorial : AbstractTutorial
		{
			private static List<IPropertyDescriptor> inheritedProperties;
			private static List<IPropertyDescriptor> propertyCollection;
			protected override List<IPropertyDescriptor> PropertyCollection
			{
				get
				{
					//Thread safety for inheritedProperties initialization 
					lock (typeof(ContextualTutorial))
					{
						// Built on the first read only; later reads reuse the same static list.
						if (inheritedProperties == null)
						{
							inheritedProperties = new List<IPropertyDescriptor>()
							{
								NamePropertyDescriptor,
								DescriptionPropertyDescriptor,
								TutorialWindowPositionPropertyDescriptor,
								UsesMultipleESpacesPropertyDescriptor,
								WindowTitlePropertyDescriptor,
							};
						}
						if (propertyCollection == null)
						{
							propertyCollection = new List<IPropertyDescriptor>();
							// Common descriptors go first and the type-specific ones are appended
							// after them, before any reordering.
							propertyCollection.AddRange(inheritedProperties);
							propertyCollection.AddRange(SpecificPropertyCollection);

							// The list is reordered in place before it is cached, so every caller
							// sees the customized order.
							CustomizePropertiesOrder(propertyCollection);
						}
						// Every caller gets the same shared list instance, so changing it would
						// affect all instances of this type.
						return propertyCollection;
					}
				}
			}
		}
	}
}
