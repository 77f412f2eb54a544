/*
 * Offers fixes from the verify-message context menu when an input widget and the attribute bound
 * to its variable disagree on max length or on mandatory. Each mismatch gets a pair of fixes:
 * change the widget to match the attribute, or change the attribute to match the widget. The
 * attribute-side fixes and FixInputMaxLength all find the attribute with the same lookup: the
 * owner of the variable's single scope entry, cast to AbstractAttribute. The attribute-side fixes
 * do not apply when that attribute is read-only. ComboBox has its own mandatory pair, typed on
 * ComboBox rather than AbstractInput.
 */
using BridaNia.RuntimeCommon;
using System;
using System.Collections.Generic;
using ServiceStudio.Model;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Scope;
using ServiceStudio.Verify;
using ServiceStudio.Presenter;

namespace ServiceStudio.Commands.VerifyMessages
{
    public static class InputWidgetCommands
    {
        /// <summary>
        /// Answers both max-length mismatch messages, for the plain input and the password input,
        /// by copying the attribute's Length into the widget's max length.
        /// </summary>
        [Command(InteractionType.VerifyMessageContextMenu)]
        public sealed class FixInputMaxLength : VerifyMessageCommand<FixInputMaxLength, AbstractInput>
        {
            protected override IEnumerable<VerifyMessageId> VerifyMessageIds
            {
                get
                {
                    yield return VerifyMessageId.InputMaxLengthMismatch_Input;
                    yield return VerifyMessageId.InputMaxLengthMismatch_InputPass;
                }
            }

            /// <summary>
            /// Resolves the variable to its single scope entry and casts that entry's owner to
            /// AbstractAttribute. The cast throws InvalidCastException if the owner is some other
            /// kind of object. The same helper appears in each attribute-based command below.
            /// </summary>
            private AbstractAttribute GetAttribute(AbstractInput input)
            {
                return (AbstractAttribute)input.Variable.TryGetSingleVariableScopeEntry().AndCheckNotNull().OwnerObject;
            }

            protected override CommandResult InnerExecute(AbstractInput input)
            {
                // Length is read through AsIntegerLiteral().Value. For example, an attribute
                // Length of 50 sets the widget's max length to 50, and the widget's max-length
                // property is then selected.
                input.SetMaxLength(GetAttribute(input).Length.AsIntegerLiteral().Value);
                return CommandResult.Select(input, input.GetMaxLengthPropertyDescriptor());
            }

            protected override string GetDisplayName(AbstractInput input)
            {
                // Computes the same number as InnerExecute, so the label shows the exact value the
                // fix will apply, e.g. "Set <widget> Max. Length to 50".
                return String.Concat("Set ", input.DisplayNameForCommand(), " Max. Length to ", GetAttribute(input).Length.AsIntegerLiteral().Value.ToString());
            }

            protected override Icon GetIcon(AbstractInput input)
            {
                return input.Icon;
            }
        }

        /// <summary>
        /// Reverse fix for the same two messages. With a widget max length of 100 and an attribute
        /// Length of 50, this offers "Set &lt;attribute&gt; Length to 100", while FixInputMaxLength
        /// offers 50.
        /// </summary>
        [Command(InteractionType.VerifyMessageContextMenu)]
        public sealed class FixAttributeMaxLength : VerifyMessageCommand<FixAttributeMaxLength, AbstractInput>
        {
            protected override IEnumerable<VerifyMessageId> VerifyMessageIds
            {
                get
                {
                    yield return VerifyMessageId.InputMaxLengthMismatch_Input;
                    yield return VerifyMessageId.InputMaxLengthMismatch_InputPass;
                }
            }

            private AbstractAttribute GetAttribute(AbstractInput input)
            {
                return (AbstractAttribute)input.Variable.TryGetSingleVariableScopeEntry().AndCheckNotNull().OwnerObject;
            }

            /// <summary>
            /// A read-only attribute gets no offer of this fix, but the widget-side fix stays
            /// available.
            /// </summary>
            protected override bool InnerAppliesTo(AbstractInput input)
            {
                return !GetAttribute(input).IsReadOnly;
            }

            protected override CommandResult InnerExecute(AbstractInput input)
            {
                var attribute = GetAttribute(input);
                // SetLength takes text, so the widget's numeric max length is passed in string
                // form, e.g. 100 becomes "100".
                attribute.SetLength(input.GetMaxLength().Value.ToString());
                return CommandResult.Select(attribute, AbstractAttribute.LengthPropertyDescriptor);
            }

            protected override string GetDisplayName(AbstractInput input)
            {
                return String.Concat("Set ", GetAttribute(input).DisplayNameForCommand(), " Length to ", input.GetMaxLength().Value.ToString());
            }

            protected override Icon GetIcon(AbstractInput input)
            {
                return GetAttribute(input).Icon;
            }
        }

