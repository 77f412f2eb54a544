using System.Collections.Generic;
using BridaNia.MetaModel;

namespace BridaNia.Model.Implementation.Expressions
{
    /// <summary>
    /// Metadata keys for expression and message properties, each identified by the name passed to
    /// FrameworkPropertyMetadata.
    /// </summary>
    public static class ExpressionProperties
    {
        //<summary>
        //The full SQL statement for the query
        //<docref root="BridaNia.Internal.Actions.xml" path="ModelDoc/PropertySet[@element='ExpressionAtom and ExpressionCell']/Property[@name='SQLText']/doc/*"/>
        //</summary>
        public static readonly IPropertyMetadata SQLText = new FrameworkPropertyMetadata("SQLText");

        //<summary>
        //Represents the error token. If ErrorToken is empty, then there is no error.
        //<docref root="BridaNia.Internal.Actions.xml" path="ModelDoc/PropertySet[@element='ExpressionAtom and ExpressionCell']/Property[@name='ErrorToken']/doc/*"/>
        //</summary>
        public static readonly IPropertyMetadata ErrorToken = new FrameworkPropertyMetadata("ErrorToken");

        //<summary>
        //The position of the error in the query
        //<docref root="BridaNia.Internal.Actions.xml" path="ModelDoc/PropertySet[@element='ExpressionAtom and ExpressionCell']/Property[@name='ErrorPosition']/doc/*"/>
        //</summary>
        public static readonly IPropertyMetadata ErrorPosition = new FrameworkPropertyMetadata("ErrorPosition");

        //<summary>
        //Determines if the query has a star
        //<docref root="BridaNia.Internal.Actions.xml" path="ModelDoc/PropertySet[@element='ExpressionAtom and ExpressionCell']/Property[@name='HasStar']/doc/*"/>
        //</summary>
        public static readonly IPropertyMetadata HasStar = new FrameworkPropertyMetadata("HasStar");

        //<summary>
        //Determines if the query has brackets, eg (select Count(*) from OSTableCount)
        //<docref root="BridaNia.Internal.Actions.xml" path="ModelDoc/PropertySet[@element='ExpressionAtom and ExpressionCell']/Property[@name='HasBrackets']/doc/*"/>
        //</summary>
        public static readonly IPropertyMetadata HasBrackets = new FrameworkPropertyMetadata("HasBrackets");

        //<summary>
        //The entities in the "FROM" clause
        //<docref root="BridaNia.Internal.Actions.xml" path="ModelDoc/PropertySet[@element='ExpressionAtom and ExpressionCell']/Property[@name='FromElement']/doc/*"/>
        //</summary>
        public static readonly IPropertyMetadata FromElement = new FrameworkPropertyMetadata("FromElement");

        //<summary>
        //The expression code in javascript syntax.
        //<docref root="BridaNia.Internal.Actions.xml" path="ModelDoc/PropertySet[@element='ExpressionAtom and ExpressionCell']/Property[@name='JSText']/doc/*"/>
        //</summary>
        public static readonly IPropertyMetadata JSText = new FrameworkPropertyMetadata("JSText");

        //<summary>
        //The expression code in Liquid widgets syntax.
        //<docref root="BridaNia.Internal.Actions.xml" path="ModelDoc/PropertySet[@element='ExpressionAtom and ExpressionCell']/Property[@name='LWText']/doc/*"/>
        //</summary>
        public static readonly IPropertyMetadata LWText = new FrameworkPropertyMetadata("LWText", false, false);

        //<summary>
        //In very rare cases the x.y.z notation does not compile to a JS expression, and instead
        // generates two pieces of code: the beginning of the expression and the suffix that 
        // follows the x.y.z expressions.  For example, in the query "select bla, 
        // countaggregate(bla) from x group by bla", the query that must be generated for the 
        // database is "select *fieldtuptoreplace*, count(distinct *fieldtuptoreplace*) from x 
        // group by bla", but then *fieldtuptoreplace* must be replaced in runtime by the 
        // expression that is given in the getter (here, it is x.bla).  Thus, the text generated
        // is "${/@0/filedmap[0]/value} from x where ...", and the function that generates the 
        // values for the query replace "/@0/filedmap[0]/value" with "r.bla", to obtain 
        // "r.bla from x where ...".
        //<docref root="BridaNia.Internal.Actions.xml" path="ModelDoc/PropertySet[@element='ExpressionAtom and ExpressionCell']/Property[@name='Suffix']/doc/*"/>
        //</summary>
        public static readonly IPropertyMetadata Suffix = new FrameworkPropertyMetadata("Suffix", false, false);

