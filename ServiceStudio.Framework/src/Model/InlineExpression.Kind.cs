/*
 * Describes the tutorial InlineExpression widget to the model framework through its nested Kind.
 * Kind reports the tag name, the display name "Expression", the icon and the SoftwareUnitClass. It
 * builds instances from a loaded key, a merged key or a parent widget, and names Value as the
 * kind's default property.
 */
using BridaNia.Internal.Db;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model;
using BridaNia.Model.Data;
using BridaNia.Model.Logic;
using static BridaNia.Model.Service;
using BridaNia.Model.UI;
using BridaNia.Model.Implementation;


using ServiceStudio.Serialization;
using ServiceStudio.Commands;
using ServiceStudio.Expressions;
using ServiceStudio.Model;
using System.Reactive.Linq;

namespace ServiceStudio.Model {
	public static partial class TutorialWidgets {
		///<summary>The InlineExpression widget to display an expression.</summary>
		public sealed partial class InlineExpression : AbstractTopLevelWidget, ServiceStudio.Model.Interfaces.IInlineExpressionWidget, ServiceStudio.Model.Interfaces.IHtmlElementWidget, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, BridaNia.Model.IObjectSignature, ServiceStudio.Model.HtmlModel.IHtmlElement, ServiceStudio.Model.Interfaces.INonReferenceInlineExpressionWidget{
		#region Nested types
			#region Kind
			///<summary>The Kind associated to the InlineExpression. Provides extra information and helper methods.</summary>
			public sealed partial class Kind : TutorialWidgets.AbstractTopLevelWidgetKind<InlineExpression.Kind>{
				/// <summary>
				/// Returned as is by Icon; being static and readonly, it can only be set in a
				/// static initializer or static constructor of Kind.
				/// </summary>
				private static readonly Model.Icon _icon;
				public override string TagName {
					get { return "TutorialWidgets.InlineExpression"; }
				}
				
				/// <summary>
				/// Shows "Expression" rather than the type name, while TagName keeps the full
				/// prefixed form.
				/// </summary>
				public override string DisplayName {
					get { return "Expression"; }
				}
				
				public override ServiceStudio.Model.Icon Icon {
					get { return _icon; } 
				}
				
				public override bool ExcludeFromAutoDoc {
					get { return true; }
				}
				
				/// <summary>
				/// The loader and merge paths both use the key constructor; CreateInstanceInParent
				/// uses the parent constructor and returns the widget typed as
				/// AbstractTopLevelWidget.
				/// </summary>
				protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
					return new InlineExpression(key);
				}
				
				protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
					return new InlineExpression(key);
				}
				
				public override TutorialWidgets.AbstractTopLevelWidget CreateInstanceInParent(ServiceStudio.Model.Interfaces.IParent<TutorialWidgets.AbstractTopLevelWidget> parent) {
					return new InlineExpression(parent);
				}
				
				///<summary>Defines the default property for the InlineExpression.</summary>
				public sealed override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor DefaultPropertyForKind {
					// Unlike Image's Kind, no NavigationProperty is overridden here, so the base
					// class value applies.
					get { return InlineExpression.ValuePropertyDescriptor; }
				}
				
				/// <summary>
				/// Maps this kind to its own SoftwareUnitClass entry.
				/// </summary>
				public override SoftwareUnitClass SoftwareUnitClass {
					get { return SoftwareUnitClass.TutorialWidgets_InlineExpression; }
				}
			}
			#endregion
		#endregion
		}
	}
}
