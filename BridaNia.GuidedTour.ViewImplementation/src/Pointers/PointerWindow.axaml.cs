/*
 * A small window that hosts one pointer control, chosen from the guided tour pointer type. The
 * constructor loads the XAML, sizes the window and sets the pointer as Content. SetPointerPosition
 * then centers the window on a screen point and lets the pointer adjust that position by offset
 * and orientation before assigning Position.
 */
using System;
using System.ComponentModel;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Avalonia.Styling;
using static BridaNia.GuidedTour.Framework.GuidedTourPointer;
using BridaNia.GuidedTour.ViewImplementation.Pointers.Arrow;
using BridaNia.GuidedTour.ViewImplementation.Pointers.CoachMark;

namespace BridaNia.GuidedTour.ViewImplementation.Pointers
{
    public class PointerWindow : Window
    {
        /// <summary>
        /// This is the direction in which PointerSetup shifts the centered position; None leaves it
        /// as is.
        /// </summary>
        public enum OffsetKind
        {
            None, // Default
            XPositive,
            XNegative,
            YPositive,
            YNegative
        }

        /// <summary>
        /// Orientation only affects arrow pointers, which reject None.
        /// </summary>
        public enum PointerOrientation
        {
            None, // Default
            Up,
            Down,
            Left,
            Right
        }

        /// <summary>
        /// Assigned once in the constructor and also used as the window Content.
        /// </summary>
        private readonly IGuidedTourPointer pointer;
    
        /// <summary>
        /// The pointer type fixes the window size. Arrows are capped at 58x60 so the window cannot
        /// grow past the image. Both coach-mark types share one control, and any unlisted type
        /// throws.
        /// </summary>
        public PointerWindow(GuidedTourPointerType guidedTourPointerType = GuidedTourPointerType.ArrowFloatingPointer)
        {
            InitializeComponent();
        
            switch (guidedTourPointerType)
            {
                case GuidedTourPointerType.ArrowFloatingPointer:
                case GuidedTourPointerType.ArrowPointerWithDialogAttached:
                    Height = 60;
                    Width = 58;
                    MaxHeight = 60;
                    MaxWidth = 58;
                    pointer = new ArrowPointer();
                    break;
                case GuidedTourPointerType.CoachMarkDialogPointer:
                case GuidedTourPointerType.CoachMarkFloatingPointer:
                    pointer = new CoachMarkPointer();
                    // Coach marks get a 100x100 window with no maximum size.
                    Height = 100;
                    Width = 100;
                    break;
                default:
                    throw new InvalidEnumArgumentException($"The Guided Tour Pointer Type should not be: {guidedTourPointerType}");
            }
        
            Content = pointer;
        } 

        public PointerWindow() : this(GuidedTourPointerType.ArrowFloatingPointer)
        {
        }

        private void InitializeComponent()
        {
            AvaloniaXamlLoader.Load(this);
        }
    
        public void SetPointerPosition(int x, int y, OffsetKind offset = OffsetKind.None, PointerOrientation pointerOrientation = PointerOrientation.None)
        {
            // Subtracting half the window size gives the top-left corner: for a 58x60 arrow window
            // at (200, 300) this is (171, 270), truncated to int before PointerSetup.
            var cursorXOffset = x - Width / 2;
            var cursorYOffset = y - Height / 2; 
        
            Position = pointer.PointerSetup((int)cursorXOffset, (int)cursorYOffset, offset, pointerOrientation);
        }
    }
}
