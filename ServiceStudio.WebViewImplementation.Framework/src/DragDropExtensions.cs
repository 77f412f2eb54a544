/*
 * Converts the view layer's drag-and-drop event data into model and view types. This covers
 * absolute, relative and text drop positions, the drop types that the held modifier keys allow,
 * the cursor effect for a chosen drop type, and the path under which a view can load an icon.
 */
using ReactViewControl;
using ServiceStudio.Common;
using ServiceStudio.DragDrop;
using ServiceStudio.Model;
using System;
using ServiceStudio.Scope;
using ServiceStudio.Presenter;
using ServiceStudio.View;

namespace ServiceStudio.WebViewImplementation.Framework
{
    internal static class DragDropExtensions
    {
        public static View.AbsolutePosition GetAbsolutePosition(this DropTargetEventArgs args)
        {
            return new View.AbsolutePosition
            {
                X = args.location.absolutePosition.x,
                Y = args.location.absolutePosition.y
            };
        }

        public static View.RelativePosition GetRelativePosition(this DropTargetEventArgs args)
        {
            // Each view-side relative position maps to its namesake; any value outside the three
            // listed also becomes Over.
            switch (args.location.relativePosition)
            {
                case RelativePosition.Before:
                    return View.RelativePosition.Before;
                case RelativePosition.After:
                    return View.RelativePosition.After;
                case RelativePosition.Over:
                    return View.RelativePosition.Over;
                default:
                    return View.RelativePosition.Over;
            }
        }

        public static View.TextPosition GetTextPosition(this DropTargetEventArgs args)
        {            
            return new View.TextPosition{ Position = args.location.textPosition.position };
        }

        public static AllowedDropTypes GetAllowedDropTypes(this DropTargetEventArgs args)
        {
            // The combined check must come first, because either single-key test would otherwise
            // match: with both keys held the result is LinkCreateOrLinkUpdate, not CopyOrCreate.
            if (args.isPrimaryModifierKeyPressed && args.isShiftModifierKeyPressed)
                return AllowedDropTypes.LinkCreateOrLinkUpdate;

            if (args.isPrimaryModifierKeyPressed)
                return AllowedDropTypes.CopyOrCreate;

            if (args.isShiftModifierKeyPressed)
                return AllowedDropTypes.MoveOrOpen;

            // With no modifier held, every drop type is allowed.
            return AllowedDropTypes.All;
        }

        public static DropEffect GetDragDropEffects(this DropFeedback dropFeedback)
        {
            // Move, Open and Create show a move cursor, Replace, DataAction and Copy a copy
            // cursor, and the two link types a link cursor. Any other drop type throws.
            switch (dropFeedback.DropType)
            {
                case DropType.Move:
                case DropType.Open:
                case DropType.Create:
                    return DropEffect.Move;

                case DropType.Replace:
                case DropType.DataAction:
                case DropType.Copy:
                    return DropEffect.Copy;
                
                case DropType.LinkCreate:
                case DropType.LinkUpdate:
                    return DropEffect.Link;
                default:
                    throw new InvalidOperationException("Missing case in switch " + dropFeedback.DropType );
            }
        }

        /// <summary>
        /// An empty icon gives an empty string, and an icon URL is used as-is. Otherwise the path
        /// is built from the SHA-1 key of the icon bytes, the same key that BinaryStore looks
        /// content up by.
        /// </summary>
        public static string GetIconPath(this Icon icon, BinaryStore binaryStore)
        {
            if (icon.IsEmpty())
                return string.Empty;

            if (icon.URL != null)
                return icon.URL;

            return binaryStore.GetBinaryPath(icon.Binary);
        }
    }
}
