/*
 * Wraps a script-side right pane in a .NET control that forwards two event subscriptions and one
 * command to a RightPaneViewModule, and exposes that module's tree aggregator and properties panel
 * child modules.
 */
using ReactViewControl;
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation {
public class RightPaneView:ExtendedReactView, IRightPaneViewModule {

public IRightPaneView View {
  get {
    return view ?? (view = new RightPaneViewAdapter(this));
  }
}

private IRightPaneView view;

public RightPaneView():base(new RightPaneViewModule()) {}

/// <summary>
/// Typed view of the base module; the cast holds because the constructor supplies a
/// RightPaneViewModule.
/// </summary>
protected new RightPaneViewModule MainModule
{
  get
  {
    return (RightPaneViewModule)base.MainModule;
  }
}



public event RightPaneViewGetPanesHeightEventHandler GetPanesHeight {
  add {
    MainModule.GetPanesHeight+=value;
  }
  remove {
    MainModule.GetPanesHeight-=value;
  }
}
public event RightPaneViewPanesHeightChangedEventHandler PanesHeightChanged {
  add {
    MainModule.PanesHeightChanged+=value;
  }
  remove {
    MainModule.PanesHeightChanged-=value;
  }
}

public  void RefreshPanesHeight() {
  MainModule.RefreshPanesHeight();
}


public ITreeAggregatorViewModule TreeAggregator {
  get {
    return MainModule.TreeAggregator;
  }
}
public IPropertiesPanelViewModule PropertiesPanel {
  get {
    return MainModule.PropertiesPanel;
  }
}
}
}
