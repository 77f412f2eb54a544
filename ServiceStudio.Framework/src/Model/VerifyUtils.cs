using static global::ServiceStudio.Model.ScriptFlows;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using BridaNia.MetaModel;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.Visitors;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Verify;

namespace ServiceStudio.Model {

    public static class VerifyUtils
    {
        public delegate void AddMessageWithParams(ExpressionElement targetObject, VerifyMessageId messageId, params string[] messageParameters);

        internal static bool IsNonBasicRecord(IRecordType type)
        {
            AbstractRecord recordType = type as AbstractRecord;
            return recordType != null && IsNonBasicRecord(recordType);
        }

        private static bool IsNonBasicRecord(AbstractRecord recordObject)
        {
            BasicRecordVerifierVisitor visitor = new BasicRecordVerifierVisitor();
            recordObject.Accept(visitor);
            return visitor.IsNonBasicRecord;
        }

        /* Class that when applied to a tree, checks if they are made up only of basic types. Not accepting structures, fixed lenght texts, etc.*/
        private sealed class BasicRecordVerifierVisitor : RecursiveVisitor
        {
            private bool isNonBasicRecord;

            /// <summary>
            /// Each attribute's type is visited by hand so that the children of a nested structure
            /// are reached. SkipChildren is returned afterwards to stop the base visitor from
            /// walking the same attributes again.
            /// </summary>
            public override VisitorResult OnEnter(AnonymousStructure obj)
            {
                foreach (AnonymousStructureAttribute attribute in obj.Attributes)
                {
                    // An attribute with no type must still have its previous type recorded. The
                    // loop then stops and reports Continue, so the remaining attributes are
                    // handled by the normal descent.
                    if (attribute.Type == null)
                    {
                        attribute.PreviousTypeValue.MustBeSet();
                        return VisitorResult.Continue;
                    }
                    else
                    {
                        VisitorResult res = attribute.Type.Accept(this);
                        switch (res)
                        {
                            case VisitorResult.Continue: break;
                            // SkipChildren from one attribute's type moves on to the next
                            // attribute. Abort ends the whole visit as soon as a non-basic
                            // attribute is found.
                            case VisitorResult.SkipChildren: continue;
                            case VisitorResult.Abort: return VisitorResult.Abort;
                            default: throw new InvalidOperationException("There's a case missing in this switch: " + res);
                        }
                    }
                }
                return VisitorResult.SkipChildren;
            }

            public override VisitorResult OnEnter(AbstractAttribute attribute)
            {
                // Attributes with no type are not flagged. A single non-basic attribute settles
                // the answer, so the walk aborts.
                if (attribute.AttributeType != null && !IsAttributeBasicType(attribute.AttributeType))
                {
                    isNonBasicRecord = true;
                    return VisitorResult.Abort;
                }
                return VisitorResult.SkipChildren;
            }

            public bool IsNonBasicRecord
            {
                get { return isNonBasicRecord; }
            }

            private static bool IsAttributeBasicType(AbstractType type)
            {
                var typeKind = type.UnderlyingType;
                // Binary, fixed-length text, structures and inactive types make a record
                // non-basic. Every other underlying type counts as basic.
                return typeKind != TypeKind.Binary &&
                       typeKind != TypeKind.FixedLengthText &&
                       typeKind != TypeKind.SimpleStructure &&
                       typeKind != TypeKind.Structure &&
                       typeKind != TypeKind.Inactive;
            }
        }
        /// <summary>
        /// A negative expectedValue is a rule rather than a count: -1 needs at least one, -2
        /// accepts any number without calling value, and -3 allows zero or one. Any other value
        /// must match exactly. Example: expectedValue 2 with value() 3 returns false.
        /// </summary>
        internal static bool VerifyCardinality(Func<int> value, int expectedValue)
        {
            if (expectedValue == -1)
            {
                return value() > 0;
            }

            if (expectedValue == -2)
            {
                return true;
            }

            if (expectedValue == -3)
            {
                return value() <= 1;
            }
            return value() == expectedValue;
        }

