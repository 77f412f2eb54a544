/*
 * Runs Avalonia headless and checks where a guided-tour step puts its pointer window and dialog.
 * ShowStep opens an 800x600 owner at the origin and a dialog with 200x100 content, so the expected
 * positions follow from known sizes. The pointer window is found among the owner's owned windows.
 * The tests check placement after setup, after the target moves and after the dialog closes.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.VisualTree;
using BridaNia.GuidedTour.Framework;
using BridaNia.GuidedTour.ViewImplementation;
using BridaNia.GuidedTour.ViewImplementation.DialogWindow;
using BridaNia.GuidedTour.ViewImplementation.Pointers;

[assembly: AvaloniaTestApplication(typeof(BridaNia.GuidedTour.ViewImplementation.Tests.TestApp))]

namespace BridaNia.GuidedTour.ViewImplementation.Tests;

public class TestApp : Application
{
    /// <summary>
    /// The headless test runner builds the application through this static method, which the
    /// assembly attribute points at.
    /// </summary>
    public static AppBuilder BuildAvaloniaApp() =>
        AppBuilder.Configure<TestApp>().UseHeadless(new AvaloniaHeadlessPlatformOptions());
}

public class GuidedTourDialogTests
{
    private static (Window owner, BaseGuidedTourDialogWindow dialog) ShowStep(GuidedTourPointer.GuidedTourPointerType type)
    {
        // With the owner at (0, 0), the expected pixel positions below need no offset.
        var owner = new Window { Width = 800, Height = 600, Position = new PixelPoint(0, 0) };
        owner.Show();
        // Fixed content gives the dialog a known size; its measured Bounds are read in the
        // asserts.
        var dialog = new BaseGuidedTourDialogWindow(owner, type) { Content = new Border { Width = 200, Height = 100 } };
        dialog.ShowWindow();
        return (owner, dialog);
    }

    [AvaloniaFact]
    public void CoachMarkStepPutsItsPointerUnderTheTargetAndHangsTheDialogBelowIt()
    {
        var (owner, dialog) = ShowStep(GuidedTourPointer.GuidedTourPointerType.CoachMarkDialogPointer);
        // CenterBottom is the point the coach-mark pointer aims at; IsInitialized is set so the
        // target counts as placed.
        var target = new GuidedTourPointerTarget { IsInitialized = true, CenterBottom = new PixelPoint(300, 200) };

        dialog.SetDialogAndPointerPosition(new GuidedTourPointer
        {
            PointerType = GuidedTourPointer.GuidedTourPointerType.CoachMarkDialogPointer,
            PointerPosition = GuidedTourPointer.GuidedTourPointerPosition.Bottom,
            PointerPositionLeftOffset = 5
        }, target);
        // The pointer window shows only after the positions are set.
        dialog.ShowActivePointer();

        var pointerWindow = Assert.Single(owner.OwnedWindows.OfType<PointerWindow>());
        Assert.True(pointerWindow.IsVisible);
        // Target point (305, 200), less half the 100x100 pointer window, then half the 24px
        // outer circle down, towards the dialog.
        Assert.Equal(new PixelPoint(255, 162), pointerWindow.Position);
        // The dialog hangs below the pointer, centred on it (Bottom = half its width).
        Assert.Equal(new PixelPoint(305 - (int)(dialog.Bounds.Width * 0.5), 200 + 32), dialog.Position);

        // A move of the target re-runs the placement.
        target.CenterBottom = new PixelPoint(400, 250);
        target.NotifyIfSomethingChanged(false);
        // Traced: (400 + 5 − 50, 250 − 50 + 12) = (355, 212); the notify call moves the pointer
        // without another SetDialogAndPointerPosition.
        Assert.Equal(new PixelPoint(355, 212), pointerWindow.Position);

        // Closing the dialog closes its pointer window and resets the active pointer.
        dialog.Close();
        Assert.False(pointerWindow.IsVisible);
        // Closing resets ActivePointer to the None type.
        Assert.Equal(GuidedTourPointer.GuidedTourPointerType.None, dialog.ActivePointer.PointerType);
    }

    [AvaloniaFact]
    public void FloatingArrowStepShowsTheArrowImageAndLeavesTheDialogAtItsCornerPlace()
    {
        var (owner, dialog) = ShowStep(GuidedTourPointer.GuidedTourPointerType.ArrowFloatingPointer);
        dialog.SetDialogAndPointerPosition(new GuidedTourPointer
        {
            PointerType = GuidedTourPointer.GuidedTourPointerType.ArrowFloatingPointer,
            PointerPosition = GuidedTourPointer.GuidedTourPointerPosition.Right
        }, new GuidedTourPointerTarget { IsInitialized = true, CenterRight = new PixelPoint(400, 300) });
        // The corner placement is set after the pointer, and the dialog still ends at the corner
        // rather than beside the arrow.
        dialog.SetDialogStartupLocation(GuidedTourDialogPosition.TopRight);
        dialog.ShowActivePointer();

        var pointerWindow = Assert.Single(owner.OwnedWindows.OfType<PointerWindow>());
        // The arrow window sits at the target point less 29 and 30 pixels: (371, 270).
        Assert.Equal(new PixelPoint(400 - 29, 300 - 30), pointerWindow.Position);
        // Single() makes the test fail unless the pointer window has exactly one Image.
        var image = pointerWindow.GetVisualDescendants().OfType<Image>().Single();
        Assert.NotNull(image.Source);
        // x is the owner width less a 24 px margin and the dialog width; y is the same 24 px
        // margin from the top.
        Assert.Equal(new PixelPoint(800 - 24 - (int)dialog.Bounds.Width, 24), dialog.Position);
    }
}
