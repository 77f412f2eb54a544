/*
 * Describes the password input widget to the model framework and lets it convert to and from its
 * reference form. The nested Kind reports fixed metadata: tag and display names, icon, help ids
 * and software-unit class. It also lists, in a set order, the editable properties, runtime
 * properties and child collections, and builds new InputPassword objects when loading, merging or
 * adding one to a parent. Two conversion classes pair InputPassword's kind with
 * ReferenceInputPassword's kind, one for each direction. The scope cache and scope entry classes
 * only forward to the input base classes, so the widget's scope holds the same entries as any
 * input.
 */
namespace ServiceStudio.Model
{
	using ServiceStudio.Scope;
    using BridaNia.Model.Implementation;
    using ServiceStudio.Commands;
    using ServiceStudio.Import;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Model.HtmlModel;
    using ServiceStudio.Model.PropertyDescriptors;
    using static ServiceStudio.Model.TextResources;
    using static ServiceStudio.Model.WebWidgets;
    using ServiceStudio.Undo;
    using ServiceStudio.WeakReferences;
    using ServiceStudio.PluginAPI.Model.UI.Legacy;
    using ServiceStudio.PluginAPI.DragDrop;
    using ServiceStudio.PluginAPI.Commands;
    using ServiceStudio.PluginAPI.Model;
    using ServiceStudio.PluginAPI.Model.UI;
    using ServiceStudio.Serialization;
    using BridaNia.RuntimeCommon;
    using BridaNia.Internal.Db;
    using System.Collections;
    using System.Collections.Generic;
    using BridaNia.ObjectKeys;
    using System.Diagnostics.CodeAnalysis;
    using BridaNia.Model.UI;
    using BridaNia.Model.UI.Web.Widgets;
    using BridaNia.Model.Implementation.Enumerations;
    using Enumerations = BridaNia.Model.Implementation.Enumerations;

    public static partial class WebWidgets
    {
		
		#region Kind

		public sealed partial class InputPassword : AbstractInput, IInputPasswordWidget, WebWidgetInterfaces.IInputPassword
		{
			public sealed partial class Kind : AbstractInputKind<InputPassword.Kind>{
                /// <summary>
                /// Assigned once by the static constructor below, so every InputPassword shares the
                /// same icon object through Icon.
                /// </summary>
                private static readonly Icon _icon;
                public override string TagName { get { return "WebWidgets.InputPassword"; } }
				public override string DisplayName { get { return "Input Password"; } }
				public override Icon Icon { get { return _icon; } }
				public override bool IsAdvanced { get { return true; }}
				/// <summary>
				/// Loading and merging both build the widget from an existing object key, so they
				/// reach the same constructor.
				/// </summary>
				protected sealed override AbstractObject CreateInstanceFromLoader(ObjectKey key) { return new InputPassword(key); }
				protected sealed override AbstractObject CreateInstanceOnMerge(ObjectKey key) { return new InputPassword(key); }
				/// <summary>
				/// The cast of null to string picks the constructor overload that takes a parent
				/// and a string, which otherwise would be ambiguous with a bare null.
				/// </summary>
				public sealed override WebWidgets.AbstractTopLevelWidget CreateInstanceInParent(IParent<WebWidgets.AbstractTopLevelWidget> parent) { return new InputPassword(parent, (string)null); }
				
				/// <summary>
				/// Fixed help ids used when help is opened for the widget or for its property grid.
				/// </summary>
				public sealed override int PropertyHelpId { get { return 4025; } }
                public sealed override int HelpId { get { return 17073; } }
				public sealed override bool IsSoftwareUnit { get { return true; }}
				public sealed override string DocName { get { return "InputPassword"; } }
				public sealed override SoftwareUnitClass SoftwareUnitClass { get { return SoftwareUnitClass.WebWidgets_InputPassword; } }

				/// <summary>
				/// The runtime runs a static constructor once, before Kind is first used, so _icon
				/// is already loaded when Icon is read.
				/// </summary>
				static Kind() {
					_icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/InputPassword.ico");
				}
												