        internal static string GetExpectedCardinalityValueDescription(int expectedValue, out bool plural)
        {
            // -2 means "any number", which has no description, so callers must not ask for one.
            expectedValue.MustNotBeEqualTo(-2);
            // Values with a fixed description are never plural. Plain numbers are plural only
            // above one, so 0 and 1 read as singular.
            if (FrameworkConstants.Cardinalities.Descriptions.ContainsKey(expectedValue))
            {
                plural = false;
                return FrameworkConstants.Cardinalities.Descriptions[expectedValue];
            }
            plural = expectedValue > 1;
            return Convert.ToString(expectedValue);
        }

        /// <summary>Returns a summary message to be added at the end of the Verify window and in the generated csv file.
        /// If there are no errors, a "no errors" message is returned; else, the provided <paramref name="errorCount"/> and <paramref name="warnCount"/>
        /// are used to build an appropriate message.
        /// </summary>
        /// <returns>A message with a summary of the Verify results, to be displayed at the bottom of the Verify window.</returns>
        public static MessageDefinition GetSummaryMessage(ESpace eSpace, int errorCount, int warnCount)
        {
            if (errorCount == 0)
            {
                if (warnCount == 0)
                {
                    return MessageDefinition.GetMessage(VerifyMessageId.Verify_OK);
                }
                // The parameters follow the order of the Verify_Warnings message template, so
                // changing them changes the text. The same holds for the other summary messages.
                return MessageDefinition.GetMessage(VerifyMessageId.Verify_Warnings, GetSingularOrPluralForm(warnCount, "", "s"), warnCount.ToString(), GetSingularOrPluralForm(warnCount, "was", "were"), GetHasErrorsOrWaningsSummarySufix(warnCount));
            }

            if (warnCount == 0)
            {
                return MessageDefinition.GetMessage(VerifyMessageId.Verify_Errors, (errorCount == 1) ? "" : "s", errorCount.ToString(), GetHasErrorsOrWaningsSummarySufix(errorCount));
            }

            // The hint after both errors and warnings pluralises on the total. Example: one error
            // and one warning gives 2, so it reads "messages".
            string detailMessage = GetHasErrorsOrWaningsSummarySufix(errorCount + warnCount);
            return MessageDefinition.GetMessage(VerifyMessageId.Verify_ErrorsAndWarnings, GetSingularOrPluralForm(errorCount, "", "s"), errorCount.ToString(), warnCount.ToString(), GetSingularOrPluralForm(warnCount, "", "s"), detailMessage);

        }

        private static string GetSingularOrPluralForm(int count, string singularForm, string pluralForm)
        {
            // Zero counts as singular as well: 0 gives the singular form.
            return count <= 1 ? singularForm : pluralForm;
        }

        private static string GetHasErrorsOrWaningsSummarySufix(int messagesCount)
        {
            return StringUtils.F(@"Double-click the above message{0} to highlight the issue or right-click for more options.", GetSingularOrPluralForm(messagesCount, "", "s"));
        }

        /// <summary>Returns a warning message to be added at the end of the Verify window and in the generated csv file, based
        /// on <paramref name="hiddenWarningsCount"/>. If there are no hidden warnings, null is returned.
        /// </summary>
        /// <returns>A message with the number of hidden warnings, to be displayed at the bottom of the Verify window.</returns>
        public static VerifyMessage GetHiddenWarningsMessage(ESpace eSpace, int hiddenWarningsCount)
        {
            // No hidden warnings means no message at all, so callers must handle null.
            if (hiddenWarningsCount == 0)
            {
                return null;
            }

            return new VerifyMessage(eSpace, VerifyMessageId.HiddenWarnings, GetSingularOrPluralForm(hiddenWarningsCount, "is", "are"), hiddenWarningsCount.ToString(), GetSingularOrPluralForm(hiddenWarningsCount, "", "s"));
        }

