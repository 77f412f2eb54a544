using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Undo;
using ServiceStudio.Model;
using ServiceStudio.Serialization;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.WeakReferences;
using ServiceStudio.Import;
using ServiceStudio.PluginAPI.DragDrop;
using C5;
using BridaNia.RuntimeCommon;
using BridaNia.Model;
using System.Diagnostics.CodeAnalysis;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.Model.Implementation;
using ServiceStudio.PluginAPI;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.ProcessWatcher;
using ServiceStudio.Expressions;
using BridaNia.Model.Implementation.Enumerations;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;

#pragma warning disable 1591

namespace ServiceStudio.Model
{

	public static partial class WebWidgets
	{
		public sealed partial class ReferenceListRecords : AbstractReferenceTopLevelWidget, IListRecords, ILegacyWidgetWithFormatting
		{
			#region BranchKind

			public sealed partial class Kind : AbstractReferenceTopLevelWidgetKind<Kind>
			{
				private static readonly Icon _icon;
				/// <summary>
				/// The icon is loaded once in the static constructor and shared by every List
				/// Records kind, so the Icon getter never reloads it.
				/// </summary>
				static Kind()
				{
					_icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/ListRecords.ico");
				}

				#region Properties

				/// <summary>
				/// <see cref="XmlSerializable.XmlElement"/>
				/// </summary>
				public override string TagName { get {return "WebWidgets.ReferenceListRecords";} }

				/// <summary>
				/// <see cref="AbstractKind.DisplayName"/>
				/// </summary>
				public override string DisplayName
				{
					// This is the name shown to users, while TagName is the serialized element and
					// DocName is the documentation name, so renaming one does not rename the
					// others.
					get { return "List Records"; }
				}

				/// <summary>
				/// Icon to be used in MainWindow 'Add' list
				/// </summary>
				public override Icon Icon { get { return _icon; } }

				/// <summary>
				/// Creates an instance from the loader.
				/// See <see cref="AbstractKind.LoadInstance" />
				/// </summary>
				protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
				{
					// Instances loaded from a file keep the key that was stored, so references to
					// this widget from other objects still resolve after the load.
					return new ReferenceListRecords(key);
				}

				/// <summary>
				/// See AbstractObject
				/// </summary>
				protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
				{
					// Merging also keeps the incoming key, so the merged widget keeps the identity
					// it had in the other model.
					return new ReferenceListRecords(key);
				}

				/// <summary>
				/// See AbstractTopLevelWidget.Kind
				/// </summary>		
				public override AbstractReferenceTopLevelWidget CreateInstanceInParent(ServiceStudio.Model.Interfaces.IParent<AbstractReferenceTopLevelWidget> parent)
				{
					// Created in the given parent, unlike the loader and merge paths, which
					// construct the widget from an existing key.
					return new ReferenceListRecords(parent);
				}

				/// <summary>
				/// <see cref="AbstractKind.PropertyHelpId" />
				/// </summary>
				public override int PropertyHelpId { get { return 4023; } }

				/// <summary>
				/// <see cref="AbstractKind.HelpId" />
				/// </summary>
				public override int HelpId { get { return 17084; } }

				/// <summary>
				/// Whether or not this Kind should be generating an entry in the @Type table.
				/// Might be false for abstract widgets, that don't have an entry in the registry.
				/// See <see cref="AbstractObject.IsSoftwareUnit"/>
				/// </summary>
				public override bool IsSoftwareUnit
				{
					get
					{
						// True because this kind has its own software unit class,
						// ReferenceListRecords, and so gets its own type entry.
						return true;
					}
				}

				/// <summary>
				/// See <see cref="AbstractObject.DocName"/>
				/// </summary>
				public override string DocName
				{
					get
					{
						// Keep this value unchanged, because the documentation page is looked up
						// by this name rather than by TagName or DisplayName.
						return "ListRecords";
					}
				}

				/// <summary>
				/// Return the C# class underlying this Service Studio class.
				/// </summary>
				public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
				{
					get
					{
						// Must match this widget type, since the software unit class ties the kind
						// to its underlying C# class.
						return BridaNia.Model.Implementation.SoftwareUnitClass.ReferenceListRecords;
					}
				}

				/// <summary>
				/// The class has only <see cref="AbstractWidget.CustomStylePropertyDescriptor" /> and 
				/// <see cref="AbstractWidget.CustomStylePropertyMetadata" />.
				/// </summary>
				public override IEnumerable<Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor,
				PropertyMetadata>> Properties
				{
					get
					{
						// Custom style is the only property offered, so the widget exposes nothing
						// else to edit in the properties pane.
						yield return Pair.Create(
							AbstractWidget.CustomStylePropertyDescriptor,
							AbstractWidget.CustomStylePropertyMetadata
							);
					}
				}

				/// <summary>
				/// <see cref="AbstractObject.RuntimeProperties"/>
				/// </summary>
				public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
				{
					// Returns an empty sequence rather than null, so callers can enumerate it
					// without checking.
					get {return Enumerable.Empty<Triplet<string, bool, string>>();}
				}

				/// <summary>
				/// <see cref="AbstractObject.Children"/>.
				/// ( The inherited children from AbstractWidget are ommited)
				/// </summary>
				public override IEnumerable<CollectionMetadata> Children
				{
					get
					{
						// Only the child widgets and extended properties collections are declared,
						// and in this order. Any other children inherited from AbstractWidget are
						// left out of the metadata.
						yield return ChildWidgetsCollectionMetadata;
						yield return ExtendedPropertiesCollectionMetadata;
					}
				}
				#endregion
			}

			#endregion

			#region Properties
			#endregion

			#region Scope
			/// <summary>
			/// Scope cache for this widget. It adds no entries beyond those of the base reference
			/// widget cache.
			/// </summary>
			private class ReferenceListRecordsScopeCache : AbstractReferenceTopLevelWidget.AbstractReferenceTopLevelWidgetScopeCache
			{
				private ReferenceListRecords Owner
				{
					// This cast only holds because the constructor takes a ReferenceListRecords as
					// its owner.
					get { return (ReferenceListRecords)owner; }
				}

				/// <summary>
				/// Initializes a new instance of the scope widget cache for the given owner.
				/// </summary>
				public ReferenceListRecordsScopeCache(ReferenceListRecords owner)
					: base(owner)
				{
				}

				/// <summary>
				///	Adds all the entries to the cache.
				/// </summary>
				protected override void AddEntries()
				{
					// This override only defers to the base, so entries specific to List Records
					// would be added after this call.
					base.AddEntries();
				}
			}

			private class ReferenceListRecordsScopeEntry : AbstractReferenceTopLevelWidget.AbstractReferenceTopLevelWidgetScopeEntry
			{
				private ReferenceListRecords Owner
				{
					// OwnerObject is always the ReferenceListRecords passed to the constructor,
					// which is what makes this cast hold.
					get { return (ReferenceListRecords)OwnerObject; }
				}

				/// <summary>
				/// Initializes a new instance of the scope entry for a List Records.
				/// </summary>
				public ReferenceListRecordsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, ReferenceListRecords owner)
					: base(parent, context, owner)
				{
				}
			}
			
			#endregion
		}
#pragma warning restore 1591
	}
}
