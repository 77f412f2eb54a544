/*
 * Adapts the edit-record widget to the BridaNia model interfaces through explicit interface
 * members, each forwarding to one of the class's own properties or methods. The first region
 * implements the writable widget contract: getters and setters, factory methods for metadata, rows
 * and extended properties, and translation hooks. The second region implements the read-only
 * signature contract with the same mappings, but getters only. Enum values cross between
 * BridaNia.Model.Enumerations and BridaNia.Model.Implementation.Enumerations by plain casts, which
 * convert by underlying integer value. So the two enums stay in step only while each member has
 * the same number in both.
 */
using ServiceStudio.Expressions;
using ServiceStudio.Model;
using ServiceStudio.Model.API;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Undo;
using BridaNia.Model.Enumerations;
using BridaNia.RuntimeCommon;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace ServiceStudio.Model {
    public static partial class WebWidgets {
        public sealed partial class EditRecord {

            #region "Model Signatures"

            /// <summary>
            /// A new wrapper is built on each access, and its delegate reads Metadata when it is
            /// used, so callers see the current collection rather than a copy taken here. The
            /// identity converter c =&gt; c compiles because each AbstractMetadata converts
            /// implicitly to IMetadata.
            /// </summary>
            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.UI.IWidget.Metadata {
                get { return new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c); }
            }

            /// <summary>
            /// The widget is passed to the factory as the first argument, together with the
            /// caller's name and managedBy values.
            /// </summary>
            T BridaNia.Model.UI.IWidget.CreateMetadata<T>(string name, string managedBy) {
                return ModelFactory.Create<T>(this, null, name, managedBy);
            }

            /// <summary>
            /// A null TextResources object gives an empty sequence, so callers can always enumerate
            /// without a null check.
            /// </summary>
            IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources {
                get { return TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>(); }
            }

            /// <summary>
            /// The interface takes a Culture enum value, which is turned into a CultureInfo before
            /// calling the class's own overload.
            /// </summary>
            void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value) {
                this.CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }

            /// <summary>
            /// Setting a behavior goes through the create-or-update path, so one call serves both a
            /// new id and an existing one.
            /// </summary>
            void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior) {
                CreateOrUpdateTranslationBehavior(id, behavior);
            }

            string BridaNia.Model.UI.Web.Widgets.IEditRecordWidget.CellHeight {
                get { return this.CellHeight; }
                set { this.CellHeight = value; }
            }

            int? BridaNia.Model.UI.Web.Widgets.IEditRecordWidget.CellSpacing {
                get { return this.CellSpacing; }
                set { this.CellSpacing = value; }
            }

            /// <summary>
            /// Both directions are direct enum casts, so a value with no named member on the other
            /// side passes through as its bare number.
            /// </summary>
            BridaNia.Model.Enumerations.DisplayColumns BridaNia.Model.UI.Web.Widgets.IEditRecordWidget.DisplayColumns {
                get { return (BridaNia.Model.Enumerations.DisplayColumns)this.DisplayColumns; }
                set { this.DisplayColumns = (BridaNia.Model.Implementation.Enumerations.DisplayColumns)value; }
            }

            BridaNia.Model.Enumerations.EffectiveWidthType BridaNia.Model.UI.Web.Widgets.IEditRecordWidget.EffectiveCaptionWidth {
                get { return (BridaNia.Model.Enumerations.EffectiveWidthType)this.EffectiveCaptionWidth; }
                set { this.EffectiveCaptionWidth = (BridaNia.Model.Implementation.Enumerations.EffectiveWidthType)value; }
            }

            BridaNia.Model.Enumerations.EffectiveMarginLeftType BridaNia.Model.UI.Web.Widgets.IEditRecordWidget.EffectiveMarginLeft {
                get { return (BridaNia.Model.Enumerations.EffectiveMarginLeftType)this.EffectiveMarginLeft; }
                set { this.EffectiveMarginLeft = (BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType)value; }
            }

            BridaNia.Model.Enumerations.EffectiveWidthType BridaNia.Model.UI.Web.Widgets.IEditRecordWidget.EffectiveValueWidth {
                get { return (BridaNia.Model.Enumerations.EffectiveWidthType)this.EffectiveValueWidth; }
                set { this.EffectiveValueWidth = (BridaNia.Model.Implementation.Enumerations.EffectiveWidthType)value; }
            }

            BridaNia.Model.Enumerations.EffectiveWidthType BridaNia.Model.UI.Web.Widgets.IEditRecordWidget.EffectiveWidth {
                get { return (BridaNia.Model.Enumerations.EffectiveWidthType)this.EffectiveWidth; }
                set { this.EffectiveWidth = (BridaNia.Model.Implementation.Enumerations.EffectiveWidthType)value; }
            }

            /// <summary>
            /// The interface speaks of labels where the class speaks of captions: LabelStyle reads
            /// and writes DefaultCaptionStyle.
            /// </summary>
            string BridaNia.Model.UI.Web.Widgets.IEditRecordWidget.LabelStyle {
                get { return this.DefaultCaptionStyle; }
                set { this.DefaultCaptionStyle = value; }
            }

            /// <summary>
            /// LabelWidth maps onto CaptionWidth.
            /// </summary>
            string BridaNia.Model.UI.Web.Widgets.IEditRecordWidget.LabelWidth {
                get { return this.CaptionWidth; }
                set { this.CaptionWidth = value; }
            }

            string BridaNia.Model.UI.Web.Widgets.IEditRecordWidget.MarginLeft {
                get { return this.MarginLeft; }
                set { this.MarginLeft = value; }
            }

            string BridaNia.Model.UI.Web.Widgets.IEditRecordWidget.MarginTop {
                get { return this.MarginTop; }
                set { this.MarginTop = value; }
            }

            /// <summary>
            /// MasterEntity is read-only through this interface.
            /// </summary>
            BridaNia.Model.Types.IRecordTypeSignature BridaNia.Model.UI.Web.Widgets.IEditRecordWidget.MasterEntity {
                get { return this.MasterEntity; }
            }

            /// <summary>
            /// The setter calls SetName instead of assigning Name, so whatever SetName does beyond
            /// storing the value also runs for interface callers.
            /// </summary>
            string BridaNia.Model.UI.Web.Widgets.IEditRecordWidget.Name {
                get { return this.Name; }
                set { this.SetName(value); }
            }

            /// <summary>
            /// RecordDefinition maps onto Type. On set, the incoming signature goes through TryCast
            /// to AbstractRecord, with the interface property name passed along with the value.
            /// </summary>
            BridaNia.Model.Types.IRecordTypeSignature BridaNia.Model.UI.Web.Widgets.IEditRecordWidget.RecordDefinition {
                get { return this.Type; }
                set { Type = this.TryCast<AbstractRecord>(value, "RecordDefinition"); }
            }


            /// <summary>
            /// The source record is exposed as an expression, and there is no setter. Changes go
            /// through SetSourceRecord below, which takes text.
            /// </summary>
            BridaNia.Model.IExpression BridaNia.Model.UI.Web.Widgets.IEditRecordWidget.SourceRecord {
                get { return this.SourceRecord; }
            }

            /// <summary>
            /// Explicit interface members cannot be reached through a plain this, so this call
            /// binds to the class's own SetSourceRecord and does not call back into this member.
            /// </summary>
            void BridaNia.Model.UI.Web.Widgets.IEditRecordWidget.SetSourceRecord(string value) {
                this.SetSourceRecord(value);
            }

            /// <summary>
            /// StyleClasses maps onto the class's Style property.
            /// </summary>
            string BridaNia.Model.UI.Web.Widgets.IEditRecordWidget.StyleClasses {
                get { return this.Style; }
                set { this.Style = value; }
            }

            string BridaNia.Model.UI.Web.Widgets.IEditRecordWidget.ValueStyle {
                get { return this.DefaultValueStyle; }
                set { this.DefaultValueStyle = value; }
            }

            /// <summary>
            /// VaueWidth maps onto ValueWidth.
            /// </summary>
            string BridaNia.Model.UI.Web.Widgets.IEditRecordWidget.VaueWidth {
                get { return this.ValueWidth; }
                set { this.ValueWidth = value; }
            }

            string BridaNia.Model.UI.Web.Widgets.IEditRecordWidget.Width {
                get { return this.Width; }
                set { this.Width = value; }
            }

            /// <summary>
            /// As with Metadata, the sequence wraps a delegate over the live ExtendedProperties
            /// collection, not a snapshot.
            /// </summary>
            BridaNia.Model.ISequence<BridaNia.Model.IExtendedProperty> BridaNia.Model.UI.Web.Widgets.IEditRecordWidget.ExtendedProperties {
                get { return new SequenceOfModelObjects<BridaNia.Model.IExtendedProperty, ExtendedProperty>(() => this.ExtendedProperties, c => c); }
            }

            /// <summary>
            /// Rows are exposed through the same live wrapper, with each EditRecordRow viewed as an
            /// IRowWidget.
            /// </summary>
            BridaNia.Model.ISequence<BridaNia.Model.UI.Web.Widgets.IRowWidget> BridaNia.Model.UI.Web.Widgets.IEditRecordWidget.Rows {
                get { return new SequenceOfModelObjects<BridaNia.Model.UI.Web.Widgets.IRowWidget, WebWidgets.EditRecordRow>(() => this.Rows, c => c); }
            }

            /// <summary>
            /// The new property is constructed with this widget as its owner.
            /// </summary>
            BridaNia.Model.IExtendedProperty BridaNia.Model.UI.Web.Widgets.IEditRecordWidget.CreateExtendedProperty() {
                return new ExtendedProperty(this);
            }

            /// <summary>
            /// The interface key is converted with AbstractObject.ToObjectKey first. The
            /// constructor also takes its arguments in a different order from the interface: owner,
            /// then key, then name.
            /// </summary>
            BridaNia.Model.UI.Web.Widgets.IRowWidget BridaNia.Model.UI.Web.Widgets.IEditRecordWidget.CreateRow(string name, BridaNia.Model.IKey key) {
                return new WebWidgets.EditRecordRow(this, AbstractObject.ToObjectKey(key), name);
            }
            #endregion

            #region "Signatures"

            /// <summary>
            /// The signature region repeats the mappings above, with getters only. A change to one
            /// mapping here has to be matched in the writable region, or the two views of the
            /// widget will disagree.
            /// </summary>
            string BridaNia.Model.UI.Web.Widgets.IEditRecordWidgetSignature.CellHeight {
                get { return this.CellHeight; }
            }

            int? BridaNia.Model.UI.Web.Widgets.IEditRecordWidgetSignature.CellSpacing {
                get { return this.CellSpacing; }
            }

            /// <summary>
            /// The same integer-based enum cast is used as in the writable DisplayColumns property.
            /// </summary>
            BridaNia.Model.Enumerations.DisplayColumns BridaNia.Model.UI.Web.Widgets.IEditRecordWidgetSignature.DisplayColumns {
                get { return (BridaNia.Model.Enumerations.DisplayColumns)this.DisplayColumns; }
            }

            BridaNia.Model.Enumerations.EffectiveWidthType BridaNia.Model.UI.Web.Widgets.IEditRecordWidgetSignature.EffectiveCaptionWidth {
                get { return (BridaNia.Model.Enumerations.EffectiveWidthType)this.EffectiveCaptionWidth; }
            }

            BridaNia.Model.Enumerations.EffectiveMarginLeftType BridaNia.Model.UI.Web.Widgets.IEditRecordWidgetSignature.EffectiveMarginLeft {
                get { return (BridaNia.Model.Enumerations.EffectiveMarginLeftType)this.EffectiveMarginLeft; }
            }

            BridaNia.Model.Enumerations.EffectiveWidthType BridaNia.Model.UI.Web.Widgets.IEditRecordWidgetSignature.EffectiveValueWidth {
                get { return (BridaNia.Model.Enumerations.EffectiveWidthType)this.EffectiveValueWidth; }
            }

            BridaNia.Model.Enumerations.EffectiveWidthType BridaNia.Model.UI.Web.Widgets.IEditRecordWidgetSignature.EffectiveWidth {
                get { return (BridaNia.Model.Enumerations.EffectiveWidthType)this.EffectiveWidth; }
            }

            string BridaNia.Model.UI.Web.Widgets.IEditRecordWidgetSignature.LabelStyle {
                get { return this.DefaultCaptionStyle; }
            }

            string BridaNia.Model.UI.Web.Widgets.IEditRecordWidgetSignature.LabelWidth {
                get { return this.CaptionWidth; }
            }

            string BridaNia.Model.UI.Web.Widgets.IEditRecordWidgetSignature.MarginLeft {
                get { return this.MarginLeft; }
            }

            string BridaNia.Model.UI.Web.Widgets.IEditRecordWidgetSignature.MarginTop {
                get { return this.MarginTop; }
            }

            string BridaNia.Model.UI.Web.Widgets.IEditRecordWidgetSignature.StyleClasses {
                get { return this.Style; }
            }

            string BridaNia.Model.UI.Web.Widgets.IEditRecordWidgetSignature.ValueStyle {
                get { return this.DefaultValueStyle; }
            }

            string BridaNia.Model.UI.Web.Widgets.IEditRecordWidgetSignature.VaueWidth {
                get { return this.ValueWidth; }
            }

            string BridaNia.Model.UI.Web.Widgets.IEditRecordWidgetSignature.Width {
                get { return this.Width; }
            }

            /// <summary>
            /// OfType is lazy, so the collection is read when the result is enumerated, not when
            /// this getter runs. Any element that does not implement IExtendedPropertySignature is
            /// skipped without error.
            /// </summary>
            IEnumerable<BridaNia.Model.IExtendedPropertySignature> BridaNia.Model.UI.Web.Widgets.IEditRecordWidgetSignature.ExtendedProperties {
                get { return this.ExtendedProperties.OfType<BridaNia.Model.IExtendedPropertySignature>(); }
            }

            /// <summary>
            /// Rows are filtered the same way. A row type that does not implement
            /// IRowWidgetSignature would be silently left out of the signature view.
            /// </summary>
            IEnumerable<BridaNia.Model.UI.Web.Widgets.IRowWidgetSignature> BridaNia.Model.UI.Web.Widgets.IEditRecordWidgetSignature.Rows {
                get { return this.Rows.OfType<BridaNia.Model.UI.Web.Widgets.IRowWidgetSignature>(); }
            }

            #endregion
        }
    }
}