        /// <summary>Create a new XML file (overriding an existing file) with a single error log entry for an eSpace that could not be verified.
        /// The log message is created from the exception caught while loading or verifying the eSpace.
        /// </summary>
        /// <param name="fileName">The name of the XML file.</param>
        /// <param name="eSpaceFilename">The filename of the eSpace that will be checked.</param>
        /// <param name="exception">The exception that happened during verification.</param>
        public static void CreateVerifyFileAbnormalError(string fileName, string eSpaceFilename, Exception exception)
        {
            // message stays null for any exception that is not a version or model-feature failure.
            // The log then falls back to a generic caption and the full exception text.
            MessageDefinition message = null;
            var versionException = exception as BridaNia.MetaModel.UnsupportedNewerVersion;
            if (versionException != null)
            {
                message = MessageDefinition.GetMessage(ModelMessageId.Load_HigherLUVRequired, versionException.ESpaceName, versionException.Version);
            }
            else
            {
                var featuresException = exception as UnsupportedModelFeaturesException;
                if (featuresException != null)
                {
                    // IsSingle picks "feature is" versus "features are" for the list of unknown
                    // feature names joined with ", ".
                    bool isSingle = featuresException.UnknownFeatures.IsSingle();
                    message = MessageDefinition.GetMessage(ModelMessageId.Load_UnsupportedModelFeatures,
                                                        featuresException.ModuleName,
                                                        featuresException.UnknownFeatures.Select(f => f.Name).StrCat(", "),
                                                        isSingle ? "feature" : "features",
                                                        isSingle ? "is" : "are",
                                                        featuresException.Version.ToString());
                }
            }

            // Empty key and params elements are written so the entry has the same shape as entries
            // from CreateVerifyFile.
            XStreamingElement element = new XStreamingElement("log",
                                                            new XStreamingElement("type", MessageType.Error),
                                                            new XStreamingElement("caption", message?.Message ?? "Error loading eSpace"),
                                                            new XStreamingElement("file", eSpaceFilename),
                                                            new XStreamingElement("value", message?.Detail ?? exception.ToString()),
                                                            new XStreamingElement("key"),
                                                            new XStreamingElement("params"));

            // The root always holds exactly one log entry. Save overwrites any existing file.
            var verifyLog = new XStreamingElement("verifyLog", element.ToEnumerable());
            verifyLog.Save(fileName);
        }

        /// <summary>Create a new XML file (overriding an existing file) with the results of the verification for the given eSpace.
        /// Creates log messages from Verify messages of the eSpace and from <paramref name="serverMessages"/>.
        /// If there are no messages (because there are no warnings or errors), just create a file without log messages.
        /// </summary>
        /// <param name="eSpace">The eSpace that will be checked.</param>
        /// <param name="fileName">The name of the XML file.</param>
        /// <param name="serverMessages">Additional messages to append to the log.</param>
        public static void CreateVerifyFile(ESpace eSpace, string fileName, IEnumerable<MessageDefinition> serverMessages)
        {
            int errorCount = 0;
            int warnCount = 0;
            List<MessageDefinition> verifyResults = new List<MessageDefinition>();

            // Messages marked for tests are skipped before counting, so they count neither as
            // errors nor as warnings. The counts themselves are not written to the file.
            foreach (VerifyMessage message in eSpace.Verify())
            {
                // Ignore verify messages for tests
                if (message.IsForTestValue)
                {
                    continue;
                }

                if (message.Type == MessageType.Error)
                {
                    errorCount++;
                }
                else if (message.Type == MessageType.Warning)
                {
                    warnCount++;
                }

                verifyResults.Add(MessageDefinition.GetMessage(message.MessageId, message.MessageParameters));
            }

            // A null serverMessages counts as empty. Server messages come after the model's own
            // messages.
            var results = verifyResults.Concat(serverMessages ?? Enumerable.Empty<MessageDefinition>());
            // With no messages the file still gets an empty verifyLog root.
            var verifyLog = new XStreamingElement("verifyLog", results.Select(msg => new XStreamingElement("log",
                                                    new XStreamingElement("type", msg.Type),
                                                    new XStreamingElement("caption", msg.Message),
                                                    new XStreamingElement("value", msg.Detail),
                                                    new XStreamingElement("key"),
                                                    new XStreamingElement("params"))
                                                ));

            verifyLog.Save(fileName);
        }

