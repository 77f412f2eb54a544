using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Scope;
using ServiceStudio.Expressions;
using ServiceStudio.Undo;
using ServiceStudio.Import;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Commands;
using BridaNia.Model;
namespace ServiceStudio.Model.Interfaces
{
	/// <summary>
	/// A data source operation, such as an aggregate, whose output attributes other model elements
	/// can reference.
	/// </summary>
	public interface ITableOperation:IAttributeReferenceProvider
	{
		/// <summary>
		/// Name under which this operation's dataset is exposed to its consumers.
		/// </summary>
		string NameForDataSet{ get; }

		/// <summary>
		/// Returns the operation that roots the local scope this operation belongs to, which may be
		/// the operation itself.
		/// </summary>
		ITableOperation GetLocalScopeRootOperation();

		/// Used by the Service Studio to show previes of the data is aggregates displayed in their parents

		QueryResult PreviewData{get;set;}

		/// <summary>
		/// The type of the records the operation yields, and the attributes shown in its preview.
		/// </summary>
		AbstractType ResultingType { get; }

		System.Collections.Generic.IEnumerable<AttributeReference> PreviewAttributes { get; }

		/// <summary>
		/// 	Notifies operation consumers (Aggregates and Operations) that the view changed (e.g. the datasets structure or the attribute nullability)
		/// </summary>
		/// <param name="childCollectionsChanged">indicates if this change affects child collections</param>
		void NotifyConsumerOfViewUpdate(bool childCollectionsChanged);
		global::ServiceStudio.Model.DataSetOperations.GroupBy TryGetLocalScopeGroupByOperation();
		global::ServiceStudio.Model.DataSetOperations.GroupBy TryGetParentScopeGroupByOperation();
		System.Collections.Generic.IEnumerable<global::ServiceStudio.Model.AbstractTableOperation.FieldInformation> GetFieldsForType();
		void MovePreviewAttributeLast(AttributeReference attrToMove);
		T AddLocal<T>(System.Func<global::ServiceStudio.Model.DataSetOperations.CombineSources, T> addT);
	}	
}