        /// <summary>
        /// Resolves the mandatory mismatch on the widget side by making the widget mandatory. It
        /// has no read-only check because only the widget changes.
        /// </summary>
        [Command(InteractionType.VerifyMessageContextMenu)]
        public sealed class FixInputMandatory : VerifyMessageCommand<FixInputMandatory, AbstractInput>
        {
            protected override VerifyMessageId VerifyMessageId
            {
                get { return VerifyMessageId.InputMandatoryMismatch; }
            }

            protected override CommandResult InnerExecute(AbstractInput input)
            {
                // SetMandatory takes its value as text, so the literal "True" is passed rather
                // than a bool.
                input.SetMandatory("True");
                return CommandResult.Select(input, AbstractInput.MandatoryPropertyDescriptor);
            }

            protected override string GetDisplayName(AbstractInput input)
            {
                return String.Concat("Set ", input.DisplayNameForCommand(), " as mandatory");
            }

            protected override Icon GetIcon(AbstractInput input)
            {
                return input.Icon;
            }
        }

        /// <summary>
        /// ComboBox counterpart of FixInputMandatory. It selects ComboBox's own Mandatory property
        /// descriptor.
        /// </summary>
        [Command(InteractionType.VerifyMessageContextMenu)]
        public sealed class FixInputMandatoryComboBox : VerifyMessageCommand<FixInputMandatoryComboBox, ComboBox>
        {
            protected override VerifyMessageId VerifyMessageId
            {
                get { return VerifyMessageId.InputMandatoryMismatch; }
            }

            protected override CommandResult InnerExecute(ComboBox comboBox)
            {
                comboBox.SetMandatory("True");
                return CommandResult.Select(comboBox, ComboBox.MandatoryPropertyDescriptor);
            }

            protected override string GetDisplayName(ComboBox comboBox)
            {
                return String.Concat("Set ", comboBox.DisplayNameForCommand(), " as mandatory");
            }

            protected override Icon GetIcon(ComboBox comboBox)
            {
                return comboBox.Icon;
            }
        }

        /// <summary>
        /// Resolves the same mismatch on the attribute side by clearing IsMandatory. The user is
        /// therefore offered both directions: make the widget mandatory, or make the attribute
        /// non-mandatory.
        /// </summary>
        [Command(InteractionType.VerifyMessageContextMenu)]
        public sealed class FixAttributeMandatory : VerifyMessageCommand<FixAttributeMandatory, AbstractInput>
        {
            protected override VerifyMessageId VerifyMessageId
            {
                get { return VerifyMessageId.InputMandatoryMismatch; }
            }

            private AbstractAttribute GetAttribute(AbstractInput input)
            {
                return (AbstractAttribute)input.Variable.TryGetSingleVariableScopeEntry().AndCheckNotNull().OwnerObject;
            }

            protected override bool InnerAppliesTo(AbstractInput input)
            {
                return !GetAttribute(input).IsReadOnly;
            }

            protected override CommandResult InnerExecute(AbstractInput input)
            {
                var attribute = GetAttribute(input);
                attribute.IsMandatory = false;
                return CommandResult.Select(attribute, AbstractAttribute.IsMandatoryPropertyDescriptor);
            }

            protected override string GetDisplayName(AbstractInput input)
            {
                return String.Concat("Set ", GetAttribute(input).DisplayNameForCommand(), " as non-mandatory");
            }

            protected override Icon GetIcon(AbstractInput input)
            {
                return GetAttribute(input).Icon;
            }
        }

        /// <summary>
        /// ComboBox counterpart of FixAttributeMandatory, with the same attribute lookup and
        /// read-only check.
        /// </summary>
        [Command(InteractionType.VerifyMessageContextMenu)]
        public sealed class FixAttributeMandatoryComboBox : VerifyMessageCommand<FixAttributeMandatoryComboBox, ComboBox>
        {
            protected override VerifyMessageId VerifyMessageId
            {
                get { return VerifyMessageId.InputMandatoryMismatch; }
            }

            private AbstractAttribute GetAttribute(ComboBox comboBox)
            {
                return (AbstractAttribute)comboBox.Variable.TryGetSingleVariableScopeEntry().AndCheckNotNull().OwnerObject;
            }

            protected override bool InnerAppliesTo(ComboBox comboBox)
            {
                return !GetAttribute(comboBox).IsReadOnly;
            }

            protected override CommandResult InnerExecute(ComboBox comboBox)
            {
                var attribute = GetAttribute(comboBox);
                attribute.IsMandatory = false;
                return CommandResult.Select(attribute, AbstractAttribute.IsMandatoryPropertyDescriptor);
            }

            protected override string GetDisplayName(ComboBox comboBox)
            {
                return String.Concat("Set ", GetAttribute(comboBox).DisplayNameForCommand(), " as non-mandatory");
            }

            protected override Icon GetIcon(ComboBox comboBox)
            {
                return GetAttribute(comboBox).Icon;
            }
        }
    }
}
