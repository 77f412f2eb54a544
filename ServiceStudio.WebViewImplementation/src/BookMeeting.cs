/*
 * Connects the meeting-booking script view to .NET using one BookMeetingUseCase value and no
 * script callbacks. BookMeetingView is a control built around a BookMeetingViewModule it creates
 * itself, and it forwards UseCase to that module. BookMeetingViewAdapter offers IBookMeetingView
 * over either of them. The view and the module each cache their own adapter, created the first
 * time their View is read.
 */
using System.Collections.Generic;
using ReactViewControl;
using ServiceStudio.PluginAPI;
using ServiceStudio.WebViewImplementation.Framework;
using ServiceStudio.View;

namespace ServiceStudio.WebViewImplementation
{
  public class BookMeetingView : ExtendedReactView, IBookMeetingViewModule
  {

    IBookMeetingView view;
    /// <summary>
    /// Builds an adapter around this view on first read and caches it. This adapter is a different
    /// object from the one the module's own View returns.
    /// </summary>
    public IBookMeetingView View { get { return view != null ? view : view = new BookMeetingViewAdapter(this); } }

    public BookMeetingView() : base(new BookMeetingViewModule()) {}

    /// <summary>
    /// Casts the base MainModule back to the BookMeetingViewModule passed in the constructor.
    /// </summary>
    protected BookMeetingViewModule MainModule { get { return (BookMeetingViewModule)base.MainModule; } }


    /// <summary>
    /// Reads and stores the value on the main module, so the view and its module always agree on
    /// UseCase.
    /// </summary>
    public BookMeetingUseCase UseCase { get { return MainModule.UseCase; } set { MainModule.UseCase = value; } }

  }

  /// <summary>
  /// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
  /// </summary>
  public interface IBookMeetingViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.IBookMeetingViewModule
  {
  }

  public class BookMeetingViewModule : ReactViewControl.ViewModuleContainer, ServiceStudio.View.IBookMeetingViewModule, IBookMeetingViewModuleReact
  {

    IBookMeetingView view;
    public virtual IBookMeetingView View { get { return GetViewAdapter(""); } }
    /// <summary>
    /// The first call fixes the view name. Later calls return the cached adapter whatever name they
    /// pass.
    /// </summary>
    internal IBookMeetingView GetViewAdapter(string viewName) {
      if (view == null)
        view = new BookMeetingViewAdapter((IBookMeetingViewModuleReact)this, viewName);
      return view;
    }

    public BookMeetingUseCase UseCase { get; set; }

    protected override string MainJsSource { get { return "/ServiceStudio.WebViewImplementation/Generated/BookMeeting.view.js"; } }
    protected override string NativeObjectName { get { return "BookMeetingView"; } }
    protected override string ModuleName { get { return "BookMeeting.view"; } }
    protected override object CreateNativeObject() { return new Properties(this); }
    /// <summary>
    /// useCase is the only value passed to the script. No Events list is overridden here and
    /// IProperties is empty, so this module's native object has no callbacks.
    /// </summary>
    protected override KeyValuePair<string, object>[] PropertiesValues { get { return new KeyValuePair<string, object>[] {new KeyValuePair<string, object>("useCase", UseCase)}; } }

    private class Properties: IProperties
    {
      protected BookMeetingViewModule Owner { get; }
      public Properties(BookMeetingViewModule owner) { Owner = owner; }

    }

    internal interface IProperties
    {
    }

  }

  class BookMeetingViewDialogConfiguration : DialogConfiguration
  {

    public BookMeetingViewDialogConfiguration()
    {
    }

  }

  class BookMeetingViewAdapter : ViewAdapter<IBookMeetingViewModuleReact>, IBookMeetingView
  {

    public BookMeetingViewAdapter(BookMeetingView view): base(view) {}
    public BookMeetingViewAdapter(IBookMeetingViewModuleReact module, string viewName = null): base(module, viewName) {}

    public IBookMeetingView View { get { return this; } }

    /// <summary>
    /// Reads and writes UseCase on Component.
    /// </summary>
    public BookMeetingUseCase UseCase { get { return Component.UseCase; } set { Component.UseCase = value; } }
    string IWebView.ViewName { get { return this.ViewName; } }

  }
}