				[SuppressMessage("Blocker Bug", "S2190:Loops and recursions should not be infinite", Justification = "This recursion is by design. Changes may not be trivial.")]
				public sealed override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
				{
					// Pairs each property descriptor with its metadata, in the order consumers
					// receive them. Most come from the input and widget base classes; PasswordType
					// and MaxLength are the only InputPassword-specific entries, placed after
					// Mandatory.
					get 
					{
						yield return Pair.Create(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractInput.NamePropertyDescriptor, AbstractInput.NamePropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractInput.EffectiveWidthPropertyDescriptor, AbstractInput.EffectiveWidthPropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractInput.EffectiveMarginLeftPropertyDescriptor, AbstractInput.EffectiveMarginLeftPropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractInput.VariablePropertyDescriptor, AbstractInput.VariablePropertyMetadata);
						// The parent edit record property comes from the top-level widget base
						// class, not from AbstractInput.
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractTopLevelWidgetWithParentEditRecord.ParentEditRecordPropertyDescriptor, AbstractTopLevelWidgetWithParentEditRecord.ParentEditRecordPropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractInput.MandatoryPropertyDescriptor, AbstractInput.MandatoryPropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(InputPassword.PasswordTypePropertyDescriptor, InputPassword.PasswordTypePropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(InputPassword.MaxLengthPropertyDescriptor, InputPassword.MaxLengthPropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractInput.WidthPropertyDescriptor, AbstractInput.WidthPropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractInput.MarginLeftPropertyDescriptor, AbstractInput.MarginLeftPropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractInput.MarginTopPropertyDescriptor, AbstractInput.MarginTopPropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractTopLevelWidgetWithParentEditRecord.StylePropertyDescriptor, AbstractTopLevelWidgetWithParentEditRecord.StylePropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractTopLevelWidgetWithParentEditRecord.VisiblePropertyDescriptor, AbstractTopLevelWidgetWithParentEditRecord.VisiblePropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractTopLevelWidgetWithParentEditRecord.EnabledPropertyDescriptor, AbstractTopLevelWidgetWithParentEditRecord.EnabledPropertyMetadata);
					}
				}

				[SuppressMessage("Blocker Bug", "S2190:Loops and recursions should not be infinite", Justification = "This recursion is by design. Changes may not be trivial.")]
				public sealed override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
				{
					// Each triplet gives a runtime property name, a flag and a type name; Id is
					// the only entry with the flag set to true.
					get 
					{
						yield return Triplet.Create("Valid",false,"Boolean");
						yield return Triplet.Create("ValidationMessage",false,"Text");
						yield return Triplet.Create("Id",true,"Text");
					}
				}

				[SuppressMessage("Blocker Bug", "S2190:Loops and recursions should not be infinite", Justification = "This recursion is by design. Changes may not be trivial.")]
				public sealed override IEnumerable<CollectionMetadata> Children
				{
					get 
					{
						// Three child collections, in this order: metadata, extended properties,
						// and the OnChange handler collection from the validation-aware base
						// class.
						yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
						yield return AbstractTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
						yield return AbstractTopLevelWidgetWithParentEditRecordAndValidation.OnChangeCollectionMetadata;
					}
				}
                

				

				#region Hub Edition Methods
                /// <summary>
                /// Returns null when the empty property is the kind's default property, so no
                /// object kind is offered to fill it in. For any other property, the base class
                /// decides. For example, passing DefaultPropertyForKind yields null, while passing
                /// MaxLengthPropertyDescriptor goes to the base method.
                /// </summary>
                public sealed override AbstractObjectKind GetKindToCreateForEmptyProperty(AbstractObject owner, PropertyDescriptor prop)
                {
                	if (prop == DefaultPropertyForKind)
                		return null;
                	else
                		return base.GetKindToCreateForEmptyProperty(owner, prop);
                }
				#endregion
			}
		}

		#endregion

		#region Convertions

		public sealed partial class InputPassword 
		{

		public sealed partial class FromInputPasswordToReferenceInputPasswordConversion : FromReferenceableElementToReferenceElementConversion<FromInputPasswordToReferenceInputPasswordConversion>
		{
			/// <summary>
			/// Converts an InputPassword into a ReferenceInputPassword; the shared behavior comes
			/// from the referenceable-to-reference base class.
			/// </summary>
			public sealed override AbstractObjectKind SourceKind { get { return InputPassword.Kind.Instance; } }
			public sealed override AbstractObjectKind TargetKind { get { return ReferenceInputPassword.Kind.Instance; } }
		}
		 
		public sealed partial class FromReferenceInputPasswordToInputPasswordConversion : AutoRegistryKindConversion<FromReferenceInputPasswordToInputPasswordConversion>
		{
			/// <summary>
			/// The reverse direction, from ReferenceInputPassword back to InputPassword, registered
			/// through the auto-registry base class.
			/// </summary>
			public sealed override AbstractObjectKind SourceKind { get { return ReferenceInputPassword.Kind.Instance; } }
			public sealed override AbstractObjectKind TargetKind { get { return InputPassword.Kind.Instance; } }
		}
		}
		#endregion
		
		#region ViewModel
		
		
		public sealed partial class InputPassword 
		{
			/// <summary>
			/// Scope cache for one InputPassword; the owner passed to the constructor is stored by
			/// the base class.
			/// </summary>
			private class InputPasswordScopeCache : AbstractInputScopeCache {

				/// <summary>
				/// Casts the base class's owner field back to InputPassword; the constructor
				/// accepts only an InputPassword, so the cast holds.
				/// </summary>
				private InputPassword Owner { get { return ((InputPassword)owner); } }

				public InputPasswordScopeCache(InputPassword owner) : base (owner) { 
				}

				protected override void AddEntries() {
		
					// Only the inherited entries are added, so the scope matches that of a plain
					// input.
					base.AddEntries();
				}
			}

			/// <summary>
			/// Scope entry whose owning object is an InputPassword.
			/// </summary>
			private class InputPasswordScopeEntry : AbstractInputScopeEntry {

				/// <summary>
				/// Like the cache's Owner, this casts the base OwnerObject, which the constructor
				/// sets from an InputPassword.
				/// </summary>
				private InputPassword Owner { get { return (InputPassword)OwnerObject; } }

				/// <summary>
				/// Passes the parent entry, context object and owner to the base input entry
				/// unchanged.
				/// </summary>
				public InputPasswordScopeEntry(ScopeEntry parent, AbstractObject context, InputPassword owner)
					: base(parent, context, owner) {
				}
			}
		}
		
		#endregion
    }
}