        /// <summary>
        /// Checks if all children record types in the given parent are from public records.
        /// </summary>
        /// <typeparam name="Type">Type of the children elements</typeparam>
        /// <param name="parent">The Containing element of the children </param>
        /// <param name="children">The children with types being checked</param>
        /// <param name="typeGetter">The lambda function to obtain the type from a child element</param>
        /// <param name="addMessage">The lambda function to add the verify messages</param>
        /// <param name="publicProperty">The public property from the child element</param>
        /// <param name="verifyMessageId">The message id from the verify of the parent element</param>
        internal static void VerifyAllTypesAreFromPublicRecords<Type>(AbstractObject parent, IEnumerable<Type> children, Func<Type, AbstractType> typeGetter, Action<VerifyMessage> addMessage, PropertyDescriptor publicProperty,
                                                                             VerifyMessageId verifyMessageId) where Type : IObject
        {
            foreach (var child in children)
            {
                // One message is added per child and per distinct non-public record found in that
                // child's type.
                typeGetter(child).NonPublicRecords().Apply(rec =>
                {
                    addMessage(new VerifyMessage(parent, publicProperty, verifyMessageId,
                                                parent.DisplayName,
                                                child.AsAbstractObject.DisplayName,
                                                rec.DisplayNameWithKind()));
                });
            }
        }

        /// <summary>
        /// Gets all the non-public records that are directly or indirectly part of this type.
        /// </summary>
        /// <param name="type">The type to find the non-public records.</param>
        public static IEnumerable<AbstractNamedRecord> NonPublicRecords(this AbstractType type)
        {
            // The records are sorted before Distinct, so messages come in a stable order whatever
            // order the records are found in.
            return (from rec in type.GetNamedRecordsInUse()
                    where !rec.IsPublic()
                    orderby rec
                    select rec).Distinct();
        }

        public static bool IsPublic(this AbstractNamedRecord record)
        {
            // 'Exposed' top-level elements must be considered public records
            ITopLevelReferenceableElement publicTopLevelObject = record as ITopLevelReferenceableElement;
            if (publicTopLevelObject != null)
            {
                return publicTopLevelObject.Public;
            }

            // References to top-level elements are public and must not be hidden
            ITopLevelReferenceElement hiddenTopLevelObject = record as ITopLevelReferenceElement;
            if (hiddenTopLevelObject != null)
            {
                // A reference to a top-level element is expected never to be hidden. This check
                // fails loudly if one is.
                hiddenTopLevelObject.Hidden.MustBeFalse(); // sanity check
                return true;
            }

            // Structures from standard library must be considered public records
            if (record.FromSystemStructure || record is SystemStructure)
            {
                return true;
            }

            // Every other record is expected to be a SystemActionStructure, which counts as
            // non-public. Any other kind fails this check.
            record.MustBe<SystemActionStructure>();
            return false;
        }

        internal static void ValidateExtendedProperties(ISSSequence<ExtendedProperty> extendedProperties, ExtendedProperty currentProp, Action<VerifyMessage> addMessage)
        {
            // Only the properties before currentProp are compared, ignoring case. With a name used
            // twice, only the second and later ones are flagged, never the first.
            if (extendedProperties.TakeWhile(e => e != currentProp).Any(e => e.AttributeName.EqualsIgnoreCase(currentProp.AttributeName)))
            {
                addMessage(new VerifyMessage(currentProp, AbstractExtendedProperty.AttributeNamePropertyDescriptor, VerifyMessageId.InvalidHTMLAttribute_Replicated, currentProp.GetExtendedPropertyName(), currentProp.AttributeName));
            }
        }

        internal static string GetExtendedPropertyName(this ExtendedProperty prop)
        {
            // The label check decides which word the duplicate-attribute message uses for the
            // property.
            return (prop.Parent as ICustomObject)?.GetCustomExtendedPropertiesLabel() == VerifyConstants.CustomObjectDefaultExtendedPropertiesLabel ? "Extended Property" : "Attribute";
        }

