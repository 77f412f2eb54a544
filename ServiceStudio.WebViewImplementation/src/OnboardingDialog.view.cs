namespace ServiceStudio.WebViewImplementation
{
  using System.Collections.Generic;
  using ReactViewControl;
  using ServiceStudio.View;
  using ServiceStudio.WebViewImplementation.Framework;
  
#pragma warning disable CS1591
  
  /// <summary>Onboarding Dialog</summary>
  public class OnboardingDialogView : ExtendedReactView, IOnboardingDialogViewModule
  {
    /// <summary>Gets the view object responsible for arranging the module.</summary>
    /// <value>The view.</value>
    private IOnboardingDialogView view;
    /// <summary>
    /// Built on first read and reused afterwards, so one adapter serves all callers.
    /// </summary>
    public IOnboardingDialogView View
    {
      get
      {
        return this.view ?? (this.view = new OnboardingDialogViewAdapter(this));
      }
    }
    
    public OnboardingDialogView() :
      base(new OnboardingDialogViewModule())
    {
    }
    
    protected new OnboardingDialogViewModule MainModule
    {
      get
      {
        return (OnboardingDialogViewModule)base.MainModule;
      }
    }
    
    /// <summary>
    /// Occurs when the user requests to be redirected to the Academy (training) link
    /// </summary>
    public event OnboardingDialogViewTrainingLinkClickedEventHandler TrainingLinkClicked
    {
      add
      {
        MainModule.TrainingLinkClicked += value;
      }
      remove
      {
        MainModule.TrainingLinkClicked -= value;
      }
    }
    
    /// <summary>
    /// Occurs when the user requests to be redirected to the Services Catalog (schedule a call) link
    /// </summary>
    public event OnboardingDialogViewScheduleCallLinkClickedEventHandler ScheduleCallLinkClicked
    {
      add
      {
        MainModule.ScheduleCallLinkClicked += value;
      }
      remove
      {
        MainModule.ScheduleCallLinkClicked -= value;
      }
    }
    
    /// <summary>
    /// Occurs when the view triggers an onboarding event
    /// </summary>
    public event OnboardingDialogViewLogVideoEventEventHandler LogVideoEvent
    {
      add
      {
        MainModule.LogVideoEvent += value;
      }
      remove
      {
        MainModule.LogVideoEvent -= value;
      }
    }
    
    /// <summary>
    /// Occurs when the video fails loading
    /// </summary>
    public event OnboardingDialogViewLogVideoErrorEventHandler LogVideoError
    {
      add
      {
        MainModule.LogVideoError += value;
      }
      remove
      {
        MainModule.LogVideoError -= value;
      }
    }
    
    /// <summary>Type: System.String</summary>
    public string VideoUrl
    {
      get
      {
        return MainModule.VideoUrl;
      }
      set
      {
        // Setters only update the module's stored value; the page sees these values through
        // PropertiesValues under camelCase keys.
        MainModule.VideoUrl = value;
      }
    }
    
    /// <summary>Type: System.String</summary>
    public string TutorialAppName
    {
      get
      {
        return MainModule.TutorialAppName;
      }
      set
      {
        MainModule.TutorialAppName = value;
      }
    }
    
    /// <summary>Type: System.Boolean</summary>
    public bool IsOnboardingStarted
    {
      get
      {
        return MainModule.IsOnboardingStarted;
      }
      set
      {
        // Passed to the page as "isOnboardingStarted"; it is a non-nullable bool, so it reads
        // false until it is set.
        MainModule.IsOnboardingStarted = value;
      }
    }
    
    /// <summary>Type: ServiceStudio.View.OnboardingEvent</summary>
    public OnboardingEvent OnboardingEvent
    {
      get
      {
        return MainModule.OnboardingEvent;
      }
      set
      {
        // Sent boxed as an object under "onboardingEvent", so how it appears on the page depends
        // on how the framework serializes OnboardingEvent.
        MainModule.OnboardingEvent = value;
      }
    }
    
    /// <summary>Type: System.String</summary>
    public string TrainingUrl
    {
      get
      {
        return MainModule.TrainingUrl;
      }
      set
      {
        MainModule.TrainingUrl = value;
      }
    }
    
    /// <summary>Type: System.String</summary>
    public string ScheduleCallUrl
    {
      get
      {
        return MainModule.ScheduleCallUrl;
      }
      set
      {
        MainModule.ScheduleCallUrl = value;
      }
    }
    
    /// <summary>Type: System.String</summary>
    public string UseCaseArticle
    {
      get
      {
        return MainModule.UseCaseArticle;
      }
      set
      {
        MainModule.UseCaseArticle = value;
      }
    }
    
    /// <summary> Get call to view.js **and await** return</summary>
    public global::System.Double GetTimeLeft()
    {
      // Forwards to the module; this is a synchronous call that blocks until the page script
      // returns.
      return MainModule.GetTimeLeft();
    }
  }
  
  /// <summary>
  /// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
  /// </summary>
  public interface IOnboardingDialogViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.IOnboardingDialogViewModule
  {
  }

  /// <summary>Onboarding Dialog</summary>
  public class OnboardingDialogViewModule : ViewModuleContainer, IOnboardingDialogViewModuleReact
  {
    private IOnboardingDialogView view;
    public virtual IOnboardingDialogView View
    {
      get
      {
        return this.GetViewAdapter("");
      }
    }
    
    internal IOnboardingDialogView GetViewAdapter(string viewName)
    {
      return this.view ?? (this.view = new OnboardingDialogViewAdapter(this, viewName));
    }
    
    /// <summary>
    /// Occurs when the user requests to be redirected to the Academy (training) link.
    /// </summary>
    public event OnboardingDialogViewTrainingLinkClickedEventHandler TrainingLinkClicked;
    
    /// <summary>
    /// Occurs when the user requests to be redirected to the Services Catalog (schedule a call) link.
    /// </summary>
    public event OnboardingDialogViewScheduleCallLinkClickedEventHandler ScheduleCallLinkClicked;
    
    /// <summary>
    /// Occurs when the view triggers an onboarding event.
    /// </summary>
    public event OnboardingDialogViewLogVideoEventEventHandler LogVideoEvent;
    
    /// <summary>
    /// Occurs when the video fails loading.
    /// </summary>
    public event OnboardingDialogViewLogVideoErrorEventHandler LogVideoError;
    
    /// <summary>Type: System.String</summary>
    public string VideoUrl { get; set; }
    
    /// <summary>Type: System.String</summary>
    public string TutorialAppName { get; set; }
    
    /// <summary>Type: System.Boolean</summary>
    public bool IsOnboardingStarted { get; set; }
    
    /// <summary>Type: ServiceStudio.View.OnboardingEvent</summary>
    public OnboardingEvent OnboardingEvent { get; set; }
    
    /// <summary>Type: System.String</summary>
    public string TrainingUrl { get; set; }
    
    /// <summary>Type: System.String</summary>
    public string ScheduleCallUrl { get; set; }
    
    /// <summary>Type: System.String</summary>
    public string UseCaseArticle { get; set; }
    
    /// <summary>
    /// Get call to view.js **and await** return
    /// </summary>
    public global::System.Double GetTimeLeft()
    {
      // Evaluates "getTimeLeft" in the page and blocks until the result comes back; the name must
      // match the function the script exposes.
      return this.ExecutionEngine.EvaluateMethod<global::System.Double>(this, "getTimeLeft");
    }
    
    /// <inheritdoc />
    protected override string MainJsSource
    {
      get
      {
        return "/ServiceStudio.WebViewImplementation/Generated/OnboardingDialog.view.js";
      }
    }
    
    /// <inheritdoc />
    protected override string NativeObjectName
    {
      get
      {
        // This native object name drops the "View" suffix that the other modules use, so the page
        // script must look it up as "OnboardingDialog".
        return "OnboardingDialog";
      }
    }
    
    /// <inheritdoc />
    protected override string ModuleName
    {
      get
      {
        return "OnboardingDialog.view";
      }
    }
    
    /// <inheritdoc />
    protected override object CreateNativeObject()
    {
      return new Properties(this);
    }
    
    /// <inheritdoc />
    protected override string[] Events
    {
      get
      {
        // The order of these names matches the IProperties methods; the last two carry a telemetry
        // event or an error message as their payload.
        return new string[] {"trainingLinkClicked", "scheduleCallLinkClicked", "logVideoEvent", "logVideoError"};
      }
    }
    
    /// <inheritdoc />
    protected override KeyValuePair<string, object>[] PropertiesValues
    {
      get
      {
        // Sends all seven properties, each under the camelCase key the page reads; a property
        // missing here never reaches the page, even when it is set.
        return new KeyValuePair<string, object>[] {new KeyValuePair<string, object>("videoUrl", (object)VideoUrl), new KeyValuePair<string, object>("tutorialAppName", (object)TutorialAppName), new KeyValuePair<string, object>("isOnboardingStarted", (object)IsOnboardingStarted), new KeyValuePair<string, object>("onboardingEvent", (object)OnboardingEvent), new KeyValuePair<string, object>("trainingUrl", (object)TrainingUrl), new KeyValuePair<string, object>("scheduleCallUrl", (object)ScheduleCallUrl), new KeyValuePair<string, object>("useCaseArticle", (object)UseCaseArticle)};
      }
    }
    
    // Implementation of the IProperties interface that allows the native object to call back the client.
    private class Properties : OnboardingDialogViewModule.IProperties
    {
      protected OnboardingDialogViewModule Owner { get; }
      
      public Properties(OnboardingDialogViewModule owner)
      {
        this.Owner = owner;
      }
      
      /// <summary>Notification for when the user requests to be redirected to the Academy (training) link</summary>
      public void TrainingLinkClicked()
      {
        this.Owner.TrainingLinkClicked?.Invoke();
      }
      
      /// <summary>Notification for when the user requests to be redirected to the Services Catalog (schedule a call) link</summary>
      public void ScheduleCallLinkClicked()
      {
        this.Owner.ScheduleCallLinkClicked?.Invoke();
      }
      
      /// <summary>Notification for when the view triggers an onboarding event</summary>
      public void LogVideoEvent(OnboardingVideoTelemetryEvent telemetryEvent)
      {
        // Passes the telemetry payload on unchanged; with no subscriber, the event is dropped
        // without any error.
        this.Owner.LogVideoEvent?.Invoke(telemetryEvent);
      }
      
      /// <summary>Notification for when the video fails loading</summary>
      public void LogVideoError(string errorMessage)
      {
        // The error text from the page goes straight to subscribers and is dropped when there are
        // none.
        this.Owner.LogVideoError?.Invoke(errorMessage);
      }
    }
    
    internal interface IProperties
    {
      void TrainingLinkClicked();
      
      void ScheduleCallLinkClicked();
      
      void LogVideoEvent(OnboardingVideoTelemetryEvent telemetryEvent);
      
      void LogVideoError(string errorMessage);
    }
  }
  
  /// <summary>
  /// A <see cref="DialogConfiguration"/> for <see cref="OnboardingDialogViewDialogController"/>.
  /// </summary>
  internal class OnboardingDialogViewDialogConfiguration : DialogConfiguration
  {
    public override int Width
    {
      get
      {
        // Fixed width, wider than the other dialogs, to fit the onboarding video.
        return 812;
      }
    }
  }
  
#pragma warning restore CS1591
}
