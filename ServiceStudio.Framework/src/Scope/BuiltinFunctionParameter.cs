/*
 * Describes one parameter of a built-in function as a scope entry. A parameter accepts one or more
 * type signatures. With exactly one, Type resolves to that signature; otherwise Type falls back to
 * a generic signature, while RequiredArgumentTypes still lists every accepted type. Constructors
 * taking a single kind or signature wrap it in a one-element array.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using ServiceStudio.Model;
using ServiceStudio.Model.Signatures;
using System;
using System.Collections.Generic;
using System.Linq;
using static ServiceStudio.Model.Signatures.ConstantTypeSignature;

namespace ServiceStudio.Scope
{
    public sealed class BuiltinFunctionParameter : ScopeEntry, IParameterScopeEntry
    {
        #region Static

        private static readonly Icon icon = "ServiceStudio.Framework/Images/InputParameter.ico".ToIcon();

        /// <summary>
        /// Shared by all instances; used for Type whenever a parameter does not accept exactly one
        /// signature.
        /// </summary>
        private static readonly ConstantTypeSignature genericType = new ConstantTypeSignature(SignatureType.Generic);

        #endregion

        #region Properties

        /// <summary>
        /// Explicit interface member, so callers holding only IParameterScopeEntry can get the
        /// entry back as a ScopeEntry.
        /// </summary>
        ScopeEntry IParameterScopeEntry.AsScopeEntry => this;

        private readonly string name;
        private readonly ConstantTypeSignature[] types;
        private readonly bool delayEvaluation;
        private readonly string description;
        private readonly bool isOptional;

        public override string Name => name;
        /// <summary>
        /// Example: with two accepted signatures Type is the generic type, and with one it is that
        /// signature's type. An empty array also gives the generic type. Both paths read
        /// context.OwnerESpace, so context must be set.
        /// </summary>
        public override AbstractType Type { get { return types.Length == 1 ? types[0].DefaultTypeResolver(context.OwnerESpace) : genericType.DefaultTypeResolver(context.OwnerESpace); } }

        /// <summary>
        /// The three shorter constructors chain down until the signature is a one-element array for
        /// the last constructor.
        /// </summary>
        public BuiltinFunctionParameter(ScopeEntry parent, AbstractObject context, string name, TypeKind typeKind, bool delayEvaluation, string description, bool isOptional) : this(parent, context, name, new ConstantTypeSignature(typeKind), delayEvaluation, description, isOptional) { }
        public BuiltinFunctionParameter(ScopeEntry parent, AbstractObject context, string name, SignatureType signatureType, bool delayEvaluation, string description, bool isOptional) : this(parent, context, name, new ConstantTypeSignature(signatureType), delayEvaluation, description, isOptional) { }
        public BuiltinFunctionParameter(ScopeEntry parent, AbstractObject context, string name, ConstantTypeSignature type, bool delayEvaluation, string description, bool isOptional) : this(parent, context, name, new[] { type }, delayEvaluation, description, isOptional) { }
        public BuiltinFunctionParameter(ScopeEntry parent, AbstractObject context, string name, ConstantTypeSignature[] types, bool delayEvaluation, string description, bool isOptional) : base(parent, context) {
            this.name = name;
            this.types = types;
            this.delayEvaluation = delayEvaluation;
            this.description = description;
            this.isOptional = isOptional;
        }

        #endregion

        public override Icon Icon => icon;

        /// <summary>
        /// BuiltinFunction keeps only the parameters for which this is true when it builds its
        /// helper inside a query.
        /// </summary>
        public bool IsMandatory => !isOptional;
        public bool DelayEvaluation => delayEvaluation;
        /// <summary>
        /// Lazy: each enumeration resolves the signatures again and creates new
        /// ExpressionTypeReference objects, one per accepted type, in the order given.
        /// </summary>
        public IEnumerable<ExpressionTypeReference> RequiredArgumentTypes => types.Select(t => new ExpressionTypeReference(t.DefaultTypeResolver(context.OwnerESpace)));

        public string Description => description;
        /// <summary>
        /// Fixed at zero because nothing here changes after construction.
        /// </summary>
        public override long Generation => 0;
        public override long ChildrenGeneration => 0;
    }
}