        // Verifies if there is a recursive loop path in the web block.
        internal static void CheckLoop(this IWebBlock webBlock, HashSet<ObjectKey> notAllowedBlocks, HashSet<IWebBlock> sequence, Action<VerifyMessage> addMessage)
        {
            // Adds the block to a list of processed blocks and extends the current call sequence. 
            // The cycle is broken if an embedded webblock is contained in a previous iteration sequence.  
            notAllowedBlocks.Add(webBlock.AsAbstractObject.Key);
            sequence.Add(webBlock);

            // Processes the embedded blocks recursively.
            foreach (IWebBlock embeddedWebBlock in webBlock.CheckChildLoop(notAllowedBlocks, sequence, addMessage))
            {
                // Each embedded block gets its own copy of the visited keys and the path. Sibling
                // branches then never see each other's blocks, and two children that share a
                // grandchild are not taken for a loop.
                HashSet<ObjectKey> notAllowedClientActionsClone = new HashSet<ObjectKey>(notAllowedBlocks);
                HashSet<IWebBlock> embeddedClientActionsSequence = new HashSet<IWebBlock>(sequence);

                embeddedWebBlock.CheckLoop(notAllowedClientActionsClone, embeddedClientActionsSequence, addMessage);
            }
        }

        private static string GetBlockSequenceDetail(this IWebBlock webBlock)
        {
            return "'" + webBlock.AsAbstractObject.GetParent().DisplayName + "\\" + webBlock.AsAbstractObject.DisplayName + "'";
        }

        // checks loops in the embedded blocks of the current block
        private static HashSet<IWebBlock> CheckChildLoop(this IWebBlock webBlock, ICollection<ObjectKey> notAllowedBlocks, ICollection<IWebBlock> sequence,  Action<VerifyMessage> addMessage)
        {
            // Only blocks not yet on the path are returned for further descent. Known blocks stop
            // here, which keeps the recursion finite.
            HashSet<IWebBlock> embeddedWebBlocksClone = new HashSet<IWebBlock>();

            // Distinct makes a block embedded several times in the same parent get checked and
            // reported once. Instances with no source block are skipped.
            foreach (IWebBlock embeddedBlock in webBlock.AsAbstractObject.GetAllChildrenOfType<IWebBlockInstanceWidget>().Select(webBlockInstance => webBlockInstance.SourceWebBlock).Where(childWebBlock => childWebBlock != null).Distinct())
            {
                if (notAllowedBlocks.Contains(embeddedBlock.AsAbstractObject.Key))
                {
                    // Detects recursive sequence. The "first" check, is to ensure that the orders is deterministic, instead of adding messages on "random" objects.
                    ObjectKey initialKeyReferece = sequence.First().AsAbstractObject.Key;
                    // A block already seen is a loop only if it is the one that started this
                    // sequence. Reaching some other earlier block means that block's own walk
                    // reports the loop, so nothing is added here.
                    if (initialKeyReferece == embeddedBlock.AsAbstractObject.Key)
                    {
                        // The cycle is reported only when the block that closes it has the
                        // smallest key in the sequence, so a loop through several blocks yields
                        // one message, placed on the same block every time. References to
                        // top-level elements are left out of this ordering.
                        if (initialKeyReferece == (from key in (from block in sequence where block != null && !(block is ITopLevelReferenceElement) select block.AsAbstractObject.Key)
                                                   orderby key
                                                   select key).First())
                        {
                            string blocksDetail = string.Empty;
                            foreach (IWebBlock block in sequence)
                            {
                                blocksDetail += block.GetBlockSequenceDetail() + " -> ";
                            }
                            // The path always holds at least the starting block, so the closing
                            // block is appended after the last " -> ". Example: 'M\A' -> 'M\B' ->
                            // 'M\A'.
                            if (!blocksDetail.IsEmpty())
                            {
                                blocksDetail += embeddedBlock.GetBlockSequenceDetail();
                            }
                            addMessage(new VerifyMessage(embeddedBlock, VerifyMessageId.InvalidRecursiveContent, blocksDetail));
                        }
                    }
                }
                else
                {
                    embeddedWebBlocksClone.Add(embeddedBlock);
                }
            }

            return embeddedWebBlocksClone;
        }

