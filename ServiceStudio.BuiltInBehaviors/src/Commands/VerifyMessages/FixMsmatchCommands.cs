/*
 * Two verify-message fixes that copy values carried by a mismatch message onto the flagged node.
 * One sets a query's maximum records; the other sets a For Each's start index and maximum. Each
 * then selects the affected property.
 */
using System;
using System.Linq;
using ServiceStudio.Model;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter;
using ServiceStudio.Verify;

namespace ServiceStudio.Commands.VerifyMessages
{
    public static class FixMsmatchCommands
    {
        [Command(InteractionType.VerifyMessageContextMenu, "Change Max. Records")]
        public sealed class FixMaxRecordsMismatch : VerifyMessageCommand<FixMaxRecordsMismatch, AbstractQuery>
        {
            protected override VerifyMessageId VerifyMessageId
            {
                get
                {
                    return VerifyMessageId.MaxRecordsMismatch;
                }
            }

            /// <summary>
            /// parameters[1] is written as the new max-records value, passed as a string;
            /// parameters[0] is not read. The selection keeps the property the message was raised
            /// on.
            /// </summary>
            protected override CommandResult InnerExecute(AbstractQuery obj, PropertyDescriptor prop, string[] parameters)
            {
                obj.SetMaxRecords(parameters[1]);
                return CommandResult.Select(obj, prop);
            }
        }

        [Command(InteractionType.VerifyMessageContextMenu, "Change Start Index and Maximum Iterations")]
        public sealed class FixForEachMismatch : VerifyMessageCommand<FixForEachMismatch, ForEach>
        {
            protected override VerifyMessageId VerifyMessageId
            {
                get
                {
                    return VerifyMessageId.ForEachMismatch;
                }
            }

            /// <summary>
            /// parameters[0] becomes the start index and parameters[1] the maximum. The result
            /// selects the Maximum property whichever property the message was on.
            /// </summary>
            protected override CommandResult InnerExecute(ForEach obj, PropertyDescriptor prop, string[] parameters)
            {
                obj.SetStartIndex(parameters[0]);
                obj.SetMaximum(parameters[1]);
                return CommandResult.Select(obj, ForEach.MaximumPropertyDescriptor);
            }
        }
    }
}
