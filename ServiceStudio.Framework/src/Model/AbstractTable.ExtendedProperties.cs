// Left out of the build (see ServiceStudio.Framework's csproj): lines of another generator design cut from the built
// AbstractTable.cs and AbstractTable.ScopeCacheAndScopeEntry.cs. The [PropertyDescriptor(<descriptor>.Kind.Instance, ...)]
// annotations pass descriptor objects as attribute arguments, which C# takes only as constants; the
// built design gives these properties their descriptors in WebWidgets.AbstractTable.cs. Add/RemoveExtendedProperty
// override members no base declares (MyRemovableContent, IndexInParent exist nowhere); the built
// AbstractTable adds and removes extended properties through IParent<ExtendedProperty> (AbstractTable.cs).
using PropagationPurpose = ServiceStudio.Model.Implementation.PropertyBeanPropagationPurpose;

namespace ServiceStudio.Model {
	public static partial class WebWidgets {
		public abstract partial class AbstractTable {
			// on EffectiveWidth (AbstractTable.cs)
			/// <summary>
			/// The effective width and left-margin values use PropagationPurpose.None, so they are
			/// not copied along with the other properties.
			/// </summary>
			[PropertyDescriptor(EffectiveWidthPropertyDescriptor.Kind.Instance, NotifyUI = true, PropagationPurposes = PropagationPurpose.None)]

			// on MarginTop (AbstractTable.cs)
			/// <summary>
			/// Unlike the other size properties, MarginTop propagates with CancelAndApply rather
			/// than Copy.
			/// </summary>
			[PropertyDescriptor(MarginTopPropertyDescriptor.Kind.Instance, MarginTopPropertyDescriptor.CasingAttribute, NotifyUI = true, PropagationPurposes = PropagationPurpose.CancelAndApply)]

			// on MarginLeft (AbstractTable.cs)
			[PropertyDescriptor(MarginLeftPropertyDescriptor.Kind.Instance, MarginLeftPropertyDescriptor.CasingAttribute, NotifyUI = true, PropagationPurposes = PropagationPurpose.Copy)]

			// on Width (AbstractTable.cs)
			[PropertyDescriptor(WidthPropertyDescriptor.Kind.Instance, WidthPropertyDescriptor.CasingAttribute, NotifyUI = true, PropagationPurposes = PropagationPurpose.Copy)]

			// on CellSpacing (AbstractTable.cs)
			[PropertyDescriptor(CellSpacingPropertyDescriptor.Kind.Instance, NotifyUI = true, PropagationPurposes = PropagationPurpose.Copy)]

			// on CellHeight (AbstractTable.cs)
			[PropertyDescriptor(CellHeightPropertyDescriptor.Kind.Instance, NotifyUI = true, PropagationPurposes = PropagationPurpose.Copy)]

            public override void AddExtendedProperty(ExtendedProperty child)
            {
                // Creates the collection lazily on the first add and keeps it if it already
                // exists.
                ExtendedProperties = Collections.Initialize(ExtendedProperties, this, ExtendedPropertiesCollectionMetadata);
                // The property records this table as its owner before it is added.
                child.MyRemovableContent = this;

                // The add result is checked in debug builds through AndCheckResult.
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.IList<ExtendedProperty>)ExtendedProperties).Add(child));
            }

            public override void RemoveExtendedProperty(ExtendedProperty extendedProperty)
            {
                // Removal is by the property's position in its parent, so IndexInParent must match
                // its place in this table's collection.
                int indexInParent = extendedProperty.IndexInParent;
                ((C5.IList<ExtendedProperty>)ExtendedProperties).RemoveAt(indexInParent);
            }
		}
	}
}