        //<summary>
        //The expression in text format. Example: <code>Entity1</code>
        //<docref root="BridaNia.Internal.Actions.xml" path="ModelDoc/PropertySet[@element='ExpressionAtom and ExpressionCell']/Property[@name='Text']/doc/*"/>
        //</summary>
        public static readonly IPropertyMetadata Text = new FrameworkPropertyMetadata("Text", false, false);

        //<summary>
        //An AttributeReference/FunctionReference/ActionReference Identifier
        //<docref root="BridaNia.Internal.Actions.xml" path="ModelDoc/PropertySet[@element='ExpressionAtom and ExpressionCell']/Property[@name='NameReference']/doc/*"/>
        //</summary>
        public static readonly IPropertyMetadata NameReference = new FrameworkPropertyMetadata("NameReference", false, false);

        //<summary>
        //A TableID or a ActionID
        //<docref root="BridaNia.Internal.Actions.xml" path="ModelDoc/PropertySet[@element='ExpressionAtom and ExpressionCell']/Property[@name='ObjectReference']/doc/*"/>
        //</summary>
        public static readonly IPropertyMetadata ObjectReference = new FrameworkPropertyMetadata("ObjectReference", false, false);

        //<summary>
        //Is true if the reference is qualified as external (starts with MM:)
        //<docref root="BridaNia.Internal.Actions.xml" path="ModelDoc/PropertySet[@element='ExpressionAtom and ExpressionCell']/Property[@name='HasName']/doc/*"/>
        //</summary>
        public static readonly IPropertyMetadata HasName = new FrameworkPropertyMetadata("HasName", false, false);

        //<summary>
        //For ExpressionComplex, represents the binary operator. For ExpressionUnaryExpression, 
        // represents the unary operator.
        //<docref root="BridaNia.Internal.Actions.xml" path="ModelDoc/PropertySet[@element='ExpressionAtom and ExpressionCell']/Property[@name='Operator']/doc/*"/>
        //</summary>
        public static readonly IPropertyMetadata Operator = new FrameworkPropertyMetadata("Operator", false, false);

        //<summary>
        //Represents the value for a given Expression. If this is an ExpressionAtom of type Null/
        // Empty, this property will be null
        //<docref root="BridaNia.Internal.Actions.xml" path="ModelDoc/PropertySet[@element='ExpressionAtom and ExpressionCell']/Property[@name='Value']/doc/*"/>
        //</summary>
        public static readonly IPropertyMetadata Value = new FrameworkPropertyMetadata("Value", false, false);

        //<summary>
        //Represents the type of an expression. The type is calculated and assigned when created 
        // in runtime.
        //<docref root="BridaNia.Internal.Actions.xml" path="ModelDoc/PropertySet[@element='ExpressionAtom and ExpressionCell']/Property[@name='Type']/doc/*"/>
        //</summary>
        public static readonly IPropertyMetadata Type = new FrameworkPropertyMetadata("Type", false, false);

        //<summary>
        //Represents the type of a list expression. The type is calculated and assigned when 
        // created in runtime.
        //<docref root="BridaNia.Internal.Actions.xml" path="ModelDoc/PropertySet[@element='ExpressionAtom and ExpressionCell']/Property[@name='ElementType']/doc/*"/>
        //</summary>
        public static readonly IPropertyMetadata ElementType = new FrameworkPropertyMetadata("ElementType", false, false);

        //<summary>
        //Represents the formatting around this expression
        //<docref root="BridaNia.Internal.Actions.xml" path="ModelDoc/PropertySet[@element='ExpressionAtom and ExpressionCell']/Property[@name='FormattingBefore']/doc/*"/>
        //</summary>
        public static readonly IPropertyMetadata FormattingBefore = new FrameworkPropertyMetadata("FormattingBefore", false, false);

