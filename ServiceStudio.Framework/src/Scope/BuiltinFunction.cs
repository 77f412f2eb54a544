/*
 * Describes one built-in function as a scope entry: its folder group, name, return type signature,
 * parameters, help id, examples and a set of visibility flags. ExcludeFromScope checks those flags
 * against the context to hide the function in email screens, client-side code, simple queries,
 * data sets, scripts, or an eSpace whose runtime kind it does not support. The return type is
 * resolved against the context's eSpace on every read. The call-shaped view used for signatures
 * and parameter lookup is built on first access and cached. Both generation values are fixed at
 * zero.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using ServiceStudio.Model;
using static ServiceStudio.Model.NRNodes;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.ScriptFlows;
using ServiceStudio.Model.Signatures;
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using static ServiceStudio.Model.Variables;
using static ServiceStudio.Model.Signatures.ConstantTypeSignature;

namespace ServiceStudio.Scope
{
    public sealed class BuiltinFunction : ScopeEntry
    {
        #region Static

        /// <summary>
        /// Shared by every instance and loaded once, when the type is first used.
        /// </summary>
        private static readonly Icon icon = "ServiceStudio.Framework/Images/Function.ico".ToIcon();

        #endregion

        #region Properties

        private FunctionScopeEntryHelper helper;
        /// <summary>
        /// Built on first read and then kept; whether the context is inside a query is checked only
        /// at that moment. Inside a query only mandatory parameters are exposed, so optional
        /// parameters cannot be named or given by position there.
        /// </summary>
        private FunctionScopeEntryHelper Helper
        {
            get
            {
                if(helper == null)
                {
                    if(context.IsInsideQuery)
                    {
                        // Example: with parameters a (mandatory) and b (optional), a helper built
                        // inside a query sees only a, while one built elsewhere sees a and b.
                        helper = new FunctionScopeEntryHelper(Name, parameters.Where(param => param.IsMandatory).ToArray(), isValidConstant);
                    }
                    else
                    {
                        helper = new FunctionScopeEntryHelper(Name, parameters, isValidConstant);
                    }
                }
                return helper;
            }
        }

        private readonly string group;
        public readonly bool IsVisibleInServerQueries;
        public readonly bool IsVisibleInClientQueries;
        public readonly bool IsVisibleInScripts;
        public readonly bool IsVisibleInClientSide;
        public readonly bool IsVisibleInPlatformQueriesOnly;
        public readonly bool IsVisibleInNREmails;
        private readonly string name;
        private readonly string description;
        private readonly string examples;
        private readonly ConstantTypeSignature type;
        private readonly BuiltinFunctionParameter[] parameters;
        private readonly bool isValidConstant;
        private readonly int helpId;
        /// <summary>
        /// Treated as a flags value; see the last check in ExcludeFromScope.
        /// </summary>
        private readonly BridaNia.MetaModel.Enumerations.RuntimeKind runtimeKind;

        public override string Name => name;

        public override string ScopeTreeFolder => group;

        /// <summary>
        /// Checks run in a fixed order and the first matching rule decides. A null context never
        /// excludes. The email-screen check comes before the client-side check. The simple-query,
        /// data-set and script branches each return, so the runtime-kind check at the end applies
        /// only outside those three places.
        /// </summary>
        public override bool ExcludeFromScope()
        {
            if (context == null)
            {
                return false;
            }

            if (context.IsOrIsInside<NRNodes.EmailScreen>() && !IsVisibleInNREmails)
            {
                return true;
            }

            if (!IsVisibleInClientSide && context.IsInsideClientSide)
            {
                return true;
            }

            if(context.IsInsideSimpleQuery)
            {
                // Inside a simple query the function must be visible in server queries and must
                // also pass the platform-only test on the query's records.
                return !IsVisibleInServerQueries || !IsAvailableForSimpleQuery;
            }
            if(context.IsInsideDataSet)
            {
                return !IsAvailableForDataSet;
            }
            if(IsInsideScript)
            {
                return !IsVisibleInScripts;
            }
            // Enum.HasFlag is true only when every bit of the eSpace's runtime kind is set in
            // runtimeKind; a zero runtime kind always passes. Example: a function declared for
            // kinds A and B stays visible in an eSpace of kind A and is hidden in one of kind C.
            if (!runtimeKind.HasFlag(context.OwnerESpace.RuntimeKind)) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns false only when the function is platform-only and the enclosing SimpleQuery has
        /// a record that is a ReferenceEntity with a non-empty LogicalDatabase. Records of any
        /// other type are skipped, and with no enclosing SimpleQuery the result is true.
        /// </summary>
        private bool IsAvailableForSimpleQuery
        {
            get {
                var parent = (context.FindParentOrSelf<SimpleQuery>());
                if (parent != null && IsVisibleInPlatformQueriesOnly) {
                    foreach (var query in parent.Records) {
                        if ((query.Record as ReferenceEntity) is ReferenceEntity entity && !(StringUtils.IsEmpty(entity.LogicalDatabase))) {
                            return false;
                        }
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// The data-set counterpart of IsAvailableForSimpleQuery: it scans only the table's
        /// AddSource operations. A missing data set or a null Table makes it available.
        /// </summary>
        private bool IsAvailableForDataSet
        {
            get {
                var parent = (context.FindParentOrSelf<AbstractDataSet>());
                if (parent != null && parent.Table != null && IsVisibleInPlatformQueriesOnly) {
                    foreach (var query in parent.Table.TableOperations.OfType<DataSetOperations.AddSource>()) {
                        if ((query.Source as ReferenceEntity) is ReferenceEntity entity && !(StringUtils.IsEmpty(entity.LogicalDatabase))) {
                            return false;
                        }
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// True when the context is, or sits inside, a script action flow, or is an expression that
        /// reports itself as inside a script. A null context gives false.
        /// </summary>
        private bool IsInsideScript
        {
            get
            {
                if(context != null && context.IsOrIsInside<AbstractScriptActionFlow>())
                {
                    return true;
                }
                if(context is AbstractExpression expression && expression.IsInsideScript)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Unlike ExcludeFromScope, this reads context without a null check, so it needs a non-null
        /// context.
        /// </summary>
        public override AbstractType Type { get { return type.DefaultTypeResolver(context.OwnerESpace); } }
        public override Icon Icon { get { return icon; } }

        #endregion

        #region Constructors

        /// <summary>
        /// The four shorter constructors only wrap typeKind or signatureType in a
        /// ConstantTypeSignature, pass null parameters where none are given, and delegate to the
        /// full constructor below.
        /// </summary>
        public BuiltinFunction(ScopeEntry parent, AbstractObject context, string group, string name, string description,RuntimeKind runtimeKind, bool isVisibleInServerQueries, bool isVisibleInClientQueries, bool isVisibleInPlatformQueriesOnly, bool isVisibleInScripts, bool isVisibleInClientSide, bool isVisibleInNREmails, TypeKind typeKind, bool isValidConstant, int helpId, string examples) : this(parent, context, group, name, description, runtimeKind, isVisibleInServerQueries, isVisibleInClientQueries, isVisibleInPlatformQueriesOnly, isVisibleInScripts, isVisibleInClientSide, isVisibleInNREmails, new ConstantTypeSignature(typeKind), isValidConstant, null, helpId, examples) { }
        public BuiltinFunction(ScopeEntry parent, AbstractObject context, string group, string name, string description,RuntimeKind runtimeKind, bool isVisibleInServerQueries, bool isVisibleInClientQueries, bool isVisibleInPlatformQueriesOnly, bool isVisibleInScripts, bool isVisibleInClientSide, bool isVisibleInNREmails, SignatureType signatureType, bool isValidConstant, int helpId, String examples) : this(parent, context, group, name, description, runtimeKind, isVisibleInServerQueries, isVisibleInClientQueries, isVisibleInPlatformQueriesOnly, isVisibleInScripts, isVisibleInClientSide, isVisibleInNREmails, new ConstantTypeSignature(signatureType), isValidConstant, null, helpId, examples) { }
        public BuiltinFunction(ScopeEntry parent, AbstractObject context, string group, string name, string description,RuntimeKind runtimeKind, bool isVisibleInServerQueries, bool isVisibleInClientQueries, bool isVisibleInPlatformQueriesOnly, bool isVisibleInScripts, bool isVisibleInClientSide, bool isVisibleInNREmails, TypeKind typeKind, bool isValidConstant, BuiltinFunctionParameter[] parameters, int helpId, string examples) : this(parent, context, group, name, description, runtimeKind, isVisibleInServerQueries, isVisibleInClientQueries, isVisibleInPlatformQueriesOnly, isVisibleInScripts, isVisibleInClientSide, isVisibleInNREmails, new ConstantTypeSignature(typeKind), isValidConstant, parameters, helpId, examples) { }
        public BuiltinFunction(ScopeEntry parent, AbstractObject context, string group, string name, string description,RuntimeKind runtimeKind, bool isVisibleInServerQueries, bool isVisibleInClientQueries, bool isVisibleInPlatformQueriesOnly, bool isVisibleInScripts, bool isVisibleInClientSide, bool isVisibleInNREmails, SignatureType signatureType, bool isValidConstant, BuiltinFunctionParameter[] parameters, int helpId, string examples) : this(parent, context, group, name, description, runtimeKind, isVisibleInServerQueries, isVisibleInClientQueries, isVisibleInPlatformQueriesOnly, isVisibleInScripts, isVisibleInClientSide, isVisibleInNREmails, new ConstantTypeSignature(signatureType), isValidConstant, parameters, helpId, examples) { }
        public BuiltinFunction(ScopeEntry parent, AbstractObject context, string group, string name, string description,RuntimeKind runtimeKind, bool isVisibleInServerQueries, bool isVisibleInClientQueries, bool isVisibleInPlatformQueriesOnly, bool isVisibleInScripts, bool isVisibleInClientSide, bool isVisibleInNREmails, ConstantTypeSignature type, bool isValidConstant, BuiltinFunctionParameter[] parameters, int helpId, string examples) : base(parent, context)
        {
            this.group = group;
            this.name = name;
            this.description = description;
            this.type = type;
            // A null list becomes the shared empty array, so Helper and Parameters never see null.
            this.parameters = parameters ?? EmptyArray<BuiltinFunctionParameter>.Instance;
            this.isValidConstant = isValidConstant;
            this.helpId = helpId;
            this.runtimeKind = runtimeKind;
            
            this.IsVisibleInServerQueries = isVisibleInServerQueries;
            this.IsVisibleInClientQueries = isVisibleInClientQueries;
            this.IsVisibleInScripts = isVisibleInScripts;
            this.IsVisibleInClientSide = isVisibleInClientSide;
            this.IsVisibleInNREmails = isVisibleInNREmails;
            this.IsVisibleInPlatformQueriesOnly = isVisibleInPlatformQueriesOnly;
            this.examples = examples;
        }

        #endregion

        public override int HelpId => helpId;
        public override IFunctionScopeEntry FunctionScopeEntry => Helper;

        public string Description => description;
        public string Examples => examples;
        /// <summary>
        /// Both generations are zero because nothing in this entry changes after construction.
        /// </summary>
        public override long Generation => 0;
        public override long ChildrenGeneration => 0;
        /// <summary>
        /// Exposes every parameter, optional ones included, whatever the context; only Helper
        /// filters them.
        /// </summary>
        public IEnumerable<BuiltinFunctionParameter> Parameters => parameters;
    }
}
