/*
 * Renames a web reference's structures and its referred static entities when the user enters a new
 * structure-name prefix from the context menu. The command prompts for the prefix and normalizes
 * it. It then renames each item in a slow operation and finally stores the prefix on the
 * reference. The stored old prefix drives the renaming, so it must stay unchanged until every item
 * is renamed.
 */
using System.Linq;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.Commands;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Commands
{
    public static class WebReferenceCommands
    {
        [CommandAttribute(InteractionType.ContextMenu, "Change Prefix of Structures Names...")]
        public sealed class ChangePrefix : AutoRegistryCommand<ChangePrefix, WebReference>
        {
            protected override string GetDisplayName(WebReference target, IPresenter targetPresenter)
            {
                // With no prefix set yet, the menu entry offers to add one rather than change it.
                if (StringUtils.IsEmpty(target.Prefix))
                    return "Add Prefix of Structures Names...";
                else
                    return base.GetDisplayName(target, targetPresenter);
            }

            protected override CommandResult InnerExecute(WebReference target, IPresenter targetPresenter)
            {
                WebReference cn = target;

                // The prompt title is the display name without its trailing dots, and the current
                // prefix is the default input.
                string prefix = AbstractPromptInputProvider.Instance.PromptInput(GetDisplayName(cn, targetPresenter).TrimEnd(['.']),
                    "Structures with prefix '" + cn.Name + "' will have their name changed according to the input below.",
                    cn.Prefix, targetPresenter.Aggregator(), delegate() { HelpCommands.ShowHelpTopic((ITopLevelPresenter)targetPresenter.Aggregator(), cn.HelpId, RendererConstants.LastLinkFollowed); }, null, null);
                // A null result skips all renaming and leaves the prefix as it was.
                if (prefix != null)
                {
                    prefix = StringUtils.FixName(prefix, false);
                    Runtime.Instance.DoSlowOperation((IBaseTopLevelPresenter)targetPresenter.Aggregator, delegate()
                    {
                        cn.GetAllChildrenOfType<WebReferenceStructure>().Cast<IObjectWithWritableName>().Concat(cn.GetReferedStaticEntities().Cast<IObjectWithWritableName>()).
                            Apply(delegate(IObjectWithWritableName item)
                            {
                                // Names carrying the old prefix have it replaced, so "WsOrder"
                                // with old prefix "Ws" and new prefix "Api" becomes "ApiOrder".
                                // Other names just get the new prefix in front.
                                if (cn.Prefix != null && item.AsAbstractObject.Name.StartsWith(cn.Prefix))
                                {
                                    item.SetName(prefix + StringUtils.LeftCut(item.AsAbstractObject.Name, cn.Prefix.Length));
                                }
                                else
                                {
                                    item.SetName(prefix + item.AsAbstractObject.Name);
                                }
                            });
                    });
                    // This is set only after the loop, because the loop compares names against the
                    // old value in cn.Prefix, and cn is this same object.
                    target.Prefix = prefix;
                }
                return null;
            }
        }
    }
}
