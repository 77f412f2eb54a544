/*
 * Extension helpers over the model. They cover an entity's kind, the verification and renaming of
 * text-literal arguments that name web references or web services, and icon and severity lookup
 * for verify messages. A family of TryGet helpers reads the root element of an expression tree for
 * a known shape and returns null when the shape does not match. Other helpers walk a tutorial's
 * flow to list its tasks in order and build the URLs under which images and resources are found.
 * Most AbstractExpression overloads return null for a null expression and otherwise delegate to
 * the ExpressionElement overload on RootExpressionElement.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Expressions.Visitors;
using ServiceStudio.Model;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Model;
using BridaNia.MetaModel.CompoundKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using Nodes = ServiceStudio.Model.Nodes;
using ScriptFlows = ServiceStudio.Model.ScriptFlows;
using ScriptNodes = ServiceStudio.Model.ScriptNodes;

namespace ServiceStudio.Model
{
    public static partial class ModelExtensions
    {
        /// <summary>
        /// The static flag is tested before the client flag, so an entity with both flags set
        /// reports STATIC. An entity with neither flag reports SERVER.
        /// </summary>
        extension(BridaNia.Model.Data.IEntitySignature entity)
        {
            /// <summary>
            /// Server, static or client, as the entity's flags say (every entity signature is an
            /// AbstractEntity).
            /// </summary>
            public BridaNia.Internal.Db.BridaniaIds.EntityKindEnum EntityKind =>
                ((AbstractEntity)entity).IsStaticEntity ? BridaNia.Internal.Db.BridaniaIds.EntityKindEnum.STATIC
                : ((AbstractEntity)entity).IsClientEntity ? BridaNia.Internal.Db.BridaniaIds.EntityKindEnum.CLIENT
                : BridaNia.Internal.Db.BridaniaIds.EntityKindEnum.SERVER;
        }

        /// <summary>
        /// Checks a literal argument that must name a web reference or web service of the owning
        /// eSpace. The described object is the argument's Parameter when the expression sits in an
        /// Argument, and otherwise the parent itself. Nothing is reported when neither has a
        /// description. A literal with no matching name gives a failure, and a non-literal gives a
        /// warning, because its value cannot be matched against names.
        /// </summary>
        public static void ValidateSpecialInput(this ParsedExpression exp, Action<VerifyMessage> addMessage)
        {
            var expParent = exp.GetParent();
            var argumentParent = expParent as Argument;
            var parameter = argumentParent != null ? argumentParent.Parameter as IObjectWithDescription : expParent as IObjectWithDescription;

            if (parameter != null)
            {
                // The parent supplies the parameter name and kind, and the grandparent supplies
                // the action name and kind used in every message below.
                var parameterName = expParent.DisplayName;
                var parameterKind = expParent.AbstractObjectKind.GetDisplayName(expParent);
                var actionName = expParent.GetParent().DisplayName;
                var actionKind = expParent.GetParent().AbstractObjectKind.GetDisplayName(expParent.GetParent());
                // The web reference check comes first. The web service check below runs only when
                // this one is false, so a description asserting both is treated as a web
                // reference.
                if (ValidateDescriptionAssertWebReference(parameter))
                {
                    var expVal = exp.AsTextLiteral();
                    if (expVal != null)
                    {
                        // Every double quote character is removed before comparing, so a literal
                        // holding "Orders" with quotes matches a web reference named Orders.
                        expVal = expVal.Replace(@"""", String.Empty);
                        if (!exp.OwnerESpace.WebReferences.Any(wr => wr.Name == expVal))
                        {
                            // When the grandparent is an execute action, the kind shown in the
                            // message becomes the kind of the action it calls rather than the
                            // node's own kind.
                            var execAction = expParent.GetParent() as Nodes.AbstractExecuteAction;
                            if (execAction != null)
                                actionKind = execAction.Action.KindDisplayName();
                            // A name that matches a custom client instead of a web reference gets
                            // a dedicated failure, which shows the literal without its surrounding
                            // quotes.
                            if (exp.OwnerESpace.CustomClients.Any(cc => cc.Name.Equals(expVal)))
                                addMessage(new VerifyMessage(expParent, exp.AssociatedProperty.AsPropertyDescriptor, VerifyMessageId.AssertFailure_CustomClient, actionName, actionKind, exp.GetText().WithoutSurroundingQuotes()));
                            else
                                addMessage(new VerifyMessage(expParent, exp.AssociatedProperty.AsPropertyDescriptor, VerifyMessageId.AssertFailure_WebReference, parameterName, exp.GetText(), actionName, actionKind));
                        }
                    }
                    else
                    {
                        // The literal value is unknown here, so only a warning is raised.
                        addMessage(new VerifyMessage(expParent, exp.AssociatedProperty.AsPropertyDescriptor, VerifyMessageId.AssertWarning_WebReference, parameterName, parameterKind, actionKind, actionName));
                    }
                }
                else if (ValidateDescriptionAssertWebService(parameter))
                {
                    // Same literal handling as the web reference branch, but compared against the
                    // eSpace's web services, with no custom client fallback.
                    var expVal = exp.AsTextLiteral();
                    if (expVal != null)
                    {
                        expVal = expVal.Replace(@"""", String.Empty);
                        if (!exp.OwnerESpace.WebServices.Any(wr => wr.Name == expVal))
                        {
                            addMessage(new VerifyMessage(expParent, exp.AssociatedProperty.AsPropertyDescriptor, VerifyMessageId.AssertFailure_WebService, exp.GetText(), parameterName, parameterKind, actionKind, actionName));
                        }
                    }
                    else
                    {
                        addMessage(new VerifyMessage(expParent, exp.AssociatedProperty.AsPropertyDescriptor, VerifyMessageId.AssertWarning_WebService, parameterName, parameterKind, actionKind, actionName));
                    }
                }
            }
        }

        /// <summary>
        /// Renames literal references to a web reference in every execute action of the eSpace. The
        /// self-verify cache of every argument value is invalidated before the check, whether or
        /// not that argument is rewritten. Only parsed text literals whose unquoted value equals
        /// oldName are replaced. For example, with oldName A and newName B, a literal holding A
        /// becomes a literal holding B, wrapped in double quotes.
        /// </summary>
        public static void ChangeSpecialInputForWebReference(this ESpace eSpace, string oldName, string newName)
        {
            foreach (var action in eSpace.GetAllChildrenOfType<Nodes.AbstractExecuteAction>())
            {
                foreach (var argument in action.Arguments)
                {
                    if (argument.Value != null)
                    {
                        argument.Value.InvalidateSelfVerifyCache();
                        if (argument.ValidateDescriptionAssertWebReference())
                        {
                            var parsedExpression = argument.Value as ParsedExpression;
                            if (parsedExpression != null)
                            {
                                // A null result means the value is not a text literal, and such
                                // values are left unchanged.
                                var expVal = parsedExpression.AsTextLiteral(); //invalid expressions are not supported
                                if (expVal != null && expVal.Replace(@"""", String.Empty) == oldName)
                                {
                                    // It was found, replace text with new display text.
                                    argument.Value.AssociatedProperty.AsPropertyDescriptor.SetValue(argument, @"""" + newName + @"""");
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same walk and rewrite as ChangeSpecialInputForWebReference, applied to arguments whose
        /// description asserts a web service.
        /// </summary>
        public static void ChangeSpecialInputForWebService(this ESpace eSpace, string oldName, string newName)
        {
            foreach (var action in eSpace.GetAllChildrenOfType<Nodes.AbstractExecuteAction>())
            {
                foreach (var argument in action.Arguments)
                {
                    if (argument.Value != null)
                    {
                        argument.Value.InvalidateSelfVerifyCache();
                        if (argument.ValidateDescriptionAssertWebService())
                        {
                            var parsedExpression = argument.Value as ParsedExpression;
                            if (parsedExpression != null)
                            {
                                var expVal = parsedExpression.AsTextLiteral(); //invalid expressions are not supported
                                if (expVal != null && expVal.Replace(@"""", String.Empty) == oldName)
                                {
                                    // It was found, replace text with new display text.
                                    argument.Value.AssociatedProperty.AsPropertyDescriptor.SetValue(argument, @"""" + newName + @"""");
                                }
                            }
                        }
                    }
                }
            }
        }

        #region Message Descriptions

        /// <summary>
        /// Maps each message type to its icon resource. A type outside the six listed cases throws
        /// instead of returning a default icon.
        /// </summary>
        public static Icon GetIcon(this MessageType msgType)
        {
            switch (msgType)
            {
                case MessageType.Action:
                    return ToIcon("ServiceStudio.Framework/Images/VerifyOk.ico");
                case MessageType.Error:
                    return ToIcon("ServiceStudio.Framework/Images/VerifyError.ico");
                case MessageType.Information:
                    return ToIcon("ServiceStudio.Framework/Images/VerifyInfo.ico");
                case MessageType.Reminder:
                    return ToIcon("ServiceStudio.Framework/Images/VerifyReminder.ico");
                case MessageType.Warning:
                    return ToIcon("ServiceStudio.Framework/Images/VerifyWarning.ico");
                case MessageType.Running:
                    return ToIcon("ServiceStudio.Framework/Images/TestRunning.gif");
                default:
                    throw new InvalidOperationException("There is no icon for the message type " + msgType);
            }
        }

        /// <summary>
        /// Ranks diagnostics from Information (1) up to Error (4). Action and Running both map to
        /// 0, so they sort below every diagnostic. An unlisted type throws.
        /// </summary>
        public static Int32 GetSeverity(this MessageType msgType)
        {
            switch (msgType)
            {
                case MessageType.Information: return 1;
                case MessageType.Reminder: return 2;
                case MessageType.Warning: return 3;
                case MessageType.Error: return 4;
                case MessageType.Action:
                case MessageType.Running: return 0;
                default: throw new InvalidOperationException("Missing message type " + msgType);
            }
        }

        public static Icon GetIcon(this MessageDefinition msg)
        {
            return msg.Type.GetIcon();
        }

        #endregion

        public static AbstractVariable TryGetReferedVariable(this AbstractExpression expr)
        {
            return expr != null ? expr.RootExpressionElement.TryGetReferedVariable() : null;
        }

        /// <summary>
        /// Handles two shapes. A plain identifier returns the variable it refers to. A two-part
        /// name headed by Site or Session returns the variable in its second part, so
        /// Session.UserName yields the UserName variable. Deeper chains, indexed heads on other
        /// names, and non-variable targets give null.
        /// </summary>
        public static AbstractVariable TryGetReferedVariable(this ExpressionElement expr)
        {
            if (expr == null) return null;
            var identifier = expr as Identifier;
            if (identifier != null)
                return identifier.ReferedObject as AbstractVariable;
            var compoundIdentifier = expr as CompoundIdentifier;
            if (compoundIdentifier != null && compoundIdentifier.Reference.Type == ExpressionElementReferenceType.Name && compoundIdentifier.Reference.DisplayValue.IsOneOf("Site", "Session"))
            {
                identifier = compoundIdentifier.Rest as Identifier;
                if (identifier != null)
                    return identifier.ReferedObject as AbstractVariable;
            }
            return null;
        }

        public static IReferedInScope TryGetTopLevelScopeObject(this AbstractExpression expr)
        {
            return expr != null ? expr.RootExpressionElement.TryGetTopLevelScopeObject() : null;
        }

        /// <summary>
        /// A plain identifier returns its referred object when that object is scoped. A compound
        /// whose head refers to a model object returns the head's object without descending. A
        /// compound headed by the name Site or Session recurses into the rest, so Site.X resolves
        /// X. Other names and invalid references give null.
        /// </summary>
        public static IReferedInScope TryGetTopLevelScopeObject(this ExpressionElement elem)
        {
            if (elem == null) return null;
            var identifier = elem as Identifier;
            if (identifier != null)
                return identifier.ReferedObject as IReferedInScope;
            var compoundIdentifier = elem as CompoundIdentifier;
            if (compoundIdentifier != null)
                switch (compoundIdentifier.Reference.Type)
                {
                    case ExpressionElementReferenceType.AbstractObject:
                        return compoundIdentifier.ReferedObject as IReferedInScope;
                    case ExpressionElementReferenceType.Name:
                        if (compoundIdentifier.Reference.DisplayValue.IsOneOf("Site", "Session"))
                            return compoundIdentifier.Rest.TryGetTopLevelScopeObject();
                        break;
                    case ExpressionElementReferenceType.Invalid:
                        break;
                }
            return null;
        }

        /// <summary>
        /// Follows Rest through nested compound identifiers to the last part and returns that
        /// part's display text. The result is null when the chain ends in something other than an
        /// Identifier.
        /// </summary>
        public static String TryGetLeafIdentifierName(this ExpressionElement elem)
        {
            if (elem == null) return null;
            var compoundIdentifier = elem as CompoundIdentifier;
            if (compoundIdentifier != null)
                return compoundIdentifier.Rest.TryGetLeafIdentifierName();
            return (elem as Identifier)?.Reference.DisplayValue;
        }

        /// <summary>
        /// Matches Entities.E.R or MetaEntities.E.R with no indexer on the first two parts, and
        /// returns R's referred object when it is a static record. For example, Entities.Color.Red
        /// yields the Red record, and Entities.Color alone yields null because the second part has
        /// no rest.
        /// </summary>
        public static AbstractStaticRecord TryGetStaticRecord(this ExpressionElement expr)
        {
            var compoundIdentifier = expr as CompoundIdentifier;
            if (compoundIdentifier != null && compoundIdentifier.Indexer == null && compoundIdentifier.Rest != null && compoundIdentifier.Reference.Type == ExpressionElementReferenceType.Name && compoundIdentifier.Reference.DisplayValue.IsOneOf("Entities", "MetaEntities"))
            {
                compoundIdentifier = compoundIdentifier.Rest as CompoundIdentifier;
                if (compoundIdentifier != null && compoundIdentifier.Indexer == null && compoundIdentifier.Rest != null)
                    return compoundIdentifier.Rest.ReferedObject as AbstractStaticRecord;
            }
            return null;
        }

        public static AbstractStaticRecord TryGetStaticRecord(this AbstractExpression expr)
        {
            return expr != null ? expr.RootExpressionElement.TryGetStaticRecord() : null;
        }

        /// <summary>
        /// A call counts as built-in when it is referenced by name, and its name is returned. Calls
        /// that refer to a model object are handled by TryGetUDFCall instead.
        /// </summary>
        public static String TryGetBuiltinFunctionCall(this ExpressionElement expr)
        {
            var call = expr as CallFunction;
            if (call != null && call.Reference.Type == ExpressionElementReferenceType.Name)
                return call.Reference.DisplayValue;
            return null;
        }

        public static String TryGetBuiltinFunctionCall(this AbstractExpression expr)
        {
            return expr != null ? expr.RootExpressionElement.TryGetBuiltinFunctionCall() : null;
        }

        /// <summary>
        /// Returns the call target only when the call refers to a model object that is an
        /// IExecuteActionTarget.
        /// </summary>
        public static IExecuteActionTarget TryGetUDFCall(this ExpressionElement expr)
        {
            var call = expr as CallFunction;
            if (call != null && call.Reference.Type == ExpressionElementReferenceType.AbstractObject)
                return call.ReferedObject as IExecuteActionTarget;
            return null;
        }

        public static Resource TryGetResourceUsage(this AbstractExpression expr)
        {
            return expr != null ? expr.RootExpressionElement.TryGetResourceUsage() : null;
        }

        /// <summary>
        /// Matches exactly Resources.X, with no indexer on either part, and returns X's object when
        /// it is a Resource.
        /// </summary>
        public static Resource TryGetResourceUsage(this ExpressionElement expr)
        {
            var compoundIdentifier = expr as CompoundIdentifier;
            if (compoundIdentifier != null && compoundIdentifier.Indexer == null && compoundIdentifier.Rest != null && compoundIdentifier.Reference.Type == ExpressionElementReferenceType.Name && compoundIdentifier.Reference.DisplayValue == "Resources")
            {
                var identifier = compoundIdentifier.Rest as Identifier;
                if (identifier != null && identifier.Indexer == null)
                    return identifier.ReferedObject as Resource;
            }
            return null;
        }

        public static IExecuteActionTarget TryGetUDFCall(this AbstractExpression expr)
        {
            return expr != null ? expr.RootExpressionElement.TryGetUDFCall() : null;
        }

        /// <summary>
        /// The checks run in a fixed order. First the variable visitor resolves the element in the
        /// expression's scope. Then a call with arguments searches its arguments. Then compound
        /// elements recurse into their rest. Finally a plain identifier's target is used. A call
        /// with non-null Arguments returns from its check even when that gives null, so it never
        /// reaches the later checks.
        /// </summary>
        public static AbstractAttribute TryGetAttribute(this ExpressionElement expr)
        {
            // Don't try to use a expression element that hasn't finished loading or importing yet
            if (expr == null || expr.OwnerExpression.IsLoadingOrImporting) return null;

            // Can it it be referencing directly an attribute
            AbstractAttribute attribute = IsVariableVisitor.GetAssociatedObject(expr, expr.OwnerExpression.Scope) as AbstractAttribute;
            if (attribute != null)
                return attribute;

            // Do any argument directly use an attribute? As for example in GetEntityAttribute(Attribute=&MyEntity.MyAttribute)
            var func = expr as CallFunction;
            if (func != null && func.Arguments != null)
                return func.Arguments.Select(arg => arg.ArgumentExpressionElement.TryGetAttribute()).Where(attr => attr != null).FirstIfSingleOrDefault();

            // Is it referencing the attribute on a compund element
            var comp = expr as CompoundCall;
            if (comp != null)
                return comp.Rest.TryGetAttribute();
            var id = expr as CompoundIdentifier;
            if (id != null)
                return id.Rest.TryGetAttribute();

            // Is this an identifier pointing at an attribute
            var ident = expr as Identifier;
            if (ident != null)
                return ident.ReferedObject as AbstractAttribute;

            return null;
        }

        public static AbstractAttribute TryGetAttribute(this AbstractExpression expr)
        {
            return expr != null ? expr.RootExpressionElement.TryGetAttribute() : null;
        }

        public static String TryGetText(this AbstractExpression expr)
        {
            return expr != null ? expr.GetText() : null;
        }

        /// <summary>
        /// True only for a parsed expression whose whole root is a text literal. A literal nested
        /// inside a larger expression gives false.
        /// </summary>
        public static bool IsTextLiteral(this AbstractExpression expr)
        {
            var parsed = expr as ParsedExpression;
            return parsed != null && (parsed.RootExpressionElement as TextLiteral) != null;
        }

        /// <summary>
        /// Matches GetEntity(arg).S.A. The call must target the GetEntity action of the entity
        /// found from its argument. S must belong to that entity's singleton anonymous structure,
        /// and A must be an entity attribute. The entity comes from the parent of a static record
        /// argument, or, failing that, from the parent of an attribute argument. In the attribute
        /// case the returned pair carries a null record.
        /// </summary>
        public static Pair<AbstractStaticRecord, AbstractEntityAttribute> TryGetGetEntityCompoundCall(this ExpressionElement expr)
        {
            var call = expr as CompoundCall;
            if (call != null && call.Indexer == null && call.Rest != null && call.Call.ReferedObject != null && call.Call.Arguments != null)
            {
                // The call must have a single argument for a match.
                var arg = call.Call.Arguments.FirstIfSingleOrDefault();
                if (arg != null)
                {
                    var abstractRecord = arg.ArgumentExpressionElement.TryGetStaticRecord();
                    var ent = (abstractRecord == null) ? null : abstractRecord.GetParent() as AbstractEntity;
                    if (ent == null)
                    {
                        var id = arg.ArgumentExpressionElement.TryGetAttribute();
                        if (id != null)
                            ent = id.GetParent() as AbstractEntity;
                    }

                    // The entity must have an identifier. Single requires exactly one GetEntity
                    // action among its entity actions and throws otherwise.
                    if (ent != null && ent.GetIdentifier() != null && call.Call.ReferedObject == ent.EntityActions.OfType<EntityActions.GetEntity>().Single())
                    {
                        var rest = call.Rest as CompoundIdentifier;
                        if (rest != null && rest.Indexer == null && rest.Rest != null && rest.ReferedObject != null && rest.ReferedObject.GetParent() == ent.SingletonAnonymousStructure)
                        {
                            var id = rest.Rest as Identifier;
                            if (id != null && id.Indexer == null)
                            {
                                var attr = id.ReferedObject as AbstractEntityAttribute;
                                if (attr != null)
                                    return Pair.Create(abstractRecord, attr);
                            }
                        }
                    }
                }
            }
            return null;
        }

        public static Pair<AbstractStaticRecord, AbstractEntityAttribute> TryGetGetEntityCompoundCall(this AbstractExpression expr)
        {
            return expr != null ? expr.RootExpressionElement.TryGetGetEntityCompoundCall() : null;
        }

        /// <summary>
        /// Descends Rest through compound identifiers and returns the model object referred to by
        /// the final plain identifier. A compound with no rest gives null.
        /// </summary>
        public static AbstractObject TryGetIdentifierReferredObject(this ExpressionElement elem)
        {
            var ident = elem as Identifier;
            if (ident != null)
                return ident.ReferedObject;
            var compoundIdentifier = elem as CompoundIdentifier;
            if (compoundIdentifier != null && compoundIdentifier.Rest != null)
                return compoundIdentifier.Rest.TryGetIdentifierReferredObject();
            return null;
        }

        public static AbstractObject TryGetIdentifierReferredObject(this AbstractExpression expr)
        {
            if (expr == null || expr.RootExpressionElement == null)
                return null;
            return expr.RootExpressionElement.TryGetIdentifierReferredObject();
        }

        /// <summary>
        /// Reads the numeric suffix of an object whose custom name is a suffix. An empty suffix
        /// counts as 1. A suffix made of the object's separator followed by an integer gives that
        /// integer, so with separator S the suffix S3 gives 3. Every other case gives -1.
        /// </summary>
        public static Int32 TryGetSuffixAsIndex(this AbstractObject obj)
        {
            var objectWithCalculatedName = obj as IObjectWithCalculatedName;

            if (objectWithCalculatedName != null && objectWithCalculatedName.CustomNameIsSuffix)
            {
                if (objectWithCalculatedName.CustomName.IsEmpty())
                    return 1;

                var separator = obj.NameclashSuffixSeparator;
                Int32 resultSuffix;
                if (objectWithCalculatedName.CustomName.StartsWith(separator) && Int32.TryParse(objectWithCalculatedName.CustomName.Substring(separator.Length), out resultSuffix))
                    return resultSuffix;
            }
            return -1;
        }

        /// <summary>
        /// Counts how many steps the node is from the parent's Start. The walk goes backwards along
        /// each node's non-comment incoming link until it reaches Start, so for Start→A→B the node
        /// B gives 2, and Start itself gives 0. The result is -1 when the parent lacks a unique
        /// Start or a node on the way lacks a unique incoming link.
        /// </summary>
        public static int GetIndexInsideParent(this ITaskNode taskNode)
        {
            var start = ((IObject)taskNode.AsAbstractNode.Parent).AsAbstractObject.GetDirectChildrenOfType<Nodes.Start>().FirstIfSingleOrDefault();
            if (start == null)
            {
                return -1;
            }

            var pos = 0;
            var node = taskNode.AsAbstractNode;
            while (node != start)
            {
                var link = node.NonCommentInLinks.FirstIfSingleOrDefault();
                if (link == null)
                {
                    return -1;
                }

                node = link.SourceNode;
                pos++;
            }

            return pos;
        }

        /// <summary>
        /// Lazily yields the tutorial's tasks in flow order. Tasks are followed along their single
        /// outgoing link. A block node pushes its own successor on a stack and continues at the
        /// start of its inner block. An End pops the stack, and the walk stops once the stack is
        /// empty. For Start→T1→Block(Start→T2→End)→T3→End, the order is T1, T2, T3, and nested
        /// blocks resume innermost first.
        /// </summary>
        public static IEnumerable<ScriptNodes.Task> GetAllTasksInOrder(this ScriptFlows.AbstractTutorial tutorial)
        {
            var start = tutorial.GetDirectChildrenOfType<Nodes.Start>().Single();
            // Debug.Assert only runs in debug builds. Single still throws at run time when there
            // is not exactly one Start or link.
            System.Diagnostics.Debug.Assert(start.HasOneLink);
            var next = start.Links.Single().TargetNode;
            var pendingNodes = new Stack<AbstractNode>();
            while (true)
            {
                if (next is Nodes.End) // end of top-level block
                {
                    if (pendingNodes.IsEmpty())
                    {
                        yield break;
                    }
                    next = pendingNodes.Pop();
                    continue;
                }

                if (next is ScriptNodes.Task)
                {
                    var task = (ScriptNodes.Task)next;
                    yield return task;
                    System.Diagnostics.Debug.Assert(task.HasOneLink);
                    next = task.Links.Single().TargetNode;
                }

                else //Block
                {
                    // Any node that is neither an End nor a Task is cast to a tutorial block, and
                    // the cast throws for any other node type.
                    var ifNode = (ScriptNodes.ExecuteTutorialBlock)next;
                    System.Diagnostics.Debug.Assert(ifNode.HasOneLink);
                    pendingNodes.Push(ifNode.Links.Single().TargetNode);
                    var blockStart = ifNode.TutorialBlock.GetDirectChildrenOfType<Nodes.Start>().Single();
                    System.Diagnostics.Debug.Assert(blockStart.HasOneLink);
                    next = blockStart.Links.Single().TargetNode;
                }
            }
        }


        /// <summary>
        /// Resolves a compound key against the eSpace. A stylesheet gives its effective value and a
        /// script gives its value, with null content turned into an empty string. Anything else,
        /// including an unresolved key, gives null, so callers can tell empty content from no
        /// match.
        /// </summary>
        public static String GetESpaceResourceByKey(this ESpace eSpace, String compoundKey)
        {
            var obj = CompoundKeyResolver.TryGetObject(CompoundKey.Parse(compoundKey), eSpace);

            var cssStyleSheet = obj as ICssStyleSheet;
            if (cssStyleSheet != null)
                return cssStyleSheet.EffectiveValue ?? string.Empty;

            var javaScript = obj as JavaScript;
            if (javaScript != null)
                return javaScript.Value ?? string.Empty;

            return null;
        }

        /// <summary>
        /// Only URLs starting with /img/ lose their leading slashes, so /img/logo.png is looked up
        /// as img/logo.png in the CSS objects dictionary. Other URLs are looked up as given, and a
        /// missing entry gives null.
        /// </summary>
        public static byte[] GetObjectBinaryByUrl(this ESpace eSpace, string url)
        {
            if (url.StartsWith("/img/"))
            {
                url = url.TrimStart('/');
            }

            var item = eSpace.GetCssObjectsDictionary().GetValueOrDefault(url);

            if (item != null)
                return item.GetValue();

            return null;
        }

        /// <summary>
        /// In the new runtime the folder is always the owning eSpace name. Otherwise it is the name
        /// of the reference's parent, or the owner's name for local images. A null name becomes an
        /// empty string.
        /// </summary>
        private static string GetRootFolderName(this AbstractImage image, ReferenceImage referenceImage)
        {
            if (image.OwnerESpace.IsNewRuntime)
                return image.OwnerESpace.Name;

            var parentName = referenceImage != null ? referenceImage.Parent.Name : image.OwnerESpace.Name;

            return parentName ?? "";
        }

        /// <summary>
        /// Same folder rule as the image overload, applied to resources.
        /// </summary>
        private static string GetRootFolderName(this AbstractResource res, ReferenceResource referenceResource)
        {
            if (res.OwnerESpace.IsNewRuntime)
                return res.OwnerESpace.Name;

            var parentName = referenceResource != null ? referenceResource.Parent.Name : res.OwnerESpace.Name;

            return parentName ?? "";
        }

        private static string GetParentRootFolderName(this ReferenceImage image)
        {
            return image.Parent.Name ?? "";
        }

        /// <summary>
        /// A reference image has one valid URL, its absolute one. A local image has two: the
        /// relative img/ form and the same form under its eSpace folder. In the old runtime an
        /// image Logo with extension .png in eSpace Shop gives img/Logo.png and /Shop/img/Logo.png.
        /// In the new runtime it gives img/Shop.Logo.png and /Shop/img/Shop.Logo.png.
        /// </summary>
        public static IEnumerable<string> GetValidUrls(this AbstractImage image)
        {
            var referenceImage = image as ReferenceImage;
            if (referenceImage != null)
                yield return GetReferenceableUrl(image);
            else
            {
                var url = GetReferenceableRelativeUrl(image, referenceImage, image.Name);

                yield return url;
                // referenceImage is null in this branch, so the folder is the owning eSpace's
                // name.
                yield return @"/" + GetRootFolderName(image, referenceImage) + @"/" + url;
            }
        }

        public static IEnumerable<string> GetValidUrls(this AbstractResource res)
        {
            var referenceRes = res as ReferenceResource;
            if (referenceRes != null)
                yield return GetReferenceableUrl(res);
            else
            {
                // Resources have no img/ folder or name prefix, so the relative URL is just
                // NameForResourceURL.
                var url = res.NameForResourceURL;

                yield return url;
                yield return @"/" + GetRootFolderName(res, referenceRes) + @"/" + url;
            }
        }

        private static string GetReferenceableRelativeUrl(this AbstractImage image, ReferenceImage referenceImage, string nameOverride)
        {
            // The extension is appended directly after the runtime name, so it carries any
            // separator it needs.
            return @"img/" + GetRuntimeName(image, referenceImage, nameOverride) + image.Extension;
        }

        /// <summary>
        /// The name gets a folder prefix with a trailing dot only in the new runtime or for a
        /// reference whose parent is a mobile eSpace. The prefix uses the reference's parent name
        /// when there is one, and the owning eSpace's name otherwise.
        /// </summary>
        private static string GetRuntimeName(this AbstractImage image, ReferenceImage referenceImage, string nameOverride)
        {
            var containingFolder = "";

            if (image.OwnerESpace.IsNewRuntime || (referenceImage != null && referenceImage.Parent.IsMobileEspace))
                containingFolder = referenceImage != null ? referenceImage.Parent.Name + "." : image.OwnerESpace.Name + ".";

            return containingFolder + nameOverride;
        }

        /// <summary>
        /// Uses NameForResourceURL rather than Name as the file name part of the URL.
        /// </summary>
        public static string GetReferenceableUrl(this AbstractImage image)
        {
            return GetReferenceableUrl(image, image.NameForResourceURL);
        }

        public static string GetReferenceableUrl(this AbstractResource res)
        {
            return GetReferenceableUrl(res, res.NameForResourceURL);
        }

        /// <summary>
        /// Builds the absolute form: a slash, the root folder, a slash, then the relative img/ URL.
        /// </summary>
        public static string GetReferenceableUrl(this AbstractImage image, string nameOverride)
        {
            var referenceImage = image as ReferenceImage;

            return @"/" + GetRootFolderName(image, referenceImage) + @"/" + GetReferenceableRelativeUrl(image, referenceImage, nameOverride);
        }

        /// <summary>
        /// Builds the absolute resource form with the given name directly under the root folder.
        /// </summary>
        public static string GetReferenceableUrl(this AbstractResource res, string nameOverride)
        {
            var referenceRes = res as ReferenceResource;

            return @"/" + GetRootFolderName(res, referenceRes) + @"/" + nameOverride;
        }

        /// <summary>
        /// A reference image is looked up by the absolute URL built from its OriginalName. A local
        /// image is looked up by the relative URL built from its Name.
        /// </summary>
        private static string InnerGetUrlForFind(this AbstractImage image)
        {
            var referenceImage = image as ReferenceImage;

            if (referenceImage != null)
                return image.GetReferenceableUrl(referenceImage.OriginalName);
            return GetReferenceableRelativeUrl(image, referenceImage, image.Name);
        }

        /// <summary>
        /// In the new runtime a reference image is found by its relative URL from OriginalName
        /// instead of the absolute one. All other images use InnerGetUrlForFind.
        /// </summary>
        public static string GetUrlForFind(this AbstractImage image)
        {
            if (((IModelObject)image).AsAbstractObject().OwnerESpace.IsNewRuntime)
            {
                var referenceImage = image as ReferenceImage;

                if (referenceImage != null)
                    return GetReferenceableRelativeUrl(image, referenceImage, referenceImage.OriginalName);
            }

            return InnerGetUrlForFind(image);
        }

        /// <summary>
        /// Entities use their own pretty-name rule. Other records take the name that allows invalid
        /// characters and pass it through FixName(false).
        /// </summary>
        public static string GetPrettyName(this AbstractNamedRecord record)
        {
            var abstractEntity = record as AbstractEntity;

            if (abstractEntity != null)
                return abstractEntity.GetEntityPrettyName();
            
            return record.GetPrettyNameAllowingInvalidChars().FixName(false);
        }

        /// <summary>
        /// A non-empty PrettyName set on an entity wins. Otherwise the pretty name is calculated
        /// from the record's Name.
        /// </summary>
        public static string GetPrettyNameAllowingInvalidChars(this AbstractNamedRecord record)
        {
            var abstractEntity = record as AbstractEntity;

            if (abstractEntity != null && !abstractEntity.PrettyName.IsEmpty())
                return abstractEntity.PrettyName;
            
            return record.Name.CalculatePrettyNameAllowingInvalidChars();
        }
    }
}
