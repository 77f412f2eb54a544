/*
 * Yields, one value per MoveNext call, a short ordered list of collection metadata for the model
 * kind given as the generic argument. The list is drawn from four sources: the shown nodes, the
 * not-shown nodes, the local variables and the metadata collection. The first call, made with
 * state 0, picks the kind by exact type equality, yields its first entry and stores a state
 * number. Each later call runs the switch case for that number, which either yields the next entry
 * and stores another number, or ends the list. The fields state and current carry the position and
 * the yielded value between calls, and current is written only on calls that return true. A kind
 * outside the list yields nothing and is handed to a type check in AbstractObject.
 */
using BridaNia.Model;
using BridaNia.Model.Logic;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        public sealed partial class OnActivityClose : Flows.AbstractProcessCallback
        {
            internal sealed partial class CollectionsMetadataEnumerator<Type> : IEnumerable<CollectionMetadata>, IEnumerable, IEnumerator<CollectionMetadata>, IEnumerator, IDisposable
            {
                /// <summary>
                /// Advances the per-kind list of collection metadata one entry per call. The kind
                /// is fixed by the type argument, so every instance walks the same chain of states
                /// for that kind.
                /// </summary>
                [DebuggerNonUserCode]
                bool IEnumerator.MoveNext()
                {
                    // State 0 is the first call. Each positive state stands for "one entry already
                    // yielded for some kind, continue that kind's chain". Any other value means
                    // the sequence is finished.
                    switch (state)
                    {
                    // This covers -1 and any value no case names. Once a chain has ended, further
                    // calls keep returning false and never restart the sequence.
                    default:
                        // No case here writes state, and nothing in this method sets it back to 0.
                        // A finished instance therefore stays finished: every later call lands
                        // here and returns false without touching current.
                        return false;
                    // This is the only case that can leave the switch. Every numbered continuation
                    // returns from inside it, so the type tests after the switch run at most once
                    // per list, on the call made with state 0.
                    case 0:
                        // The state is set to -1 before any work. If this call ends without
                        // yielding, the enumerator stays finished rather than repeating the first
                        // step.
                        state = -1;
                        // AbstractNode is tested ahead of the chain below. It is the one kind
                        // whose first step is reached from inside the switch. It yields the shown
                        // nodes, then the not-shown nodes (states 1 and 2).
                        if (typeof(Type) == typeof(AbstractNode))
                        {
                            // Trace for Type = AbstractNode: call 1 yields the shown nodes and
                            // stores 1. Call 2 runs case 1, yields the not-shown nodes and stores
                            // 2. Call 3 runs case 2 and returns false with state -1.
                            current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                            // Number 1 belongs to this chain alone. The first branch after the
                            // switch starts its chain at 3, so AbstractNode's two states overlap
                            // no other kind's.
                            state = 1;
                            return true;
                        }
                        // Every kind other than AbstractNode leaves the switch here and is matched
                        // by the chain of type tests after it.
                        break;
                    // States 1 to 156 continue chains begun by a type test. Each case holds one
                    // further entry for its kind or ends the sequence. The number stored before
                    // `return true` selects the case the next call runs, so a chain's numbers must
                    // stay distinct from every other chain's.
                    case 1:
                        // Every continuing case follows one pattern: reset state to -1, set
                        // current, store the next number, return true. Because the reset comes
                        // first, the stored number alone decides what the next call does.
                        state = -1;
                        // This is the second and last entry for AbstractNode. The shown collection
                        // was yielded first from state 0.
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 2;
                        return true;
                    // A terminal case like this one yields nothing. The number stored one call
                    // earlier exists only to route the next call here, so that the list can end
                    // with false.
                    case 2:
                        // The AbstractNode chain ends here. Two entries are yielded in all.
                        state = -1;
                        return false;
                    // Trace for AbstractQueryRecord: call 1 takes the first branch after the
                    // switch, yields the not-shown nodes and stores 3. Call 2 runs this case. Call
                    // 3 runs case 4 and returns false.
                    case 3:
                        state = -1;
                        // AbstractQueryRecord continues here, after the not-shown nodes, with the
                        // shown nodes. It yields two entries and ends at state 4.
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 4;
                        return true;
                    case 4:
                        state = -1;
                        return false;
                    case 5:
                        // AbstractVariable yields local variables first, then the shown nodes
                        // here, then the not-shown nodes from state 6. That is three entries,
                        // ending at state 7.
                        state = -1;
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 6;
                        return true;
                    // Trace for AbstractVariable: call 1 yields local variables from its branch
                    // after the switch and stores 5. Call 2 runs case 5 and yields the shown
                    // nodes. Call 3 runs this case and yields the not-shown nodes. Call 4 runs
                    // case 7 and returns false.
                    case 6:
                        state = -1;
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 7;
                        return true;
                    case 7:
                        state = -1;
                        return false;
                    // This state ends a chain that yielded one entry only; AbstractWidget gets
                    // just the shown nodes. A terminal state like this yields nothing and finishes
                    // the sequence.
                    case 8:
                        state = -1;
                        return false;
                    // Argument begins with the shown nodes from its branch, which stores 9. This
                    // case adds the not-shown nodes and stores 10, and case 10 ends the chain
                    // after two entries.
                    case 9:
                        state = -1;
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 10;
                        return true;
                    case 10:
                        state = -1;
                        return false;
                    // Assignment begins with the not-shown nodes, so this case adds the shown
                    // nodes and case 12 ends it. The same two-entry order (not-shown, then shown)
                    // repeats for AttributeReference at 13, AttributeSort at 15, AddSource at 17,
                    // DataSource at 19 and Filter at 21.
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
                    // Second and last entry for AttributeSort. Its branch yielded the not-shown
                    // nodes, and case 16 returns false on the third call.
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
                    // Second entry for DataSource, after the not-shown nodes from its branch. Case
                    // 20 ends the chain.
                    case 19:
                        state = -1;
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 20;
                        return true;
                    case 20:
                        state = -1;
                        return false;
                    // Second entry for Filter, the last kind of the six with the
                    // not-shown-then-shown order that begins at 11. Case 22 ends it.
                    case 21:
                        state = -1;
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 22;
                        return true;
                    case 22:
                        state = -1;
                        return false;
                    // States 23, 24 and 25 end at once. The preparation flow, IAction and
                    // ICompositeWidget each get one entry, the shown nodes.
                    case 23:
                        state = -1;
                        return false;
                    case 24:
                        state = -1;
                        return false;
                    case 25:
                        state = -1;
                        return false;
                    // IDestination yields the not-shown nodes from its branch, then the shown
                    // nodes here. Case 27 ends the chain after two entries.
                    case 26:
                        state = -1;
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 27;
                        return true;
                    case 27:
                        state = -1;
                        return false;
                    // IDownloadAndOpenTarget runs the other way round: its branch yields the shown
                    // nodes, this case yields the not-shown nodes, and case 29 ends it.
                    case 28:
                        state = -1;
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 29;
                        return true;
                    case 29:
                        state = -1;
                        return false;
                    // States 30, 31 and 32 end the one-entry chains of IHtmlElementWidget,
                    // IIfWidget and IInlineExpressionWidget. Each of these kinds gets only the
                    // shown nodes from its branch, and its second call returns false.
                    case 30:
                        state = -1;
                        return false;
                    case 31:
                        state = -1;
                        return false;
                    case 32:
                        state = -1;
                        return false;
                    // IInputOrOutputParameter gets the shown nodes first, then the not-shown nodes
                    // here, and ends at 34. IInputParameter (35, 36), IInputParametersConsumer
                    // (37, 38) and IInputParametersProvider (39, 40) repeat this exact two-step
                    // pattern with their own numbers.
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
                    case 41:
                        // IIntermediateObject has the longest chain, four entries in this order:
                        // metadata, local variables, shown nodes, not-shown nodes. States 41 to 43
                        // hold the last three, and state 44 ends it.
                        state = -1;
                        current = Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                        state = 42;
                        return true;
                    // Trace for IIntermediateObject: calls 1 to 4 yield the metadata collection
                    // (storing 41), local variables (42), shown nodes (43) and not-shown nodes
                    // (44). Call 5 runs case 44 and returns false. Five calls in all are needed to
                    // reach the end.
                    case 42:
                        state = -1;
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 43;
                        return true;
                    case 43:
                        state = -1;
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 44;
                        return true;
                    case 44:
                        state = -1;
                        return false;
                    // INodeWithFlowInNameUsedInReference yields only the shown nodes from its
                    // branch, so this case ends its chain on the second call.
                    case 45:
                        state = -1;
                        return false;
                    // IObjectWithCalculatedName yields the not-shown nodes from its branch and the
                    // shown nodes here. Case 47 ends it.
                    case 46:
                        state = -1;
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 47;
                        return true;
                    case 47:
                        state = -1;
                        return false;
                    // This is the second of three entries for IObjectWithChangeTracking. The same
                    // order (shown, not-shown, local variables) is shared by IObjectWithMetadata
                    // from 57, IObjectWithPropertiesReferedByName from 60, IObjectWithWritableName
                    // from 70, IReferedByName from 77, ITreeElementWithTypeHierarchyRoot from 88
                    // and IWatchable from 93.
                    case 48:
                        state = -1;
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 49;
                        return true;
                    case 49:
                        state = -1;
                        // IObjectWithChangeTracking yields the shown nodes, the not-shown nodes
                        // from state 48, then local variables here. State 50 ends it.
                        current = Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                        state = 50;
                        return true;
                    case 50:
                        state = -1;
                        return false;
                    case 51:
                        state = -1;
                        // IObjectWithDefaultValue starts with local variables and adds the shown
                        // nodes here. That is two entries, ending at state 52.
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 52;
                        return true;
                    case 52:
                        state = -1;
                        return false;
                    // IObjectWithDestinationProperty yields the not-shown nodes from its branch,
                    // then the shown nodes here, ending at 54.
                    case 53:
                        state = -1;
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 54;
                        return true;
                    case 54:
                        state = -1;
                        return false;
                    // IObjectWithLicensedCache yields the shown nodes from its branch, then the
                    // not-shown nodes here, ending at 56.
                    case 55:
                        state = -1;
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 56;
                        return true;
                    case 56:
                        state = -1;
                        return false;
                    case 57:
                        state = -1;
                        // IObjectWithMetadata yields shown nodes, not-shown nodes, then local
                        // variables from state 58. That is three entries, ending at state 59.
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 58;
                        return true;
                    case 58:
                        state = -1;
                        current = Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                        state = 59;
                        return true;
                    case 59:
                        state = -1;
                        return false;
                    // IObjectWithPropertiesReferedByName adds the not-shown nodes here, after the
                    // shown nodes from its branch. Case 61 adds local variables, and case 62 ends
                    // it after three entries.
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
                    // IObjectWithTypeConversions yields the shown nodes from its branch and the
                    // not-shown nodes here. It has no local-variables step and ends at 64.
                    case 63:
                        state = -1;
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 64;
                        return true;
                    case 64:
                        state = -1;
                        return false;
                    case 65:
                        state = -1;
                        // IObjectWithTypeProperty yields not-shown nodes, local variables, then
                        // shown nodes. It is one of the few chains where local variables come
                        // between the two node collections.
                        current = Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                        state = 66;
                        return true;
                    // This is the third and last entry for IObjectWithTypeProperty, whose chain
                    // spans 65 to 67. Case 67 returns false on the fourth call.
                    case 66:
                        state = -1;
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 67;
                        return true;
                    case 67:
                        state = -1;
                        return false;
                    // IObjectWithWritableLabel yields the not-shown nodes from its branch, then
                    // the shown nodes here, ending at 69.
                    case 68:
                        state = -1;
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 69;
                        return true;
                    case 69:
                        state = -1;
                        return false;
                    // Second of three entries for IObjectWithWritableName. Case 71 adds local
                    // variables, and case 72 ends the chain.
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
                    // IParameter yields the shown nodes from its branch and the not-shown nodes
                    // here, ending at 74.
                    case 73:
                        state = -1;
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 74;
                        return true;
                    case 74:
                        state = -1;
                        return false;
                    // States 75 and 76 end the one-entry chains of IRecordCompositeWidget and
                    // IRecordListCompositeWidget. Both get only the shown nodes.
                    case 75:
                        state = -1;
                        return false;
                    case 76:
                        state = -1;
                        return false;
                    // IReferedByName adds the not-shown nodes here and local variables at 78, then
                    // ends at 79 after three entries.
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
                    // IReferenceableElement (80, 81) and IRefreshQueryTarget (82, 83) share one
                    // pattern: shown nodes from the branch, not-shown nodes from the first case,
                    // then false.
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
                    // ITableOperation yields the not-shown nodes from its branch, then the shown
                    // nodes here, ending at 85.
                    case 84:
                        state = -1;
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 85;
                        return true;
                    case 85:
                        state = -1;
                        return false;
                    // ITestableObject yields the shown nodes from its branch, then the not-shown
                    // nodes here, ending at 87.
                    case 86:
                        state = -1;
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 87;
                        return true;
                    case 87:
                        state = -1;
                        return false;
                    // ITreeElementWithTypeHierarchyRoot adds the not-shown nodes here and local
                    // variables at 89, then ends at 90.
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
                    // ITypeSuggestionsProvider yields the shown nodes from its branch and the
                    // not-shown nodes here, ending at 92.
                    case 91:
                        state = -1;
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 92;
                        return true;
                    case 92:
                        state = -1;
                        return false;
                    // IWatchable adds the not-shown nodes here and local variables at 94, then
                    // ends at 95. It is the last of the seven chains with the shown, not-shown,
                    // locals order.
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
                    case 96:
                        // IWidget gets the shown nodes only; its chain ends here.
                        state = -1;
                        return false;
                    // JoinCondition (97, 98) and Links.Condition (99, 100) both start from the
                    // not-shown nodes in their branches and add the shown nodes in their first
                    // case.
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
                    // AbstractContentNode gets the shown nodes only, so its chain ends here on the
                    // second call.
                    case 101:
                        state = -1;
                        return false;
                    // AbstractDataSet yields the shown nodes from its branch and the not-shown
                    // nodes here, ending at 103.
                    case 102:
                        state = -1;
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 103;
                        return true;
                    case 103:
                        state = -1;
                        return false;
                    // AbstractExecuteAction (104, 105) and AbstractGoToDestinationNode (106, 107)
                    // start from the not-shown nodes and add the shown nodes here.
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
                    // AbstractQuery yields the shown nodes from its branch and the not-shown nodes
                    // in this case. Case 109 then returns false, which makes two entries in all.
                    case 108:
                        state = -1;
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 109;
                        return true;
                    case 109:
                        // States 109 to 112 end one-entry chains: AbstractQuery gets both node
                        // collections, and the SMS, web and interactive content nodes get the
                        // shown nodes only.
                        state = -1;
                        return false;
                    case 110:
                        state = -1;
                        return false;
                    case 111:
                        state = -1;
                        return false;
                    case 112:
                        state = -1;
                        return false;
                    // AdvancedQuery starts a run of node kinds that each yield the not-shown nodes
                    // from the branch, then the shown nodes from an odd-numbered case, then false
                    // from the next even one. Assign, Comment, DataSet, End, ErrorHandler,
                    // ExcelToRecordList, ForEach, If, JSONDeserialize and JSONSerialize follow, up
                    // to 134.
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
                    // QueueBulkSMS breaks that run with a one-entry chain, the shown nodes only.
                    // Because it uses a single number, the chains after it start on even numbers:
                    // 136, 138 and so on.
                    case 135:
                        state = -1;
                        return false;
                    // QueueInteractiveSMS starts from the not-shown nodes and adds the shown nodes
                    // here, ending at 137. RaiseError, RecordListToExcel, SimpleQuery, Start and
                    // Switch repeat the pattern from 138 to 147.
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
                    // SimpleQueryRecord yields the not-shown nodes from its branch and the shown
                    // nodes here, ending at 149.
                    case 148:
                        state = -1;
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 149;
                        return true;
                    case 149:
                        state = -1;
                        return false;
                    // AbstractInputParameter gets the shown nodes only, so this case ends its
                    // chain on the second call.
                    case 150:
                        state = -1;
                        return false;
                    // AbstractQueryParameter (151, 152), AdvancedQueryParameter (153, 154) and
                    // SimpleQueryParameter (155, 156) all start from the not-shown nodes and add
                    // the shown nodes here.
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
                    case 155:
                        state = -1;
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 156;
                        return true;
                    case 156:
                        state = -1;
                        return false;
                    }
                    // Each test compares for exact type equality, not assignability. A subclass or
                    // implementer that is not listed by its own type falls through to the
                    // unsupported branch, even when its base type is listed.
                    System.Type type;
                    // Each branch yields the kind's first entry and stores the state that
                    // continues its chain. For example, AbstractQueryRecord yields the not-shown
                    // nodes here and resumes at state 3.
                    if ((type = typeof(Type)) == typeof(AbstractQueryRecord))
                    {
                        // Because each test is an exact equality, at most one branch can match, so
                        // reordering the branches changes no result. Only the stored numbers tie
                        // each branch to its cases in the switch.
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 3;
                        return true;
                    }
                    else if (type == typeof(AbstractVariable))
                    {
                        // Local variables come from AbstractStandaloneActionFlow, while the node
                        // and metadata entries come from AbstractFlow. Every value is still a
                        // CollectionMetadata, so a chain can mix owners freely.
                        current = Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                        state = 5;
                        return true;
                    }
                    else if (type == typeof(AbstractWidget))
                    {
                        // Every one-entry chain, this one included, yields the shown nodes. Its
                        // stored number leads straight to a case that returns false.
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 8;
                        return true;
                    }
                    else if (type == typeof(Argument))
                    {
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 9;
                        return true;
                    }
                    else if (type == typeof(Assignment))
                    {
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 11;
                        return true;
                    }
                    else if (type == typeof(AttributeReference))
                    {
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 13;
                        return true;
                    }
                    else if (type == typeof(AttributeSort))
                    {
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 15;
                        return true;
                    }
                    else if (type == typeof(DataSetOperations.AddSource))
                    {
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 17;
                        return true;
                    }
                    else if (type == typeof(DataSource))
                    {
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 19;
                        return true;
                    }
                    else if (type == typeof(Filter))
                    {
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 21;
                        return true;
                    }
                    else if (type == typeof(Flows.AbstractPreparationFlow))
                    {
                        // The preparation flow, IAction and ICompositeWidget use consecutive
                        // numbers 23, 24 and 25, because each needs only its terminal case.
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 23;
                        return true;
                    }
                    else if (type == typeof(ServiceStudio.Model.Interfaces.IAction))
                    {
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 24;
                        return true;
                    }
                    else if (type == typeof(ServiceStudio.Model.Interfaces.ICompositeWidget))
                    {
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 25;
                        return true;
                    }
                    else if (type == typeof(ServiceStudio.Model.Interfaces.IDestination))
                    {
                        // Interface types are tested the same way as classes. The branch matches
                        // only when the type argument is the interface itself, not a class that
                        // implements it.
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 26;
                        return true;
                    }
                    else if (type == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget))
                    {
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 28;
                        return true;
                    }
                    else if (type == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
                    {
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 30;
                        return true;
                    }
                    else if (type == typeof(ServiceStudio.Model.Interfaces.IIfWidget))
                    {
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 31;
                        return true;
                    }
                    else if (type == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget))
                    {
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 32;
                        return true;
                    }
                    else if (type == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter))
                    {
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 33;
                        return true;
                    }
                    else if (type == typeof(ServiceStudio.Model.Interfaces.IInputParameter))
                    {
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 35;
                        return true;
                    }
                    else if (type == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer))
                    {
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 37;
                        return true;
                    }
                    else if (type == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider))
                    {
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 39;
                        return true;
                    }
                    else if (type == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                    {
                        // Metadata is yielded only on this path. No other kind in this list is
                        // searched in the metadata collection.
                        current = AbstractFlow.MetadataCollectionMetadata;
                        state = 41;
                        return true;
                    }
                    else if (type == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference))
                    {
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 45;
                        return true;
                    }
                    else if (type == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName))
                    {
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 46;
                        return true;
                    }
                    else if (type == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
                    {
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 48;
                        return true;
                    }
                    else if (type == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
                    {
                        // IObjectWithDefaultValue is the only two-entry chain that starts with
                        // local variables. Case 51 adds the shown nodes.
                        current = Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                        state = 51;
                        return true;
                    }
                    else if (type == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty))
                    {
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 53;
                        return true;
                    }
                    else if (type == typeof(ServiceStudio.Model.Interfaces.IObjectWithLicensedCache))
                    {
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 55;
                        return true;
                    }
                    else if (type == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                    {
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 57;
                        return true;
                    }
                    else if (type == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                    {
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 60;
                        return true;
                    }
                    else if (type == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions))
                    {
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 63;
                        return true;
                    }
                    else if (type == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
                    {
                        // The numbers 65 to 67 are stored here and in its cases. Each belongs to
                        // this chain alone, as the switch requires.
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 65;
                        return true;
                    }
                    else if (type == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel))
                    {
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 68;
                        return true;
                    }
                    else if (type == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
                    {
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 70;
                        return true;
                    }
                    else if (type == typeof(ServiceStudio.Model.Interfaces.IParameter))
                    {
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 73;
                        return true;
                    }
                    else if (type == typeof(ServiceStudio.Model.Interfaces.IRecordCompositeWidget))
                    {
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 75;
                        return true;
                    }
                    else if (type == typeof(ServiceStudio.Model.Interfaces.IRecordListCompositeWidget))
                    {
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 76;
                        return true;
                    }
                    else if (type == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
                    {
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 77;
                        return true;
                    }
                    else if (type == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
                    {
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 80;
                        return true;
                    }
                    else if (type == typeof(ServiceStudio.Model.Interfaces.IRefreshQueryTarget))
                    {
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 82;
                        return true;
                    }
                    else if (type == typeof(ServiceStudio.Model.Interfaces.ITableOperation))
                    {
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 84;
                        return true;
                    }
                    else if (type == typeof(ServiceStudio.Model.Interfaces.ITestableObject))
                    {
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 86;
                        return true;
                    }
                    else if (type == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
                    {
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 88;
                        return true;
                    }
                    else if (type == typeof(ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider))
                    {
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 91;
                        return true;
                    }
                    else if (type == typeof(ServiceStudio.Model.Interfaces.IWatchable))
                    {
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 93;
                        return true;
                    }
                    else if (type == typeof(ServiceStudio.Model.Interfaces.IWidget))
                    {
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 96;
                        return true;
                    }
                    else if (type == typeof(JoinCondition))
                    {
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 97;
                        return true;
                    }
                    else if (type == typeof(Links.Condition))
                    {
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 99;
                        return true;
                    }
                    else if (type == typeof(Nodes.AbstractContentNode))
                    {
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 101;
                        return true;
                    }
                    else if (type == typeof(Nodes.AbstractDataSet))
                    {
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 102;
                        return true;
                    }
                    else if (type == typeof(Nodes.AbstractExecuteAction))
                    {
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 104;
                        return true;
                    }
                    else if (type == typeof(Nodes.AbstractGoToDestinationNode))
                    {
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 106;
                        return true;
                    }
                    else if (type == typeof(Nodes.AbstractQuery))
                    {
                        // The shown nodes come first here, then case 108 yields the not-shown
                        // nodes and stores 109, which ends the list.
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 108;
                        return true;
                    }
                    else if (type == typeof(Nodes.AbstractSMSContentNode))
                    {
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 110;
                        return true;
                    }
                    else if (type == typeof(Nodes.AbstractWebContentNode))
                    {
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 111;
                        return true;
                    }
                    else if (type == typeof(Nodes.AbstractWebInteractiveContentNode))
                    {
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 112;
                        return true;
                    }
                    else if (type == typeof(Nodes.AdvancedQuery))
                    {
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 113;
                        return true;
                    }
                    else if (type == typeof(Nodes.Assign))
                    {
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 115;
                        return true;
                    }
                    else if (type == typeof(Nodes.Comment))
                    {
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 117;
                        return true;
                    }
                    else if (type == typeof(Nodes.DataSet))
                    {
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 119;
                        return true;
                    }
                    else if (type == typeof(Nodes.End))
                    {
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 121;
                        return true;
                    }
                    else if (type == typeof(Nodes.ErrorHandler))
                    {
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 123;
                        return true;
                    }
                    else if (type == typeof(Nodes.ExcelToRecordList))
                    {
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 125;
                        return true;
                    }
                    else if (type == typeof(Nodes.ForEach))
                    {
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 127;
                        return true;
                    }
                    else if (type == typeof(Nodes.If))
                    {
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 129;
                        return true;
                    }
                    else if (type == typeof(Nodes.JSONDeserialize))
                    {
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 131;
                        return true;
                    }
                    else if (type == typeof(Nodes.JSONSerialize))
                    {
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 133;
                        return true;
                    }
                    else if (type == typeof(Nodes.QueueBulkSMS))
                    {
                        // Number 135 is a terminal case, so QueueBulkSMS yields this single entry
                        // and its second call returns false.
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 135;
                        return true;
                    }
                    else if (type == typeof(Nodes.QueueInteractiveSMS))
                    {
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 136;
                        return true;
                    }
                    else if (type == typeof(Nodes.RaiseError))
                    {
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 138;
                        return true;
                    }
                    else if (type == typeof(Nodes.RecordListToExcel))
                    {
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 140;
                        return true;
                    }
                    else if (type == typeof(Nodes.SimpleQuery))
                    {
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 142;
                        return true;
                    }
                    else if (type == typeof(Nodes.Start))
                    {
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 144;
                        return true;
                    }
                    else if (type == typeof(Nodes.Switch))
                    {
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 146;
                        return true;
                    }
                    else if (type == typeof(SimpleQueryRecord))
                    {
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 148;
                        return true;
                    }
                    else if (type == typeof(Variables.AbstractInputParameter))
                    {
                        // Number 150 is terminal, so AbstractInputParameter yields one entry, the
                        // shown nodes.
                        current = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        state = 150;
                        return true;
                    }
                    else if (type == typeof(Variables.AbstractQueryParameter))
                    {
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 151;
                        return true;
                    }
                    else if (type == typeof(Variables.AdvancedQueryParameter))
                    {
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 153;
                        return true;
                    }
                    else if (type == typeof(Variables.SimpleQueryParameter))
                    {
                        // 156 is the highest number in use. A new kind needs a branch here plus
                        // cases above with unused numbers, such as 157. A branch that stores a
                        // number with no matching case falls into the default case and ends after
                        // one entry.
                        current = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        state = 155;
                        return true;
                    }
                    else
                    {
                        // Kinds not listed above are reported here as unsupported. If this call
                        // returns normally, the sequence is empty, because the state was already
                        // set to -1.
                        AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                    }
                    // The sequence ends after the report, or when the type tests are passed over
                    // on a later call. No entry is yielded for an unsupported kind.
                    return false;
                }
            }
        }
    }
}
