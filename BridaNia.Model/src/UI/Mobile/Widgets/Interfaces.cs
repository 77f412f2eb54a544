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
using BridaNia.Model.UI.Web;
using BridaNia.Model.UI.Web.Events;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.Model.Enumerations;

namespace BridaNia.Model.UI.Mobile.Widgets {
    public partial interface IIfBranchWidget : IObject, BridaNia.Model.UI.IWidget, BridaNia.Model.UI.Mobile.Widgets.IIfBranchWidgetSignature {
        /// <summary>
        /// A branch holds child widgets. CreateWidget&lt;T&gt; builds a child of the requested
        /// signature type. Widgets, re-declared with new, returns the children as
        /// ISequence&lt;IMobileWidget&gt; instead of the signature's
        /// IEnumerable&lt;IMobileWidgetSignature&gt;.
        /// </summary>
        T CreateWidget<T>(string name = null, IKey key = null) where T : IObjectSignature;
        new ISequence<IMobileWidget> Widgets { get; }
    }

    public partial interface IIfBranchWidgetSignature : IMobileWidgetSignature {
        /// <summary>
        /// This read-only view is what IIfWidgetSignature.TrueBranch and FalseBranch expose.
        /// </summary>
        IEnumerable<IMobileWidgetSignature> Widgets { get; }
    }

    public partial interface IIfWidget : BridaNia.Model.UI.Mobile.Widgets.IIfWidgetSignature, IMobileWidget {
        /// <summary>
        /// Animate is a plain setter on the writable interface, next to the inherited DesignMode,
        /// which is re-declared as writable.
        /// </summary>
        bool Animate { get; set; }
        /// <summary>
        /// Condition is re-declared getter-only. SetCondition(string) writes it from expression
        /// text, the same IExpression getter plus SetX(string) pattern used across these widget
        /// interfaces.
        /// </summary>
        new IExpression Condition { get; }
        new DesignMode DesignMode { get; set; }
        /// <summary>
        /// TrueBranch and FalseBranch are getter-only. A caller fills a branch through that
        /// branch's CreateWidget&lt;T&gt; rather than by assigning a new branch object.
        /// </summary>
        new BridaNia.Model.UI.Mobile.Widgets.IIfBranchWidget FalseBranch { get; }
        string Name { get; set; }
        void SetCondition(string value);
        new BridaNia.Model.UI.Mobile.Widgets.IIfBranchWidget TrueBranch { get; }
    }

    public partial interface IIfWidgetSignature : IMobileWidgetSignature {
        /// <summary>
        /// The mobile signature exposes Condition as part of the read-only view, so code holding
        /// only IIfWidgetSignature can read it.
        /// </summary>
        IExpression Condition { get; }
        DesignMode DesignMode { get; }
        BridaNia.Model.UI.Mobile.Widgets.IIfBranchWidgetSignature FalseBranch { get; }
        BridaNia.Model.UI.Mobile.Widgets.IIfBranchWidgetSignature TrueBranch { get; }
    }

    public partial interface IMobileBlockInstanceWidget : IObject, BridaNia.Model.UI.IWidget, IMobileBlockInstanceWidgetSignature {
        /// <summary>
        /// Arguments is a read-only IEnumerable of IArgument. SourceBlock is writable and narrowed
        /// to IMobileBlockSignature, so only mobile blocks can be assigned at compile time.
        /// </summary>
        new IEnumerable<IArgument> Arguments { get; }
        new DesignMode DesignMode { get; set; }
        /// <summary>
        /// EventHandlers is a read-only IEnumerable of IEventHandler, declared only on the writable
        /// interface.
        /// </summary>
        IEnumerable<IEventHandler> EventHandlers { get; }
        string Name { get; set; }
        /// <summary>
        /// PlaceholdersContent is an ISequence of placeholder content widgets, one object per
        /// placeholder whose content the instance supplies.
        /// </summary>
        new ISequence<BridaNia.Model.UI.Mobile.Widgets.IPlaceholderContentWidget> PlaceholdersContent { get; }
        new IMobileBlockSignature SourceBlock { get; set; }
    }

    public partial interface IMobileBlockInstanceWidgetSignature : BridaNia.Model.UI.IWidgetSignature {
        IEnumerable<IArgumentSignature> Arguments { get; }
        DesignMode DesignMode { get; }
        IEnumerable<BridaNia.Model.UI.Mobile.Widgets.IPlaceholderContentWidgetSignature> PlaceholdersContent { get; }
        IMobileBlockSignature SourceBlock { get; }
    }

