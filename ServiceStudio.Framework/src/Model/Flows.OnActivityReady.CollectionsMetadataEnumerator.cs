/*
 * Lists, for the generic argument Type, which flow collection metadata objects apply, handing them
 * out one at a time through a state machine in IEnumerator.MoveNext. The first call compares
 * typeof(Type) for exact equality against a fixed set of model types and interfaces. It yields the
 * first metadata object for the type that matches and stores a state number. Each later call
 * resumes at that number and either yields the next object or returns false. Only a call made with
 * state 0 reaches the type lookup; a type with no entry yields nothing after being passed to
 * AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using BridaNia.Model;
using BridaNia.Model.Logic;

namespace ServiceStudio.Model {
    public static partial class Flows {
        public sealed partial class OnActivityReady : AbstractProcessCallback, ICallback, IObject, IObjectSignature {
            internal sealed partial class CollectionsMetadataEnumerator<Type> : IEnumerable<CollectionMetadata>, IEnumerable, IEnumerator<CollectionMetadata>, IEnumerator, IDisposable {
                /// <summary>
                /// Advances the enumeration by one step. The state field records where the previous
                /// call stopped: 0 means no item has been produced yet, -1 means finished or
                /// mid-step, and each positive number marks the item just handed out for one
                /// particular Type. Every numbered case clears state to -1 before doing anything
                /// else, so an exception while reading a metadata property leaves the enumerator
                /// ended rather than parked on a half-done step. DebuggerNonUserCode makes
                /// debuggers with Just My Code enabled step over this body.
                /// </summary>
                [DebuggerNonUserCode]
                bool IEnumerator.MoveNext() {
                    // Dispatches on the saved position. Only case 0 can leave the switch by break;
                    // every other case returns directly, so the type checks after the switch run
                    // only when MoveNext is entered with state 0.
                    switch (state) {
                        // Covers -1 and any number outside 0 to 156. Calling MoveNext again after
                        // the end keeps returning false without touching current, which still
                        // holds the last item yielded.
                        default:
                            return false;
                        // Entry point for a fresh enumerator. AbstractNode is tested here rather
                        // than in the chain below, and a match continues in case 1; any other Type
                        // leaves the switch through break.
                        case 0:
                            // Cleared first so that, if reading the metadata below throws, a later
                            // MoveNext lands in default and returns false.
                            state = -1;
                            // Inside this class Type names the generic parameter, hiding
                            // System.Type, so this asks whether the type argument is exactly
                            // AbstractNode; a class derived from AbstractNode does not match and
                            // goes on to the chain after the switch.
                            if (typeof(Type) == typeof(AbstractNode)) {
                                // First of two items for AbstractNode:
                                // NodesShownInESpaceTreeCollectionMetadata now,
                                // NodesNotShownInESpaceTreeCollectionMetadata from case 1.
                                current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                                state = 1;
                                return true;
                            }
                            // Reached only from case 0 when Type is not AbstractNode. State is
                            // already -1 here, so if no check below matches, the enumerator is
                            // left finished.
                            break;
                        // Second step for AbstractNode. Example: with Type = AbstractNode the
                        // calls return true with NodesShown, true with NodesNotShown, then false
                        // from case 2.
                        case 1:
                            state = -1;
                            current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                            state = 2;
                            return true;
                        // Terminal state for AbstractNode. Returning false leaves state at -1, so
                        // the default branch answers every later call.
                        case 2:
                            state = -1;
                            return false;
                        // Second step for AbstractQueryRecord. The chain yielded NodesNotShown and
                        // stored 3; this step yields NodesShown, the reverse of the AbstractNode
                        // order.
                        case 3:
                            state = -1;
                            current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                            state = 4;
                            return true;
                        // End of the AbstractQueryRecord sequence after its two items.
                        case 4:
                            state = -1;
                            return false;
                        // Second step for AbstractVariable. The chain yielded
                        // LocalVariablesCollectionMetadata with state 5; this step yields
                        // NodesShown and case 6 yields NodesNotShown, so AbstractVariable produces
                        // three items before case 7 returns false.
                        case 5:
                            state = -1;
                            current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                            state = 6;
                            return true;
                        // Third and last item for AbstractVariable; case 7 then ends it.
                        case 6:
                            state = -1;
                            current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                            state = 7;
                            return true;
                        case 7:
                            state = -1;
                            return false;
                        // Terminal state for AbstractWidget, which yields only NodesShown from the
                        // chain. A case like this, reached straight after the first item, marks a
                        // type with a single applicable collection.
                        case 8:
                            state = -1;
                            return false;
                        // Second step for Argument: after NodesShown from the chain it yields
                        // NodesNotShown, then case 10 ends the sequence.
                        case 9:
                            state = -1;
                            current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                            state = 10;
                            return true;
                        case 10:
                            state = -1;
                            return false;
                        // Cases 11 through 22 share one shape: the chain yields NodesNotShown for
                        // Assignment, AttributeReference, AttributeSort,
                        // DataSetOperations.AddSource, DataSource or Filter, the odd-numbered case
                        // yields NodesShown, and the even case after it returns false.
                        case 11:
                            state = -1;
                            current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                            state = 12;
                            return true;
                        case 12:
                            state = -1;
                            return false;
                        case 13:
                            state = -1;
                            current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                            state = 14;
                            return true;
                        case 14:
                            state = -1;
                            return false;
                        case 15:
                            state = -1;
                            current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                            state = 16;
                            return true;
                        case 16:
                            state = -1;
                            return false;
                        case 17:
                            state = -1;
                            current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                            state = 18;
                            return true;
                        case 18:
                            state = -1;
                            return false;
                        case 19:
                            state = -1;
                            current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                            state = 20;
                            return true;
                        case 20:
                            state = -1;
                            return false;
                        case 21:
                            state = -1;
                            current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                            state = 22;
                            return true;
                        case 22:
                            state = -1;
                            return false;
                        // Cases 23, 24 and 25 end the one-item sequences of
                        // AbstractPreparationFlow, IAction and ICompositeWidget, each of which
                        // yielded only NodesShown.
                        case 23:
                            state = -1;
                            return false;
                        case 24:
                            state = -1;
                            return false;
                        case 25:
                            state = -1;
                            return false;
                        // Second step for IDestination, which starts with NodesNotShown and ends
                        // with NodesShown before case 27 returns false.
                        case 26:
                            state = -1;
                            current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                            state = 27;
                            return true;
                        case 27:
                            state = -1;
                            return false;
                        // Second step for IDownloadAndOpenTarget: NodesShown came first,
                        // NodesNotShown now, then case 29 ends it.
                        case 28:
                            state = -1;
                            current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                            state = 29;
                            return true;
                        case 29:
                            state = -1;
                            return false;
                        // Cases 30, 31 and 32 close the single-item sequences of
                        // IHtmlElementWidget, IIfWidget and IInlineExpressionWidget.
                        case 30:
                            state = -1;
                            return false;
                        case 31:
                            state = -1;
                            return false;
                        case 32:
                            state = -1;
                            return false;
                        // Cases 33 through 40 pair up for IInputOrOutputParameter,
                        // IInputParameter, IInputParametersConsumer and IInputParametersProvider.
                        // Each starts with NodesShown in the chain, the odd case yields
                        // NodesNotShown, and the even case after it returns false.
                        case 33:
                            state = -1;
                            current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                            state = 34;
                            return true;
                        case 34:
                            state = -1;
                            return false;
                        case 35:
                            state = -1;
                            current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                            state = 36;
                            return true;
                        case 36:
                            state = -1;
                            return false;
                        case 37:
                            state = -1;
                            current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                            state = 38;
                            return true;
                        case 38:
                            state = -1;
                            return false;
                        case 39:
                            state = -1;
                            current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                            state = 40;
                            return true;
                        case 40:
                            state = -1;
                            return false;
                        // Second of four steps for IIntermediateObject, the longest sequence here.
                        // The chain yielded MetadataCollectionMetadata; this case yields
                        // LocalVariablesCollectionMetadata, case 42 NodesShown, case 43
                        // NodesNotShown, and case 44 returns false.
                        case 41:
                            state = -1;
                            current = Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                            state = 42;
                            return true;
                        case 42:
                            state = -1;
                            // Third item for IIntermediateObject, after MetadataCollectionMetadata
                            // and LocalVariablesCollectionMetadata.
                            current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                            state = 43;
                            return true;
                        case 43:
                            state = -1;
                            current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                            state = 44;
                            return true;
                        // End of IIntermediateObject: four items were produced, one from the chain
                        // and three from cases 41 to 43.
                        case 44:
                            state = -1;
                            return false;
                        // Ends INodeWithFlowInNameUsedInReference after its single NodesShown
                        // item.
                        case 45:
                            state = -1;
                            return false;
                        // Second step for IObjectWithCalculatedName, which runs NodesNotShown then
                        // NodesShown.
                        case 46:
                            state = -1;
                            current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                            state = 47;
                            return true;
                        case 47:
                            state = -1;
                            return false;
                        // Cases 48 and 49 continue IObjectWithChangeTracking: after NodesShown
                        // from the chain they yield NodesNotShown and then
                        // LocalVariablesCollectionMetadata, three items before case 50 ends it.
                        case 48:
                            state = -1;
                            current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                            state = 49;
                            return true;
                        case 49:
                            state = -1;
                            current = Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                            state = 50;
                            return true;
                        case 50:
                            state = -1;
                            return false;
                        // Second step for IObjectWithDefaultValue, which begins with
                        // LocalVariablesCollectionMetadata rather than a node collection and ends
                        // after NodesShown.
                        case 51:
                            state = -1;
                            current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                            state = 52;
                            return true;
                        case 52:
                            state = -1;
                            return false;
                        // Second step for IObjectWithDestinationProperty, NodesNotShown then
                        // NodesShown.
                        case 53:
                            state = -1;
                            current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                            state = 54;
                            return true;
                        case 54:
                            state = -1;
                            return false;
                        // Second step for IObjectWithLicensedCache, NodesShown then NodesNotShown.
                        case 55:
                            state = -1;
                            current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                            state = 56;
                            return true;
                        case 56:
                            state = -1;
                            return false;
                        // Cases 57 and 58 continue IObjectWithMetadata with NodesNotShown and
                        // LocalVariables after the chain's NodesShown; cases 60 and 61 give
                        // IObjectWithPropertiesReferedByName the same three-item order.
                        case 57:
                            state = -1;
                            current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                            state = 58;
                            return true;
                        case 58:
                            state = -1;
                            // Third item for IObjectWithMetadata; case 59 ends it.
                            current = Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                            state = 59;
                            return true;
                        case 59:
                            state = -1;
                            return false;
                        case 60:
                            state = -1;
                            current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                            state = 61;
                            return true;
                        case 61:
                            state = -1;
                            current = Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                            state = 62;
                            return true;
                        case 62:
                            state = -1;
                            return false;
                        // Second step for IObjectWithTypeConversions, NodesShown then
                        // NodesNotShown.
                        case 63:
                            state = -1;
                            current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                            state = 64;
                            return true;
                        case 64:
                            state = -1;
                            return false;
                        // Cases 65 and 66 continue IObjectWithTypeProperty: the chain yields
                        // NodesNotShown, then LocalVariables, then NodesShown, a third ordering of
                        // the same three collections.
                        case 65:
                            state = -1;
                            current = Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                            state = 66;
                            return true;
                        case 66:
                            state = -1;
                            current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                            state = 67;
                            return true;
                        case 67:
                            state = -1;
                            return false;
                        // Second step for IObjectWithWritableLabel, NodesNotShown then NodesShown.
                        case 68:
                            state = -1;
                            current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                            state = 69;
                            return true;
                        case 69:
                            state = -1;
                            return false;
                        // Cases 70 and 71 continue IObjectWithWritableName in the order
                        // NodesShown, NodesNotShown, LocalVariables, the same order used by
                        // IObjectWithChangeTracking, IObjectWithMetadata,
                        // IObjectWithPropertiesReferedByName, IReferedByName,
                        // ITreeElementWithTypeHierarchyRoot and IWatchable.
                        case 70:
                            state = -1;
                            current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                            state = 71;
                            return true;
                        case 71:
                            state = -1;
                            current = Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                            state = 72;
                            return true;
                        case 72:
                            state = -1;
                            return false;
                        // Second step for IParameter, NodesShown then NodesNotShown.
                        case 73:
                            state = -1;
                            current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                            state = 74;
                            return true;
                        case 74:
                            state = -1;
                            return false;
                        // Cases 75 and 76 end the single-item sequences of IRecordCompositeWidget
                        // and IRecordListCompositeWidget.
                        case 75:
                            state = -1;
                            return false;
                        case 76:
                            state = -1;
                            return false;
                        // Cases 77 and 78 continue IReferedByName with NodesNotShown and
                        // LocalVariables after NodesShown.
                        case 77:
                            state = -1;
                            current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                            state = 78;
                            return true;
                        case 78:
                            state = -1;
                            current = Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                            state = 79;
                            return true;
                        case 79:
                            state = -1;
                            return false;
                        // Cases 80 and 82 are the second steps of IReferenceableElement and
                        // IRefreshQueryTarget, both NodesShown then NodesNotShown.
                        case 80:
                            state = -1;
                            current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                            state = 81;
                            return true;
                        case 81:
                            state = -1;
                            return false;
                        case 82:
                            state = -1;
                            current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                            state = 83;
                            return true;
                        case 83:
                            state = -1;
                            return false;
                        // Second step for ITableOperation, which reverses that order:
                        // NodesNotShown then NodesShown.
                        case 84:
                            state = -1;
                            current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                            state = 85;
                            return true;
                        case 85:
                            state = -1;
                            return false;
                        // Second step for ITestableObject, NodesShown then NodesNotShown.
                        case 86:
                            state = -1;
                            current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                            state = 87;
                            return true;
                        case 87:
                            state = -1;
                            return false;
                        // Cases 88 and 89 continue ITreeElementWithTypeHierarchyRoot with
                        // NodesNotShown and then LocalVariables.
                        case 88:
                            state = -1;
                            current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                            state = 89;
                            return true;
                        case 89:
                            state = -1;
                            current = Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                            state = 90;
                            return true;
                        case 90:
                            state = -1;
                            return false;
                        // Second step for ITypeSuggestionsProvider; cases 93 and 94 then carry
                        // IWatchable through NodesNotShown and LocalVariables.
                        case 91:
                            state = -1;
                            current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                            state = 92;
                            return true;
                        case 92:
                            state = -1;
                            return false;
                        case 93:
                            state = -1;
                            current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                            state = 94;
                            return true;
                        case 94:
                            state = -1;
                            current = Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                            state = 95;
                            return true;
                        case 95:
                            state = -1;
                            return false;
                        // Ends IWidget after its single NodesShown item.
                        case 96:
                            state = -1;
                            return false;
                        // Cases 97 and 99 are the second steps of JoinCondition and
                        // Links.Condition, both NodesNotShown then NodesShown.
                        case 97:
                            state = -1;
                            current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                            state = 98;
                            return true;
                        case 98:
                            state = -1;
                            return false;
                        case 99:
                            state = -1;
                            current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                            state = 100;
                            return true;
                        case 100:
                            state = -1;
                            return false;
                        // Ends Nodes.AbstractContentNode after one item.
                        case 101:
                            state = -1;
                            return false;
                        // Second step for Nodes.AbstractDataSet, NodesShown then NodesNotShown.
                        case 102:
                            state = -1;
                            current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                            state = 103;
                            return true;
                        case 103:
                            state = -1;
                            return false;
                        // Cases 104 and 106 finish Nodes.AbstractExecuteAction and
                        // Nodes.AbstractGoToDestinationNode, each NodesNotShown then NodesShown.
                        case 104:
                            state = -1;
                            current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                            state = 105;
                            return true;
                        case 105:
                            state = -1;
                            return false;
                        case 106:
                            state = -1;
                            current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                            state = 107;
                            return true;
                        case 107:
                            state = -1;
                            return false;
                        // Second step for Nodes.AbstractQuery, NodesShown then NodesNotShown;
                        // Nodes.AdvancedQuery and Nodes.SimpleQuery run the other way round.
                        case 108:
                            state = -1;
                            current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                            state = 109;
                            return true;
                        case 109:
                            state = -1;
                            return false;
                        // Cases 110, 111 and 112 end the single-item sequences of
                        // AbstractSMSContentNode, AbstractWebContentNode and
                        // AbstractWebInteractiveContentNode.
                        case 110:
                            state = -1;
                            return false;
                        case 111:
                            state = -1;
                            return false;
                        case 112:
                            state = -1;
                            return false;
                        // From case 113 to case 134, the odd cases yield NodesShown as the second
                        // item and the even ones end the sequence, for AdvancedQuery, Assign,
                        // Comment, DataSet, End, ErrorHandler, ExcelToRecordList, ForEach, If,
                        // JSONDeserialize and JSONSerialize, each of which the chain starts with
                        // NodesNotShown.
                        case 113:
                            state = -1;
                            current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                            state = 114;
                            return true;
                        case 114:
                            state = -1;
                            return false;
                        case 115:
                            state = -1;
                            current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                            state = 116;
                            return true;
                        case 116:
                            state = -1;
                            return false;
                        case 117:
                            state = -1;
                            current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                            state = 118;
                            return true;
                        case 118:
                            state = -1;
                            return false;
                        case 119:
                            state = -1;
                            current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                            state = 120;
                            return true;
                        case 120:
                            state = -1;
                            return false;
                        case 121:
                            state = -1;
                            current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                            state = 122;
                            return true;
                        case 122:
                            state = -1;
                            return false;
                        case 123:
                            state = -1;
                            current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                            state = 124;
                            return true;
                        case 124:
                            state = -1;
                            return false;
                        case 125:
                            state = -1;
                            current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                            state = 126;
                            return true;
                        case 126:
                            state = -1;
                            return false;
                        case 127:
                            state = -1;
                            current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                            state = 128;
                            return true;
                        case 128:
                            state = -1;
                            return false;
                        case 129:
                            state = -1;
                            current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                            state = 130;
                            return true;
                        case 130:
                            state = -1;
                            return false;
                        case 131:
                            state = -1;
                            current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                            state = 132;
                            return true;
                        case 132:
                            state = -1;
                            return false;
                        case 133:
                            state = -1;
                            current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                            state = 134;
                            return true;
                        case 134:
                            state = -1;
                            return false;
                        // Ends Nodes.QueueBulkSMS after one NodesShown item. Its single step
                        // shifts the parity: from case 136 to case 149 the even cases yield
                        // NodesShown and the odd ones end the sequence.
                        case 135:
                            state = -1;
                            return false;
                        case 136:
                            state = -1;
                            current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                            state = 137;
                            return true;
                        case 137:
                            state = -1;
                            return false;
                        case 138:
                            state = -1;
                            current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                            state = 139;
                            return true;
                        case 139:
                            state = -1;
                            return false;
                        case 140:
                            state = -1;
                            current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                            state = 141;
                            return true;
                        case 141:
                            state = -1;
                            return false;
                        case 142:
                            state = -1;
                            current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                            state = 143;
                            return true;
                        case 143:
                            state = -1;
                            return false;
                        case 144:
                            state = -1;
                            current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                            state = 145;
                            return true;
                        case 145:
                            state = -1;
                            return false;
                        case 146:
                            state = -1;
                            current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                            state = 147;
                            return true;
                        case 147:
                            state = -1;
                            return false;
                        case 148:
                            state = -1;
                            current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                            state = 149;
                            return true;
                        case 149:
                            state = -1;
                            return false;
                        // Ends Variables.AbstractInputParameter after one NodesShown item,
                        // shifting parity back so that cases 151, 153 and 155 yield NodesShown for
                        // the three query parameter types.
                        case 150:
                            state = -1;
                            return false;
                        // Second step for AbstractQueryParameter, after NodesNotShown from the
                        // chain.
                        case 151:
                            state = -1;
                            current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                            state = 152;
                            return true;
                        case 152:
                            state = -1;
                            return false;
                        case 153:
                            state = -1;
                            current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                            state = 154;
                            return true;
                        case 154:
                            state = -1;
                            return false;
                        // Second and last item for SimpleQueryParameter. Case 156 is the highest
                        // state number, and any larger value would fall to default.
                        case 155:
                            state = -1;
                            current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                            state = 156;
                            return true;
                        case 156:
                            state = -1;
                            return false;
                    }
                    // The chain below runs only on the first MoveNext for a Type other than
                    // AbstractNode. Each branch sets current to the first item for its type and
                    // stores the number of the case that continues the sequence. Because the
                    // comparisons are exact type equality, at most one branch can match, so
                    // reordering the checks would not change which branch runs. Example: Type =
                    // AbstractQueryRecord yields NodesNotShown here, then NodesShown from case 3,
                    // then false from case 4.
                    if (typeof(Type) == typeof(AbstractQueryRecord)) {
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 3;
                        return true;
                    }
                    // AbstractVariable starts with LocalVariablesCollectionMetadata and continues
                    // in case 5.
                    if (typeof(Type) == typeof(AbstractVariable)) {
                        current = Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                        state = 5;
                        return true;
                    }
                    // State 8 is a terminal case, so AbstractWidget yields exactly one item; the
                    // same holds for any branch whose stored state is a case that only returns
                    // false.
                    if (typeof(Type) == typeof(AbstractWidget)) {
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 8;
                        return true;
                    }
                    // Argument yields NodesShown here and NodesNotShown from case 9.
                    if (typeof(Type) == typeof(Argument)) {
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 9;
                        return true;
                    }
                    // Assignment leads with NodesNotShown; case 11 adds NodesShown.
                    if (typeof(Type) == typeof(Assignment)) {
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 11;
                        return true;
                    }
                    if (typeof(Type) == typeof(AttributeReference)) {
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 13;
                        return true;
                    }
                    if (typeof(Type) == typeof(AttributeSort)) {
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 15;
                        return true;
                    }
                    // DataSetOperations.AddSource is a nested type; the comparison is still by
                    // exact type, so its enclosing type does not match here.
                    if (typeof(Type) == typeof(DataSetOperations.AddSource)) {
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 17;
                        return true;
                    }
                    if (typeof(Type) == typeof(DataSource)) {
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 19;
                        return true;
                    }
                    if (typeof(Type) == typeof(Filter)) {
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 21;
                        return true;
                    }
                    // AbstractPreparationFlow, IAction and ICompositeWidget each store a terminal
                    // state, so each yields NodesShown alone.
                    if (typeof(Type) == typeof(Flows.AbstractPreparationFlow)) {
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 23;
                        return true;
                    }
                    // Interfaces are matched the same way: Type must be the interface itself, so a
                    // class that implements IAction does not reach this branch.
                    if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction)) {
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 24;
                        return true;
                    }
                    if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICompositeWidget)) {
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 25;
                        return true;
                    }
                    // IDestination continues in case 26, which adds NodesShown.
                    if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination)) {
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 26;
                        return true;
                    }
                    if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget)) {
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 28;
                        return true;
                    }
                    if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget)) {
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 30;
                        return true;
                    }
                    if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget)) {
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 31;
                        return true;
                    }
                    if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget)) {
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 32;
                        return true;
                    }
                    if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter)) {
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 33;
                        return true;
                    }
                    // IInputParameter yields NodesShown now and NodesNotShown from case 35.
                    if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter)) {
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 35;
                        return true;
                    }
                    if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer)) {
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 37;
                        return true;
                    }
                    if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider)) {
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 39;
                        return true;
                    }
                    // IIntermediateObject is the only branch that starts with
                    // MetadataCollectionMetadata; it continues through cases 41, 42 and 43 for
                    // four items in all.
                    if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
                        current = AbstractFlow.MetadataCollectionMetadata;
                        state = 41;
                        return true;
                    }
                    if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference)) {
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 45;
                        return true;
                    }
                    if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName)) {
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 46;
                        return true;
                    }
                    // IObjectWithChangeTracking continues through cases 48 and 49, three items in
                    // all.
                    if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking)) {
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 48;
                        return true;
                    }
                    // One of two branches that start with LocalVariablesCollectionMetadata, the
                    // other being AbstractVariable.
                    if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue)) {
                        current = Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                        state = 51;
                        return true;
                    }
                    if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty)) {
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 53;
                        return true;
                    }
                    if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithLicensedCache)) {
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 55;
                        return true;
                    }
                    // IObjectWithMetadata continues through cases 57 and 58, three items in all.
                    if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) {
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 57;
                        return true;
                    }
                    if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)) {
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 60;
                        return true;
                    }
                    if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions)) {
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 63;
                        return true;
                    }
                    // IObjectWithTypeProperty starts with NodesNotShown and continues with case
                    // 65, which yields LocalVariables before NodesShown.
                    if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty)) {
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 65;
                        return true;
                    }
                    if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel)) {
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 68;
                        return true;
                    }
                    // IObjectWithWritableName continues through cases 70 and 71, three items in
                    // all.
                    if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName)) {
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 70;
                        return true;
                    }
                    if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter)) {
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 73;
                        return true;
                    }
                    if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordCompositeWidget)) {
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 75;
                        return true;
                    }
                    if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordListCompositeWidget)) {
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 76;
                        return true;
                    }
                    // IReferedByName continues through cases 77 and 78, three items in all.
                    if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName)) {
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 77;
                        return true;
                    }
                    if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement)) {
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 80;
                        return true;
                    }
                    if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRefreshQueryTarget)) {
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 82;
                        return true;
                    }
                    if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITableOperation)) {
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 84;
                        return true;
                    }
                    if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITestableObject)) {
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 86;
                        return true;
                    }
                    // ITreeElementWithTypeHierarchyRoot continues through cases 88 and 89, three
                    // items in all.
                    if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot)) {
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 88;
                        return true;
                    }
                    if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider)) {
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 91;
                        return true;
                    }
                    // IWatchable continues through cases 93 and 94, three items in all.
                    if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable)) {
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 93;
                        return true;
                    }
                    if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget)) {
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 96;
                        return true;
                    }
                    if (typeof(Type) == typeof(JoinCondition)) {
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 97;
                        return true;
                    }
                    // Links.Condition, like JoinCondition above, leads with NodesNotShown.
                    if (typeof(Type) == typeof(Links.Condition)) {
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 99;
                        return true;
                    }
                    // AbstractContentNode stores terminal state 101, so it yields NodesShown
                    // alone, like the three content node branches at states 110 to 112.
                    if (typeof(Type) == typeof(Nodes.AbstractContentNode)) {
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 101;
                        return true;
                    }
                    if (typeof(Type) == typeof(Nodes.AbstractDataSet)) {
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 102;
                        return true;
                    }
                    // AbstractExecuteAction leads with NodesNotShown; case 104 adds NodesShown.
                    if (typeof(Type) == typeof(Nodes.AbstractExecuteAction)) {
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 104;
                        return true;
                    }
                    if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode)) {
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 106;
                        return true;
                    }
                    // AbstractQuery leads with NodesShown; case 108 adds NodesNotShown.
                    if (typeof(Type) == typeof(Nodes.AbstractQuery)) {
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 108;
                        return true;
                    }
                    if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode)) {
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 110;
                        return true;
                    }
                    if (typeof(Type) == typeof(Nodes.AbstractWebContentNode)) {
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 111;
                        return true;
                    }
                    if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode)) {
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 112;
                        return true;
                    }
                    // From AdvancedQuery through JSONSerialize, each branch starts with
                    // NodesNotShown and stores an odd state whose case adds NodesShown.
                    if (typeof(Type) == typeof(Nodes.AdvancedQuery)) {
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 113;
                        return true;
                    }
                    if (typeof(Type) == typeof(Nodes.Assign)) {
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 115;
                        return true;
                    }
                    if (typeof(Type) == typeof(Nodes.Comment)) {
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 117;
                        return true;
                    }
                    if (typeof(Type) == typeof(Nodes.DataSet)) {
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 119;
                        return true;
                    }
                    if (typeof(Type) == typeof(Nodes.End)) {
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 121;
                        return true;
                    }
                    if (typeof(Type) == typeof(Nodes.ErrorHandler)) {
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 123;
                        return true;
                    }
                    if (typeof(Type) == typeof(Nodes.ExcelToRecordList)) {
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 125;
                        return true;
                    }
                    if (typeof(Type) == typeof(Nodes.ForEach)) {
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 127;
                        return true;
                    }
                    if (typeof(Type) == typeof(Nodes.If)) {
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 129;
                        return true;
                    }
                    if (typeof(Type) == typeof(Nodes.JSONDeserialize)) {
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 131;
                        return true;
                    }
                    if (typeof(Type) == typeof(Nodes.JSONSerialize)) {
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 133;
                        return true;
                    }
                    // QueueBulkSMS stores terminal state 135 and yields only NodesShown, while
                    // QueueInteractiveSMS below yields NodesNotShown then NodesShown.
                    if (typeof(Type) == typeof(Nodes.QueueBulkSMS)) {
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 135;
                        return true;
                    }
                    if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS)) {
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 136;
                        return true;
                    }
                    if (typeof(Type) == typeof(Nodes.RaiseError)) {
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 138;
                        return true;
                    }
                    if (typeof(Type) == typeof(Nodes.RecordListToExcel)) {
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 140;
                        return true;
                    }
                    if (typeof(Type) == typeof(Nodes.SimpleQuery)) {
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 142;
                        return true;
                    }
                    // Start yields NodesNotShown here and NodesShown from case 144.
                    if (typeof(Type) == typeof(Nodes.Start)) {
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 144;
                        return true;
                    }
                    if (typeof(Type) == typeof(Nodes.Switch)) {
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 146;
                        return true;
                    }
                    if (typeof(Type) == typeof(SimpleQueryRecord)) {
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 148;
                        return true;
                    }
                    // AbstractInputParameter yields NodesShown only, unlike the three query
                    // parameter types that follow.
                    if (typeof(Type) == typeof(Variables.AbstractInputParameter)) {
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 150;
                        return true;
                    }
                    // AbstractQueryParameter leads with NodesNotShown; case 151 adds NodesShown.
                    if (typeof(Type) == typeof(Variables.AbstractQueryParameter)) {
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 151;
                        return true;
                    }
                    if (typeof(Type) == typeof(Variables.AdvancedQueryParameter)) {
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 153;
                        return true;
                    }
                    // Last branch; state 155 leads to case 155 and then case 156, the last state
                    // that ends a sequence.
                    if (typeof(Type) == typeof(Variables.SimpleQueryParameter)) {
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 155;
                        return true;
                    }
                    // Reached when Type matches none of the listed types, including subclasses and
                    // implementers of them. The type is passed to
                    // AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector and any result
                    // is not used. If that call returns, MoveNext returns false with state still
                    // -1, so the sequence is empty and current is never assigned.
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                    return false;
                }
            }
        }
    }
}
