// The model API: interfaces that the model implementation (ServiceStudio.Framework and the BridaNia.Model.Implementation.*
// parts) implements explicitly. Members as the implementations spell them out.
using System;
using System.Collections.Generic;
using BridaNia.Model;
using BridaNia.Model.Applications;
using BridaNia.Model.CompoundKeys;
using BridaNia.Model.Data;
using BridaNia.Model.Events;
using BridaNia.Model.Expressions;
using BridaNia.Model.Logic;
using BridaNia.Model.Logic.Aggregates;
using BridaNia.Model.Logic.Aggregates.Database;
using BridaNia.Model.Logic.Aggregates.Full;
using BridaNia.Model.Logic.Integrations;
using BridaNia.Model.Logic.Nodes;
using BridaNia.Model.ModelFeatures;
using BridaNia.Model.Processes;
using BridaNia.Model.Processes.Nodes;
using BridaNia.Model.Types;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Mobile;
using BridaNia.Model.UI.Mobile.Events;
using BridaNia.Model.UI.Mobile.Widgets;
using BridaNia.Model.UI.Web;
using BridaNia.Model.UI.Web.Events;
using BridaNia.Model.Enumerations;

namespace BridaNia.Model.UI.Web.Widgets {
    public partial interface IButtonWidget : IButtonWidgetSignature {
        /// <summary>
        /// IButtonWidget derives from IButtonWidgetSignature, which derives from IObjectSignature
        /// rather than IWebWidgetSignature. CreateExtendedProperty and ExtendedProperties form the
        /// factory-plus-sequence pair that most widgets in this file declare.
        /// </summary>
        IExtendedProperty CreateExtendedProperty();
        new EffectiveMarginLeftType EffectiveMarginLeft { get; set; }
        new EffectiveWidthType EffectiveWidth { get; set; }
        /// <summary>
        /// Enabled, Label and Visible are getter-only IExpression values written through
        /// SetEnabled, SetLabel and SetVisible. Each takes the expression as text.
        /// </summary>
        IExpression Enabled { get; }
        new string Example { get; set; }
        new ISequence<IExtendedProperty> ExtendedProperties { get; }
        new string Height { get; set; }
        new bool IsDefault { get; set; }
        new IExpression Label { get; }
        new string MarginLeft { get; set; }
        new string MarginTop { get; set; }
        string Name { get; set; }
        /// <summary>
        /// OnClick is a getter-only IBuiltinEvent, so its Destination and Arguments are reached
        /// through that event object.
        /// </summary>
        BridaNia.Model.UI.Web.Events.IBuiltinEvent OnClick { get; }
        void SetEnabled(string value);
        void SetLabel(string value);
        void SetVisible(string value);
        /// <summary>
        /// StyleClasses is a plain string with a setter here, unlike the IExpression used by the
        /// mobile widgets.
        /// </summary>
        new string StyleClasses { get; set; }
        /// <summary>
        /// ValidationParent is a settable IObject. The input-style widgets in this file declare the
        /// same member.
        /// </summary>
        IObject ValidationParent { get; set; }
        new IExpression Visible { get; }
        new string Width { get; set; }
    }

    public partial interface IButtonWidgetSignature : IObjectSignature {
        EffectiveMarginLeftType EffectiveMarginLeft { get; }
        EffectiveWidthType EffectiveWidth { get; }
        string Example { get; }
        IEnumerable<IExtendedPropertySignature> ExtendedProperties { get; }
        string Height { get; }
        bool IsDefault { get; }
        IExpression Label { get; }
        string MarginLeft { get; }
        string MarginTop { get; }
        string StyleClasses { get; }
        IExpression Visible { get; }
        string Width { get; }
    }

    public partial interface ICellWidget : ICellWidgetSignature {
        /// <summary>
        /// ColumnSpan is int?, so null is distinct from any span count, including 0.
        /// </summary>
        new int? ColumnSpan { get; set; }
        IExtendedProperty CreateExtendedProperty();
        /// <summary>
        /// CreateWidget&lt;T&gt; adds a child whose signature type the caller picks. Widgets
        /// returns the cell's children as ISequence&lt;IWebWidget&gt;.
        /// </summary>
        T CreateWidget<T>(string name = null, IKey key = null) where T : IObjectSignature;
        new ISequence<IExtendedProperty> ExtendedProperties { get; }
        new string Height { get; set; }
        string Name { get; set; }
        new string StyleClasses { get; set; }
        /// <summary>
        /// VerticalAlignment is an enum-typed property re-declared writable from the signature.
        /// </summary>
        new VerticalAlignment VerticalAlignment { get; set; }
        new ISequence<IWebWidget> Widgets { get; }
    }

    public partial interface ICellWidgetSignature : IObjectSignature {
        System.Nullable<int> ColumnSpan { get; }
        IEnumerable<IExtendedPropertySignature> ExtendedProperties { get; }
        string Height { get; }
        string StyleClasses { get; }
        VerticalAlignment VerticalAlignment { get; }
        IEnumerable<IWebWidgetSignature> Widgets { get; }
    }