        // Verifies if there is a recursive loop path in the tutorial block.
        internal static void CheckLoop(this TutorialBlock tutorialBlock, HashSet<ObjectKey> notAllowedBlocks, HashSet<TutorialBlock> sequence, Action<VerifyMessage> addMessage)
        {
            // Adds the block to a list of processed blocks and extends the current call sequence. 
            // The cycle is broken if an embedded webblock is contained in a previous iteration sequence.  
            notAllowedBlocks.Add(tutorialBlock.Key);
            sequence.Add(tutorialBlock);

            // Processes the embedded blocks recursively.
            foreach (TutorialBlock embeddedTutorialBlock in tutorialBlock.CheckChildLoop(notAllowedBlocks, sequence, addMessage))
            {
                // Copies per branch, so keys added under one embedded block do not make a sibling
                // branch report a false loop.
                HashSet<ObjectKey> notAllowedClientActionsClone = new HashSet<ObjectKey>(notAllowedBlocks);
                HashSet<TutorialBlock> embeddedClientActionsSequence = new HashSet<TutorialBlock>(sequence);

                embeddedTutorialBlock.CheckLoop(notAllowedClientActionsClone, embeddedClientActionsSequence, addMessage);
            }
        }

        private static string GetBlockSequenceDetail(this TutorialBlock tutorialBlock)
        {
            return "'" + tutorialBlock.DisplayName + "'";
        }

        // checks loops in the embedded blocks of the current block
        private static HashSet<TutorialBlock> CheckChildLoop(this TutorialBlock tutorialBlock, ICollection<ObjectKey> notAllowedBlocks, ICollection<TutorialBlock> sequence, Action<VerifyMessage> addMessage)
        {
            HashSet<TutorialBlock> embeddedTutorialBlocksClone = new HashSet<TutorialBlock>();

            foreach (TutorialBlock embeddedBlock in tutorialBlock.GetAllChildrenOfType<global::ServiceStudio.Model.ScriptNodes.ExecuteTutorialBlock>().Select(executeTutorialBlock => executeTutorialBlock.TutorialBlock).Where(childTutorialBlock => childTutorialBlock != null).Distinct())
            {
                if (notAllowedBlocks.Contains(embeddedBlock.Key))
                {
                    // Detects recursive sequence. The "first" check, is to ensure that the orders is deterministic, instead of adding messages on "random" objects.
                    if (sequence.First().Key == embeddedBlock.Key)
                    {
                        // Same rule as for web blocks. Only the tutorial block with the smallest
                        // key in the cycle reports it, so each loop gives exactly one message.
                        if (sequence.First().Key == (from key in (from block in sequence
                                                                    select block.Key)
                                                                    orderby key
                                                                    select key).First())
                        {
                            string blocksDetail = string.Empty;
                            foreach (TutorialBlock block in sequence)
                            {
                                blocksDetail += block.GetBlockSequenceDetail() + " -> ";
                            }
                            if (!blocksDetail.IsEmpty())
                            {
                                blocksDetail += embeddedBlock.GetBlockSequenceDetail();
                            }
                            addMessage(new VerifyMessage(embeddedBlock, VerifyMessageId.RecursiveTutorialBlocks, blocksDetail));
                        }
                    }
                }
                else
                {
                    embeddedTutorialBlocksClone.Add(embeddedBlock);
                }
            }

            return embeddedTutorialBlocksClone;
        }


