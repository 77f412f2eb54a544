/*
 * Holds the Mandatory expression and the width and margin layout values of an abstract referenced
 * input widget, and plugs them into the generic model machinery. Static metadata, accessor and
 * descriptor fields describe each property. The collection and expression overrides check for the
 * Mandatory collection index and pass every other index to the base class, so Mandatory acts as a
 * one-slot child collection. Values are stored in three pairs: the undo constructor and Serialize
 * (binary, order-sensitive), LoadPropertyAttributes and SavePropertyAttributes (XML attributes),
 * and InnerLoadChildren and SaveChildren (Mandatory in element form). Constructors that build a
 * live object or a proxy run InitializeDefaultValues under the write lock.
 */
using System;
using System.Collections.Generic;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.ObjectKeys;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Model;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Verify;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Serialization;
using ServiceStudio.Commands;
using ServiceStudio.Undo;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public abstract partial class AbstractReferenceInput : AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidation, WebWidgetInterfaces.IAbstractInput
        {
			#region Properties

            /// <summary>
            /// Only expression kinds that report themselves allowed in this widget may go into the
            /// Mandatory collection. Every other collection index falls back to the base rules.
            /// </summary>
            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                if (collectionIndex == MandatoryPropertyDescriptor.CollectionIndex)
                    return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this);
                return base.AcceptsKindInCollection(collectionIndex, childKind);
            }
            /// <summary>
            /// Wraps the single _mandatory field as a sequence so generic child traversal can reach
            /// it. For Mandatory, skipUnloadedObjects is not consulted; it is only passed on for
            /// base collections.
            /// </summary>
            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                if (collectionIndex == MandatoryPropertyDescriptor.CollectionIndex)
                    return _mandatory.ToSSSequence();
                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }
            /// <summary>
            /// The Mandatory collection is empty exactly when no expression is stored, which fits
            /// its one-slot nature.
            /// </summary>
            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
            {
                if (collectionIndex == MandatoryPropertyDescriptor.CollectionIndex)
                    return _mandatory == null;
                return base.ChildCollectionIsEmpty(collectionIndex);
            }

            public AbstractExpression Mandatory { get { return _mandatory; } }
            /// <summary>
            /// Sets Mandatory from source text by handing this property's descriptor to the shared
            /// AbstractExpression.SetExpression helper, which receives the widget and the
            /// descriptor.
            /// </summary>
            public void SetMandatory(string value) { AbstractExpression.SetExpression(this, MandatoryPropertyDescriptor, value); }

            /// <summary>
            /// Does not call the base, so only the Mandatory and Visible collections are reported
            /// through this property, in that order.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Expressions
            {
                get
                {
                    yield return MandatoryCollectionMetadata;
                    yield return VisibleCollectionMetadata;
                }
            }

            /// <summary>
            /// Mandatory is answered from the field. Any other index, including Visible, is
            /// resolved by the base class.
            /// </summary>
            public override AbstractExpression GetExpression(CollectionIndex expressionIndex)
            {
                if (expressionIndex == MandatoryPropertyDescriptor.CollectionIndex)
                    return Mandatory;
                return base.GetExpression(expressionIndex);
            }

            /// <summary>
            /// An incoming Mandatory expression is stored with reason PropertyChanged, and then the
            /// after-added hook fires. The early return keeps the base class from also attaching
            /// it.
            /// </summary>
            protected override void AddExpression(AbstractExpression child)
            {
                if (child.AssociatedProperty.AsPropertyDescriptor == MandatoryPropertyDescriptor)
                {
                    // Debug assertion that the one-slot Mandatory collection is still empty before
                    // a child is put into it.
                    global::BridaNia.RuntimeCommon.DebugExtensions.MustNotBeSet(Mandatory);
                    SetMandatory(child, SetReason.PropertyChanged);
                    OnAfterChildAdded(child);
                    return;
                }
                base.AddExpression(child);
            }

            /// <summary>
            /// Removing the Mandatory expression asserts that one is present and stores null in its
            /// place. Other expressions are removed by the base class.
            /// </summary>
            protected override void RemoveExpression(AbstractExpression child)
            {
                if (child.AssociatedProperty.AsPropertyDescriptor == MandatoryPropertyDescriptor)
                {
                    global::BridaNia.RuntimeCommon.DebugExtensions.MustBeSet(Mandatory);
                    SetMandatory((AbstractExpression)null, SetReason.PropertyChanged);
                    return;
                }
                base.RemoveExpression(child);
            }

            /// <summary>
            /// Maps a Mandatory child to its collection metadata, the same object that the
            /// Expressions enumeration yields.
            /// </summary>
            protected override CollectionMetadata GetExpressionCollectionId(AbstractExpression child)
            {
                if (child.AssociatedProperty.AsPropertyDescriptor == MandatoryPropertyDescriptor)
                    return MandatoryCollectionMetadata;
                
                return base.GetExpressionCollectionId(child);
            }

            /// <summary>
            /// Mandatory accepts any result type (RequiredTypes.Any). Other expression properties
            /// get their required types from the base class.
            /// </summary>
            public override RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty)
            {
                RequiredTypes resultToReturn;

                if (exprProperty.AsPropertyDescriptor == MandatoryPropertyDescriptor)
                    resultToReturn = RequiredTypes.Any;

                else
                    resultToReturn = base.GetRequiredExpressionTypes(exprProperty);

                return resultToReturn;
            }

           /// <summary>
           /// Mandatory validation is delegated entirely to its descriptor's
           /// AddMandatoryVerifyMessages, and the base check is skipped for it.
           /// </summary>
           public override void ValidateMandatoryOfExpression(IExpressionPropertyDescriptor exprProperty, Action<VerifyMessage> addMessage)
            {
                if (exprProperty.AsPropertyDescriptor == MandatoryPropertyDescriptor)
                {
                    MandatoryPropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
                    return;
                }
                
                base.ValidateMandatoryOfExpression(exprProperty, addMessage);
            }
			
			

        /// <summary>
        /// This metadata instance is the key used by ShouldSerialize, ShouldSave, the loader and
        /// the XML saver for Mandatory, so saving and loading must both refer to this same field.
        /// </summary>
        public static PropertyMetadata MandatoryPropertyMetadata = new PropertyMetadata("Mandatory", "Mandatory", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
		/// <summary>
		/// Reads the _mandatory field directly, without going through the Mandatory property.
		/// </summary>
		private static readonly Func<AbstractReferenceInput, ServiceStudio.Expressions.AbstractExpression> _mandatoryGetter = (AbstractReferenceInput obj) => obj._mandatory;
		/// <summary>
		/// Writes _mandatory directly, bypassing SetMandatory and the add and remove hooks.
		/// </summary>
		private static readonly Action<AbstractReferenceInput, ServiceStudio.Expressions.AbstractExpression> _mandatorySetter = (AbstractReferenceInput obj, ServiceStudio.Expressions.AbstractExpression val) => { obj._mandatory = val; };
		/// <summary>
		/// Collection metadata for CollectionIndex.Mandatory, typed to AbstractExpressionKind. It
		/// is returned both by Expressions and by GetExpressionCollectionId.
		/// </summary>
		public static CollectionMetadata MandatoryCollectionMetadata = new CollectionMetadata(CollectionIndex.Mandatory, "Mandatory", false, false, false, true, false, false, false, null, null, false, typeof(ServiceStudio.Expressions.AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);
        /// <summary>
        /// The CollectionIndex of this descriptor is the value that every Mandatory branch in this
        /// class compares against. Its value getter reads through the public Mandatory property.
        /// </summary>
        public static ExpressionPropertyDescriptor<AbstractReferenceInput> MandatoryPropertyDescriptor = new ExpressionPropertyDescriptor<ServiceStudio.Model.WebWidgets.AbstractReferenceInput>(new PropertyDescriptorInfo(PropertyType.Expression, "Mandatory", "Mandatory", null, null, false, false, false, true, false, false, false, ((Func<IObject, object>)((IObject obj) => null)), null), (Func<ServiceStudio.Model.WebWidgets.AbstractReferenceInput, PropertyMetadata>)((o) => MandatoryPropertyMetadata), (Func<ServiceStudio.Model.WebWidgets.AbstractReferenceInput, ServiceStudio.Expressions.AbstractExpression>)((obj) => obj.Mandatory), null, null, CollectionIndex.Mandatory, MandatoryPropertyMetadata, false);

        /// <summary>
        /// Metadata key for the Width string in binary and XML storage.
        /// </summary>
        public static PropertyMetadata WidthPropertyMetadata = new PropertyMetadata("Width", "Width", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
		/// <summary>
		/// Direct field accessors for _width, which skip the Width property.
		/// </summary>
		private static readonly Func<AbstractReferenceInput, string> _widthGetter = (AbstractReferenceInput obj) => obj._width;
		private static readonly Action<AbstractReferenceInput, string> _widthSetter = (AbstractReferenceInput obj, string val) => { obj._width = val; };
        /// <summary>
        /// Unlike _widthSetter, the descriptor's getter and setter go through the Width property,
        /// so any logic in that property runs when the value is changed through the descriptor.
        /// </summary>
        public static ServiceStudio.Model.PropertyDescriptors.WidthPropertyDescriptor<AbstractReferenceInput> WidthPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.WidthPropertyDescriptor<ServiceStudio.Model.WebWidgets.AbstractReferenceInput>(new PropertyDescriptorInfo(PropertyType.Width, "Width", "Width", null, null, false, false, false, true, false, true, false, ((Func<IObject, object>)((IObject obj) => null)), null), (Func<ServiceStudio.Model.WebWidgets.AbstractReferenceInput, PropertyMetadata>)((o) => WidthPropertyMetadata), (Func<ServiceStudio.Model.WebWidgets.AbstractReferenceInput, string>)((obj) => obj.Width), delegate(ServiceStudio.Model.WebWidgets.AbstractReferenceInput obj, string val)
        {
            obj.Width = val;
        });
        /// <summary>
        /// Metadata key for the MarginLeft string in binary and XML storage.
        /// </summary>
        public static PropertyMetadata MarginLeftPropertyMetadata = new PropertyMetadata("MarginLeft", "MarginLeft", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
		private static readonly Func<AbstractReferenceInput, string> _marginLeftGetter = (AbstractReferenceInput obj) => obj._marginLeft;
		private static readonly Action<AbstractReferenceInput, string> _marginLeftSetter = (AbstractReferenceInput obj, string val) => { obj._marginLeft = val; };
        /// <summary>
        /// Horizontal-margin descriptor whose accessors go through the MarginLeft property rather
        /// than the field.
        /// </summary>
        public static ServiceStudio.Model.PropertyDescriptors.HorizontalMarginPropertyDescriptor<AbstractReferenceInput> MarginLeftPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.HorizontalMarginPropertyDescriptor<ServiceStudio.Model.WebWidgets.AbstractReferenceInput>(new PropertyDescriptorInfo(PropertyType.HorizontalMargin, "MarginLeft", "Margin Left", null, null, false, false, false, true, false, true, false, ((Func<IObject, object>)((IObject obj) => null)), null), (Func<ServiceStudio.Model.WebWidgets.AbstractReferenceInput, PropertyMetadata>)((o) => MarginLeftPropertyMetadata), (Func<ServiceStudio.Model.WebWidgets.AbstractReferenceInput, string>)((obj) => obj.MarginLeft), delegate(ServiceStudio.Model.WebWidgets.AbstractReferenceInput obj, string val)
        {
            obj.MarginLeft = val;
        });
        /// <summary>
        /// Metadata key for the MarginTop string in binary and XML storage.
        /// </summary>
        public static PropertyMetadata MarginTopPropertyMetadata = new PropertyMetadata("MarginTop", "MarginTop", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
		private static readonly Func<AbstractReferenceInput, string> _marginTopGetter = (AbstractReferenceInput obj) => obj._marginTop;
		private static readonly Action<AbstractReferenceInput, string> _marginTopSetter = (AbstractReferenceInput obj, string val) => { obj._marginTop = val; };
        /// <summary>
        /// Vertical-margin descriptor whose accessors go through the MarginTop property rather than
        /// the field.
        /// </summary>
        public static ServiceStudio.Model.PropertyDescriptors.VerticalMarginPropertyDescriptor<AbstractReferenceInput> MarginTopPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.VerticalMarginPropertyDescriptor<ServiceStudio.Model.WebWidgets.AbstractReferenceInput>(new PropertyDescriptorInfo(PropertyType.VerticalMargin, "MarginTop", "Margin Top", null, null, false, false, false, true, false, true, false, ((Func<IObject, object>)((IObject obj) => null)), null), (Func<ServiceStudio.Model.WebWidgets.AbstractReferenceInput, PropertyMetadata>)((o) => MarginTopPropertyMetadata), (Func<ServiceStudio.Model.WebWidgets.AbstractReferenceInput, string>)((obj) => obj.MarginTop), delegate(ServiceStudio.Model.WebWidgets.AbstractReferenceInput obj, string val)
        {
            obj.MarginTop = val;
        });

        /// <summary>
        /// EffectiveWidth is an enum stored beside the raw Width string.
        /// InvalidateLayoutCacheProperties recomputes it from GridLayout.
        /// </summary>
        public static PropertyMetadata EffectiveWidthPropertyMetadata = new PropertyMetadata("EffectiveWidth", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);
		private static readonly Func<AbstractReferenceInput, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType> _effectiveWidthGetter = (AbstractReferenceInput obj) => obj._effectiveWidth;
		private static readonly Action<AbstractReferenceInput, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType> _effectiveWidthSetter = (AbstractReferenceInput obj, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType val) => { obj._effectiveWidth = val; };
        /// <summary>
        /// The default-value function of this descriptor casts the object to this type and reads
        /// EffectiveWidthDefaultValue.
        /// </summary>
        public static ServiceStudio.Model.PropertyDescriptors.EnumPropertyDescriptor<AbstractReferenceInput, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType> EffectiveWidthPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.EnumPropertyDescriptor<ServiceStudio.Model.WebWidgets.AbstractReferenceInput, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType>(new PropertyDescriptorInfo(PropertyType.Enumeration, "EffectiveWidth", "EffectiveWidth", null, null, false, false, false, false, false, false, false, ((Func<IObject, object>)((IObject obj) => ((ServiceStudio.Model.WebWidgets.AbstractReferenceInput)obj).EffectiveWidthDefaultValue)), null), (Func<ServiceStudio.Model.WebWidgets.AbstractReferenceInput, PropertyMetadata>)((o) => EffectiveWidthPropertyMetadata), (Func<ServiceStudio.Model.WebWidgets.AbstractReferenceInput, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType>)((obj) => obj.EffectiveWidth), delegate(ServiceStudio.Model.WebWidgets.AbstractReferenceInput obj, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType val)
        {
            obj.EffectiveWidth = val;
        });
        /// <summary>
        /// The default is the enum's zero value.
        /// </summary>
        public  BridaNia.Model.Implementation.Enumerations.EffectiveWidthType EffectiveWidthDefaultValue { get { return (BridaNia.Model.Implementation.Enumerations.EffectiveWidthType)0; } }
        /// <summary>
        /// EffectiveMarginLeft is likewise an enum, recomputed from GridLayout by
        /// InvalidateLayoutCacheProperties.
        /// </summary>
        public static PropertyMetadata EffectiveMarginLeftPropertyMetadata = new PropertyMetadata("EffectiveMarginLeft", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);
		private static readonly Func<AbstractReferenceInput, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType> _effectiveMarginLeftGetter = (AbstractReferenceInput obj) => obj._effectiveMarginLeft;
		private static readonly Action<AbstractReferenceInput, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType> _effectiveMarginLeftSetter = (AbstractReferenceInput obj, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType val) => { obj._effectiveMarginLeft = val; };
        /// <summary>
        /// The default-value function reads EffectiveMarginLeftDefaultValue from the instance.
        /// </summary>
        public static ServiceStudio.Model.PropertyDescriptors.EnumPropertyDescriptor<AbstractReferenceInput, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType> EffectiveMarginLeftPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.EnumPropertyDescriptor<ServiceStudio.Model.WebWidgets.AbstractReferenceInput, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType>(new PropertyDescriptorInfo(PropertyType.Enumeration, "EffectiveMarginLeft", "EffectiveMarginLeft", null, null, false, false, false, false, false, false, false, ((Func<IObject, object>)((IObject obj) => ((ServiceStudio.Model.WebWidgets.AbstractReferenceInput)obj).EffectiveMarginLeftDefaultValue)), null), (Func<ServiceStudio.Model.WebWidgets.AbstractReferenceInput, PropertyMetadata>)((o) => EffectiveMarginLeftPropertyMetadata), (Func<ServiceStudio.Model.WebWidgets.AbstractReferenceInput, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType>)((obj) => obj.EffectiveMarginLeft), delegate(ServiceStudio.Model.WebWidgets.AbstractReferenceInput obj, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType val)
        {
            obj.EffectiveMarginLeft = val;
        });
        /// <summary>
        /// The default is the enum's zero value.
        /// </summary>
        public  BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType EffectiveMarginLeftDefaultValue { get { return (BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType)0; } }

			#endregion

			#region InitializeDefaultValues

			/// <summary>
			/// Only a field still at the enum's zero value is assigned its default, so a value that
			/// is already set is left alone. The assignments go through the property setters rather
			/// than the fields.
			/// </summary>
			private void InitializeDefaultValues()
			{
				if (this.EffectiveWidth == (BridaNia.Model.Implementation.Enumerations.EffectiveWidthType)0)
					this.EffectiveWidth = this.EffectiveWidthDefaultValue;
				if (this.EffectiveMarginLeft == (BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType)0)
					this.EffectiveMarginLeft = this.EffectiveMarginLeftDefaultValue;
			}

			#endregion

			#region Constructors

			/// <summary>
			/// Each typed overload casts its specific parent to IParent and chains to the common
			/// constructor below, so all of them share the same defaulting path.
			/// </summary>
			protected AbstractReferenceInput(global::ServiceStudio.Model.ReferenceWebBlock parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }
			protected AbstractReferenceInput(ServiceStudio.Model.WebWidgets.ReferenceCustomPlaceholderWidget parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }
			protected AbstractReferenceInput(ServiceStudio.Model.WebWidgets.AbstractReferenceCell parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }
			protected AbstractReferenceInput(ServiceStudio.Model.WebWidgets.AbstractReferenceContainer parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }
			protected AbstractReferenceInput(ServiceStudio.Model.WebWidgets.ReferenceIfBranch parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }
			protected AbstractReferenceInput(ServiceStudio.Model.WebWidgets.ReferenceListRecords parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }
			protected AbstractReferenceInput(ServiceStudio.Model.WebWidgets.ReferenceLink parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }
			protected AbstractReferenceInput(ServiceStudio.Model.WebWidgets.ReferenceEmailLink parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }
			protected AbstractReferenceInput(ServiceStudio.Model.WebWidgets.ReferencePlaceholder parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }
			protected AbstractReferenceInput(ServiceStudio.Model.WebWidgets.ReferencePlaceholderArgument parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }

            /// <summary>
            /// Used to create a new instance.
            /// </summary>
            /// <param name="parent">The parent of this child. This child is automatically added to the parent's children collection.
            ///  If the parent is null it is your responsibility to add the child to its owner espace.</param>
            protected AbstractReferenceInput(IParent<AbstractReferenceTopLevelWidget> parent): base(parent)
            {
                // Defaults are applied under the write lock. The finally block releases the lock
                // even if initialization throws, so a failure cannot leave the object locked.
                EnterWriteLock();
                try
                {
                    InitializeDefaultValues();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Used by system operations to create an unloaded object.
            /// </summary>
            protected AbstractReferenceInput(ObjectKey key) : base(key) { }

            /// <summary>
            /// Used by system operations to create an object proxy.
            /// </summary>
            protected internal AbstractReferenceInput(IParent<AbstractReferenceTopLevelWidget> parent, ObjectKey key) : base(parent, key)
            {
                // Proxies get the same defaulting under lock as new objects. The key-only
                // constructor above does not run InitializeDefaultValues.
                EnterWriteLock();
                try
                {
                    InitializeDefaultValues();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

			#endregion

			#region Deserialization

            /// <summary>
            /// Fields are read in a fixed order that must match the write order in Serialize.
            /// Reordering or inserting on one side shifts every later value.
            /// </summary>
            protected AbstractReferenceInput(IUndoDeserializer reader)
                : base(reader)
            {
                reader.Read(out _mandatory);
                reader.Read(out _width);
                reader.Read(out _marginLeft);
                reader.Read(out _marginTop);
                reader.Read(out _effectiveWidth);
                reader.Read(out _effectiveMarginLeft);
            }

            /// <summary>
            /// The base fields are written first, then the six fields in the same order the undo
            /// constructor reads them. Each write is gated by the writer's ShouldSerialize check
            /// for that metadata.
            /// </summary>
            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);
                if (writer.ShouldSerialize(MandatoryPropertyMetadata)) writer.Write(_mandatory);
                if (writer.ShouldSerialize(ServiceStudio.Model.WebWidgets.AbstractReferenceInput.WidthPropertyMetadata)) writer.Write(_width);
                if (writer.ShouldSerialize(ServiceStudio.Model.WebWidgets.AbstractReferenceInput.MarginLeftPropertyMetadata)) writer.Write(_marginLeft);
                if (writer.ShouldSerialize(ServiceStudio.Model.WebWidgets.AbstractReferenceInput.MarginTopPropertyMetadata)) writer.Write(_marginTop);
                if (writer.ShouldSerialize(ServiceStudio.Model.WebWidgets.AbstractReferenceInput.EffectiveWidthPropertyMetadata)) writer.Write(_effectiveWidth);
                if (writer.ShouldSerialize(ServiceStudio.Model.WebWidgets.AbstractReferenceInput.EffectiveMarginLeftPropertyMetadata)) writer.Write(_effectiveMarginLeft);
            }


			#endregion

			#region Load/Save

			/// <summary>
			/// Base attributes are loaded first, then the layout strings and effective enums
			/// straight into their fields. Loading into the fields skips the property setters.
			/// </summary>
			public override void LoadPropertyAttributes(IObjectAttributeReader loader)
			{
				base.LoadPropertyAttributes(loader);
                this._width = loader.GetString(WidthPropertyMetadata);

                this._marginLeft = loader.GetString(MarginLeftPropertyMetadata);

                this._marginTop = loader.GetString(MarginTopPropertyMetadata);

                this._effectiveWidth = loader.GetEnum<BridaNia.Model.Implementation.Enumerations.EffectiveWidthType>(EffectiveWidthPropertyMetadata);

                this._effectiveMarginLeft = loader.GetEnum<BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType>(EffectiveMarginLeftPropertyMetadata);

                // If the loader treats Mandatory as an element, InnerLoadChildren loads it.
                // Otherwise the attribute text is applied through SetMandatory, queued with
                // ExecuteDuringLoadOrImport instead of being run at once.
                if (!loader.LoadExpressionOrSQLExpressionAsElement(MandatoryPropertyMetadata))
                    ExecuteDuringLoadOrImport(() => this.SetMandatory(loader.GetString(MandatoryPropertyMetadata)));
			}

			/// <summary>
			/// Each layout attribute is written only when ShouldSave allows it for this object.
			/// </summary>
			public override void SavePropertyAttributes(IXmlSerializer saver)
			{
				base.SavePropertyAttributes(saver);
                if (saver.ShouldSave(this, WidthPropertyMetadata))
                    saver.AddAttribute(WidthPropertyMetadata, _width);

                if (saver.ShouldSave(this, MarginLeftPropertyMetadata))
                    saver.AddAttribute(MarginLeftPropertyMetadata, _marginLeft);

                if (saver.ShouldSave(this, MarginTopPropertyMetadata))
                    saver.AddAttribute(MarginTopPropertyMetadata, _marginTop);

                if (saver.ShouldSave(this, EffectiveWidthPropertyMetadata))
                    saver.AddAttribute(EffectiveWidthPropertyMetadata, _effectiveWidth);

                if (saver.ShouldSave(this, EffectiveMarginLeftPropertyMetadata))
                    saver.AddAttribute(EffectiveMarginLeftPropertyMetadata, _effectiveMarginLeft);

                // Mandatory is written as an attribute only when the element form is not used.
                // SaveChildren has the opposite condition, so Mandatory is written at most once
                // per save.
                if (!saver.SaveExpressionOrSQLExpressionAsElement(MandatoryPropertyMetadata) && saver.ShouldSave(this, MandatoryPropertyMetadata))
				    saver.AddAttribute(MandatoryPropertyMetadata, _mandatory);
			}

			/// <summary>
			/// Load childnode of widget and call the load of _mandatory
			/// </summary>
			/// <param name="loader"></param>
			protected override void InnerLoadChildren(IXmlDeserializer loader)
			{
                // Base children load first. Mandatory is then read into its collection only in
                // element form, which matches the branch in LoadPropertyAttributes.
                base.InnerLoadChildren(loader);

                if(loader.LoadExpressionOrSQLExpressionAsElement(MandatoryPropertyMetadata))
                    loader.LoadChildren(this, MandatoryPropertyDescriptor.CollectionIndex);
			}

			/// <summary>
			/// Writes Mandatory as a child element when element form is used and ShouldSave
			/// permits, mirroring the attribute branch in SavePropertyAttributes.
			/// </summary>
			public override void SaveChildren(IXmlSerializer saver)
			{
				base.SaveChildren(saver);

                if (saver.SaveExpressionOrSQLExpressionAsElement(MandatoryPropertyMetadata) && 
                    saver.ShouldSave(this, MandatoryPropertyMetadata))
				    saver.SaveChild(MandatoryPropertyMetadata, MandatoryPropertyDescriptor.CollectionIndex, Mandatory);
			}

			#endregion

		}
	} // WebWidgets partial static class
} // ServiceStudio.Model namespace