    public partial interface ICheckBoxWidget : ICheckBoxWidgetSignature {
        IExtendedProperty CreateExtendedProperty();
        new EffectiveMarginLeftType EffectiveMarginLeft { get; set; }
        new EffectiveWidthType EffectiveWidth { get; set; }
        IExpression Enabled { get; }
        new ISequence<IExtendedProperty> ExtendedProperties { get; }
        new string MarginLeft { get; set; }
        new string MarginTop { get; set; }
        string Name { get; set; }
        /// <summary>
        /// OnChange is a getter-only IOnChange whose Destination is set on the returned object.
        /// </summary>
        IOnChange OnChange { get; }
        void SetEnabled(string value);
        /// <summary>
        /// Variable is a getter-only IExpression written through SetVariable(string). The check box
        /// binds its value through it.
        /// </summary>
        void SetVariable(string value);
        void SetVisible(string value);
        new string StyleClasses { get; set; }
        IObject ValidationParent { get; set; }
        IExpression Variable { get; }
        new IExpression Visible { get; }
        new string Width { get; set; }
    }

    public partial interface ICheckBoxWidgetSignature : IObjectSignature {
        EffectiveMarginLeftType EffectiveMarginLeft { get; }
        EffectiveWidthType EffectiveWidth { get; }
        IEnumerable<IExtendedPropertySignature> ExtendedProperties { get; }
        string MarginLeft { get; }
        string MarginTop { get; }
        string StyleClasses { get; }
        IExpression Visible { get; }
        string Width { get; }
    }

    public partial interface IComboBoxWidget : IWebWidget {
        /// <summary>
        /// IComboBoxWidget derives directly from IWebWidget. IsMandatory and Variable are
        /// IExpression getters written through SetIsMandatory and SetVariable.
        /// </summary>
        IExpression IsMandatory { get; }
        void SetIsMandatory(string value);
        void SetVariable(string value);
        /// <summary>
        /// SourceEntity and SourceAttribute are settable, typed as IServerEntitySignature and
        /// IEntityAttributeSignature.
        /// </summary>
        IEntityAttributeSignature SourceAttribute { get; set; }
        IServerEntitySignature SourceEntity { get; set; }
        IExpression Variable { get; }
    }

    public partial interface IContainerWidget : IContainerWidgetSignature {
        new Align Align { get; set; }
        IExtendedProperty CreateExtendedProperty();
        T CreateWidget<T>(string name = null, IKey key = null) where T : IObjectSignature;
        /// <summary>
        /// Display is a getter-only IExpression written through SetDisplay(string). Align and the
        /// size and margin members are writable through new.
        /// </summary>
        new IExpression Display { get; }
        new EffectiveMarginLeftType EffectiveMarginLeft { get; set; }
        new EffectiveWidthType EffectiveWidth { get; set; }
        new ISequence<IExtendedProperty> ExtendedProperties { get; }
        new string Height { get; set; }
        new string MarginLeft { get; set; }
        new string MarginTop { get; set; }
        string Name { get; set; }
        /// <summary>
        /// OnClick on a container is an IOnClick with a settable Destination, a different type from
        /// the IBuiltinEvent used by buttons.
        /// </summary>
        IOnClick OnClick { get; }
        void SetDisplay(string value);
        new string StyleClasses { get; set; }
        new ISequence<IWebWidget> Widgets { get; }
        new string Width { get; set; }
    }

    public partial interface IContainerWidgetSignature : IObjectSignature {
        Align Align { get; }
        IExpression Display { get; }
        EffectiveMarginLeftType EffectiveMarginLeft { get; }
        EffectiveWidthType EffectiveWidth { get; }
        IEnumerable<IExtendedPropertySignature> ExtendedProperties { get; }
        string Height { get; }
        string MarginLeft { get; }
        string MarginTop { get; }
        string StyleClasses { get; }
        IEnumerable<IWebWidgetSignature> Widgets { get; }
        string Width { get; }
    }

