using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;
using BridaNia.Model.Implementation;

namespace ServiceStudio.Model
{
	public static partial class ProcessNodes
	{
		/// <summary>
		/// Decisions are the nodes where the process flow diverges, depending on specified Boolean conditions. 
		/// They serve the same purpose as programming language If-statements.
		/// </summary>
		public sealed partial class Decision
		{
			private static System.Collections.Generic.List<IPropertyDescriptor> specificProperties;
			/// <inheritdoc />
			bool IObjectWithWritableName.NameIsOptional
			{
				get
				{
					// A decision must always have a name.
					return false; 
				}
			}

			/// <inheritdoc />
			PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor
			{
				get
				{
					return NamePropertyDescriptor;
				}
			}

			/// <inheritdoc />
			protected override System.Collections.Generic.List<IPropertyDescriptor> SpecificPropertyCollection
			{
				get
				{
					if(specificProperties == null)
					{
						// Built once and cached. Index 127 wraps the Flow collection so that it
						// appears alongside Name as a property.
						specificProperties = new System.Collections.Generic.List<IPropertyDescriptor>() { NamePropertyDescriptor, new ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.Flow, "Flow") };
					}
					return specificProperties;
				}
			}
		}
	}
}
