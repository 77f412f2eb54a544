/*
 * Reference element that adds an element type and an optional trailing Indexer child. The indexer
 * is serialized after the base data, saved as an XML child, listed after the base children, and
 * claimed during loading only when it is at the front of the queue. IsDangerousFor adds exceptions
 * for widgets, blocks and some extension actions before falling back to the type-based rule.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Expressions;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Expressions;
using BridaNia.ObjectKeys;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using BridaNia.RuntimeCommon;
using BridaNia.RuntimeCommon.ObfuscationProperties;
using System;
using ServiceStudio.Scope;

namespace ServiceStudio.Expressions.ExpressionElements
{
    public abstract class IdentifierPart : ReferenceExpressionElement
    {
        private Indexer indexer;

        private ExpressionTypeReference elementType;

        /// <summary>
        /// Reads after the base fields, element type before indexer, matching Serialize.
        /// </summary>
        public IdentifierPart(IUndoDeserializer reader) : base(reader)
        {
            this.elementType = ExpressionTypeReference.Read(reader);
            reader.Read(out this.indexer);
        }

        private static ExpressionTypeReference GetElementType(IdentifierPart expr) { return expr.elementType; }
        private static void SetElementType(IdentifierPart expr, ExpressionTypeReference value) { expr.elementType = value; }

        private static readonly Func<IdentifierPart, ExpressionTypeReference> elementTypeGetter = GetElementType;
        private static readonly Action<IdentifierPart, ExpressionTypeReference> elementTypeSetter = SetElementType;

        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);

            // Same undo/hash condition as the base type field. The indexer is written in every
            // mode.
            if (writer.ForUndo || writer.ForCompilationHash)
            {
                ExpressionTypeReference.Serialize(this.elementType, writer);
            }
            writer.Write(this.indexer);
        }

        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);

            var expr = this.OwnerExpression;
            // Skipped when the eSpace's Oml needs an expression type refresh, which keeps the
            // current value.
            if(expr != null && !expr.OwnerESpace.Oml.NeedsExpressionTypesRefresh)
            {
                this.elementType = ExpressionTypeReference.Load(expr, loader, ExpressionProperties.ElementType);
            }
        }

        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);

            if (this.elementType != null)
            {
                this.elementType.Save(this.OwnerExpression, saver, ExpressionProperties.ElementType);
            }

            
        }

        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);
            if(this.indexer != null)
            {
                this.SaveChildElement(saver, this.indexer);
            }
        }

        [DoNotObfuscate]
        internal override IEnumerable<ExpressionElement> ChildElements { [DoNotObfuscate] get {
            var baseChilds = base.ChildElements;
            // The indexer, when present, comes after the base children.
            return this.indexer == null ? baseChilds : baseChilds.Concat(this.indexer);
        } }

        internal override void LoadElements(Queue<ExpressionElement> childElements)
        {
            base.LoadElements(childElements);
            // The front item is claimed only if it is an Indexer. For example, with a queue of
            // [Indexer, X] the indexer is taken and X stays; with [X] nothing is removed.
            this.indexer = childElements.IsEmpty() ? null : childElements.Peek() as Indexer;
            if(this.indexer != null)
            {
                childElements.Dequeue();
            }
        }

        internal IdentifierPart(ParsedExpression ownerExpression) : base(ownerExpression) { }
        public IdentifierPart(ParsedExpression ownerExpression, string value, Indexer indexer) : base(ownerExpression, value)
        {
            this.indexer = indexer;
        }

        public IdentifierPart(ParsedExpression ownerExpression, ExpressionElementReference reference, ImplicitParameterReference parameter, Indexer indexer) : base(ownerExpression, reference, parameter)
        {
            this.indexer = indexer;
        }

        public ExpressionTypeReference ElementType
        {
            get { return this.elementType; }
            internal set
            {
                ChangeTypeField(this, ref this.elementType, value, elementTypeGetter, elementTypeSetter);
            }
        }

        public Indexer Indexer
        {
            get { return this.indexer; }
        }

        public override string ToString()
        {
            return StringUtils.F("{0}\n[ElementType: {1}]", base.ToString(), this.elementType == null ? "None" : this.elementType.ToString());
        }

        public override bool IsDangerousFor(InlineLanguage lang) {
            // A widget reference with a single Identifier child is dangerous unless that child's
            // display value is "Id".
            if (ReferedObject is AbstractWebWidget && ChildElements.FirstIfSingleOrDefault() is Identifier i1 && i1.Reference != null) {
                return i1.Reference.DisplayValue != "Id";
            }

            // The same check for blocks, where the exempt display value is "RuntimeId".
            if ((ReferedObject is WebBlock || ReferedObject is ReferenceWebBlock) && ChildElements.FirstIfSingleOrDefault() is Identifier i2 && i2.Reference != null) {
                return i2.Reference.DisplayValue != "RuntimeId";
            }

            // For SQL, calls to the two list-building actions of the sanitization extension are
            // not dangerous.
            if (lang == InlineLanguage.SQL && Reference.AsLCSAtom.Value is ExecuteAction action) {
                var key = ((IObject)action.Action).AsAbstractObject.GetGlobalObjectKey();
                if (key.OwnerKey == Constants.SanitizationExtensionKey && (key.Key == Constants.Sanitization_BuildSafeIntegerListKey || key.Key == Constants.Sanitization_BuildSafeTextListKey)) {
                    return false;
                }
            }
            // For URL, any reference that passed the checks above is not dangerous.
            if (lang == InlineLanguage.URL) { return false; }

            // For LDAP, a call to the authentication extension's LDAP filter-encode action is not
            // dangerous.
            if (lang == InlineLanguage.LDAP && Reference.AsLCSAtom.Value is AbstractExecuteAction extAction && extAction.Action is AbstractReferenceAction refAction &&
                refAction.ParentReference.ReferenceKey == BridaNia.RuntimeCommon.Constants.AuthenticationExtensionKey && refAction.OriginalKey == FixedKeys.LdapFilterEncodeActionKey) {
                return false;
            }

            // Everything else falls back to the type-kind rule.
            return base.IsDangerousFor(lang);
        }
    }
}
