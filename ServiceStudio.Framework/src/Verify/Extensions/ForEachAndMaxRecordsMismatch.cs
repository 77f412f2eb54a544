using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Verify.Extensions {
    public static partial class ForEachAndMaxRecordsMismatch {

        /// <summary>
        /// For references to the current record list composite widget (StartIndex, LineCount, etc),
        /// if the source record list was set, get references to ForEach nodes.
        /// If the source record list was not set, get references to the query nodes assigned to the current widget.
        /// </summary>
        /// <param name="widget">The compsite widget that potentially has incoherent references</param>
        /// <param name="sourceRecordListWasSet">Indicates wheter the source record list was set and the widget is a reader/repeater</param>
        /// <returns>All references to the item that could be invalitated with a change in a list property of the widget</returns>
        public static IEnumerable<AbstractObject> GetBoundsCoherenceDependentObjects(this IRecordListCompositeWidget widget, bool sourceRecordListWasSet) {
            // When the source record list was just set, every ForEach under the widget's owner is
            // returned. This happens whether or not it reads the same list.
            if (sourceRecordListWasSet) {
                foreach (var forEach in widget.Owner.AsAbstractObject.GetAllChildrenOfType<ForEach>()) {
                    yield return forEach;
                }
            }
            else if (widget.SourceRecordList != null && widget.SourceRecordList is ParsedExpression) {
                // Only a direct reference is resolved. A list expression that is not a plain
                // reference yields nothing.
                var recordListRef = AbstractExpression.GetDirectReferenceObj(widget.SourceRecordList.RootExpressionElement);
                if (recordListRef != null) {
                    // The query is built here but runs lazily, only when the foreach below
                    // enumerates it.
                    var dependentForEachNodes =
                        from expr in recordListRef.ReferersOfType<ParsedExpression>()
                        where expr.AssociatedProperty == ForEach.RecordListPropertyDescriptor && expr.GetParent() is ForEach
                        let forEach = expr.GetParent() as ForEach
                        orderby forEach
                        select forEach;
                    //add ther query node as well
                    if (recordListRef is AbstractQuery) {
                        yield return recordListRef;
                    }
                    foreach (var forEach in dependentForEachNodes) {
                        yield return forEach;
                    }
                }
            }
        }

        /// <summary>
        /// For references to the current query node (MaxRecords property), get all related for each nodes.
        /// </summary>
        /// <param name="query">The query node with the MaxRecords property</param>
        /// <returns>All references to the item that could be invalitated with a change in the MaxRecords property</returns>
        public static IEnumerable<AbstractObject> GetBoundsCoherenceDependentObjects(this AbstractQuery query) {
            var dependentForEachNodes =
                from expr in query.ReferersOfType<ParsedExpression>()
                where expr.AssociatedProperty == ForEach.RecordListPropertyDescriptor && expr.GetParent() is ForEach
                let forEach = expr.GetParent() as ForEach
                orderby forEach
                select forEach;
            foreach (var forEach in dependentForEachNodes) {
                yield return forEach;
            }
        }

        /// <summary>
        /// For references to the current query node (MaxRecords property), get all related record list composite widgets.
        /// </summary>
        /// <param name="query">The query node with the MaxRecords property</param>
        /// <returns>All references to the item that could be invalitated with a change in the MaxRecords property</returns>
        public static IEnumerable<IRecordListCompositeWidget> GetBoundsCoherenceDependentWidgets(this AbstractQuery query) {
            // Queries whose parent is not inside a content node have no list widgets to check, so
            // the result is empty.
            if (!query.Parent.AsAbstractObject.IsInside<AbstractContentNode>()) { return Enumerable.Empty<IRecordListCompositeWidget>(); }
            return
                from expr in query.ReferersOfType<ParsedExpression>()
                where ((expr.AssociatedProperty.CollectionIndex == CollectionIndex.CommunicationList) &&
                        (expr.GetParent() is IRecordListCompositeWidget)) && (expr.RootExpressionElement is IdentifierPart)
                let widget = expr.GetParent() as IRecordListCompositeWidget
                orderby widget
                select widget;
        }

        /// <summary>
        /// For references to the record list of the current ForEach node, get related widgets.
        /// </summary>
        /// <param name="forEach">The ForEach node</param>
        /// <returns>All references to the item that could be invalitated with a change forEach node</returns>
        public static IEnumerable<IRecordListCompositeWidget> GetBoundsCoherenceDependentWidgets(this ForEach forEach) {
            // The same content-node restriction as for queries applies here.
            if (!forEach.Parent.AsAbstractObject.IsInside<AbstractContentNode>()) { return Enumerable.Empty<IRecordListCompositeWidget>(); }
            // Only a direct reference from the ForEach record list is followed. Anything else
            // falls through to the empty result.
            var recordListRef = AbstractExpression.GetDirectReferenceObj(forEach.RecordList.RootExpressionElement);
            if (recordListRef != null) {
                return
                    from expr in recordListRef.ReferersOfType<ParsedExpression>()
                    where ((expr.AssociatedProperty.CollectionIndex == CollectionIndex.CommunicationList) &&
                            (expr.GetParent() is IRecordListCompositeWidget)) && (expr.RootExpressionElement is IdentifierPart)
                    let widget = expr.GetParent() as IRecordListCompositeWidget
                    orderby widget
                    select widget;
            }
            return Enumerable.Empty<IRecordListCompositeWidget>();
        }

        /// <summary>
        /// Verifies the references to the MaxRecords and the LinecountFrecuency fields of the current Query node.
        /// If there are any invalid references, sends a warning.
        /// </summary>
        /// <param name="query">Query node to verify references to and its properties</param>
        /// <param name="widget">Record list composite widget that has the query as source list</param>
        /// <param name="addMessage">The action to add the warning</param>
        public static void VerifyMaxRecordsMismatch(this AbstractQuery query, IRecordListCompositeWidget widget, Action<VerifyMessage> addMessage) {
            // This call is on the MaxRecords value before any widget checks run.
            query.MaxRecords.MustBeSet();
            // Widgets whose StartIndex or LineCount is not a parsed expression are skipped, so no
            // warning is raised for them.
            if (HasValidProperties(widget)) {
                // The comparison is on the raw text, so "0 " or "00" count as a non-default start
                // index and fall into the StartIndex+LineCount+1 branch.
                var startIndexNotDefault = widget.StartIndex.GetText() != "0";
                bool matched = true;
                if (startIndexNotDefault) {
                    var linecount = widget.LineCount.AsIntegerLiteral();
                    if (linecount != null) {
                        // With StartIndex "10" and literal LineCount 20, the accepted MaxRecords
                        // texts are "10+21", "10+ListName.LineCount+1" and
                        // "ListName.StartIndex+ListName.LineCount+1". Only the first form uses the
                        // folded number, and it needs LineCount to be an integer literal.
                        matched = TryMatch(query.MaxRecords, new string[] {
                            widget.StartIndex.GetText()+ "+" + (linecount+1),
                            widget.StartIndex.GetText() + "+" + widget.AsAbstractWidget.Name + ".LineCount+1",
                            widget.AsAbstractWidget.Name + ".StartIndex+" + widget.AsAbstractWidget.Name + ".LineCount+1"
                        });
                    }
                    else {
                        // When LineCount is not an integer literal, no folded number can be built,
                        // so only the symbolic forms are accepted.
                        matched = TryMatch(query.MaxRecords, new string[] {
                            widget.StartIndex.GetText()+ "+" + widget.AsAbstractWidget.Name + ".LineCount+1",
                            widget.AsAbstractWidget.Name + ".StartIndex+" + widget.AsAbstractWidget.Name + ".LineCount+1"
                        });
                    }
                }
                else {
                    // StartIndex is "0" here, so MaxRecords only has to cover one page: either the
                    // LineCount text itself or a reference to the widget's LineCount.
                    matched = TryMatch(query.MaxRecords, new string[] { widget.LineCount.GetText(), widget.AsAbstractWidget.Name + ".LineCount" });
                }
                if (!matched) {
                    addMessage(new VerifyMessage(query, AbstractQuery.MaxRecordsPropertyDescriptor, VerifyMessageId.MaxRecordsMismatch, 
                        new string[] {
                        query.DisplayName,
                        startIndexNotDefault ? (widget.StartIndex.GetText() + " + " + widget.AsAbstractWidget.Name + ".LineCount + 1") : (widget.AsAbstractWidget.Name + ".LineCount"),
                        widget.AsAbstractWidget.Name }));
                }
            }
        }


        /// <summary>
        /// Verifies the references to the StartIndex and Maximum fields of the current ForEach node.
        /// If there are any invalid references, sends a warning.
        /// </summary>
        /// <param name="forEach">ForEach node to verify references to and its properties</param>
        /// <param name="widget">Record list composite widget that has as source list the query related to this ForEach node</param>
        /// <param name="addMessage">The action to add the warning</param>
        public static void VerifyForEachNodesSuggestion(this ForEach forEach, IRecordListCompositeWidget widget, Action<VerifyMessage> addMessage) {
            if (HasValidProperties(widget)) {
                var startIndexNotDefault = widget.StartIndex.GetText() != "0";
                bool matched = true;
                if (startIndexNotDefault) {
                    // With a non-default start, the ForEach StartIndex must repeat the widget's
                    // StartIndex text. A reference to the widget's StartIndex is not accepted
                    // here.
                    matched = TryMatch(forEach.StartIndex, new string[] { widget.StartIndex.GetText() });
                }
                else {
                    // An empty ForEach StartIndex is accepted only when the widget starts at "0".
                    // In that case it is treated as equivalent to starting at zero.
                    matched = TryMatch(forEach.StartIndex, new string[] { string.Empty, widget.StartIndex.GetText(), widget.AsAbstractWidget.Name + ".StartIndex" });
                }
                // Maximum is checked only when StartIndex already matched. Either mismatch raises
                // one warning that covers both properties.
                matched = matched && TryMatch(forEach.Maximum, new string[] { widget.AsAbstractWidget.Name + ".LineCount" });
                if (!matched) {
                    addMessage(new VerifyMessage(forEach, new PropertyDescriptor[] { ForEach.StartIndexPropertyDescriptor, ForEach.MaximumPropertyDescriptor }, VerifyMessageId.ForEachMismatch,
                        new string[] {
                        widget.StartIndex.GetText(),
                        widget.AsAbstractWidget.Name + ".LineCount" }));
                }
            }
        }

        private static bool HasValidProperties(this IRecordListCompositeWidget widget) {
            return widget.StartIndex is ParsedExpression && widget.LineCount is ParsedExpression;
        }

        /// <summary>
        /// Whitespace is stripped from both sides and case is ignored, so "Name.LineCount + 1"
        /// matches "name.linecount+1". A null expression compares as the empty string, which lets
        /// an unset ForEach StartIndex match an empty candidate.
        /// </summary>
        private static bool TryMatch(AbstractExpression propertyValue, string[] possibleMatches) {
            var stringToMatch = propertyValue == null ? string.Empty : propertyValue.GetText().Replace(" ", null);
            foreach (var currentMatch in possibleMatches) {
                var transformedMatch = currentMatch.Replace(" ", null);
                if (StringUtils.EqualsIgnoreCase(stringToMatch, transformedMatch)) {
                    return true;
                }
            }
            return false;
        }
    }
}
