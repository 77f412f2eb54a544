/*
 * Models one command entry: its labels, icons, shortcut, optional parent grouping, layout flags,
 * action and command target. Icon, IsVisible, IsEnabled and IsChecked raise change notifications
 * through Notify, and only when their value actually changes; the other properties change
 * silently. Update copies the enabled and checked state from another item. Equality compares
 * presentation fields plus Target, and hashing uses a subset of those fields. TextMatches compares
 * a normalized form of the item text against a query.
 */
using System;
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.Model;

namespace ServiceStudio.Presenter
{
    public sealed class InteractionItem : BindableObject
    {
        /// <summary>
        /// Fixed at construction; no member changes it afterwards.
        /// </summary>
        public readonly InteractionType InteractionType;

        private bool isSeparator;
        private bool isFlat;
        private string telemetryLabel;
        private Icon icon;
        private Boolean isVisible;
        private Boolean isEnabled;
        private bool? isChecked;

        public InteractionItem(string label) : this(InteractionType.None, label) { }

        public InteractionItem(InteractionType interactionType, string label)
        {
            InteractionType = interactionType;
            // The backing field starts false, so this assignment goes through the setter and
            // raises a notification. isEnabled is set on its field directly and raises none; both
            // start out true, and Text stays null until set.
            IsVisible = true;
            isEnabled = true;
            Label = label;
        }

        public bool IsSeparator => isSeparator;

        /// <summary>
        /// This factory is the only member that sets isSeparator. ParentItemText places the
        /// separator under a parent entry.
        /// </summary>
        public static InteractionItem Separator(string parentItemText, string label)
        {
            return new InteractionItem(InteractionType.None, label) { isSeparator = true, ParentItemText = parentItemText };
        }

        public bool IsFlat
        {
            get => isFlat;
            // Unlike Icon or IsVisible, a change here raises no notification.
            set
            {
                if (isFlat != value)
                {
                    isFlat = value;
                }
            }
        }

        public Action Action
        {
            get;
            set;
        }

        public string TelemetryLabel
        {
            // Falls back to Label while unset. For example, Label "Undo" with no telemetry label
            // yields "Undo", and setting null restores that fallback.
            get => telemetryLabel ?? Label;
            set => telemetryLabel = value;
        }

        public string Label
        {
            get;
            set;
        }

        public string Text
        {
            get;
            set;
        }

        public string ToolTipOverride
        {
            get;
            set;
        }

        public Icon Icon
        {
            get => icon;
            set
            {
                if (icon != value)
                {
                    icon = value;
                    Notify(this, o => o.Icon);
                }
            }
        }

        public ShortcutKey ShortcutKey
        {
            get;
            set;
        }

        public Boolean IsVisible
        {
            get => isVisible;

            set
            {
                if (isVisible != value)
                {
                    isVisible = value;
                    Notify(this, interactionItem => interactionItem.IsVisible);
                }
            }
        }

        public Boolean IsEnabled
        {
            get => isEnabled;

            set
            {
                if (isEnabled != value)
                {
                    isEnabled = value;
                    Notify(this, interactionItem => interactionItem.IsEnabled);
                }
            }
        }

        /// <summary>
        /// A tri-state value: null is distinct from false, and moving between null and false raises
        /// a notification.
        /// </summary>
        public bool? IsChecked
        {
            get => isChecked;

            set
            {
                if (isChecked != value)
                {
                    isChecked = value;
                    Notify(this, interactionItem => interactionItem.IsChecked);
                }
            }
        }

        public ICommandTarget Target
        {
            get;
            set;
        }

        /// <summary>
        /// Only the enabled and checked state are copied. They go through the setters, so a
        /// notification fires only for values that differ. Visibility, icons and text are left
        /// untouched.
        /// </summary>
        public void Update(InteractionItem other)
        {
            IsEnabled = other.IsEnabled;
            IsChecked = other.IsChecked;
        }

        public bool IsRightAligned
        {
            get;
            set;
        }

        public bool AlwaysShowBothTextAndIcon
        {
            get;
            set;
        }

        public bool IsBold
        {
            get;
            set;
        }

        public InteractionItemOrder Order
        {
            get;
            set;
        }

        public string ParentItemText
        {
            get;
            set;
        }

        public Icon ParentItemIcon
        {
            get;
            set;
        }

        public ShortcutKey ParentItemShortcutKey
        {
            get;
            set;
        }

        public bool IsDefaultInsideParent
        {
            get;
            set;
        }

