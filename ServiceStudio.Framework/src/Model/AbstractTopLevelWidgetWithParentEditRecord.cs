/*
 * Defines the shared base for top-level web widgets that carry a validation-parent reference
 * (ParentEditRecord) with a remembered previous value, a Style string, Boolean Visible and Enabled
 * expressions, and an extended-properties collection. Static metadata and descriptor objects
 * describe each of these members, and the overrides carry them through every persistence path:
 * binary undo serialization, XML attributes and XML child elements. Visible and Enabled are each
 * written either as an attribute or as a child element, and the loading side tests the same
 * condition to read them back the same way. Reference maintenance keeps the validation parent in
 * step when the referenced object is replaced or removed.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using ServiceStudio.Model.PropertyDescriptors;

using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Expressions;

using ServiceStudio.Properties;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Serialization;
using ServiceStudio.Import;

using BridaNia.ObjectKeys;
using BridaNia.Model.Implementation;
using BridaNia.MetaModel.Enumerations;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation.Keys;
using BridaNia.MetaModel;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public abstract partial class AbstractTopLevelWidgetWithParentEditRecord : WebWidgets.AbstractTopLevelWidget, BridaNia.Model.UI.IWidget, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.UI.Web.Widgets.IWebWidget, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, ServiceStudio.Model.Interfaces.IHtmlElementWidget, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.HtmlModel.IHtmlElement, ServiceStudio.Model.Interfaces.ILegacyWidgetWithFormatting, ServiceStudio.Model.Interfaces.IWidgetWithVisibility, ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties, ServiceStudio.Model.Interfaces.IWidgetWithParentEditRecord, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidgetWithParentEditRecord, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget, ServiceStudio.Model.Interfaces.IAbstractServerWebWidget, ServiceStudio.Model.Interfaces.IServerWidget, ServiceStudio.Model.Interfaces.IAbstractWebWidget, ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName, ServiceStudio.Model.Interfaces.IReferer, ServiceStudio.PluginAPI.Model.UI.IBuiltinWidget, ServiceStudio.PluginAPI.Model.IReferenceableObject, ServiceStudio.PluginAPI.Model.IModelObjectWithName
        {
            #region Private Fields
            // Static accessor pairs that read and write the backing fields directly, without going
            // through the property setters. There is one getter and one setter for each of the six
            // members that Serialize writes.
            private static readonly System.Func<WebWidgets.AbstractTopLevelWidgetWithParentEditRecord, ServiceStudio.Model.Interfaces.IValidationWidget> _parentEditRecordGetter = new System.Func<WebWidgets.AbstractTopLevelWidgetWithParentEditRecord, ServiceStudio.Model.Interfaces.IValidationWidget>(obj => obj._parentEditRecord);
            private static readonly System.Action<WebWidgets.AbstractTopLevelWidgetWithParentEditRecord, ServiceStudio.Model.Interfaces.IValidationWidget> _parentEditRecordSetter = new System.Action<WebWidgets.AbstractTopLevelWidgetWithParentEditRecord, ServiceStudio.Model.Interfaces.IValidationWidget>((obj, val) => obj._parentEditRecord = val);
            private static readonly System.Func<WebWidgets.AbstractTopLevelWidgetWithParentEditRecord, PreviousValue> _previousParentEditRecordValueGetter = new System.Func<WebWidgets.AbstractTopLevelWidgetWithParentEditRecord, PreviousValue>(obj => obj._previousParentEditRecordValue);
            private static readonly System.Action<WebWidgets.AbstractTopLevelWidgetWithParentEditRecord, PreviousValue> _previousParentEditRecordValueSetter = new System.Action<WebWidgets.AbstractTopLevelWidgetWithParentEditRecord, PreviousValue>((obj, val) => obj._previousParentEditRecordValue = val);
            private static readonly System.Func<WebWidgets.AbstractTopLevelWidgetWithParentEditRecord, string> _styleGetter = new System.Func<WebWidgets.AbstractTopLevelWidgetWithParentEditRecord, string>(obj => obj._style);
            private static readonly System.Action<WebWidgets.AbstractTopLevelWidgetWithParentEditRecord, string> _styleSetter = new System.Action<WebWidgets.AbstractTopLevelWidgetWithParentEditRecord, string>((obj, val) => obj._style = val);
            private static readonly System.Func<WebWidgets.AbstractTopLevelWidgetWithParentEditRecord, ServiceStudio.Expressions.AbstractExpression> _visibleGetter = new System.Func<WebWidgets.AbstractTopLevelWidgetWithParentEditRecord, ServiceStudio.Expressions.AbstractExpression>(obj => obj._visible);
            private static readonly System.Action<WebWidgets.AbstractTopLevelWidgetWithParentEditRecord, ServiceStudio.Expressions.AbstractExpression> _visibleSetter = new System.Action<WebWidgets.AbstractTopLevelWidgetWithParentEditRecord, ServiceStudio.Expressions.AbstractExpression>((obj, val) => obj._visible = val);
            private static readonly System.Func<WebWidgets.AbstractTopLevelWidgetWithParentEditRecord, ServiceStudio.Expressions.AbstractExpression> _enabledGetter = new System.Func<WebWidgets.AbstractTopLevelWidgetWithParentEditRecord, ServiceStudio.Expressions.AbstractExpression>(obj => obj._enabled);
            private static readonly System.Action<WebWidgets.AbstractTopLevelWidgetWithParentEditRecord, ServiceStudio.Expressions.AbstractExpression> _enabledSetter = new System.Action<WebWidgets.AbstractTopLevelWidgetWithParentEditRecord, ServiceStudio.Expressions.AbstractExpression>((obj, val) => obj._enabled = val);
            private static readonly System.Func<WebWidgets.AbstractTopLevelWidgetWithParentEditRecord, ISSSequence<ExtendedProperty>> _extendedPropertiesGetter = new System.Func<WebWidgets.AbstractTopLevelWidgetWithParentEditRecord, ISSSequence<ExtendedProperty>>(obj => obj._extendedProperties);
            private static readonly System.Action<WebWidgets.AbstractTopLevelWidgetWithParentEditRecord, ISSSequence<ExtendedProperty>> _extendedPropertiesSetter = new System.Action<WebWidgets.AbstractTopLevelWidgetWithParentEditRecord, ISSSequence<ExtendedProperty>>((obj, val) => obj._extendedProperties = val);
            #endregion

            // Visible and Enabled expression children do not go into a collection; each fills a
            // single slot. The child's associated property descriptor chooses the slot, and any
            // other expression child is passed on to the base class.
            protected override void AddExpression(ServiceStudio.Expressions.AbstractExpression child)
            {
                // The descriptor is taken from the child itself, so a child must already be tied
                // to its property before it is added.
                var associatedProperty = child.AssociatedProperty.AsPropertyDescriptor;

                if (associatedProperty == VisiblePropertyDescriptor)
                {
                    // Asserts that the slot is empty before filling it. Adding a second Visible
                    // expression without removing the first therefore fails here instead of
                    // silently replacing the old one.
                    this.Visible.MustNotBeSet();
                    this.SetVisible(child, SetReason.PropertyChanged);

                    // Raised only after the slot is set, so handlers that read Visible at this
                    // point already see the new child.
                    this.OnAfterChildAdded(child);

                    return;
                }

                // Same routing for Enabled; the two branches are independent, and a child matches
                // at most one descriptor.
                if (associatedProperty == EnabledPropertyDescriptor)
                {
                    this.Enabled.MustNotBeSet();
                    this.SetEnabled(child, SetReason.PropertyChanged);

                    this.OnAfterChildAdded(child);

                    return;
                }

                // Children for any other expression property are handled by the base class's slot
                // or collection logic.
                base.AddExpression(child);
            }

            // Mirror of AddExpression: clears the matching slot to null instead of removing an
            // item from a collection, after asserting that the slot was filled. Unlike the add
            // path, these two branches raise no after-change hook.
            protected override void RemoveExpression(ServiceStudio.Expressions.AbstractExpression child)
            {
                var associatedProperty = child.AssociatedProperty.AsPropertyDescriptor;

                if (associatedProperty == VisiblePropertyDescriptor)
                {
                    // Removing a Visible expression when none is set fails this assertion instead
                    // of doing nothing.
                    this.Visible.MustBeSet();
                    this.SetVisible(null, SetReason.PropertyChanged);

                    return;
                }

                if (associatedProperty == EnabledPropertyDescriptor)
                {
                    this.Enabled.MustBeSet();
                    this.SetEnabled(null, SetReason.PropertyChanged);

                    return;
                }

                // Other expression kinds go back to the base class, which owns those slots.
                base.RemoveExpression(child);
            }

            // Reports which collection a Visible or Enabled expression child belongs to. The
            // routing matches AddExpression and RemoveExpression, so code that locates a child by
            // its collection finds the same slot that holds it.
            protected override CollectionMetadata GetExpressionCollectionId(ServiceStudio.Expressions.AbstractExpression child)
            {
                var associatedProperty = child.AssociatedProperty.AsPropertyDescriptor;

                if (associatedProperty == VisiblePropertyDescriptor)
                {
                    return VisibleCollectionMetadata;
                }

                if (associatedProperty == EnabledPropertyDescriptor)
                {
                    return EnabledCollectionMetadata;
                }

                return base.GetExpressionCollectionId(child);
            }

            // Tells the expression editor which result types a property accepts. Visible and
            // Enabled each accept only Boolean, resolved against the owning eSpace; any other
            // expression property defers to the base class.
            public override ServiceStudio.Expressions.RequiredTypes GetRequiredExpressionTypes(ServiceStudio.Model.PropertyDescriptors.IExpressionPropertyDescriptor exprProperty)
            {
                var associatedProperty = exprProperty.AsPropertyDescriptor;

                ServiceStudio.Expressions.RequiredTypes result;

                if (associatedProperty == VisiblePropertyDescriptor)
                {
                    // The type list holds a single entry, Boolean, and the Enabled branch below
                    // builds an identical list.
                    result = new ServiceStudio.Expressions.RequiredTypes(this.OwnerESpace, new BridaNia.RuntimeCommon.TypeKind[] { BridaNia.RuntimeCommon.TypeKind.Boolean });
                }
                else if (associatedProperty == EnabledPropertyDescriptor)
                {
                    result = new ServiceStudio.Expressions.RequiredTypes(this.OwnerESpace, new BridaNia.RuntimeCommon.TypeKind[] { BridaNia.RuntimeCommon.TypeKind.Boolean });
                }
                else
                {
                    result = base.GetRequiredExpressionTypes(exprProperty);
                }

                return result;
            }

            //Default value of properties
            public string VisibleDefaultValue { get { return "True"; } }
            // Enabled defaults to the literal True, like VisibleDefaultValue above.
            // InitializeDefaultValues applies these strings at construction, and the Visible and
            // Enabled descriptors return them as their default values.
            public string EnabledDefaultValue { get { return "True"; } }
            // Metadata for Enabled, with default literal "True". Its argument list matches
            // VisiblePropertyMetadata except for one positional flag, so compare the two lists
            // argument by argument before copying one to make another.
            public static readonly global::ServiceStudio.Model.PropertyMetadata EnabledPropertyMetadata = new global::ServiceStudio.Model.PropertyMetadata(
                "Enabled",
                "Enabled",
                false,
                "True",
                true,
                false,
                false,
                false,
                false,
                false,
                true,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                null
            );
            // Metadata for Visible. Its "True" default should agree with VisibleDefaultValue: one
            // is the default recorded in the metadata, the other is the value the constructors
            // apply.
            public static readonly global::ServiceStudio.Model.PropertyMetadata VisiblePropertyMetadata = new global::ServiceStudio.Model.PropertyMetadata(
                "Visible",
                "Visible",
                false,
                "True",
                true,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                null
            );
            // Style defaults to the empty string. This metadata decides whether Serialize and
            // SavePropertyAttributes write Style, and LoadPropertyAttributes uses it to read the
            // attribute back.
            public static readonly global::ServiceStudio.Model.PropertyMetadata StylePropertyMetadata = new global::ServiceStudio.Model.PropertyMetadata(
                "Style",
                "Style",
                false,
                System.String.Empty,
                true,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                null
            );
            // Metadata for the stored previous value of the validation-parent reference. Its
            // display name is empty, unlike the other entries here. SavePropertyAttributes writes
            // it as a separate attribute only while the reference itself is null.
            public static readonly global::ServiceStudio.Model.PropertyMetadata PreviousParentEditRecordValuePropertyMetadata = new global::ServiceStudio.Model.PropertyMetadata(
                "PreviousParentEditRecordValue",
                "",
                false,
                System.String.Empty,
                true,
                false,
                false,
                false,
                true,
                false,
                true,
                false,
                false,
                false,
                false,
                false,
                false,
                true,
                null
            );
            
            // Metadata for the validation-parent reference. SaveReference receives it together
            // with PreviousParentEditRecordValuePropertyMetadata, so the reference and its
            // previous value are saved as a pair.
            public static readonly global::ServiceStudio.Model.PropertyMetadata ParentEditRecordPropertyMetadata = new global::ServiceStudio.Model.PropertyMetadata(
                "ParentEditRecord",
                "ParentEditRecord",
                false,
                System.String.Empty,
                true,
                false,
                false,
                false,
                false,
                false,
                true,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                null
            );
            #region PropertyBags

            // Collection metadata for the extended properties, with ExtendedProperty.Kind as the
            // item kind type. Serialize, InnerLoadChildren and SaveChildren each check this
            // metadata before touching the collection.
            public static readonly global::ServiceStudio.Model.CollectionMetadata ExtendedPropertiesCollectionMetadata = new global::ServiceStudio.Model.CollectionMetadata(
                BridaNia.Model.Implementation.CollectionIndex.ExtendedProperties,
                "ExtendedProperties",
                false,
                false,
                true,
                false,
                false,
                false,
                false,
                null,
                "All",
                false,
                typeof(ExtendedProperty.Kind),
                false,
                false,
                //IsMergeable
                false,
                //IsOverriddenInCascadingResolution
                false,
                false,
                //IsForeachableInExpression
                false,
                false,
                false
            );
            // Treats Visible as a single-slot expression collection at CollectionIndex.Visible.
            // GetExpressionCollectionId returns this object for Visible children.
            public static readonly global::ServiceStudio.Model.CollectionMetadata VisibleCollectionMetadata = 
            new global::ServiceStudio.Model.CollectionMetadata(
                BridaNia.Model.Implementation.CollectionIndex.Visible,
                "Visible",
                false,
                false,
                false,
                true,
                false,
                false,
                false,
                null,
                null,
                false,
                typeof(ServiceStudio.Expressions.AbstractExpressionKind),
                false,
                false,
                //IsMergeable
                false,
                //IsOverriddenInCascadingResolution
                false,
                false,
                //IsForeachableInExpression
                false,
                false,
                false            );
            // Enabled counterpart at CollectionIndex.Enabled. It differs from
            // VisibleCollectionMetadata only in the second flag after the
            // IsOverriddenInCascadingResolution comment.
            public static readonly global::ServiceStudio.Model.CollectionMetadata EnabledCollectionMetadata = 
            new global::ServiceStudio.Model.CollectionMetadata(
                BridaNia.Model.Implementation.CollectionIndex.Enabled,
                "Enabled",
                false,
                false,
                false,
                true,
                false,
                false,
                false,
                null,
                null,
                false,
                typeof(ServiceStudio.Expressions.AbstractExpressionKind),
                false,
                false,
                //IsMergeable
                false,
                //IsOverriddenInCascadingResolution
                false,
                true,
                //IsForeachableInExpression
                false,
                false,
                false            );
            #endregion PropertyBags
            #region PropertyDescriptors
            // Descriptor for the validation parent, shown as "Validation Parent". Its accessors
            // use the ParentEditRecord and PreviousParentEditRecordValue properties rather than
            // the raw fields, so edits made through the descriptor take the normal setter path.
            // Its default-value function always returns null.
            public static readonly ServiceStudio.Model.PropertyDescriptors.ParentEditRecordPropertyDescriptor<WebWidgets.AbstractTopLevelWidgetWithParentEditRecord> ParentEditRecordPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.ParentEditRecordPropertyDescriptor<WebWidgets.AbstractTopLevelWidgetWithParentEditRecord>(
                //PropertythisInfo
                new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(
                    PropertyType.ParentEditRecord,
                    "ParentEditRecord",
                    "Validation Parent",
                    null,
                    null,
                    false,
                    false,
                    false,
                    true,
                    true,
                    true,
                    //Null is not used in other way than as literal, serializing as an element
                    false,
                    new System.Func<ServiceStudio.Model.Interfaces.IObject, object>(obj => null),
                    null
                ),
                //MetadataGetter
                new System.Func<AbstractTopLevelWidgetWithParentEditRecord, PropertyMetadata>(o => ParentEditRecordPropertyMetadata),
                new System.Func<WebWidgets.AbstractTopLevelWidgetWithParentEditRecord, ServiceStudio.Model.Interfaces.IValidationWidget>((WebWidgets.AbstractTopLevelWidgetWithParentEditRecord obj) => obj.ParentEditRecord),
                new System.Action<WebWidgets.AbstractTopLevelWidgetWithParentEditRecord, ServiceStudio.Model.Interfaces.IValidationWidget>((WebWidgets.AbstractTopLevelWidgetWithParentEditRecord obj, ServiceStudio.Model.Interfaces.IValidationWidget val) => obj.ParentEditRecord = val),
                new System.Func<WebWidgets.AbstractTopLevelWidgetWithParentEditRecord, PreviousValue>((WebWidgets.AbstractTopLevelWidgetWithParentEditRecord obj) => obj.PreviousParentEditRecordValue),
                new System.Action<WebWidgets.AbstractTopLevelWidgetWithParentEditRecord, PreviousValue>((WebWidgets.AbstractTopLevelWidgetWithParentEditRecord obj, PreviousValue val) => obj.PreviousParentEditRecordValue = val)
            );

            // Descriptor for the previous value, linked to ParentEditRecordPropertyDescriptor
            // through its last argument. Static field initializers run in textual order, so this
            // declaration must stay below that one; if it were moved above, the link would receive
            // null. Only a getter is supplied here.
            public static readonly ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor PreviousParentEditRecordValuePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.PreviousValuePropertyDescriptor<WebWidgets.AbstractTopLevelWidgetWithParentEditRecord>(
                //PropertythisInfo
                new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(
                    PropertyType.PreviousValue,
                    "PreviousParentEditRecordValue",
                    "PreviousParentEditRecordValue",
                    null,
                    null,
                    true,
                    false,
                    false,
                    false,
                    false,
                    false,
                    //Null is not used in other way than as literal, serializing as an element
                    false,
                    new System.Func<ServiceStudio.Model.Interfaces.IObject, object>(obj => null),
                    null
                ),
                //MetadataGetter
                new System.Func<AbstractTopLevelWidgetWithParentEditRecord, PropertyMetadata>(o => PreviousParentEditRecordValuePropertyMetadata),
                new System.Func<WebWidgets.AbstractTopLevelWidgetWithParentEditRecord, PreviousValue>((WebWidgets.AbstractTopLevelWidgetWithParentEditRecord obj) => obj.PreviousParentEditRecordValue),
                ParentEditRecordPropertyDescriptor
            );

            // Style descriptor, shown as "Style Classes". Its getter and setter use the Style
            // property, and its default-value function returns null, not the empty string held in
            // StylePropertyMetadata.
            public static readonly ServiceStudio.Model.PropertyDescriptors.StylePropertyDescriptor<WebWidgets.AbstractTopLevelWidgetWithParentEditRecord> StylePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.StylePropertyDescriptor<WebWidgets.AbstractTopLevelWidgetWithParentEditRecord>(
                //PropertythisInfo
                new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(
                    PropertyType.Style,
                    "Style",
                    "Style Classes",
                    null,
                    null,
                    false,
                    false,
                    false,
                    true,
                    true,
                    true,
                    //Null is not used in other way than as literal, serializing as an element
                    false,
                    new System.Func<ServiceStudio.Model.Interfaces.IObject, object>(obj => null),
                    null
                ),
                //MetadataGetter
                new System.Func<AbstractTopLevelWidgetWithParentEditRecord, PropertyMetadata>(o => StylePropertyMetadata),
                new System.Func<WebWidgets.AbstractTopLevelWidgetWithParentEditRecord, string>((WebWidgets.AbstractTopLevelWidgetWithParentEditRecord obj) => obj.Style),
                new System.Action<WebWidgets.AbstractTopLevelWidgetWithParentEditRecord, string>((WebWidgets.AbstractTopLevelWidgetWithParentEditRecord obj, string val) => obj.Style = val)
            );

            // Visible descriptor. Its default-value function casts the object to this class and
            // returns VisibleDefaultValue, so calling it with an object of another type throws
            // InvalidCastException. VisiblePropertyMetadata is passed directly rather than through
            // a lambda, so that field must be initialized above this one in the text.
            public static readonly global::ServiceStudio.Model.ExpressionPropertyDescriptor<WebWidgets.AbstractTopLevelWidgetWithParentEditRecord> VisiblePropertyDescriptor = new global::ServiceStudio.Model.ExpressionPropertyDescriptor<WebWidgets.AbstractTopLevelWidgetWithParentEditRecord>(
                //PropertythisInfo
                new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(
                    PropertyType.Expression,
                    "Visible",
                    "Visible",
                    null,
                    null,
                    false,
                    false,
                    false,
                    true,
                    true,
                    true,
                    //Default is not used in other way than as literal, serializing as a property
                    false,
                    new System.Func<ServiceStudio.Model.Interfaces.IObject, object>(obj => ((WebWidgets.AbstractTopLevelWidgetWithParentEditRecord)obj).VisibleDefaultValue),
                    null
                ),
                //Expression specialized parameters
                //MetadataGetter
                new System.Func<AbstractTopLevelWidgetWithParentEditRecord, PropertyMetadata>(o => VisiblePropertyMetadata),
                new System.Func<WebWidgets.AbstractTopLevelWidgetWithParentEditRecord, ServiceStudio.Expressions.AbstractExpression>((WebWidgets.AbstractTopLevelWidgetWithParentEditRecord obj) => obj.Visible),
                null,
                null,
                BridaNia.Model.Implementation.CollectionIndex.Visible, VisiblePropertyMetadata, 
                //IsMergeable
                false
            );

            // Enabled counterpart of the Visible descriptor. AddExpression, RemoveExpression,
            // GetExpressionCollectionId and GetRequiredExpressionTypes compare against this
            // instance with ==, so a different descriptor object for Enabled would not match those
            // branches.
            public static readonly global::ServiceStudio.Model.ExpressionPropertyDescriptor<WebWidgets.AbstractTopLevelWidgetWithParentEditRecord> EnabledPropertyDescriptor = new global::ServiceStudio.Model.ExpressionPropertyDescriptor<WebWidgets.AbstractTopLevelWidgetWithParentEditRecord>(
                //PropertythisInfo
                new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(
                    PropertyType.Expression,
                    "Enabled",
                    "Enabled",
                    null,
                    null,
                    false,
                    false,
                    false,
                    true,
                    true,
                    true,
                    //Default is not used in other way than as literal, serializing as a property
                    false,
                    new System.Func<ServiceStudio.Model.Interfaces.IObject, object>(obj => ((WebWidgets.AbstractTopLevelWidgetWithParentEditRecord)obj).EnabledDefaultValue),
                    null
                ),
                //Expression specialized parameters
                //MetadataGetter
                new System.Func<AbstractTopLevelWidgetWithParentEditRecord, PropertyMetadata>(o => EnabledPropertyMetadata),
                new System.Func<WebWidgets.AbstractTopLevelWidgetWithParentEditRecord, ServiceStudio.Expressions.AbstractExpression>((WebWidgets.AbstractTopLevelWidgetWithParentEditRecord obj) => obj.Enabled),
                null,
                null,
                BridaNia.Model.Implementation.CollectionIndex.Enabled, EnabledPropertyMetadata, 
                //IsMergeable
                false
            );

            #endregion PropertyDescriptors

            #region Widget specific information
            #endregion

            // Sets Visible and Enabled from their literal True defaults. The constructors that
            // take a parent call it while they hold the write lock.
            private void InitializeDefaultValues()
            {
                this.SetVisible(VisibleDefaultValue);
                this.SetEnabled(EnabledDefaultValue);
            }

            // Each typed-parent overload casts its argument to IParent<AbstractTopLevelWidget> and
            // chains to the general parent constructor, so every overload gets the same
            // initialization.
            protected AbstractTopLevelWidgetWithParentEditRecord(ServiceStudio.Model.Nodes.AbstractWebContentNode parent) : this((ServiceStudio.Model.Interfaces.IParent<AbstractTopLevelWidget>)parent) { }
            protected AbstractTopLevelWidgetWithParentEditRecord(ServiceStudio.Model.WebWidgets.CustomPlaceholderWidget parent) : this((ServiceStudio.Model.Interfaces.IParent<AbstractTopLevelWidget>)parent) { }
            protected AbstractTopLevelWidgetWithParentEditRecord(ServiceStudio.Model.WebWidgets.AbstractCell parent) : this((ServiceStudio.Model.Interfaces.IParent<AbstractTopLevelWidget>)parent) { }
            protected AbstractTopLevelWidgetWithParentEditRecord(ServiceStudio.Model.WebWidgets.AbstractContainer parent) : this((ServiceStudio.Model.Interfaces.IParent<AbstractTopLevelWidget>)parent) { }
            protected AbstractTopLevelWidgetWithParentEditRecord(ServiceStudio.Model.WebWidgets.IfBranch parent) : this((ServiceStudio.Model.Interfaces.IParent<AbstractTopLevelWidget>)parent) { }
            protected AbstractTopLevelWidgetWithParentEditRecord(ServiceStudio.Model.WebWidgets.ListRecords parent) : this((ServiceStudio.Model.Interfaces.IParent<AbstractTopLevelWidget>)parent) { }
            protected AbstractTopLevelWidgetWithParentEditRecord(ServiceStudio.Model.WebWidgets.Link parent) : this((ServiceStudio.Model.Interfaces.IParent<AbstractTopLevelWidget>)parent) { }
            protected AbstractTopLevelWidgetWithParentEditRecord(ServiceStudio.Model.WebWidgets.EmailLink parent) : this((ServiceStudio.Model.Interfaces.IParent<AbstractTopLevelWidget>)parent) { }
            protected AbstractTopLevelWidgetWithParentEditRecord(ServiceStudio.Model.WebWidgets.Placeholder parent) : this((ServiceStudio.Model.Interfaces.IParent<AbstractTopLevelWidget>)parent) { }
            protected AbstractTopLevelWidgetWithParentEditRecord(ServiceStudio.Model.WebWidgets.PlaceholderArgument parent) : this((ServiceStudio.Model.Interfaces.IParent<AbstractTopLevelWidget>)parent) { }
            // General creation path. It starts with an empty extended-properties sequence, then
            // applies the defaults under the write lock; the finally block releases the lock even
            // if setting a default throws.
            protected AbstractTopLevelWidgetWithParentEditRecord(ServiceStudio.Model.Interfaces.IParent<AbstractTopLevelWidget> parent) : base(parent)
            {
                // Set before the defaults are applied, so the collection is never null even while
                // InitializeDefaultValues runs.
                this._extendedProperties = ServiceStudio.Model.Collections.EmptySequence<ServiceStudio.Model.ExtendedProperty>();

                this.EnterWriteLock();
                try
                {
                    this.InitializeDefaultValues();
                }
                finally
                {
                    this.ExitWriteLock();
                }
            }
            // Key-only construction sets the empty sequence but applies no defaults and takes no
            // lock. Visible and Enabled stay unset until something assigns them.
            protected AbstractTopLevelWidgetWithParentEditRecord(BridaNia.ObjectKeys.ObjectKey key) : base(key) 
            {
                this._extendedProperties = ServiceStudio.Model.Collections.EmptySequence<ServiceStudio.Model.ExtendedProperty>();
            }
            // Same as the general parent constructor, except that the explicit object key is
            // passed to the base class.
            protected internal AbstractTopLevelWidgetWithParentEditRecord(ServiceStudio.Model.Interfaces.IParent<AbstractTopLevelWidget> parent, BridaNia.ObjectKeys.ObjectKey key) : base(parent, key)
            {
                this._extendedProperties = ServiceStudio.Model.Collections.EmptySequence<ServiceStudio.Model.ExtendedProperty>();

                this.EnterWriteLock();
                try
                {
                    this.InitializeDefaultValues();
                }
                finally
                {
                    this.ExitWriteLock();
                }
            }
            // Rebuilds state from an undo stream by reading fields directly. The order must match
            // Serialize: parent edit record, previous value, style, visible, enabled, extended
            // properties. Changing the order on one side without the other shifts every later
            // field.
            protected AbstractTopLevelWidgetWithParentEditRecord(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader)
            {
                this._extendedProperties = ServiceStudio.Model.Collections.EmptySequence<ServiceStudio.Model.ExtendedProperty>();

                reader.Read(out this._parentEditRecord);
                reader.Read(out this._previousParentEditRecordValue);
                reader.Read(out this._style);
                reader.Read(out this._visible);
                reader.Read(out this._enabled);
                reader.Read(out this._extendedProperties);
                // A null extended-properties sequence from the stream is replaced with an empty
                // one, so later code can count and iterate it without null checks.
                if (this._extendedProperties == null)
                {
                    this._extendedProperties = ServiceStudio.Model.Collections.EmptySequence<ServiceStudio.Model.ExtendedProperty>();
                }
            }

            // Writes the base state first, then each member only when the writer's ShouldSerialize
            // accepts that member's metadata, in the order the undo constructor reads them.
            public override void Serialize(ServiceStudio.Serialization.IBinarySerializer writer)
            {
                base.Serialize(writer);
                if (writer.ShouldSerialize(AbstractTopLevelWidgetWithParentEditRecord.ParentEditRecordPropertyMetadata))
                {
                    // The parent edit record is written through its ISSSerializable form.
                    writer.Write((ServiceStudio.Serialization.ISSSerializable)this._parentEditRecord);
                }
                if (writer.ShouldSerialize(AbstractTopLevelWidgetWithParentEditRecord.PreviousParentEditRecordValuePropertyMetadata))
                {
                    writer.Write(this._previousParentEditRecordValue);
                }
                if (writer.ShouldSerialize(AbstractTopLevelWidgetWithParentEditRecord.StylePropertyMetadata))
                {
                    writer.Write(this._style);
                }
                if (writer.ShouldSerialize(AbstractTopLevelWidgetWithParentEditRecord.VisiblePropertyMetadata))
                {
                    writer.Write(this._visible);
                }
                if (writer.ShouldSerialize(AbstractTopLevelWidgetWithParentEditRecord.EnabledPropertyMetadata))
                {
                    writer.Write(this._enabled);
                }
                if (writer.ShouldSerialize(AbstractTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata))
                {
                    // Writes through the ExtendedProperties property rather than the backing
                    // field.
                    writer.Write(this.ExtendedProperties);
                }
            }

            // Reads the members stored as attributes after the base class has read its own.
            // Visible and Enabled are read from attributes only when the loader reports that they
            // are not stored as elements; otherwise InnerLoadChildren picks them up.
            public override void LoadPropertyAttributes(ServiceStudio.Serialization.IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);
                // The validation parent is resolved as a reference keyed by its metadata, with
                // this object as the referrer.
                this._parentEditRecord = loader.LoadReference<ServiceStudio.Model.Interfaces.IValidationWidget>(this, ParentEditRecordPropertyMetadata);
                this._previousParentEditRecordValue = loader.GetPreviousValue(PreviousParentEditRecordValuePropertyMetadata);
                this._style = loader.GetString(StylePropertyMetadata);
                if(!loader.LoadExpressionOrSQLExpressionAsElement(VisiblePropertyMetadata))
                {
                    // Runs inside ExecuteDuringLoadOrImport. The lambda captures the loader and
                    // reads the attribute string only when it runs, so the loader must still be
                    // usable at that point.
                    this.ExecuteDuringLoadOrImport(() => this.SetVisible(loader.GetString(VisiblePropertyMetadata)));
                }
                if(!loader.LoadExpressionOrSQLExpressionAsElement(EnabledPropertyMetadata))
                {
                    this.ExecuteDuringLoadOrImport(() => this.SetEnabled(loader.GetString(EnabledPropertyMetadata)));
                }
            }

            // Writes the members stored as attributes after the base class has written its own,
            // each guarded by ShouldSave.
            public override void SavePropertyAttributes(ServiceStudio.Serialization.IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);
                if (saver.ShouldSave(this, AbstractTopLevelWidgetWithParentEditRecord.ParentEditRecordPropertyMetadata))
                {
                    // Passes both the reference metadata and the previous-value metadata, along
                    // with the target as an AbstractObject, or null when no parent is set.
                    saver.SaveReference(this, AbstractTopLevelWidgetWithParentEditRecord.ParentEditRecordPropertyMetadata, AbstractTopLevelWidgetWithParentEditRecord.PreviousParentEditRecordValuePropertyMetadata, this._parentEditRecord == null ? null : ((ServiceStudio.Model.Interfaces.IObject)this._parentEditRecord).AsAbstractObject);
                }
                // The previous value becomes its own attribute only when one exists and no current
                // parent is set. With a parent set, this branch is skipped even if a previous
                // value is stored; with both null, nothing is written.
                if (saver.ShouldSave(this, AbstractTopLevelWidgetWithParentEditRecord.PreviousParentEditRecordValuePropertyMetadata) && this._previousParentEditRecordValue != null && this._parentEditRecord == null)
                {
                    saver.AddAttribute((BridaNia.MetaModel.IPropertyMetadata)AbstractTopLevelWidgetWithParentEditRecord.PreviousParentEditRecordValuePropertyMetadata, this._previousParentEditRecordValue);
                }
                // Style is written as a plain string attribute, including an empty string when
                // ShouldSave allows it.
                if (saver.ShouldSave(this, AbstractTopLevelWidgetWithParentEditRecord.StylePropertyMetadata))
                {
                    saver.AddAttribute((BridaNia.MetaModel.IPropertyMetadata)AbstractTopLevelWidgetWithParentEditRecord.StylePropertyMetadata, this._style);
                }
                // Visible becomes an attribute only when the saver does not store it as an
                // element. SaveChildren covers the element case with the opposite test, so Visible
                // is written at most once.
                if (!saver.SaveExpressionOrSQLExpressionAsElement(AbstractTopLevelWidgetWithParentEditRecord.VisiblePropertyMetadata) && saver.ShouldSave(this, AbstractTopLevelWidgetWithParentEditRecord.VisiblePropertyMetadata))
                {
                    saver.AddAttribute((BridaNia.MetaModel.IPropertyMetadata)AbstractTopLevelWidgetWithParentEditRecord.VisiblePropertyMetadata, this._visible);
                }
                if (!saver.SaveExpressionOrSQLExpressionAsElement(AbstractTopLevelWidgetWithParentEditRecord.EnabledPropertyMetadata) && saver.ShouldSave(this, AbstractTopLevelWidgetWithParentEditRecord.EnabledPropertyMetadata))
                {
                    saver.AddAttribute((BridaNia.MetaModel.IPropertyMetadata)AbstractTopLevelWidgetWithParentEditRecord.EnabledPropertyMetadata, this._enabled);
                }
            }

            // Loads the members stored as elements after the base class: Visible and Enabled
            // expressions into their collection indexes when they were saved as elements, and
            // extended properties when ShouldLoad accepts them.
            protected override void InnerLoadChildren(ServiceStudio.Serialization.IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);
                // This is the opposite of the test in LoadPropertyAttributes, so for a given
                // loader Visible is read on exactly one of the two paths; the Enabled check below
                // works the same way.
                if (loader.LoadExpressionOrSQLExpressionAsElement(VisiblePropertyMetadata))
                {
                    loader.LoadChildren(this, VisiblePropertyDescriptor.CollectionIndex);
                }
                if (loader.LoadExpressionOrSQLExpressionAsElement(EnabledPropertyMetadata))
                {
                    loader.LoadChildren(this, EnabledPropertyDescriptor.CollectionIndex);
                }
                if(loader.ShouldLoad(AbstractTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata))
                {
                    loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.ExtendedProperties);
                }
            }
            // Saves the members stored as elements. Visible and Enabled each become a single child
            // element when the saver chooses element form and ShouldSave allows it; extended
            // properties are saved as a collection.
            public override void SaveChildren(ServiceStudio.Serialization.IXmlSerializer saver)
            {
                base.SaveChildren(saver);
                if (saver.SaveExpressionOrSQLExpressionAsElement(VisiblePropertyMetadata) && saver.ShouldSave(this, VisiblePropertyMetadata))
                {
                    saver.SaveChild(VisiblePropertyMetadata, VisiblePropertyDescriptor.CollectionIndex, this.Visible);
                }
                if (saver.SaveExpressionOrSQLExpressionAsElement(EnabledPropertyMetadata) && saver.ShouldSave(this, EnabledPropertyMetadata))
                {
                    saver.SaveChild(EnabledPropertyMetadata, EnabledPropertyDescriptor.CollectionIndex, this.Enabled);
                }
                if (saver.ShouldSave(this, AbstractTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata))
                {
                    // The current count is passed along with the sequence. An empty collection
                    // therefore passes a count of zero.
                    saver.SaveChildren(this, AbstractTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata, this.ExtendedProperties, this.ExtendedProperties.Count);
                }
            }

            // When the replaced object is the current validation parent, the reference moves to
            // the new object with reason ReferenceReplaced. If the new object is not an
            // IValidationWidget, the as cast yields null and the reference is cleared instead.
            public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
            {
                base.ReplaceReferences(previousObject, newObject);
                // The null check comes first, so a widget with no validation parent ignores every
                // replacement.
                if (this._parentEditRecord != null && previousObject == ((ServiceStudio.Model.Interfaces.IObject)this._parentEditRecord).AsAbstractObject)
                {
                    ServiceStudio.Model.Interfaces.IValidationWidget newObjValidationWidget = newObject as ServiceStudio.Model.Interfaces.IValidationWidget;
                    this.SetParentEditRecord(newObjValidationWidget, ServiceStudio.Model.SetReason.ReferenceReplaced);
                }
            }

            // Drops the validation-parent reference when the removed object is that parent. The
            // field is set to null directly, bypassing SetParentEditRecord.
            public override void CleanupReferences(AbstractObject previousObject)
            {
                base.CleanupReferences(previousObject);
                // Asserts that change tracking is off on the owning eSpace before any field is
                // written directly below.
                this.OwnerESpace.TrackChanges.MustBeFalse();
                if (this._parentEditRecord != null && previousObject == ((ServiceStudio.Model.Interfaces.IObject)this._parentEditRecord).AsAbstractObject)
                {
                    this._parentEditRecord = null;
                }
            }

            // Yields the base class's referenced objects first, then the validation parent if one
            // is set; with no parent, the sequence is the same as the base one.
            public override System.Collections.Generic.IEnumerable<AbstractObject> ReferedObjects
            {
                get
                {
                    foreach (var b in base.ReferedObjects)
                    {
                        yield return b;
                    }
                    if (this._parentEditRecord != null)
                    {
                        yield return ((ServiceStudio.Model.Interfaces.IObject)this._parentEditRecord).AsAbstractObject;
                    }
                }
            }
                        // Explicit interface implementation that forwards to the class's own
                        // Rebind method and returns its result.
                        bool ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName.Rebind(ServiceStudio.Model.Interfaces.IReferedByName renamedObj) { return this.Rebind(renamedObj); }
        }
    }
}
