/*
 * Adds to JSOutputParameter a table of its property metadata, a test-only alias for its metadata
 * children, and the list of objects it owns. The table's entries come from a lambda that returns
 * eight property metadata entries in a fixed order. SubObjects extends the base class's owned
 * objects with the type and folder fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using Type = ServiceStudio.Model.AbstractType;
using ServiceStudio.DragDrop;
using ServiceStudio.Presenter;
using ServiceStudio.Model;
using ServiceStudio.PluginAPI.Model;

#pragma warning disable 109, 114, 219, 429, 162
namespace ServiceStudio.Model {
	using global::BridaNia.ObjectKeys;
	using global::BridaNia.RuntimeCommon;
	using global::ServiceStudio.Commands;
	using global::ServiceStudio.CopyPaste;
	using global::ServiceStudio.Import;
	using global::ServiceStudio.Model.Interfaces;
	using global::ServiceStudio.Model.PropertyDescriptors;
	using global::ServiceStudio.ModelFeatures;
	using global::ServiceStudio.Presenter;
	using global::ServiceStudio.Scope;
	using global::ServiceStudio.Serialization;
	using global::ServiceStudio.Undo;
	
	
	
	public static partial class Variables {
		public sealed partial class JSOutputParameter : global::ServiceStudio.Model.Variables.AbstractOutputParameter {
			#region Properties
			
			/// <summary>
			/// Holds the metadata for eight properties, from type and previous type value through
			/// creation, modification and merge records to folder. The lambda given to the
			/// constructor builds the array, so it can only read static metadata fields like the
			/// ones listed.
			/// </summary>
			[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
			private static readonly GeneratedPropertyMetadataTable<JSOutputParameter> GeneratedProperties =
				new GeneratedPropertyMetadataTable<JSOutputParameter>(() =>
					new IPropertyMetadata<JSOutputParameter>[] {
						TypePropertyMetadata,
						PreviousTypeValuePropertyMetadata,
						CreatedByPropertyMetadata,
						LastModifiedByPropertyMetadata,
						LastModifiedDatePropertyMetadata,
						LastMergedByPropertyMetadata,
						LastMergedDatePropertyMetadata,
						FolderPropertyMetadata,
					}
				);
			#endregion
			
			#region Children
			
			#region Fields
			/// <summary>
			/// Returns the same sequence as Metadata under the Childs name, and the Obsolete
			/// attribute flags any use of it outside tests.
			/// </summary>
			[Obsolete("TESTS ONLY. Use Metadata instead.")]
			public override global::BridaNia.C5.ISequence<global::ServiceStudio.Model.AbstractMetadata> Childs => Metadata;
			#endregion
			#region ChildAPI
			#region Metadata Child Metadata
				#endregion
			#endregion
			
			#region Scoping
			
			
			/// <summary>
			/// All <see cref="AbstractObject" />s owned by this object.
			/// </summary>
			public override IEnumerable<AbstractObject> SubObjects
			{
				// This is an iterator, so nothing runs until the result is enumerated, and each
				// enumeration reads the fields again.
				get
				{
					// The base class's owned objects come first, ahead of the type and the folder.
					foreach (AbstractObject o in base.SubObjects) yield return o;
					// A null field is skipped, so an unset type or folder adds no entry rather
					// than a null one.
					if(_type!=null) yield return _type;
					if(_folder!=null) yield return _folder;
				}
			}
			#endregion
			#endregion
		}
		
		public sealed partial class LocalVariable : global::ServiceStudio.Model.Variables.AbstractScopedVariableWithDefaultValue {
		}	
	}
}
#pragma warning restore 109, 114, 219, 429, 162