        public bool ParentItemIsComboBox
        {
            get;
            set;
        }

        public bool HasCustomCommand
        {
            get;
            set;
        }

        public bool OnlyShowIconInToolbar
        {
            get;
            set;
        }

        public bool AllowsRepeatedInvocation
        {
            get;
            set;
        }

        /// <summary>
        /// True when either a parent text or a parent icon is set.
        /// </summary>
        public bool HasParent => !ParentItemText.IsEmpty() || !ParentItemIcon.IsEmpty();

        /// <summary>
        /// Separators print as "&lt;Separator&gt;". An item with ParentItemText "Edit" and Text
        /// "Undo" prints "Edit\Undo".
        /// </summary>
        public override string ToString()
        {
            if (IsSeparator)
            {
                return "<Separator>";
            }

            if (!ParentItemText.IsEmpty())
            {
                return ParentItemText + "\\" + Text;
            }

            return Text;
        }

        public bool AllowToBubbleUpWhenDisabledOnKeyPress
        {
            get;
            set;
        }

        public override int GetHashCode()
        {
            // Every field hashed here is also compared in EqualsExceptForTarget, so equal items
            // hash alike. These properties are settable, so changing one after the item is stored
            // in a hashed collection changes its hash.
            return ObjectUtils.GetHashCodeBasedOnParts(Text, ParentItemText, Icon, ParentItemIcon, ShortcutKey, ParentItemShortcutKey,
                                                       IsRightAligned, AlwaysShowBothTextAndIcon, IsDefaultInsideParent, ParentItemIsComboBox, IsSeparator,
                                                       IsBold);
        }

        /// <summary>
        /// Requires every field checked by EqualsExceptForTarget to match, plus Target to match
        /// under object.Equals.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as InteractionItem;

            return other != null
                   && this.EqualsExceptForTarget(other)
                   && object.Equals(Target, other.Target);
        }

        public bool EqualsExceptForTarget(InteractionItem other)
        {
            // Label, Action, TelemetryLabel, Order, IsFlat, OnlyShowIconInToolbar, the icons for
            // mouse-over, pressed and animation states, and the visible, enabled and checked state
            // are not compared. Two items that differ only in those are therefore equal.
            return other != null
                   && object.Equals(InteractionType, other.InteractionType)
                   && object.Equals(Text, other.Text)
                   && object.Equals(ToolTipOverride, other.ToolTipOverride)
                   && object.Equals(ParentItemText, other.ParentItemText)
                   && object.Equals(Icon, other.Icon)
                   && object.Equals(ParentItemIcon, other.ParentItemIcon)
                   && object.Equals(ShortcutKey, other.ShortcutKey)
                   && object.Equals(ParentItemShortcutKey, other.ParentItemShortcutKey)
                   && object.Equals(IsRightAligned, other.IsRightAligned)
                   && object.Equals(AlwaysShowBothTextAndIcon, other.AlwaysShowBothTextAndIcon)
                   && object.Equals(IsDefaultInsideParent, other.IsDefaultInsideParent)
                   && object.Equals(ParentItemIsComboBox, other.ParentItemIsComboBox)
                   && object.Equals(IsSeparator, other.IsSeparator)
                   && object.Equals(IsBold, other.IsBold)
                   && object.Equals(IsDefaultInsideParent, other.IsDefaultInsideParent)
                   && object.Equals(AllowsRepeatedInvocation, other.AllowsRepeatedInvocation);
        }

        public Icon MouseOverIcon
        {
            get; set;
        }

        public Icon PressedIcon
        {
            get; set;
        }

        public Icon AnimationIcon
        {
            get; set;
        }

        public bool HasAnimation
        {
            get { return !AnimationIcon.IsEmpty(); }
        }

        public static bool TextMatches(string interactionItemText, string text)
        {
            // Null item text is treated as empty. Double underscores collapse to one, and trailing
            // dots and surrounding whitespace are trimmed. The query is only trimmed, then
            // compared case-insensitively; for example, the query "open..." becomes "open" and
            // matches item text "Open". A null query throws NullReferenceException.
            var interactionText = (interactionItemText ?? string.Empty).WithoutAccelerators().Replace("__", "_").TrimEnd('.').Trim();
            var match = text.TrimEnd('.').Trim();
            return interactionText.EqualsIgnoreCase(match);
        }

        public bool TextMatches(string text)
        {
            return TextMatches(this.Text, text);
        }
    }
}
