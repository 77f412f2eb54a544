/*
 * Drives a dialog that shows the given entities as a tree and records which attributes the user
 * picks for each one. The constructor sets the view's flags and icon, wires its events and calls
 * Load last, so every handler is attached before the view loads. GetTreeData builds fresh nodes on
 * each call. On submit, the returned entity nodes are read into a dictionary keyed by name, a
 * telemetry event is sent, and CloseButtonClicked fires with true. On cancel, the dictionary is
 * emptied and it fires with false, and callers then read the result through
 * GetSelectedAttributeNamesPerEntity.
 */
using ServiceStudio.Model;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.View;

namespace ServiceStudio.Presenter
{
    public class ClientEntityFromServerPresenter : AbstractPresenter, IClientEntityFromServerPresenter
    {
        /// <summary>
        /// Raised with true once the selection has been stored and reported, and with false after a
        /// cancel has cleared it.
        /// </summary>
        public event Action<bool> CloseButtonClicked;

        /// <summary>
        /// Maps each entity name to the names of its checked attributes; filled only on submit and
        /// emptied on cancel.
        /// </summary>
        private readonly IDictionary<string, ICollection<string>> selectedAttributesPerEntity = new Dictionary<string, ICollection<string>>();

        private readonly IEnumerable<AbstractEntity> entitiesToConvert;
        // Source reported with the help topic the dialog opens.
        private const string ModuleId = "ClientEntityFromServer"; // chosen: the tree holds no value for this

        // Node kinds of the tree the view shows, sent as text.
        private enum ObjectType { Entity, EntityAttribute }

        public ClientEntityFromServerPresenter(string id, IPresenter parentPresenter, IClientEntityFromServerView view, IEnumerable<AbstractEntity> entitiesToConvert, bool isPasteOperation)
            : base(id, parentPresenter, MergeContext.None, view)
        {
            this.entitiesToConvert = entitiesToConvert;

            view.IsPasteOperation = isPasteOperation;

            // Help requests go through the top-level presenter reached from the parent, tagged
            // with ModuleId.
            view.OpenDocumentation += (helpId) =>
            {
                HelpCommands.ShowHelpTopic((ITopLevelPresenter)PresenterExtensions.Aggregator(parentPresenter), helpId, ModuleId);
            };

            view.LocalAttributesImage = ConvertIconToViewIcon();

            view.GetTreeData += () => this.GetTreeNodes();

            view.AddSelectedEntitiesAndAttributes += (selectedNodes, selectionMetrics) => this.HandleSubmitButtonClicked(selectedNodes, selectionMetrics);

            view.CloseDialog += () => this.HandleCancelButtonClicked();

            view.Load();
        }

        public IDictionary<string, ICollection<string>> GetSelectedAttributeNamesPerEntity()
        {
            // Returns null rather than an empty dictionary when nothing is stored, as after a
            // cancel. An entity submitted with no checked attributes still counts, since it gets
            // an entry with an empty list.
            return selectedAttributesPerEntity.Count() == 0 ? null : selectedAttributesPerEntity;
        }

        private TreeNode[] CreateTreeNodes()
        {
            return CreateTreeNodes(entitiesToConvert);
        }