    public partial interface IEditRecordWidget : IEditRecordWidgetSignature, IWebWidget {
        /// <summary>
        /// CellHeight, LabelStyle, LabelWidth, ValueStyle and VaueWidth are free-text strings
        /// re-declared writable. CellSpacing is int? with a setter.
        /// </summary>
        new string CellHeight { get; set; }
        int? CellSpacing { get; set; }
        IExtendedProperty CreateExtendedProperty();
        /// <summary>
        /// CreateRow returns a new IRowWidget, and Rows, re-declared with new, exposes the rows as
        /// ISequence&lt;IRowWidget&gt;. Cells are then added through each row's CreateCell.
        /// </summary>
        IRowWidget CreateRow(string name = null, IKey key = null);
        new DisplayColumns DisplayColumns { get; set; }
        /// <summary>
        /// EffectiveCaptionWidth and EffectiveValueWidth share the EffectiveWidthType enum with
        /// EffectiveWidth.
        /// </summary>
        new EffectiveWidthType EffectiveCaptionWidth { get; set; }
        new EffectiveMarginLeftType EffectiveMarginLeft { get; set; }
        new EffectiveWidthType EffectiveValueWidth { get; set; }
        new EffectiveWidthType EffectiveWidth { get; set; }
        new ISequence<IExtendedProperty> ExtendedProperties { get; }
        new string LabelStyle { get; set; }
        new string LabelWidth { get; set; }
        new string MarginLeft { get; set; }
        new string MarginTop { get; set; }
        /// <summary>
        /// MasterEntity is getter-only, while RecordDefinition is settable. Both are typed
        /// IRecordTypeSignature.
        /// </summary>
        IRecordTypeSignature MasterEntity { get; }
        string Name { get; set; }
        IRecordTypeSignature RecordDefinition { get; set; }
        new ISequence<IRowWidget> Rows { get; }
        /// <summary>
        /// SourceRecord is a getter-only IExpression written through SetSourceRecord(string).
        /// </summary>
        void SetSourceRecord(string value);
        IExpression SourceRecord { get; }
        new string StyleClasses { get; set; }
        new string ValueStyle { get; set; }
        new string VaueWidth { get; set; }
        new string Width { get; set; }
    }

    public partial interface IEditRecordWidgetSignature : IWebWidgetSignature {
        string CellHeight { get; }
        int? CellSpacing { get; }
        DisplayColumns DisplayColumns { get; }
        EffectiveWidthType EffectiveCaptionWidth { get; }
        EffectiveMarginLeftType EffectiveMarginLeft { get; }
        EffectiveWidthType EffectiveValueWidth { get; }
        EffectiveWidthType EffectiveWidth { get; }
        IEnumerable<IExtendedPropertySignature> ExtendedProperties { get; }
        string LabelStyle { get; }
        string LabelWidth { get; }
        string MarginLeft { get; }
        string MarginTop { get; }
        IEnumerable<IRowWidgetSignature> Rows { get; }
        string StyleClasses { get; }
        string ValueStyle { get; }
        string VaueWidth { get; }
        string Width { get; }
    }

    public partial interface IExpressionWidget : IExpressionWidgetSignature, IWebWidget {
        IExtendedProperty CreateExtendedProperty();
        /// <summary>
        /// EscapeContent is a plain flag with a setter, declared on the writable interface.
        /// </summary>
        bool EscapeContent { get; set; }
        new string Example { get; set; }
        new ISequence<IExtendedProperty> ExtendedProperties { get; }
        string Name { get; set; }
        /// <summary>
        /// Value is a getter-only IExpression written through SetValue(string). Example is a plain
        /// string.
        /// </summary>
        void SetValue(string value);
        new string StyleClasses { get; set; }
        new IExpression Value { get; }
    }

    public partial interface IExpressionWidgetSignature : IWebWidgetSignature {
        string Example { get; }
        IEnumerable<IExtendedPropertySignature> ExtendedProperties { get; }
        string StyleClasses { get; }
        IExpression Value { get; }
    }

    public partial interface IIfBranchWidget : BridaNia.Model.UI.Web.Widgets.IIfBranchWidgetSignature, IWebWidget {
        /// <summary>
        /// The web branch mirrors the mobile one but holds IWebWidget children, created through
        /// CreateWidget&lt;T&gt;.
        /// </summary>
        T CreateWidget<T>(string name = null, IKey key = null) where T : IObjectSignature;
        new ISequence<IWebWidget> Widgets { get; }
    }

    public partial interface IIfBranchWidgetSignature : IWebWidgetSignature {
        IEnumerable<IWebWidgetSignature> Widgets { get; }
    }

    public partial interface IIfWidget : BridaNia.Model.UI.Web.Widgets.IIfWidgetSignature, IWebWidget {
        /// <summary>
        /// Condition is declared here without new because the web IIfWidgetSignature declares only
        /// DesignMode and the two branches. Code holding just the signature cannot read the
        /// condition.
        /// </summary>
        IExpression Condition { get; }
        new DesignMode DesignMode { get; set; }
        new BridaNia.Model.UI.Web.Widgets.IIfBranchWidget FalseBranch { get; }
        string Name { get; set; }
        /// <summary>
        /// SetCondition(string) is the write path for Condition.
        /// </summary>
        void SetCondition(string value);
        /// <summary>
        /// TrueBranch and FalseBranch are getter-only. Their content is built through each branch's
        /// CreateWidget&lt;T&gt;.
        /// </summary>
        new BridaNia.Model.UI.Web.Widgets.IIfBranchWidget TrueBranch { get; }
    }

    public partial interface IIfWidgetSignature : IObjectSignature {
        DesignMode DesignMode { get; }
        BridaNia.Model.UI.Web.Widgets.IIfBranchWidgetSignature FalseBranch { get; }
        BridaNia.Model.UI.Web.Widgets.IIfBranchWidgetSignature TrueBranch { get; }
    }

