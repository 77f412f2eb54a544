/*
 * Members a tab must provide: a callback when a window opens, moves or resizes, a dialog method
 * with a nullable result, window ownership registration, and access to its owner window and
 * overlay canvas.
 */
using Avalon.Windows.Shell;
using BridaNia.RuntimeCommon;
using System.Windows;
using System.Windows.Controls;

namespace ServiceStudio.WPFExtensions
{
    public interface IAggregatorTab
    {
        void OnWindowOpenedOrPositionChangedOrResized(bool moved);

        bool? FakeShowDialog(Window window);

        void RegisterAsOwnerOf(Window window);

        MainWindow OwnerWindow { get; }
        Canvas OverlayCanvas { get; }
        bool FakeModalWindowVisible { get; }

        Window GetTopMostFakeModalDialog();
    }
}
