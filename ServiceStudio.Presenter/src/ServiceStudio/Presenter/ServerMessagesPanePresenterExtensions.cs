/*
 * Picks the MessageDefinition for a server message: with no detail but a link URI and link text,
 * it copies ExtraInfo with the link text joined into the text; otherwise it returns ExtraInfo as
 * is.
 */
using System;
using BridaNia.RuntimeCommon;
using ServiceStudio.View;

namespace ServiceStudio.Presenter
{
    public static class ServerMessagesPanePresenterExtensions
    {
        internal static MessageDefinition GetMessageDefinition(this Message<MessageDefinition> message)
        {
            // All three conditions must hold, so a message with any detail keeps its original
            // definition even when it has a link.
            if (message.Detail.IsNullOrEmpty() && message.LinkUri != null && !message.LinkText.IsNullOrEmpty())
            {
                return message.CreateDefinitionWithLinkText();
            }
            else
            {
                return message.ExtraInfo;
            }
        }

        /// <summary>
        /// Puts LinkText before or after TextUsedWithLink, joined by a resource string; any other
        /// position drops the link text.
        /// </summary>
        private static string GetTextWithLink(this Message<MessageDefinition> message) => message.LinkPosition switch
        {
            DataGridViewCellLinkPosition.LeftSide => message.LinkText + StringResources.LookupString(32794) + message.TextUsedWithLink,
            DataGridViewCellLinkPosition.RightSide => message.TextUsedWithLink + StringResources.LookupString(32794) + message.LinkText,
            _ => message.TextUsedWithLink,
        };

        private static MessageDefinition CreateDefinitionWithLinkText(this Message<MessageDefinition> message)
        {
            string extraInfo = message.ExtraInfo.ExtraInfo;
            string id = message.ExtraInfo.Id;
            string text = message.ExtraInfo.Message;

            // The fourth argument carries the joined text; every other argument comes from
            // ExtraInfo except the last, which is passed as null.
            return new MessageDefinition(id, message.ExtraInfo.Type, text, message.GetTextWithLink(), message.ExtraInfo.ModelFeature, message.ExtraInfo.Description, message.ExtraInfo.Footer, extraInfo, message.ExtraInfo.HelpRef, message.ExtraInfo.Submitable, message.ExtraInfo.Buttons, message.ExtraInfo.DefaultButton, message.ExtraInfo.CancelButton, message.ExtraInfo.RequiresLUV, null);
        }
    }
}
