/*
 * Holds the shared tables and formats for writing expression parts out as text: operator
 * spellings, boolean literals, patterns for date and time literals, and the set of binary
 * operators allowed outside a query.
 */
using System;
using System.Collections.Generic;
using BridaNia.MetaModel;
using BridaNia.RuntimeCommon;

namespace BridaNia.Model.Implementation.Expressions
{
    public static class ExpressionConstants
    {
        /// <summary>
        /// Logical operators are spelled as the words "And" and "Or", and inequality is written
        /// "&lt;&gt;", not as C-style symbols.
        /// </summary>
        public static readonly IDictionary<BinaryOperator, string> BinaryOperatorToString = new Dictionary<BinaryOperator, string>
        {
            { BinaryOperator.And, "And" },
            { BinaryOperator.Div, "/" },
            { BinaryOperator.Eq, "=" },
            { BinaryOperator.GE, ">=" },
            { BinaryOperator.GT, ">" },
            { BinaryOperator.LE, "<=" },
            { BinaryOperator.Like, "like" },
            { BinaryOperator.LT, "<" },
            { BinaryOperator.Minus, "-" },
            { BinaryOperator.Mul, "*" },
            { BinaryOperator.NEq, "<>" },
            { BinaryOperator.Or, "Or" },
            { BinaryOperator.Plus, "+" }
        };

        /// <summary>
        /// Characters outside the format specifiers, such as # and -, are copied as they are, and
        /// M, d, H, m and s are not zero-padded, so single-digit parts print as one digit.
        /// </summary>
        public const string DateFormat = "#yyyy-M-d#";
        public const string DateTimeFormat = "#yyyy-M-d H:m:s#";
        public const string TimeFormat = "#H:m:s#";
        public static readonly DateTime MinDate = Constants.DefaultDateTime;

        /// <summary>
        /// Booleans are written as the capitalized words "True" and "False".
        /// </summary>
        public static readonly IDictionary<bool, string> BooleanValueToString = new Dictionary<bool, string>
        {
            {true, "True"},
            {false, "False"}
        };

        /// <summary>
        /// Unary Not is spelled in lowercase as "not", unlike the capitalized "And" and "Or" in the
        /// binary table.
        /// </summary>
        public static readonly IDictionary<UnaryOperator, string> UnaryOperatorToString = new Dictionary<UnaryOperator, string>
        {
            { UnaryOperator.Minus, "-" },
            { UnaryOperator.Not, "not" },
        };

        //
        // Summary:
        //     List of binary operators that can be used in ExpressionComplex.
        public static readonly IList<BinaryOperator> ValidOperatorsOutsideQuery = new List<BinaryOperator> {
            BinaryOperator.And, 
            BinaryOperator.Div, 
            BinaryOperator.Eq, 
            BinaryOperator.GE, 
            BinaryOperator.GT, 
            BinaryOperator.LE, 
            BinaryOperator.LT, 
            BinaryOperator.Minus, 
            BinaryOperator.Mul, 
            BinaryOperator.NEq, 
            BinaryOperator.Or,  
            BinaryOperator.Plus  
        };
    }
}
