/*
 * Describes which child collections of a Table widget exist and which of them can hold a given
 * element type, as lazy sequences of CollectionMetadata. Two nested helpers are generic over a
 * parameter named Type and map that type, by exact type equality, to some of the Rows,
 * ExtendedProperties and Metadata collection descriptors. The third helper ignores types and lists
 * every collection, including TextResources. All three read static descriptor fields of the
 * enclosing Table and keep no state of their own. Their branch checks run only when a caller
 * starts iterating, not when the helper is created.
 */
using ServiceStudio.Model;
namespace ServiceStudio.Model
{
	public static partial class WebWidgets
	{
		/// <summary>
		/// Element name: Table
		/// </summary>
		public  sealed partial class Table : AbstractTable	{
			/// <summary>
			/// Maps an element type to the Table collections reported for metadata purposes. It
			/// covers far more types than EnumChildElementsHelperClass, including concrete widget
			/// classes such as Button or ComboBox and event types. For almost all of them it yields
			/// the Rows descriptor only. The new modifier hides a member of the same name inherited
			/// through AbstractTable.
			/// </summary>
			internal new sealed class EnumChildElementsForMetadataHelperClass<Type> : System.Collections.IEnumerable, System.Collections.Generic.IEnumerable<CollectionMetadata>
			{
				/// <summary>
				/// Each branch compares typeof(Type) for exact equality, not assignability, so a
				/// subclass or implementer that is not listed itself matches nothing. Within a
				/// branch the yield order is fixed. For example, Type = IIntermediateObject yields
				/// Metadata, then ExtendedProperties, then Rows (three items), while Type = Button
				/// yields only Rows. Each branch ends with yield break, so at most one branch
				/// contributes items.
				/// </summary>
				public System.Collections.Generic.IEnumerator<CollectionMetadata> GetEnumerator()
				{
					// typeof(Type) is fixed for each closed generic instantiation, so the same
					// chain of checks runs for every enumeration of that instantiation.
					if (typeof(Type) == typeof(AbstractWidget))
					{
						yield return RowsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(Argument))
					{
						yield return RowsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(CustomEventHandler))
					{
						yield return RowsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(CustomProperty))
					{
						yield return RowsCollectionMetadata;
						yield break;
					}
					// The ExtendedProperty type and interfaces tied to metadata or JavaScript
					// yield two items here: ExtendedProperties first, then Rows.
					if (typeof(Type) == typeof(ExtendedProperty))
					{
						yield return ExtendedPropertiesCollectionMetadata;
						yield return RowsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAjaxRefreshTarget))
					{
						yield return RowsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICompositeWidget))
					{
						yield return RowsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomEventsConsumer))
					{
						yield return RowsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomObject))
					{
						yield return RowsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
					{
						yield return RowsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget))
					{
						yield return RowsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget))
					{
						yield return RowsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer))
					{
						yield return RowsCollectionMetadata;
						yield break;
					}
					// This is the only type in this helper that yields all three descriptors, with
					// Metadata placed first.
					if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
					{
						yield return MetadataCollectionMetadata;
						yield return ExtendedPropertiesCollectionMetadata;
						yield return RowsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObjectWithCommands))
					{
						yield return RowsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript))
					{
						yield return ExtendedPropertiesCollectionMetadata;
						yield return RowsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName))
					{
						yield return RowsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
					{
						yield return RowsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty))
					{
						yield return RowsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
					{
						yield return ExtendedPropertiesCollectionMetadata;
						yield return RowsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
					{
						yield return RowsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions))
					{
						yield return RowsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
					{
						yield return RowsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
					{
						yield return RowsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IPlaceholderWidget))
					{
						yield return RowsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordCompositeWidget))
					{
						yield return RowsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordListCompositeWidget))
					{
						yield return RowsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferableWidget))
					{
						yield return RowsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
					{
						yield return RowsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
					{
						yield return ExtendedPropertiesCollectionMetadata;
						yield return RowsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceParametersConsumer))
					{
						yield return RowsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerPlaceholderWidget))
					{
						yield return RowsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerWebBlockInstanceWidget))
					{
						yield return RowsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IValidationWidget))
					{
						yield return RowsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
					{
						yield return RowsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget))
					{
						yield return RowsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
					{
						yield return RowsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidgetWithVariables))
					{
						yield return RowsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(ReferenceParameterArgument))
					{
						yield return RowsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(WebWidgetEvents.AbstractSubmitWidgetOnClickEvent))
					{
						yield return RowsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(WebWidgetEvents.OnNotify))
					{
						yield return RowsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTable))
					{
						yield return RowsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(AbstractSingleRecordTable))
					{
						yield return RowsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(AbstractSubmitWidget))
					{
						yield return RowsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(AbstractWebBlockInstance))
					{
						yield return RowsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(Button))
					{
						yield return RowsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(ComboBox))
					{
						yield return RowsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(Container))
					{
						yield return RowsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(CustomWidget))
					{
						yield return RowsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(EditRecord))
					{
						yield return RowsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(Image))
					{
						yield return RowsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(InlineExpression))
					{
						yield return RowsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(Input))
					{
						yield return RowsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(InputFilename))
					{
						yield return RowsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(Link))
					{
						yield return RowsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(ListBox))
					{
						yield return RowsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(ListRecords))
					{
						yield return RowsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(Placeholder))
					{
						yield return RowsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(ShowRecord))
					{
						yield return RowsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(TableRecords))
					{
						yield return RowsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(WebBlockInstance))
					{
						yield return RowsCollectionMetadata;
						yield break;
					}
					// Reached only when no listed type matched, so nothing has been yielded at
					// this point. The listed types are the only way items reach the caller. The
					// call runs when the enumerator is first advanced, because the whole method
					// body is deferred.
					CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
				}
				/// <summary>
				/// The non-generic enumerator forwards to the generic one, so non-generic callers
				/// see the same sequence and type checks.
				/// </summary>
				System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
					return GetEnumerator();
				}
			}
			/// <summary>
			/// A narrower version of the mapping above that lists fewer types. Concrete widget
			/// classes such as Button and Container are absent, so for those types this helper
			/// yields no items even though the metadata helper yields Rows. Some shared types also
			/// map differently here. ExtendedProperty yields only ExtendedProperties, without Rows.
			/// IIntermediateObject yields Metadata and ExtendedProperties, also without Rows.
			/// </summary>
			internal new sealed class EnumChildElementsHelperClass<Type> : System.Collections.IEnumerable, System.Collections.Generic.IEnumerable<CollectionMetadata>
			{
				/// <summary>
				/// Uses the same exact-equality, first-match-wins scheme as the metadata helper. A
				/// type yields zero, one or two descriptors, and never more than two.
				/// </summary>
				public System.Collections.Generic.IEnumerator<CollectionMetadata> GetEnumerator()
				{
					if (typeof(Type) == typeof(AbstractWidget))
					{
						yield return RowsCollectionMetadata;
						yield break;
					}
					// ExtendedProperty maps only to the ExtendedProperties collection here, while
					// the metadata helper also adds Rows.
					if (typeof(Type) == typeof(ExtendedProperty))
					{
						yield return ExtendedPropertiesCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAjaxRefreshTarget))
					{
						yield return RowsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
					{
						yield return RowsCollectionMetadata;
						yield break;
					}
					// Metadata comes before ExtendedProperties, and Rows is left out for this type
					// in this helper.
					if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
					{
						yield return MetadataCollectionMetadata;
						yield return ExtendedPropertiesCollectionMetadata;
						yield break;
					}
					// Yields only ExtendedProperties in this helper, while the metadata helper
					// also adds Rows for the same type.
					if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript))
					{
						yield return ExtendedPropertiesCollectionMetadata;
						yield break;
					}
					// IObjectWithMetadata and IReferenceableElement are the only two-item cases
					// that include Rows in this helper, always with ExtendedProperties first.
					if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
					{
						yield return ExtendedPropertiesCollectionMetadata;
						yield return RowsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
					{
						yield return RowsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferableWidget))
					{
						yield return RowsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
					{
						yield return RowsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
					{
						yield return ExtendedPropertiesCollectionMetadata;
						yield return RowsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
					{
						yield return RowsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
					{
						yield return RowsCollectionMetadata;
						yield break;
					}
					// Same fall-through as in the metadata helper. No descriptor is yielded, and
					// the unmatched type is passed on for checking.
					CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
				}
				/// <summary>
				/// Forwards to the generic enumerator so that both enumeration forms share the same
				/// branch logic.
				/// </summary>
				System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
					return GetEnumerator();
				}
			}
			/// <summary>
			/// Lists every collection of the Table regardless of element type. It is the only
			/// helper here that reports the TextResources descriptor, which neither type-driven
			/// helper yields.
			/// </summary>
			internal new sealed class GetPropertiesHelperClass : System.Collections.IEnumerable, System.Collections.Generic.IEnumerable<CollectionMetadata>
			{
				/// <summary>
				/// Always yields exactly four descriptors in a fixed order: TextResources, Rows,
				/// ExtendedProperties, Metadata. Callers that rely on position depend on this
				/// order.
				/// </summary>
				public System.Collections.Generic.IEnumerator<CollectionMetadata> GetEnumerator()
				{
					yield return TextResourcesCollectionMetadata;
					yield return RowsCollectionMetadata;
					yield return ExtendedPropertiesCollectionMetadata;
					yield return MetadataCollectionMetadata;
				}
				/// <summary>
				/// Returns the generic enumerator, so a non-generic foreach gets the same four
				/// items in the same order.
				/// </summary>
				System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
					return GetEnumerator();
				}
			}
		}
	}
}
