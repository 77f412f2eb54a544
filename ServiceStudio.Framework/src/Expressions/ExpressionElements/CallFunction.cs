/*
 * Represents a call to a referenced function, with an ordered array of argument expressions and
 * two extra formatting strings. The binary, XML and clone paths each rebuild that array in the
 * same order. IsDangerousFor decides whether the call counts as dangerous for a given inline
 * language: a fixed list of names never is, a second list is dangerous only through its arguments,
 * encoding and sanitize-style names are exempt per language, and anything else falls back to the
 * base check. The Reference setter unregisters the software unit before the new reference is
 * stored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model;
using BridaNia.Model.Expressions;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Expressions;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Scope;
using ServiceStudio.Undo;
using ServiceStudio.Expressions.Visitors;
using BridaNia.Communication.Identity;

namespace ServiceStudio.Expressions.ExpressionElements
{
    public sealed class CallFunction : ReferenceExpressionElement
    {
        #region IExpressionElement Implementation

        [global::BridaNia.RuntimeCommon.ObfuscationProperties.DoNotObfuscate]
        internal override IEnumerable<ExpressionElement> ChildElements
        {
            [global::BridaNia.RuntimeCommon.ObfuscationProperties.DoNotObfuscate]
            get
            {
                return arguments.AsEnumerable().Cast<ExpressionElement>();
            }
        }

        /// <summary>
        /// Takes every element left in the queue after the base load as an argument, in queue
        /// order. An element that is not an ArgumentExpression makes the cast throw when ToArray
        /// runs. Enumerating a Queue does not dequeue, so the entries stay in it.
        /// </summary>
        internal override void LoadElements(Queue<ExpressionElement> childElements)
        {
            base.LoadElements(childElements);
            this.arguments = childElements.Cast<ArgumentExpression>().ToArray();
        }

        #endregion

        #region ISSElement Implementation

        [System.Diagnostics.DebuggerNonUserCode]
        internal sealed override VisitorResult CallOnEnterOfVisitor(ExpressionElementVisitor visitor)
        {
            return visitor.OnEnter(this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        internal sealed override void CallOnExitOfVisitor(ExpressionElementVisitor visitor)
        {
            visitor.OnExit(this);
        }

        #endregion

        #region Construction

        internal CallFunction(ParsedExpression ownerExpression) :
            base(ownerExpression)
        { }

        public CallFunction(ParsedExpression ownerExpression, string funcName, IEnumerable<ArgumentExpression> arguments) :
            base(ownerExpression, funcName)
        {
            this.arguments = arguments.ToArray();
        }

        public CallFunction(ParsedExpression ownerExpression, ExpressionElementReference func, ImplicitParameterReference parameter, IEnumerable<ArgumentExpression> arguments) :
            base (ownerExpression, func, parameter)
        {
            this.arguments = arguments.ToArray();
        }

        /// <summary>
        /// Reads the argument count, then that many arguments, then the two formatting strings,
        /// mirroring Serialize; a count of zero gives an empty array.
        /// </summary>
        public CallFunction(IUndoDeserializer reader) :
            base(reader)
        {
            Int32 argumentsLength;
            reader.Read(out argumentsLength);
            var argumentsList = new List<ArgumentExpression>(argumentsLength);

            for (Int32 i = 0; i < argumentsLength; i++)
            {
                ArgumentExpression arg;
                reader.Read(out arg);
                argumentsList.Add(arg);
            }

            this.arguments = argumentsList.ToArray();
            reader.Read(out this.formattingBetween);
            reader.Read(out this.formattingBetweenParenthesis);
        }

        #endregion

        /// <summary>
        /// Removes an argument whose reference is invalid. Debug checks require that no owner
        /// expression is set and that exactly one entry is dropped. With three arguments where arg
        /// appears once, the array shrinks to two; if arg appeared twice, both would go and the
        /// length check would not hold.
        /// </summary>
        internal void RemoveInvalidArgument(ArgumentExpression arg)
        {
            DebugExtensions.MustNotBeSet(OwnerExpression);
            DebugExtensions.MustBe<InvalidElementReference>(arg.Reference);
            Int32 length = arguments.Length;
            arguments = arguments.Where(a => a != arg).ToArray();
            DebugExtensions.MustBeTrue(length - 1 == arguments.Length);
        }

        #region Serialization

        public sealed override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);

            // Writes the count first so the reader knows how many arguments follow.
            writer.Write(arguments.Length);
            arguments.Apply(arg => writer.Write(arg));

            writer.Write(formattingBetween);
            writer.Write(formattingBetweenParenthesis);
        }

        #endregion

        #region ISSSerializable Implementation

        public sealed override String TagName => "Call";

        /// <summary>
        /// Saves the arguments as child elements in array order, and LoadElements reads them back
        /// in that order as the argument list.
        /// </summary>
        public sealed override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);
            arguments.Apply(
                argument =>
                {
                    SaveChildElement(saver, argument);
                });
        }

        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);

            this.formattingBetween = loader.GetString(ExpressionProperties.FormattingBetween);
            this.formattingBetweenParenthesis = loader.GetString(ExpressionProperties.FormattingBetweenParenthesis);
        }

        public sealed override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);

            saver.AddAttribute(ExpressionProperties.FormattingBetween, formattingBetween);
            saver.AddAttribute(ExpressionProperties.FormattingBetweenParenthesis, formattingBetweenParenthesis);
        }

        /// <summary>
        /// Remaps the reference and the implicit parameter through the mapper, clones each argument
        /// into the new owner, and copies all four formatting strings.
        /// </summary>
        public override ExpressionElement CreateClone(ParsedExpression newOwnerExpression, Func<IReferer, AbstractObject, AbstractObject> mapper)
        {
            return new CallFunction(newOwnerExpression,
                                    this.Reference.GetMappedReference(newOwnerExpression, mapper), 
                                    this.GetMappedImplicitParameterReference(newOwnerExpression, mapper),
                                    this.arguments.Select(arg => arg.CreateClone(newOwnerExpression, mapper)).Cast<ArgumentExpression>().ToArray()).SetFormatting(
                                        this.FormattingBefore, this.FormattingBetween, this.FormattingAfter,
                                        this.formattingBetweenParenthesis);
        }

        /// <summary>
        /// Stores the two call-specific formatting strings, then hands the outer two to the base
        /// overload and returns what it returns.
        /// </summary>
        internal ExpressionElement SetFormatting(String formattingBefore, String formattingBetween, String formattingAfter, String formattingBetweenParenthesis)
        {
            this.formattingBetween = formattingBetween;
            this.formattingBetweenParenthesis = formattingBetweenParenthesis;
            return SetFormatting(formattingBefore, formattingAfter);
        }

        #region Properties

        public IEnumerable<ArgumentExpression> Arguments
        {
            get { return arguments; }
        }

        public String FormattingBetween
        {
            get { return formattingBetween; }
        }

        public String FormattingBetweenParenthesis
        {
            get { return formattingBetweenParenthesis; }
        }

        #endregion

        /// <summary>
        /// Only non-empty formatting strings add a section, so a call with neither formatting
        /// string set prints just the base text.
        /// </summary>
        public override string ToString()
        {
            String formattingBetweenStr = this.formattingBetweenParenthesis.IsEmpty() ?
                                             String.Empty : "\n[FormattingBetweenParenthesis: '{0}']".F(formattingBetweenParenthesis);

            return "{0}{1}{2}".F(base.ToString(),
                this.formattingBetween.IsEmpty() ? String.Empty : "\n[FormattingBetween: '{0}']".F(this.formattingBetween),
                formattingBetweenStr);
        }

        #region Validation

        /// <summary>
        /// True only when the reference resolves in the scope to a function whose entry is a valid
        /// constant and every argument is a valid constant. With no arguments the All check is
        /// true, so the result rests on the function alone.
        /// </summary>
        public override bool IsValidConstant(ScopeEntryRoot ownerScope)
        {
            ScopeEntry refereced = GetReferedScope(ownerScope);     
            return refereced != null && refereced.IsFunction && refereced.FunctionScopeEntry.IsValidConstant && Arguments.All(arg => arg.IsValidConstant(ownerScope));
        }

        #endregion

        internal override void NormalizeNewLines()
        {
            // Skips a null formatting string; the base call then normalizes the formatting it
            // owns.
            if (this.formattingBetween != null)
            {
                this.formattingBetween = this.formattingBetween.NormalizeNewLines();
            }

            base.NormalizeNewLines();
        }

        #endregion

        #region Properties

        public override ExpressionElementReference Reference
        {
            get { return base.Reference; }
            // Unregisters the software unit before the new reference is stored.
            set
            {
                UnregisterSoftwareUnit();
                base.Reference = value;
            }
        }

        #endregion

        /// <summary>
        /// The checks run in a fixed order and the first match wins. The name switch comes first,
        /// so Substr in a SQL expression, for example, is judged only by its arguments and never
        /// reaches the SQL exemptions. Names that are not listed fall through to the language
        /// checks.
        /// </summary>
        public override Boolean IsDangerousFor(InlineLanguage lang)
        {
            switch(this.Reference.DisplayValue)
            {
                case "GetOwnerURLPath":
                case "GetExceptionURL":
                case "GetPersonalAreaName":
                case "GetDatabaseProvider":
                case "GetObsoleteTenantId":
                case "FormatDecimal":
                case "BooleanToText":
                case "IntegerToText":
                case "DecimalToText":
                case "GetBookmarkableURL":
                case "GetEntryEspaceName":
                case "NullTextIdentifier":
                case "GetEntryEspaceId":
                case "GeneratePassword":
                case "GetCurrentLocale":
                case "NewLine":
                case "TimeToText":
                case "LongIntegerToText":
                case "FormatCurrency":
                    // These names return false for every language without looking at their
                    // arguments.
                    return false;
                case "ToLower":
                case "ToUpper":
                case "TrimEnd":
                case "Replace":
                case "If":
                case "Trim":
                case "TrimStart":
                case "Substr":
                    // The call is dangerous when at least one argument is dangerous for the same
                    // language; with no arguments it returns false.
                    return this.Arguments.Any(arg => arg.IsDangerousFor(lang));
                default:
                break;
            }

            // EncodeSql is matched with exact case, while the other names are compared after
            // lowercasing. For example, "SanitizeInput" lowercases to "sanitizeinput", which
            // starts with "sanitize", so the method returns false.
            if( lang == InlineLanguage.SQL )
            {
                if(this.Reference.DisplayValue == "EncodeSql" ||
                     this.Reference.DisplayValue.ToLowerInvariant().StartsWith("sanitize") ||
                     this.Reference.DisplayValue.ToLowerInvariant() == "verifysqlliteral" ||
                     this.Reference.DisplayValue.ToLowerInvariant().StartsWith("buildsafe_inclauseintegerlist") ||
                     this.Reference.DisplayValue.ToLowerInvariant().StartsWith("buildsafe_inclausetextlist") )
                {
                    return false;
                }

                // Also returns false when the nearest Reference at or above the referred object
                // has the RichWidgetsEspaceKey and the referred object's original key is
                // RichWidgetsGetOrderByFunction. The null-conditional gives null when there is no
                // referred object, and the condition then fails.
                var reference = this.ReferedObject?.FindParentOrSelf<Reference>();
                if(reference != null &&
                    reference.ReferenceKey.Equals(FixedKeys.RichWidgetsEspaceKey) &&
                    ((ISignatureVisibleReferenceElement)this.ReferedObject).OriginalKey.Equals(FixedKeys.RichWidgetsGetOrderByFunction))
                {
                    return false;
                }
            }

            // JavaScript exempts EncodeJavaScript and EncodeUrl by exact name, and any name in any
            // letter case that starts with sanitize or equals verifyjavascriptliteral.
            if( lang == InlineLanguage.JavaScript )
            {
                if( this.Reference.DisplayValue == "EncodeJavaScript" ||
                    this.Reference.DisplayValue == "EncodeUrl" ||
                    // If it starts with sanitize...
                    this.Reference.DisplayValue.ToLowerInvariant().StartsWith("sanitize") ||
                    // If it's a custom sanitization function
                    this.Reference.DisplayValue.ToLowerInvariant() == "verifyjavascriptliteral")
                {
                    return false;
                }
            }

            // HTML accepts EncodeHtml in addition to the JavaScript list, so EncodeJavaScript and
            // EncodeUrl also count as not dangerous in HTML.
            if( lang == InlineLanguage.HTML )
            {
                if( this.Reference.DisplayValue == "EncodeHtml" ||
                    this.Reference.DisplayValue == "EncodeJavaScript" ||
                    this.Reference.DisplayValue == "EncodeUrl" ||
                    // If it starts with sanitize...
                    this.Reference.DisplayValue.ToLowerInvariant().StartsWith("sanitize") ||
                    // If it's a custom sanitization function
                    this.Reference.DisplayValue.ToLowerInvariant() == "verifyjavascriptliteral")
                {
                    return false;
                }
            }

            // This branch always returns, so URL expressions never reach the base check.
            if(lang == InlineLanguage.URL)
            {
                if( this.Reference.DisplayValue == "EncodeUrl" )
                {
                    // Consider it safe if the output is encoded as a whole URL
                    return false;
                }

                // Do not consider harmful ReplaceURLDomain
                if(ReferedObject != null && ReferedObject.Name.ToLowerInvariant().Contains("ReplaceURLDomain".ToLowerInvariant()))
                {
                    return false;
                }

                // A referred object whose name contains ReplaceURLDomain in any letter case, such
                // as "myreplaceurldomain2", has already returned false; any other call is
                // dangerous when an argument is.
                return this.Arguments.Any(arg => arg.IsDangerousFor(lang));
            }

            // Other languages, and names with no exemption above, defer to the base element's
            // check.
            return base.IsDangerousFor(lang);
        }

        #region Private Members

        /// <summary>
        /// Replaced as a whole on load, removal and cloning rather than edited in place.
        /// </summary>
        private ArgumentExpression[] arguments;
        private String formattingBetween;
        private String formattingBetweenParenthesis;

        #endregion
    }
}
