/*
 * Holds a table operation reference and accepts a value only when it is a table operation in the
 * same AbstractDataSet as the owning object.
 */
using ServiceStudio.Model.Interfaces;
using System;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model.PropertyDescriptors;
public class SourceOperationPropertyDescriptor<ObjectType> : ModelObjectPropertyDescriptor<ObjectType, ITableOperation> where ObjectType : AbstractObject, IReferer {

	public SourceOperationPropertyDescriptor(PropertyDescriptorInfo info, Func<ObjectType, PropertyMetadata> metadataGetter, Func<ObjectType, ITableOperation> propertyGetter, Action<ObjectType, ITableOperation> propertySetter)
		: base(info, metadataGetter, propertyGetter, propertySetter) {
	}

	protected override bool CanConvertToModel(ObjectType obj, object propValue) {
		var operation = propValue as ITableOperation;
		// The owner may be the data set itself, while the operation's data set is looked up among
		// its parents only; two null results also compare equal.
		return operation != null && obj.FindParentOrSelf<global::ServiceStudio.Model.Nodes.AbstractDataSet>() == operation.AsAbstractObject.FindParent<global::ServiceStudio.Model.Nodes.AbstractDataSet>();
	}
}
