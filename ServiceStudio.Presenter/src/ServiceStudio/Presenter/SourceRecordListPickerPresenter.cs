/*
 * Backs a tree picker for choosing record sources and their attributes, keeping the set of checked
 * elements limited to a single line of the tree. SetIsChecked updates CheckedElements for the
 * clicked element, then walks up the tree, recursing into the parent whenever all of its children
 * agree on one check state. ResolveCheckTarget decides which line an element belongs to, so
 * checking an element under another line first clears the previous choice. Clicking an element
 * that is neither checkable nor a folder also clears every check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.View;

namespace ServiceStudio.Presenter {

    public class SourceRecordListPickerPresenter :
            ElementPickerPresenter {

        public SourceRecordListPickerPresenter(
                string id,
                IPresenter parentPresenter,
                ITreeView view,
                bool canRootsCollapse,
                string filterPlaceholder,
                IEnumerable<IPickerElement> rootElements,
                AbstractObject objectInEdition,
                PropertyDescriptor propertyInEdition,
                int helpId,
                string elementsName) : 
                    base(
                    id,
                    parentPresenter,
                    view,
                    canRootsCollapse,
                    filterPlaceholder,
                    rootElements,
                    objectInEdition,
                    propertyInEdition,
                    helpId,
                    elementsName) { }

        /// <summary>
        /// Ignores null elements, non-checkable elements and a null (indeterminate) value, so only
        /// explicit true or false requests change state.
        /// </summary>
        protected override void SetIsChecked(IPickerElement obj, bool? value) {
            if (obj != null && obj.IsCheckable && value != null) {
                var checkbox = GetNode(obj, false);
                bool objectAlreadyChecked = IsObjectNodeChecked(checkbox) ?? false;

                // Entity and ReferenceActions (aggregate sources) should always update on the first selected line when clicking in another source to select another property.
                if (value != objectAlreadyChecked || ((obj.Value is AbstractEntity || obj.Value is ReferenceAction) && IsChecked(checkbox) != value)) {
                    if (value.Value && !objectAlreadyChecked) {
                        // Elements resolving to different targets belong to different lines, so
                        // checking one discards every earlier check before appending.
                        var parentLineAttribute = ResolveCheckTarget(obj);
                        if (CheckedElements.Any(x => ResolveCheckTarget(x) != parentLineAttribute)) {
                            CheckedElements = Enumerable.Empty<IPickerElement>();
                        }
                        CheckedElements = CheckedElements.Append(obj);
                    } else if (!value.Value && objectAlreadyChecked) {
                        CheckedElements = CheckedElements.Where(x => x != obj);
                    }
                    if (obj.Value is AbstractEntity || obj.Value is ReferenceAction) {
                        // Checking a source with children also checks all of them, and unchecking
                        // it clears the whole set, not just its children.
                        if (!obj.Children.IsNullOrEmpty()) {
                            CheckedElements = value.Value ? CheckedElements.Concat(obj.Children) : Enumerable.Empty<IPickerElement>();
                        }
                    }

                    var parentNode = checkbox.Parent;
                    // The root node has no parent, which is where the upward recursion stops.
                    if (parentNode == null) {
                        return;
                    }

                    // A child whose state is null counts as unchecked here, but it blocks the
                    // all-unchecked branch below, so a mixed or indeterminate set leaves the
                    // parent unchanged.
                    if (SafeGetChildrenEvenWhenCollapsed(parentNode).All(childNode => IsObjectNodeChecked(childNode) ?? false)) {
                        SetIsChecked(parentNode.Object, true);
                    } else if (SafeGetChildrenEvenWhenCollapsed(parentNode).All(childNode => IsObjectNodeChecked(childNode) == false))  {
                        SetIsChecked(parentNode.Object, false);
                    }
                }
            }
        }

        protected override void OnSelectionChanged(string[] keys) {
            if (Selection != null) {
                // SingleOrDefault throws if more than one element is selected, so this path
                // expects a single selection.
                var element = Selection.Cast<IPickerElement>().SingleOrDefault();
                if (element != null && !element.IsCheckable && !element.IsFolder) {
                    CheckedElements = Enumerable.Empty<IPickerElement>();
                    InnerRefreshView();
                }
                // Runs whenever Selection is non-null, including when the checks were left
                // untouched above.
                base.OnSelectionChangedByUser(null);
            }
        }

        /// <summary>
        /// An attribute resolves to its parent record, so two attributes of the same record give
        /// the same target, while a record or action is its own target.
        /// </summary>
        internal static IPickerElement ResolveCheckTarget(IPickerElement element) {
            return element.Value is AbstractAttribute ? element.Parent : element;
        }

    }

}