        private TreeNode[] CreateTreeNodes(IEnumerable<AbstractEntity> entities)
        {
            var entityNodes = new List<TreeNode>();

            foreach (var entity in entities)
            {
                var attributesNode = new List<TreeNode>();
                // Entity rows are expanded, have no checkbox and act only as parents; the
                // selection is carried by their attribute children.
                TreeNode entityTreeNode = new()
                {
                    isExpanded = true,
                    isCheckboxVisible = false,
                    isCheckboxEnabled = false,
                    icon = entity.Icon.ConvertToViewIcon(),
                    isReadOnly = false,
                    isLeaf = false,
                    key = entity.Key.ToString(),
                    name = entity.Name,
                    nodeType = ObjectType.Entity.ToString()
                };

                foreach (var attribute in entity.EntityAttributes)
                {
                    // The identifier attribute is the only one built checked, and it also gets a
                    // disabled checkbox and a read-only node.
                    bool isIdentifier = entity.GetIdentifier()?.Key == attribute.Key;
                    TreeNode attributeTreeNode = new()
                    {
                        isExpanded = true,
                        isChecked = isIdentifier ? CheckBoxValue.Checked : CheckBoxValue.Unchecked,
                        isCheckboxVisible = true,
                        isCheckboxEnabled = !isIdentifier,
                        icon = attribute.Icon.ConvertToViewIcon(),
                        isReadOnly = isIdentifier,
                        isLeaf = true,
                        key = attribute.Key.ToString(),
                        name = attribute.Name,
                        nodeType = ObjectType.EntityAttribute.ToString(),
                        children = new TreeNode[] { }
                    };
                    attributesNode.Add(attributeTreeNode);
                }

                entityTreeNode.children = attributesNode.ToArray();
                entityNodes.Add(entityTreeNode);
            }

            return entityNodes.ToArray();
        }
        private ViewIcon ConvertIconToViewIcon()
        {
            return "ServiceStudio.Framework/Images/EntityAttribute.ico".ToIcon().ConvertToViewIcon();
        }

        private void HandleSubmitButtonClicked(TreeNode[] selectedNodes, ClientEntityMetricParameters selectionMetrics)
        {
            // Populates the entities and attributes in the selectedAttributesPerEntity dictionary.
            PopulateSelectedAttributesPerEntity(selectedNodes);

            // If selection is null, the selection parameter is sent as null; otherwise each
            // entry's available and selected counts are converted to int.
            SSTelemetry.SystemEvent.Create("client_entities_from_server_selected", null, new ITelemetryParameters[] {
                new TelemetryParameters {
                    { "submitted_with_all_attributes_selected", selectionMetrics.submittedWithAllAttributesSelected },
                    { "submitted_with_password_selected", selectionMetrics.submittedWithPasswordSelected },
                    { "has_all_attributes_selected_sometime", selectionMetrics.hasAllAttributesSelectedSometime },
                    { "has_password_selected_sometime", selectionMetrics.hasPasswordSelectedSometime },
                    { "selection", selectionMetrics.selection?.Select(
                        (entity) => new TelemetryParameters
                        {
                            { "name", entity.name },
                            { "attributes_available", Convert.ToInt32(entity.attributesAvailable) },
                            { "attributes_selected" , Convert.ToInt32(entity.attributesSelected) } }
                        ).ToArray()
                    }
                }
            });

            // Fired last, so listeners that read GetSelectedAttributeNamesPerEntity already see
            // the new dictionary.
            CloseButtonClicked(true);
        }

        private TreeNode[] GetTreeNodes()
        {
            return CreateTreeNodes();
        }

        private void PopulateSelectedAttributesPerEntity(TreeNode[] treeNodes)
        {
            // Cleared first so that a second submit replaces the earlier result instead of merging
            // with it.
            selectedAttributesPerEntity.Clear();

            foreach (var entity in treeNodes)
            {
                List<string> attributesNames = new();
                // Only children whose isChecked is Checked are kept, so the identifier is included
                // when the view returns it still checked.
                if (entity.children != null)
                {
                    foreach (var attr in entity.children)
                    {
                        if (attr.isChecked == CheckBoxValue.Checked)
                        {
                            attributesNames.Add(attr.name);
                        }
                    }
                }

                // Keyed by entity name, not key, so Dictionary.Add throws ArgumentException if two
                // submitted entity nodes share a name. Example: a node Customer with Id and Email
                // checked gives Customer -> [Id, Email].
                KeyValuePair<string, ICollection<string>> newPair = new(entity.name, attributesNames);

                selectedAttributesPerEntity.Add(newPair);
            }
        }

        private void HandleCancelButtonClicked()
        {
            // Emptied so that GetSelectedAttributeNamesPerEntity returns null after a cancel.
            selectedAttributesPerEntity.Clear();
            CloseButtonClicked(false);
        }
    }
}
