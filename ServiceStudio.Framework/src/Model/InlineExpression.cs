/*
 * Defines the Expression web widget's kind: its tag and display names, an icon loaded once,
 * factories that build an InlineExpression when loading, merging or adding to a parent, which
 * parents accept it, its property metadata, one runtime property and two child collections. Two
 * conversion classes pair this kind with the reference inline expression kind, one for each
 * direction. The scope cache adds nothing beyond its base. The scope entry appends a runtime Id
 * property of type Text to the base children, mirroring the RuntimeProperties triplet, so both
 * places must stay in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using BridaNia.Model.UI;
using ServiceStudio.DragDrop;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;
using ServiceStudio.Undo;
using ServiceStudio.Import;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Serialization;

namespace ServiceStudio.Model {
	
	public static partial class WebWidgets
	{
		public sealed partial class InlineExpression : AbstractTopLevelWidget, IInlineExpressionWidget, INonReferenceInlineExpressionWidget, IObjectThatMayContainJavaScript{
			
			/// <doc>This expression widget has the purpose to dynamically build content
			/// that hasn't native support in the user interface elements.
			/// It's normally used to build HTML that uses CSS features not supported
			/// by this interface elements.
			/// You can use any expression returning Text built in the Expression web dialog.</doc>
			public sealed partial class Kind: AbstractTopLevelWidgetKind<Kind> {
				/// <summary>
				/// Set only by the static constructor; the Icon getter returns this same instance
				/// every time.
				/// </summary>
				private static readonly Icon _icon;
				public override string TagName { get { return "WebWidgets.InlineExpression"; } }
				public override string DisplayName { get { return "Expression"; } }
				public override Icon Icon
				{
					get
					{
						return _icon;
					}
				}
	
				/// <summary>
				/// Runs before Kind is first used, so _icon is loaded before Icon can be read.
				/// </summary>
				static Kind() {
					_icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/Expression.ico");
				}
	
				//Instance representation of this kind object
				protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) {
					// Loading and merging both build the widget from its object key alone.
					return new InlineExpression(key);
				}
				protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key){
					return new InlineExpression(key);
				}
				
				public override AbstractTopLevelWidget CreateInstanceInParent(IParent<AbstractTopLevelWidget> parent) {
					// Unlike the key-based factories, this one creates the widget with the given
					// parent.
					return new InlineExpression(parent, null);
				}
	
				public override bool IsAllowedInKind(AbstractObjectKind parentKind){
					// Accepts every parent the base rule allows, and additionally the Link kind
					// even where the base rule would refuse it.
					return base.IsAllowedInKind(parentKind) || parentKind == AbstractSubmitWidgetKind<Link.Kind>.Instance;
				}
	
				// Properties and icons
				/// <doc>User Interface > Web Widgets > Expression</doc>
				public override int PropertyHelpId { get { return 4020; } }
				/// <doc>User Interface > Web Widgets > Expression</doc>
				public override int HelpId { get { return 17071; } }
				public override bool IsSoftwareUnit { get { return true; } }
				public override string DocName {
					get { return "Expression"; }
				}
				/// <summary>
				/// The Value property is the default one, which is also the third entry in
				/// Properties.
				/// </summary>
				public sealed override PropertyDescriptor DefaultPropertyForKind {
					get {
						return ValuePropertyDescriptor;
					}
				}
				public override SoftwareUnitClass SoftwareUnitClass { get { return SoftwareUnitClass.OS_Web_InlineExpression; } }
	
				// Metadata
				public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties { get {
					// Each descriptor is cast to PropertyDescriptor so that Pair.Create infers the
					// same first type for all six pairs and they fit the declared element type.
					yield return Pair.Create((PropertyDescriptor)CustomStylePropertyDescriptor, CustomStylePropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)NamePropertyDescriptor, NamePropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)ValuePropertyDescriptor, ValuePropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)ExamplePropertyDescriptor, ExamplePropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)StylePropertyDescriptor, StylePropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)EscapeContentPropertyDescriptor, EscapeContentPropertyMetadata);
				} }
	
				// IExpressionWidget: provides these metadata
				public override IEnumerable<Triplet<String, Boolean, String>> RuntimeProperties {
					get {
						// Name, flag and type here match the RuntimeProperty that
						// InlineExpressionScopeEntry creates, so a change to one needs the same
						// change to the other.
						yield return Triplet.Create("Id", true, "Text");
					}
				}
	
				/// <summary>
				/// Only the metadata and extended properties collections are listed, in that order.
				/// </summary>
				public override IEnumerable<CollectionMetadata> Children {
					get {
						yield return MetadataCollectionMetadata;
						yield return ExtendedPropertiesCollectionMetadata;
					}
				}
			}
			
			/// <summary>
			/// The source and target kinds are the reverse of those in the class below; together
			/// the two classes convert in both directions, and each derives from a different
			/// conversion base.
			/// </summary>
			public sealed class FromInlineExpressionToReferenceInlineExpressionConversion : FromReferenceableElementToReferenceElementConversion<FromInlineExpressionToReferenceInlineExpressionConversion> {
				public override AbstractObjectKind SourceKind { get { return AbstractTopLevelWidgetKind<InlineExpression.Kind>.Instance; } }
				public override AbstractObjectKind TargetKind { get { return AbstractReferenceTopLevelWidgetKind<ReferenceInlineExpression.Kind>.Instance; } }
			}
			
			public sealed class FromReferenceInlineExpressionToInlineExpressionConversion : AutoRegistryKindConversion<FromReferenceInlineExpressionToInlineExpressionConversion> {
				public override AbstractObjectKind SourceKind { get { return AbstractReferenceTopLevelWidgetKind<ReferenceInlineExpression.Kind>.Instance; } }
				public override AbstractObjectKind TargetKind { get { return AbstractTopLevelWidgetKind<InlineExpression.Kind>.Instance; } }
			}
			
			private class InlineExpressionScopeCache : AbstractTopLevelWidgetScopeCache {
				private InlineExpression Owner {
					get { return (InlineExpression)owner; }
				}
				
				public InlineExpressionScopeCache(InlineExpression owner) : base (owner) {}
				
				/// <summary>
				/// The override only calls the base, so the scope cache holds exactly the entries
				/// that AbstractTopLevelWidgetScopeCache adds.
				/// </summary>
				protected override void AddEntries() {
					base.AddEntries();
				}
			}
			
			private partial class InlineExpressionScopeEntry : AbstractTopLevelWidgetScopeEntry {
				/// <summary>
				/// The cast succeeds because the constructor accepts only an InlineExpression as
				/// owner.
				/// </summary>
				private InlineExpression Owner 
				{
					get { return (InlineExpression)OwnerObject; }
				}
	
				public InlineExpressionScopeEntry(ScopeEntry parent, AbstractObject context, InlineExpression owner)
					:base (parent, context, owner) 
				{}
	
				protected override IEnumerable<ScopeEntry> GetChildren() 
				{
					// Base children come first and the runtime properties follow; Concat is lazy,
					// so they are built only when enumerated.
					return base.GetChildren().Concat(GetRuntimeProperties());
				}
	
				private IEnumerable<ScopeEntry> GetRuntimeProperties() 
				{
					// Yields the single runtime property Id with type Text, under this entry as
					// parent and in the same context.
					yield return new RuntimeProperty(this, context, "Id", true, TypeKind.Text);
				}
			}
		}
	}
}