    public partial interface IInputFilenameWidget : IInputFilenameWidgetSignature, IWebWidget {
        IExtendedProperty CreateExtendedProperty();
        new EffectiveMarginLeftType EffectiveMarginLeft { get; set; }
        new EffectiveWidthType EffectiveWidth { get; set; }
        /// <summary>
        /// Enabled and Visible follow the IExpression getter plus SetX(string) pattern. The width
        /// and margin members are writable through new.
        /// </summary>
        IExpression Enabled { get; }
        new ISequence<IExtendedProperty> ExtendedProperties { get; }
        new string MarginLeft { get; set; }
        new string MarginTop { get; set; }
        string Name { get; set; }
        void SetEnabled(string value);
        void SetVisible(string value);
        new string StyleClasses { get; set; }
        IObject ValidationParent { get; set; }
        new IExpression Visible { get; }
        new string Width { get; set; }
    }

    public partial interface IInputFilenameWidgetSignature : IWebWidgetSignature {
        EffectiveMarginLeftType EffectiveMarginLeft { get; }
        EffectiveWidthType EffectiveWidth { get; }
        IEnumerable<IExtendedPropertySignature> ExtendedProperties { get; }
        string MarginLeft { get; }
        string MarginTop { get; }
        string StyleClasses { get; }
        IExpression Visible { get; }
        string Width { get; }
    }

    public partial interface IInputPasswordWidget : IInputPasswordWidgetSignature, IWebWidget {
        IExtendedProperty CreateExtendedProperty();
        new EffectiveMarginLeftType EffectiveMarginLeft { get; set; }
        new EffectiveWidthType EffectiveWidth { get; set; }
        IExpression Enabled { get; }
        new ISequence<IExtendedProperty> ExtendedProperties { get; }
        /// <summary>
        /// Mandatory, Enabled, Variable and Visible are IExpression getters written through
        /// SetMandatory, SetEnabled, SetVariable and SetVisible.
        /// </summary>
        new IExpression Mandatory { get; }
        new string MarginLeft { get; set; }
        new string MarginTop { get; set; }
        /// <summary>
        /// MaxLength is int?, so null is distinct from 0.
        /// </summary>
        int? MaxLength { get; set; }
        string Name { get; set; }
        IOnChange OnChange { get; }
        /// <summary>
        /// PasswordType is an enum-typed property with a setter.
        /// </summary>
        PasswordType PasswordType { get; set; }
        void SetEnabled(string value);
        void SetMandatory(string value);
        void SetVariable(string value);
        void SetVisible(string value);
        new string StyleClasses { get; set; }
        IObject ValidationParent { get; set; }
        IExpression Variable { get; }
        new IExpression Visible { get; }
        new string Width { get; set; }
    }

    public partial interface IInputPasswordWidgetSignature : IWebWidgetSignature {
        EffectiveMarginLeftType EffectiveMarginLeft { get; }
        EffectiveWidthType EffectiveWidth { get; }
        IEnumerable<IExtendedPropertySignature> ExtendedProperties { get; }
        IExpression Mandatory { get; }
        string MarginLeft { get; }
        string MarginTop { get; }
        string StyleClasses { get; }
        IExpression Visible { get; }
        string Width { get; }
    }

    public partial interface IInputWidget : IInputWidgetSignature, IWebWidget {
        IExtendedProperty CreateExtendedProperty();
        new EffectiveMarginLeftType EffectiveMarginLeft { get; set; }
        new EffectiveWidthType EffectiveWidth { get; set; }
        IExpression Enabled { get; }
        new ISequence<IExtendedProperty> ExtendedProperties { get; }
        new IExpression Mandatory { get; }
        new string MarginLeft { get; set; }
        new string MarginTop { get; set; }
        /// <summary>
        /// MaxLength and TextLines are Nullable&lt;int&gt;, so code reading them must check
        /// HasValue before using the number.
        /// </summary>
        System.Nullable<int> MaxLength { get; set; }
        string Name { get; set; }
        /// <summary>
        /// NullValue and Prompt are IExpression getters set through SetNullValue and SetPrompt.
        /// Prompt is also exposed read-only on the signature.
        /// </summary>
        IExpression NullValue { get; }
        IOnChange OnChange { get; }
        new IExpression Prompt { get; }
        void SetEnabled(string value);
        void SetMandatory(string value);
        void SetNullValue(string value);
        void SetPrompt(string value);
        void SetVariable(string value);
        void SetVisible(string value);
        new string StyleClasses { get; set; }
        new System.Nullable<int> TextLines { get; set; }
        /// <summary>
        /// Type is an InputType enum with a setter.
        /// </summary>
        InputType Type { get; set; }
        IObject ValidationParent { get; set; }
        IExpression Variable { get; }
        new IExpression Visible { get; }
        new string Width { get; set; }
    }

    public partial interface IInputWidgetSignature : IWebWidgetSignature {
        EffectiveMarginLeftType EffectiveMarginLeft { get; }
        EffectiveWidthType EffectiveWidth { get; }
        IEnumerable<IExtendedPropertySignature> ExtendedProperties { get; }
        IExpression Mandatory { get; }
        string MarginLeft { get; }
        string MarginTop { get; }
        IExpression Prompt { get; }
        string StyleClasses { get; }
        System.Nullable<int> TextLines { get; }
        IExpression Visible { get; }
        string Width { get; }
    }

