/*
 * Abstract window base, derived from CustomWindow, that makes subclasses report the selected
 * aggregator tab, the tab owning a given window, and whether the window is currently being moved.
 */
using System.Windows;

namespace ServiceStudio.WPFExtensions
{
	/* ----------------------------------------------------------------

	  MainWindow.cs - Custom Window Things
	   
	  -- Defines:
	  - MainWindow: MainWindow Abstract Helper

	  --------------------------------------------------------------- */

	public abstract class MainWindow : CustomWindow
    {
        public abstract IAggregatorTab GetOwner(Window window);
        public abstract IAggregatorTab SelectedTab { get; }
        public abstract bool IsMoving { get; }
    }

}