    public partial interface IMobileWidget : IObject, BridaNia.Model.UI.IWidget, IMobileWidgetSignature {
    }

    public partial interface IMobileWidgetSignature : BridaNia.Model.UI.IWidgetSignature {
    }

    public partial interface IPlaceholderContentWidget : IObject, BridaNia.Model.UI.IWidget, BridaNia.Model.UI.Mobile.Widgets.IPlaceholderContentWidgetSignature {
        /// <summary>
        /// The content widget builds its children with CreateWidget&lt;T&gt; and exposes them as
        /// ISequence&lt;IMobileWidget&gt;, like IIfBranchWidget.
        /// </summary>
        T CreateWidget<T>(string name = null, IKey key = null) where T : IObjectSignature;
        new ISequence<IMobileWidget> Widgets { get; }
    }

    public partial interface IPlaceholderContentWidgetSignature : IMobileWidgetSignature {
        /// <summary>
        /// Placeholder is read-only, and IPlaceholderContentWidget does not re-declare it with a
        /// setter.
        /// </summary>
        BridaNia.Model.UI.Mobile.Widgets.IPlaceholderWidgetSignature Placeholder { get; }
        IEnumerable<IMobileWidgetSignature> Widgets { get; }
    }

    public partial interface IPlaceholderWidget : BridaNia.Model.UI.Mobile.Widgets.IPlaceholderWidgetSignature {
        /// <summary>
        /// Align, the margin and width members, Description, Height, Name and Widgets are
        /// re-declared with new. The read-only signature values become writable and the widget list
        /// becomes an ISequence of mobile widgets.
        /// </summary>
        new Align Align { get; set; }
        /// <summary>
        /// CreateEvent returns a new IEvent, and Events exposes the sequence.
        /// CreateExtendedProperty and ExtendedProperties follow the same factory-plus-sequence
        /// pair.
        /// </summary>
        IEvent CreateEvent();
        IExtendedProperty CreateExtendedProperty();
        T CreateWidget<T>(string name = null, IKey key = null) where T : IObjectSignature;
        new string Description { get; set; }
        /// <summary>
        /// EffectiveMarginLeft and EffectiveWidth are typed enumerations, kept next to the
        /// free-text MarginLeft and Width strings.
        /// </summary>
        new EffectiveMarginLeftType EffectiveMarginLeft { get; set; }
        new EffectiveWidthType EffectiveWidth { get; set; }
        ISequence<IEvent> Events { get; }
        new ISequence<IExtendedProperty> ExtendedProperties { get; }
        new string Height { get; set; }
        new string MarginLeft { get; set; }
        new string MarginTop { get; set; }
        new string Name { get; set; }
        /// <summary>
        /// StyleClasses is an IExpression written through SetStyleClasses(string). The web
        /// IPlaceholderWidget instead exposes StyleClasses as a plain string property with a
        /// setter.
        /// </summary>
        void SetStyleClasses(string value);
        new IExpression StyleClasses { get; }
        new ISequence<IMobileWidget> Widgets { get; }
        new string Width { get; set; }
    }

    public partial interface IPlaceholderWidgetSignature : IMobileWidgetSignature {
        Align Align { get; }
        string Description { get; }
        EffectiveMarginLeftType EffectiveMarginLeft { get; }
        EffectiveWidthType EffectiveWidth { get; }
        IEnumerable<IExtendedPropertySignature> ExtendedProperties { get; }
        string Height { get; }
        string MarginLeft { get; }
        string MarginTop { get; }
        string Name { get; }
        IExpression StyleClasses { get; }
        IEnumerable<IMobileWidgetSignature> Widgets { get; }
        string Width { get; }
    }

    public partial interface ITextWidget : IObject, BridaNia.Model.UI.IWidget, BridaNia.Model.UI.Mobile.Widgets.ITextWidgetSignature {
        IExtendedProperty CreateExtendedProperty();
        new ISequence<IExtendedProperty> ExtendedProperties { get; }
        string Name { get; set; }
        /// <summary>
        /// In this mobile ITextWidget, StyleClasses is an IExpression set through SetStyleClasses.
        /// The web ITextWidget uses a string property for it.
        /// </summary>
        void SetStyleClasses(string value);
        new IExpression StyleClasses { get; }
        /// <summary>
        /// Text is a plain string with a setter and is not an expression.
        /// </summary>
        new string Text { get; set; }
    }

    public partial interface ITextWidgetSignature : BridaNia.Model.UI.IWidgetSignature {
        IEnumerable<IExtendedPropertySignature> ExtendedProperties { get; }
        IExpression StyleClasses { get; }
        string Text { get; }
    }
}