    public partial interface ILinkWidget : ILinkWidgetSignature, IWebWidget {
        IExtendedProperty CreateExtendedProperty();
        /// <summary>
        /// CreateOnClick returns a new ILinkOnClick, and OnClick is the getter-only accessor beside
        /// it. The click's Method, Validation and ConfirmationMessage are configured on that
        /// object.
        /// </summary>
        ILinkOnClick CreateOnClick();
        /// <summary>
        /// A link can contain child widgets, created through CreateWidget&lt;T&gt; and listed in
        /// Widgets as ISequence&lt;IWebWidget&gt;.
        /// </summary>
        T CreateWidget<T>(string name = null, IKey key = null) where T : IObjectSignature;
        IExpression Enabled { get; }
        new ISequence<IExtendedProperty> ExtendedProperties { get; }
        new bool IsDefault { get; set; }
        string Name { get; set; }
        ILinkOnClick OnClick { get; }
        void SetEnabled(string value);
        /// <summary>
        /// Title, Enabled and Visible are IExpression getters written through SetTitle, SetEnabled
        /// and SetVisible.
        /// </summary>
        void SetTitle(string value);
        void SetVisible(string value);
        new string StyleClasses { get; set; }
        IExpression Title { get; }
        IObject ValidationParent { get; set; }
        new IExpression Visible { get; }
        new ISequence<IWebWidget> Widgets { get; }
    }

    public partial interface ILinkWidgetSignature : IWebWidgetSignature {
        IEnumerable<IExtendedPropertySignature> ExtendedProperties { get; }
        bool IsDefault { get; }
        string StyleClasses { get; }
        IExpression Visible { get; }
        IEnumerable<IWebWidgetSignature> Widgets { get; }
    }

    public partial interface IListRecordsWidget : IListRecordsWidgetSignature, IWebWidget {
        IExtendedProperty CreateExtendedProperty();
        T CreateWidget<T>(string name = null, IKey key = null) where T : IObjectSignature;
        /// <summary>
        /// DesignMode and LineSeparator become writable through new. LineCount is re-declared but
        /// stays getter-only and is written through SetLineCount(string).
        /// </summary>
        new DesignMode DesignMode { get; set; }
        /// <summary>
        /// EmptyMessage is an IExpression written through SetEmptyMessage. EmptyMessageStyle is a
        /// plain string.
        /// </summary>
        IExpression EmptyMessage { get; }
        string EmptyMessageStyle { get; set; }
        new ISequence<IExtendedProperty> ExtendedProperties { get; }
        new IExpression LineCount { get; }
        new ListRecordsLineSeparator LineSeparator { get; set; }
        /// <summary>
        /// MasterEntity is a getter-only IRecordTypeSignature, and Type is a getter-only IListType.
        /// </summary>
        IRecordTypeSignature MasterEntity { get; }
        string Name { get; set; }
        void SetEmptyMessage(string value);
        void SetLineCount(string value);
        /// <summary>
        /// SourceRecordList and StartIndex are getter-only IExpression values written through
        /// SetSourceRecordList and SetStartIndex.
        /// </summary>
        void SetSourceRecordList(string value);
        void SetStartIndex(string value);
        IExpression SourceRecordList { get; }
        IExpression StartIndex { get; }
        new string StyleClasses { get; set; }
        IListType Type { get; }
        new ISequence<IWebWidget> Widgets { get; }
    }

    public partial interface IListRecordsWidgetSignature : IWebWidgetSignature {
        DesignMode DesignMode { get; }
        IEnumerable<IExtendedPropertySignature> ExtendedProperties { get; }
        IExpression LineCount { get; }
        ListRecordsLineSeparator LineSeparator { get; }
        string StyleClasses { get; }
        IEnumerable<IWebWidgetSignature> Widgets { get; }
    }

    public partial interface IPlaceholderContentWidget : BridaNia.Model.UI.Web.Widgets.IPlaceholderContentWidgetSignature, IWebWidget {
        /// <summary>
        /// The web placeholder content widget builds IWebWidget children with
        /// CreateWidget&lt;T&gt;.
        /// </summary>
        T CreateWidget<T>(string name = null, IKey key = null) where T : IObjectSignature;
        new ISequence<IWebWidget> Widgets { get; }
    }

    public partial interface IPlaceholderContentWidgetSignature : IWebWidgetSignature {
        /// <summary>
        /// Placeholder is read-only, typed as the web IPlaceholderWidgetSignature.
        /// </summary>
        BridaNia.Model.UI.Web.Widgets.IPlaceholderWidgetSignature Placeholder { get; }
        IEnumerable<IWebWidgetSignature> Widgets { get; }
    }