        //<summary>
        //<docref root="BridaNia.Internal.Actions.xml" path="ModelDoc/PropertySet[@element='ExpressionAtom and ExpressionCell']/Property[@name='FormattingAfter']/doc/*"/>
        //</summary>
        public static readonly IPropertyMetadata FormattingAfter = new FrameworkPropertyMetadata("FormattingAfter", false, false);

        //<summary>
        //Represents the formatting between parenthesis of this expression
        //<docref root="BridaNia.Internal.Actions.xml" path="ModelDoc/PropertySet[@element='ExpressionAtom and ExpressionCell']/Property[@name='FormattingBetweenParenthesis']/doc/*"/>
        //</summary>
        public static readonly IPropertyMetadata FormattingBetweenParenthesis = new FrameworkPropertyMetadata("FormattingBetweenParenthesis", false, false);

        //<summary>
        //Represents the formatting between parenthesys in this expression
        //<docref root="BridaNia.Internal.Actions.xml" path="ModelDoc/PropertySet[@element='ExpressionAtom and ExpressionCell']/Property[@name='FormattingBetween']/doc/*"/>
        //</summary>
        public static readonly IPropertyMetadata FormattingBetween = new FrameworkPropertyMetadata("FormattingBetween", false, false);

        //<summary>
        //Represents the formatting before the closing of the indexer
        //<docref root="BridaNia.Internal.Actions.xml" path="ModelDoc/PropertySet[@element='ExpressionAtom and ExpressionCell']/Property[@name='FormattingBeforeIndexerClosing']/doc/*"/>
        //</summary>
        public static readonly IPropertyMetadata FormattingBeforeIndexerClosing = new FrameworkPropertyMetadata("FormattingBeforeIndexerClosing", false, false);

        //<summary>
        //Represent the formatting before the closing of this expression
        //<docref root="BridaNia.Internal.Actions.xml" path="ModelDoc/PropertySet[@element='ExpressionAtom and ExpressionCell']/Property[@name='FormattingBeforeClosing']/doc/*"/>
        //</summary>
        public static readonly IPropertyMetadata FormattingBeforeClosing = new FrameworkPropertyMetadata("FormattingBeforeClosing", false, false);

        /// <summary>
        /// ImplicitParameter passes the same false, false flags as the other expression entries.
        /// </summary>
        public static readonly IPropertyMetadata ImplicitParameter = new FrameworkPropertyMetadata("ImplicitParameter", false, false);

        /// <summary>
        /// IsInsideIteration is not persisted, so its value exists only while the expression is in
        /// use.
        /// </summary>
        public static readonly IPropertyMetadata IsInsideIteration = new FrameworkPropertyMetadata("IsInsideIteration", false, false); // not persisted

        //
        // Message compilation properties
        //

        //<summary>
        //<docref root="BridaNia.Internal.Actions.xml" path="ModelDoc/PropertySet[@element='ExpressionMessage']/Property[@name='ArgName']/doc/*"/>
        //</summary>
        public static readonly IPropertyMetadata ArgName = new FrameworkPropertyMetadata("ArgName");

        //<summary>
        //<docref root="BridaNia.Internal.Actions.xml" path="ModelDoc/PropertySet[@element='ExpressionMessage']/Property[@name='MesgId']/doc/*"/>
        //</summary>
        public static readonly IPropertyMetadata MesgId = new FrameworkPropertyMetadata("MesgId");

        //<summary>
        //<docref root="BridaNia.Internal.Actions.xml" path="ModelDoc/PropertySet[@element='ExpressionMessage']/Property[@name='MesgParams']/doc/*"/>
        //</summary>
        public static readonly IPropertyMetadata MesgParams = new FrameworkPropertyMetadata("MesgParams");

        //<summary>
        //<docref root="BridaNia.Internal.Actions.xml" path="ModelDoc/PropertySet[@element='ExpressionMessage']/Property[@name='Position']/doc/*"/>
        //</summary>
        public static readonly IPropertyMetadata Position = new FrameworkPropertyMetadata("Position");

        //
        // For backward compatibility when the attributes names were changed
        //
        public static readonly IDictionary<string, string[]> AlternateAttributesNamesFromOldParser = new Dictionary<string, string[]>
        {
            { Value.Name, new string[] { "NullText", "LongText", "IntegerNumber", "DecimalNumber", ArgName.Name } },
            { Operator.Name, new string[] { "Name" } }
        };
    }
}
