// The model API: interfaces that the model implementation (ServiceStudio.Framework and the BridaNia.Model.Implementation.*
// parts) implements explicitly. Members as the implementations spell them out.
using System;
using System.Collections.Generic;
using BridaNia.Model;
using BridaNia.Model.Applications;
using BridaNia.Model.CompoundKeys;
using BridaNia.Model.Data;
using BridaNia.Model.Events;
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
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.Model.Enumerations;

namespace BridaNia.Model.Expressions {
    public partial interface IBinaryOperation : IObject {
        /// <summary>
        /// Both operands are typed as IExpressionElement, so this interface fixes no operand type;
        /// the Operator between them is one of the BinaryOperator values.
        /// </summary>
        IExpressionElement LeftOperand { get; }
        BinaryOperator Operator { get; }
        IExpressionElement RightOperand { get; }
    }

    public partial interface IBooleanLiteral : IExpressionElement {
        bool Value { get; }
    }

    public partial interface IDateLiteral : IObject {
        /// <summary>
        /// IDateLiteral, IDateTimeLiteral and ITimeLiteral all carry a System.DateTime, so a caller
        /// tells the three kinds apart by the interface the literal implements, not by its Value.
        /// </summary>
        DateTime Value { get; }
    }

    public partial interface IDateTimeLiteral : IObject {
        DateTime Value { get; }
    }

    public partial interface IDecimalLiteral : IObject {
        decimal Value { get; }
    }

    public partial interface IExpressionElement : IObject {
        /// <summary>
        /// The `new` modifier hides IObjectSignature.Children (a sequence of IObjectSignature) with
        /// a narrower element type. Code holding the object as IObjectSignature reads the inherited
        /// member, so an implementation has to supply both.
        /// </summary>
        new IEnumerable<IExpressionElement> Children { get; }
        ITypeSignature Type { get; }
    }

    public partial interface IIntegerLiteral : IExpressionElement {
        /// <summary>
        /// A 32-bit int; values beyond 2,147,483,647 need ILongLiteral, whose Value is a 64-bit
        /// long.
        /// </summary>
        int Value { get; }
    }

    public partial interface ILongLiteral : IExpressionElement {
        long Value { get; }
    }

    public partial interface ITextLiteral : IObject {
        string Value { get; }
    }

    public partial interface ITimeLiteral : IObject {
        DateTime Value { get; }
    }

    public partial interface IUnaryOperation : IObject {
        IExpressionElement Operand { get; }
        /// <summary>
        /// One of the two UnaryOperator values, Minus or Not, applied to Operand.
        /// </summary>
        UnaryOperator Operator { get; }
    }

    public partial interface IUnknownObjectBinding : IObject {
        /// <summary>
        /// Holds only a name string, with no reference to a model object.
        /// </summary>
        string Name { get; }
    }
}