    public partial interface IPlaceholderWidget : BridaNia.Model.UI.Web.Widgets.IPlaceholderWidgetSignature, IWebWidget {
        /// <summary>
        /// Align, Description, Height, Name, the width and margin members and StyleClasses are
        /// re-declared writable. StyleClasses is a plain string here.
        /// </summary>
        new Align Align { get; set; }
        IExtendedProperty CreateExtendedProperty();
        T CreateWidget<T>(string name = null, IKey key = null) where T : IObjectSignature;
        new string Description { get; set; }
        new EffectiveMarginLeftType EffectiveMarginLeft { get; set; }
        new EffectiveWidthType EffectiveWidth { get; set; }
        new ISequence<IExtendedProperty> ExtendedProperties { get; }
        new string Height { get; set; }
        new string MarginLeft { get; set; }
        new string MarginTop { get; set; }
        new string Name { get; set; }
        new string StyleClasses { get; set; }
        new ISequence<IWebWidget> Widgets { get; }
        new string Width { get; set; }
    }

    public partial interface IPlaceholderWidgetSignature : IWebWidgetSignature {
        Align Align { get; }
        string Description { get; }
        EffectiveMarginLeftType EffectiveMarginLeft { get; }
        EffectiveWidthType EffectiveWidth { get; }
        IEnumerable<IExtendedPropertySignature> ExtendedProperties { get; }
        string Height { get; }
        /// <summary>
        /// IsAjaxRefreshed is read-only on the signature and is not re-declared on
        /// IPlaceholderWidget.
        /// </summary>
        bool IsAjaxRefreshed { get; }
        string MarginLeft { get; }
        string MarginTop { get; }
        string Name { get; }
        string StyleClasses { get; }
        IEnumerable<IWebWidgetSignature> Widgets { get; }
        string Width { get; }
    }

    public partial interface IRadioButtonWidget : IRadioButtonWidgetSignature, IWebWidget {
        IExtendedProperty CreateExtendedProperty();
        new EffectiveMarginLeftType EffectiveMarginLeft { get; set; }
        new EffectiveWidthType EffectiveWidth { get; set; }
        IExpression Enabled { get; }
        new ISequence<IExtendedProperty> ExtendedProperties { get; }
        new string MarginLeft { get; set; }
        new string MarginTop { get; set; }
        string Name { get; set; }
        IOnChange OnChange { get; }
        void SetEnabled(string value);
        /// <summary>
        /// Value and Variable are separate IExpression getters written through SetValue and
        /// SetVariable.
        /// </summary>
        void SetValue(string value);
        void SetVariable(string value);
        void SetVisible(string value);
        new string StyleClasses { get; set; }
        IObject ValidationParent { get; set; }
        IExpression Value { get; }
        IExpression Variable { get; }
        new IExpression Visible { get; }
        new string Width { get; set; }
    }

    public partial interface IRadioButtonWidgetSignature : IWebWidgetSignature {
        EffectiveMarginLeftType EffectiveMarginLeft { get; }
        EffectiveWidthType EffectiveWidth { get; }
        IEnumerable<IExtendedPropertySignature> ExtendedProperties { get; }
        string MarginLeft { get; }
        string MarginTop { get; }
        string StyleClasses { get; }
        IExpression Visible { get; }
        string Width { get; }
    }

    public partial interface IRowWidget : BridaNia.Model.UI.IWidget, IRowWidgetSignature {
        /// <summary>
        /// IRowWidget derives from the qualified BridaNia.Model.UI.IWidget. Cells, re-declared with
        /// new, is ISequence&lt;ICellWidget&gt;, and CreateCell returns a new ICellWidget.
        /// </summary>
        new ISequence<ICellWidget> Cells { get; }
        ICellWidget CreateCell(string name = null, IKey key = null);
        IExtendedProperty CreateExtendedProperty();
        new ISequence<IExtendedProperty> ExtendedProperties { get; }
    }

    public partial interface IRowWidgetSignature : IObjectSignature {
        IEnumerable<ICellWidgetSignature> Cells { get; }
        /// <summary>
        /// The signature lists cells and extended properties as read-only IEnumerable values of
        /// signature types.
        /// </summary>
        IEnumerable<IExtendedPropertySignature> ExtendedProperties { get; }
    }

    public partial interface IShowRecordCellWidget : BridaNia.Model.UI.IWidget, ICellWidget {
    }