        public static void ValidateMandatory(AbstractWidget widget, IWidgetWithParentEditRecord widgetWithParentEditRecord, AbstractExpression mandatoryExpr, PropertyDescriptor mandatoryPropertyDesc, ParsedExpression variableExpr, Action<VerifyMessage> addMessage)
        {
            bool? truthiness = mandatoryExpr.AsBooleanLiteral();
            // Only a literal False is checked. A literal True, or an expression that is not a
            // literal, returns at once.
            if (truthiness == null || truthiness.Value)
            {
                return;
            }

            // The check applies only when the variable resolves to a mandatory attribute. Any
            // other target returns with no message.
            ScopeEntry variableScopeEntry = IsVariableVisitor.GetAssociatedScopeEntry(variableExpr.RootExpressionElement, variableExpr.Scope);
            if (variableScopeEntry == null)
            {
                return;
            }

            AbstractAttribute attribute = variableScopeEntry.OwnerObject as AbstractAttribute;
            if (attribute == null)
            {
                return;
            }

            if (!attribute.IsMandatory)
            {
                return;
            }

            // An optional-input mismatch is allowed for an entity attribute on the outer side of a
            // left join in the composite widget's data set. A null row from that join has nothing
            // to supply.
            if (widgetWithParentEditRecord != null && attribute is AbstractEntityAttribute &&
                widgetWithParentEditRecord.AsAbstractWidget.GetFirstParentCompositeWidget() is AbstractWidget compositeWidget)
            {
                global::ServiceStudio.Model.Nodes.AbstractDataSet dataSet = compositeWidget.TryGetDataSet();
                if (dataSet != null)
                {
                    AbstractEntity masterEntity = dataSet.GetMasterEntity();
                    AbstractNamedRecord attributeParentRecord = attribute.ParentRecord;
                    if (masterEntity != null &&
                        masterEntity != attributeParentRecord &&
                        dataSet.GetJoinType(masterEntity, attributeParentRecord) == JoinType.Left)
                    {
                        // in this case it is okay to map an optional attribute to a mandatory variable
                        return;
                    }
                }
            }

            addMessage(new VerifyMessage(widget, mandatoryPropertyDesc, VerifyMessageId.InputMandatoryMismatch, widget.AbstractObjectKind.DisplayName, attribute.GetParent().DisplayName, attribute.DisplayName));
        }

        public static void ValidateListsFromOtherDataSources(IdentifierPart element, AddMessageWithParams addMessage)
        {
            IViewDataSourceWithDependencies dependentViewDataSource = element.OwnerExpression.FindParent<IViewDataSourceWithDependencies>();
            if (dependentViewDataSource != null)
            {
                // Rule 1 - Don't allow list usage of other data sources
                bool isList = element.ElementType != null && (element.ElementType.Type is ListType
                                                                        || (element.ElementType.Type is AnonymousStructure anonymous && ElementHasListTypeAttribute(anonymous)));
                // A list with further members used and no indexer is not flagged, because the
                // access goes through the list rather than using the list itself.
                if (isList && !element.ChildElements.IsNullOrEmpty() && element.Indexer == null)
                {
                    return;
                }

                IdentifierPart rootElement = element;
                // The walk climbs to the first identifier part of a dotted path, since the data
                // source is found from the referenced object at the root.
                while (rootElement.GetParentElement() is IdentifierPart parentElement)
                {
                    rootElement = parentElement;
                }

                IViewDataSourceWithDependencies scopeEntry = rootElement.ReferedObject?.FindParentOrSelf<IViewDataSourceWithDependencies>();
                // Only lists from a different data source under the same parent are reported. A
                // data source may use its own lists.
                if (isList && scopeEntry != null && dependentViewDataSource != scopeEntry
                    && dependentViewDataSource.GetParent() == scopeEntry.GetParent())
                {
                    addMessage(element, VerifyMessageId.OtherScreenDataSourceListUseNotAllowed, scopeEntry.DisplayNameWithKind(), dependentViewDataSource.DisplayNameWithKind());
                }
            }
        }

        public static bool IsValidWithinScreenDataSource(AbstractObject targetObject, ScopeEntry entry)
        {
            IViewDataSourceWithDependencies dependentViewDataSource = targetObject.FindParentOrSelf<IViewDataSourceWithDependencies>();
            // Non-list entries, and targets outside any dependent data source, are always valid.
            if (dependentViewDataSource != null && entry.Type is ListType)
            {
                IViewDataSourceWithDependencies scopeEntry = entry.GetScopeEntryAncestor().OwnerObject?.FindParentOrSelf<IViewDataSourceWithDependencies>();
                if (scopeEntry != null && scopeEntry != dependentViewDataSource && scopeEntry.GetParent() == dependentViewDataSource.GetParent())
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Nested anonymous structures are searched recursively, so a list attribute at any depth
        /// counts.
        /// </summary>
        private static bool ElementHasListTypeAttribute(AnonymousStructure element)
        {
            foreach (AbstractAttribute attribute in element.GetAttributes())
            {
                if (attribute.AttributeType is ListType)
                {
                    return true;
                }
                else if (attribute.AttributeType is AnonymousStructure attributeAsAnonymous && ElementHasListTypeAttribute(attributeAsAnonymous))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
