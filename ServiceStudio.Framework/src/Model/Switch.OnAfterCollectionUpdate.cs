/*
 * Keeps a Switch node's conditions in step with its condition links, which live in a separate
 * collection, by reacting after its links collection changes. When a child is created, the first
 * condition link that no condition points to gets a new SwitchCondition for this Switch, set to
 * that link. When a child is deleted, the first condition with neither a link nor a value is
 * deleted. Each update handles at most one item.
 */
using System.Linq;

using BridaNia.RuntimeCommon;
using BridaNia.Internal.Db;
using BridaNia.Model;
using BridaNia.MetaModel;
using BridaNia.ObjectKeys;
using BridaNia.Model.Logic;
using BridaNia.Model.Logic.Nodes;
using BridaNia.Model.Enumerations;


using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Model.API;
using ServiceStudio.Model.Interfaces;



namespace ServiceStudio.Model
{
    public static partial class Nodes
    {

        #region V1Nodes

        public sealed partial class Switch
        {

            #region Overrides

            /// <summary>
            /// This "syncs" the links with the conditions since these are not the same collection.
            /// </summary>
            protected override void OnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason) 
            {
                // The base handling runs first, before the conditions are adjusted.
                base.OnAfterCollectionUpdate(collection, reason);

                if (collection == AbstractNode.LinksCollectionMetadata)
                {
                    if (reason == UpdateReason.ChildCreated)
                    {
                        // Each condition link is checked against every condition's Link until one
                        // is found that no condition references.
                        foreach (Links.Condition conditionLink in this.Links.OfType<Links.Condition>())
                            if (!Conditions.Any(c => c.Link == conditionLink))
                            {
                                SwitchCondition defaultCondition = new SwitchCondition(this);
                                defaultCondition.Link = conditionLink;
                                // The break limits the work to one new condition per creation
                                // event.
                                break;
                            }
                    }
                    else if (reason == UpdateReason.ChildDeleted)
                        foreach (SwitchCondition condition in Conditions)
                            if (condition.Link == null && condition.Value == null)
                            {
                                // Only the first condition with both Link and Value null is
                                // removed on each deletion event.
                                condition.Delete();
                                break;
                            }
                }

            }
            #endregion
        }
        #endregion V1Nodes

    }
}