    public partial interface IShowRecordWidget : IShowRecordWidgetSignature, IWebWidget {
        new string CellHeight { get; set; }
        /// <summary>
        /// CellSpacing is Nullable&lt;int&gt;, the same type as int? on the other record widgets.
        /// </summary>
        new Nullable<int> CellSpacing { get; set; }
        IExtendedProperty CreateExtendedProperty();
        /// <summary>
        /// Rows are built through CreateRow and exposed as ISequence&lt;IRowWidget&gt;, as on
        /// IEditRecordWidget.
        /// </summary>
        IRowWidget CreateRow(string name = null, IKey key = null);
        new DisplayColumns DisplayColumns { get; set; }
        new EffectiveWidthType EffectiveCaptionWidth { get; set; }
        new EffectiveMarginLeftType EffectiveMarginLeft { get; set; }
        new EffectiveWidthType EffectiveValueWidth { get; set; }
        new EffectiveWidthType EffectiveWidth { get; set; }
        new ISequence<IExtendedProperty> ExtendedProperties { get; }
        new string LabelStyle { get; set; }
        new string LabelWidth { get; set; }
        new string MarginLeft { get; set; }
        new string MarginTop { get; set; }
        /// <summary>
        /// MasterEntity and Type are both getter-only IRecordTypeSignature values.
        /// </summary>
        IRecordTypeSignature MasterEntity { get; }
        string Name { get; set; }
        new ISequence<IRowWidget> Rows { get; }
        /// <summary>
        /// SourceRecord is a getter-only IExpression written through SetSourceRecord(string).
        /// </summary>
        void SetSourceRecord(string value);
        IExpression SourceRecord { get; }
        new string StyleClasses { get; set; }
        IRecordTypeSignature Type { get; }
        new string ValueStyle { get; set; }
        new string VaueWidth { get; set; }
        new string Width { get; set; }
    }

    public partial interface IShowRecordWidgetSignature : IWebWidgetSignature {
        string CellHeight { get; }
        Nullable<int> CellSpacing { get; }
        DisplayColumns DisplayColumns { get; }
        EffectiveWidthType EffectiveCaptionWidth { get; }
        EffectiveMarginLeftType EffectiveMarginLeft { get; }
        EffectiveWidthType EffectiveValueWidth { get; }
        EffectiveWidthType EffectiveWidth { get; }
        IEnumerable<IExtendedPropertySignature> ExtendedProperties { get; }
        string LabelStyle { get; }
        string LabelWidth { get; }
        string MarginLeft { get; }
        string MarginTop { get; }
        IEnumerable<IRowWidgetSignature> Rows { get; }
        string StyleClasses { get; }
        string ValueStyle { get; }
        string VaueWidth { get; }
        string Width { get; }
    }

    public partial interface ITableRecordsWidget : ITableRecordsWidgetSignature, IWebWidget {
        new string CellHeight { get; set; }
        new int? CellSpacing { get; set; }
        IExtendedProperty CreateExtendedProperty();
        /// <summary>
        /// DataRow and HeaderRow are re-declared as getter-only IRowWidget, so the table exposes
        /// one header row and one data row. ITableWidget instead exposes a Rows sequence with
        /// CreateRow.
        /// </summary>
        new IRowWidget DataRow { get; }
        new DesignMode DesignMode { get; set; }
        new EffectiveMarginLeftType EffectiveMarginLeft { get; set; }
        new EffectiveWidthType EffectiveWidth { get; set; }
        IExpression EmptyMessage { get; }
        /// <summary>
        /// EvenLineStyle, OddLineStyle and HeaderStyle are plain strings. ShowHeader is a writable
        /// flag.
        /// </summary>
        new string EvenLineStyle { get; set; }
        new ISequence<IExtendedProperty> ExtendedProperties { get; }
        new IRowWidget HeaderRow { get; }
        new string HeaderStyle { get; set; }
        /// <summary>
        /// LineCount is a getter-only IExpression written through SetLineCount.
        /// </summary>
        new IExpression LineCount { get; }
        new string MarginLeft { get; set; }
        new string MarginTop { get; set; }
        IRecordTypeSignature MasterEntity { get; }
        string Name { get; set; }
        new string OddLineStyle { get; set; }
        void SetEmptyMessage(string value);
        void SetLineCount(string value);
        /// <summary>
        /// SourceRecordList and StartIndex are written through SetSourceRecordList and
        /// SetStartIndex, as on IListRecordsWidget.
        /// </summary>
        void SetSourceRecordList(string value);
        void SetStartIndex(string value);
        new bool ShowHeader { get; set; }
        IExpression SourceRecordList { get; }
        IExpression StartIndex { get; }
        new string StyleClasses { get; set; }
        /// <summary>
        /// Type is a getter-only IListType, and MasterEntity is a getter-only IRecordTypeSignature.
        /// </summary>
        IListType Type { get; }
        new string Width { get; set; }
    }

    public partial interface ITableRecordsWidgetSignature : IWebWidgetSignature {
        string CellHeight { get; }
        System.Nullable<int> CellSpacing { get; }
        IRowWidgetSignature DataRow { get; }
        DesignMode DesignMode { get; }
        EffectiveMarginLeftType EffectiveMarginLeft { get; }
        EffectiveWidthType EffectiveWidth { get; }
        string EvenLineStyle { get; }
        IEnumerable<IExtendedPropertySignature> ExtendedProperties { get; }
        IRowWidgetSignature HeaderRow { get; }
        string HeaderStyle { get; }
        IExpression LineCount { get; }
        string MarginLeft { get; }
        string MarginTop { get; }
        string OddLineStyle { get; }
        bool ShowHeader { get; }
        string StyleClasses { get; }
        string Width { get; }
    }

    public partial interface ITableWidget : ITableWidgetSignature, IWebWidget {
        new Align Align { get; set; }
        new string CellHeight { get; set; }
        /// <summary>
        /// CellSpacing is Nullable&lt;int&gt; with a setter, so null is distinct from 0.
        /// </summary>
        new System.Nullable<int> CellSpacing { get; set; }
        IExtendedProperty CreateExtendedProperty();
        /// <summary>
        /// CreateRow returns a new IRowWidget, and Rows exposes the rows as
        /// ISequence&lt;IRowWidget&gt;. Cells are added through each row's CreateCell.
        /// </summary>
        IRowWidget CreateRow(string name = null, IKey key = null);
        new EffectiveMarginLeftType EffectiveMarginLeft { get; set; }
        new EffectiveWidthType EffectiveWidth { get; set; }
        new ISequence<IExtendedProperty> ExtendedProperties { get; }
        new string Height { get; set; }
        new string MarginLeft { get; set; }
        new string MarginTop { get; set; }
        string Name { get; set; }
        new ISequence<IRowWidget> Rows { get; }
        new string StyleClasses { get; set; }
        new string Width { get; set; }
    }

    public partial interface ITableWidgetSignature : IWebWidgetSignature {
        Align Align { get; }
        string CellHeight { get; }
        System.Nullable<int> CellSpacing { get; }
        EffectiveMarginLeftType EffectiveMarginLeft { get; }
        EffectiveWidthType EffectiveWidth { get; }
        IEnumerable<IExtendedPropertySignature> ExtendedProperties { get; }
        string Height { get; }
        string MarginLeft { get; }
        string MarginTop { get; }
        IEnumerable<IRowWidgetSignature> Rows { get; }
        string StyleClasses { get; }
        string Width { get; }
    }

    public partial interface ITextWidget : BridaNia.Model.UI.Web.Widgets.ITextWidgetSignature, IWebWidget {
        IExtendedProperty CreateExtendedProperty();
        new ISequence<IExtendedProperty> ExtendedProperties { get; }
        string Name { get; set; }
        /// <summary>
        /// In the web ITextWidget, StyleClasses is a string property with a setter, and Text is a
        /// plain string.
        /// </summary>
        new string StyleClasses { get; set; }
        new string Text { get; set; }
    }

    public partial interface ITextWidgetSignature : IWebWidgetSignature {
        IEnumerable<IExtendedPropertySignature> ExtendedProperties { get; }
        string StyleClasses { get; }
        string Text { get; }
    }

    public partial interface IWebBlockInstanceWidget : IWebBlockInstanceWidgetSignature, IWebWidget {
        /// <summary>
        /// Arguments is a read-only IEnumerable of IArgument, and SourceBlock is narrowed to
        /// IWebBlockSignature with a setter.
        /// </summary>
        new IEnumerable<IArgument> Arguments { get; }
        new DesignMode DesignMode { get; set; }
        IEnumerable<IEventHandler> EventHandlers { get; }
        string Name { get; set; }
        /// <summary>
        /// OnNotify is a getter-only IOnNotify whose Destination is set on the returned object.
        /// </summary>
        IOnNotify OnNotify { get; }
        new ISequence<BridaNia.Model.UI.Web.Widgets.IPlaceholderContentWidget> PlaceholdersContent { get; }
        new IWebBlockSignature SourceBlock { get; set; }
        /// <summary>
        /// ValidationParent is a settable IObject, as on the input widgets.
        /// </summary>
        IObject ValidationParent { get; set; }
    }

    public partial interface IWebBlockInstanceWidgetSignature : IWebWidgetSignature {
        IEnumerable<IArgumentSignature> Arguments { get; }
        DesignMode DesignMode { get; }
        IEnumerable<BridaNia.Model.UI.Web.Widgets.IPlaceholderContentWidgetSignature> PlaceholdersContent { get; }
        IWebBlockSignature SourceBlock { get; }
    }

    public partial interface IWebWidget : IObject, BridaNia.Model.UI.IWidget, IWebWidgetSignature {
    }

    public partial interface IWebWidgetSignature : BridaNia.Model.UI.IWidgetSignature {
    }

    public partial interface IWidget : BridaNia.Model.UI.Web.Widgets.IWidgetSignature {
        /// <summary>
        /// Inside this namespace, the bare name IWidget resolves to this interface rather than
        /// BridaNia.Model.UI.IWidget. That is why other interfaces in the namespace spell out
        /// BridaNia.Model.UI.IWidget.
        /// </summary>
        T CreateMetadata<T>(string name, string managedBy) where T : IMetadata;
        ISequence<IMetadata> Metadata { get; }
    }

    public partial interface IWidgetSignature : IObjectSignature {
        /// <summary>
        /// The web IWidgetSignature declares the translation members and TextResources directly on
        /// top of IObjectSignature.
        /// </summary>
        void CreateOrUpdateTranslation(Culture culture, string id, string value);
        void SetTranslationBehavior(string id, TranslationBehavior behavior);
        IEnumerable<ITextResource> TextResources { get; }
    }
}
