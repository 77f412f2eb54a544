/*
 * Runs the Service Studio dialogs that consume a new SOAP web service client or refresh an
 * existing one. Consuming goes through the WSDL location dialog, fetch and parse, an optional
 * binding choice and an optional method choice. The client is then created through the supplied
 * delegate and filled from the WSDL inside a wait dialog. Refreshing first asks for confirmation,
 * then reopens the location dialog on the current URI, lets SoapWebServiceRefresh fetch and
 * validate, offers method reselection and applies the refresh. Each step starts from the previous
 * dialog's DialogClosed handler, and the Handle methods store the workspace, event args and
 * delegate that later callbacks read.
 */
using BridaNia.Model;
using BridaNia.SOAP.Introspection;
using ServiceStudio.Common;
using ServiceStudio.Plugin.SOAP.Exceptions;
using ServiceStudio.Plugin.SOAP.Model;
using ServiceStudio.Plugin.SOAP.Parser;
using ServiceStudio.Plugin.SOAP.Presenters;
using ServiceStudio.Plugin.SOAP.UI;
using ServiceStudio.Plugin.SOAP.UI.Views;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Editors;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.Integration;
using ServiceStudio.PluginAPI.View;
using System;
using System.Collections.Generic;
using System.Linq;
using static System.Diagnostics.Trace;
using ImportedWSDL = ServiceStudio.Plugin.SOAP.Parser.ImportedWSDL;
using Service = ServiceStudio.Plugin.SOAP.Model.Service;
using Port = ServiceStudio.Plugin.SOAP.Model.Port;

namespace ServiceStudio.Plugin.SOAP
{

    public class SOAPClientEditor : ObjectEditor<SOAPClientEditor, ISOAPClient>
    {
        /// <summary>
        /// Shared by every instance; each consume or refresh operation writes an 80-underscore
        /// separator line and a start marker to it.
        /// </summary>
        private static readonly System.Diagnostics.TraceSwitch soapConsumerTraceSwitch = new OSTraceSwitch("SoapConsume", "SOAPClientEditor.cs");

        /// <summary>
        /// These fields are assigned in HandleCreate or HandleRefresh and read only by dialog
        /// callbacks, so one of those methods must run first.
        /// </summary>
        private IWorkspace workspace;
        /// <summary>
        /// Its Result receives the created or refreshed client. When it is null, the wait-dialog
        /// steps are skipped, so nothing is created or refreshed.
        /// </summary>
        protected CustomEventArgs eventArgs;
        protected CreateCustomObjectDelegate createObject;
        private IWsdlLocationPresenter wsdlLocationPresenter;
        private IChooseBindingPresenter chooseBindingPresenter;
        /// <summary>
        /// A new instance is created on each HandleRefresh; it holds the fetched ImportedWsdl and
        /// the Error state that later refresh steps read.
        /// </summary>
        internal SoapWebServiceRefresh RefreshService { get; set; }
        private ICustomObject parent;

        /// <summary>
        /// Entry point for consuming a new service; all further work happens in the location
        /// dialog's callbacks.
        /// </summary>
        public override void HandleCreate(IWorkspace workspace, ICustomObject parent, CustomEventArgs e, IESpace eSpace, CreateCustomObjectDelegate createObject)
        {
            this.workspace = workspace;
            this.eventArgs = e;
            this.createObject = createObject;

            IWSDLLocationView view = ViewsFactory.Instance.CreateWsdlLocationView();
            wsdlLocationPresenter = PresentersFactory.Instance.CreateWsdlLocationPresenter(workspace, view, new Settings());

            wsdlLocationPresenter.WsdlLocationSetupCompleted += delegate (string wsdlLocation) //wsdlLocationView completed (url retrieved)
            {
                WSDLLocationView wsdlLocationView = view as WSDLLocationView;
                if (wsdlLocationView != null)
                {
                    // The handler is attached before Close, so the WSDL is consumed only after the
                    // location dialog has closed. A view of any other type never starts the
                    // consume step.
                    wsdlLocationView.DialogClosed += delegate ()
                    {
                        OnWsdlLocationCompleted(wsdlLocation, workspace);
                    };
                    wsdlLocationView.Close();
                }
            };

            wsdlLocationPresenter.WsdlLocationSetupCanceled += delegate ()
            {
                WSDLLocationView wsdlLocationView = view as WSDLLocationView;
                if (wsdlLocationView != null)
                {
                    wsdlLocationView.Close();
                }
            };
            wsdlLocationPresenter.ShowDialog();
        }

        /// <summary>
        /// Fetches and parses the WSDL at wsdlLocation. On import errors it shows them and stops.
        /// Otherwise it opens the binding choice when one is needed, or sets the default contract
        /// with null service and port and moves to method selection. An InvalidOperationException
        /// is shown as an error message instead of propagating.
        /// </summary>
        private void OnWsdlLocationCompleted(string wsdlLocation, IWorkspace workspace)
        {
            // The frame is passed to TraceHelper to label this operation's trace lines.
            System.Diagnostics.StackFrame frame = TraceHelper.GetFrame(1);
            string line = new string('_', 80);
            soapConsumerTraceSwitch.WriteLine(line);
            TraceHelper.StartSoapOperation(frame, soapConsumerTraceSwitch);
            try
            {
                WSDLFetcher wsdlFetcher = new WSDLFetcher(workspace);
                ImportedWSDL importedWsdl = wsdlFetcher.ConsumeWsdl(wsdlLocation);
                if (importedWsdl.HasErrors)
                {
                    HandleWsdlValidationErrorsAndWarnings(importedWsdl, frame);
                    return;
                }
                if (importedWsdl.NeedChooseBindings())
                {
                    SetupBindingsPresenter(workspace, importedWsdl);
                }
                else
                {
                    importedWsdl.SetContract(null, null);
                    InitMethodsSelectionStep(importedWsdl);
                }
                // On the success path the entries are still traced, and any invalid-WSDL or
                // warning entries are shown, after the next dialog has been set up.
                HandleWsdlValidationErrorsAndWarnings(importedWsdl, frame);
                soapConsumerTraceSwitch.EndOperation(TraceHelper.GetBasicInfo(frame, soapConsumerTraceSwitch));
            }
            catch (InvalidOperationException e)
            {
                workspace.ShowMessage("Consume SOAP web service", e.Message, DialogMessageType.Error);
                soapConsumerTraceSwitch.EndOperation(TraceHelper.GetBasicInfo(frame, soapConsumerTraceSwitch));
            }
        }

        /// <summary>
        /// Lists the WSDL's services and ports. Once the dialog has closed, the chosen service and
        /// port become the contract and method selection opens with areBindingsAvailable set to
        /// true. Cancel only closes the dialog, which ends the consume flow.
        /// </summary>
        private void SetupBindingsPresenter(IWorkspace workspace, ImportedWSDL importedWsdl)
        {
            IChooseBindingView view = ViewsFactory.Instance.CreateChooseBindingView();
            this.chooseBindingPresenter = PresentersFactory.Instance.CreateChooseBindingPresenter(workspace, view, importedWsdl.GetServices());

            this.chooseBindingPresenter.BindingChooseCanceled += delegate ()
            {
                (view as ChooseBindingView)?.Close();
            };
            this.chooseBindingPresenter.BindingChooseCompleted += delegate (Service service, Port port)
            {
                if (view is ChooseBindingView chooseBindingView)
                {
                    chooseBindingView.DialogClosed += delegate ()
                    {
                        importedWsdl.SetContract(service, port);
                        InitMethodsSelectionStep(importedWsdl, true);
                    };
                    chooseBindingView.Close();
                }
            };

            this.chooseBindingPresenter.ShowDialog();
        }

        /// <summary>
        /// Shows method selection only when the import needs a choice; otherwise the step is
        /// skipped and an empty array goes straight to element creation. Completion creates the
        /// elements after the dialog closes, Back reopens the binding choice for the same
        /// importedWsdl, and Cancel closes the dialog with nothing created. The handlers are
        /// attached only when the view is a MethodSelectionView.
        /// </summary>
        private void InitMethodsSelectionStep(ImportedWSDL importedWsdl, bool areBindingsAvailable = false)
        {
            if (importedWsdl.NeedChooseMethods())
            {
                IMethodSelectionView view = ViewsFactory.Instance.CreateMethodSelectionView();
                IMethodSelectionPresenter methodPresenter = PresentersFactory.Instance.CreateMethodSelectionPresenter(workspace, view, importedWsdl.GetMethodsToChoose(), areBindingsAvailable);
                if (view is MethodSelectionView dialogView)
                {
                    methodPresenter.MethodSelectionCompleted += delegate (Method[] methods)
                    {
                        dialogView.DialogClosed += delegate ()
                        {
                            OnMethodSelectionComplete(importedWsdl, methods);
                        };
                        dialogView.Close();
                    };

                    // Set reload dialog action
                    var reloadMethodDialog = new Action(() => SetupBindingsPresenter(workspace, importedWsdl));
                    methodPresenter.MethodSelectionBackClicked += delegate ()
                    {
                        dialogView.DialogClosed += reloadMethodDialog;
                        dialogView.Close();
                    };
                    // Close without doing anything
                    methodPresenter.MethodSelectionCancelClicked += dialogView.Close;
                }
                methodPresenter.ShowDialog();
            }
            else
            {
                OnMethodSelectionComplete(importedWsdl, new Method[] { });
            }
        }

        /// <summary>
        /// Inside a wait dialog, createObject makes the new client, which is filled from the WSDL
        /// and then added to eventArgs.Result.NewObjects so the command reports it.
        /// </summary>
        private void OnMethodSelectionComplete(ImportedWSDL importedWsdl, Method[] methods)
        {
            eventArgs?.Workspace.ShowWaitDialog(
                "Creating Web Service Elements",
                () =>
                {
                    ICustomClient client = (ICustomClient)createObject();
                    ImportFromWSDLDefinition(client, importedWsdl, methods);
                    eventArgs.Result.NewObjects.Add(client);
                }
            );
        }

        /// <summary>
        /// Handles the ImportedWSDL errors and warnings
        /// </summary>
        /// <param name="importedWsdl">WSDL imported</param>
        private void HandleWsdlValidationErrorsAndWarnings(ImportedWSDL importedWsdl, System.Diagnostics.StackFrame frame)
        {
            // A lazy query that is evaluated when Any runs and again when the view asks for the
            // messages.
            IEnumerable<ImportedWSDL.Error> errors = importedWsdl.Errors.Where(err => err.IsInvalidWsdlError || err.IsWsdlWarning);

            foreach (ImportedWSDL.Error importError in importedWsdl.Errors)
            {
                soapConsumerTraceSwitch.WriteLineError($"{TraceHelper.GetBasicInfo(frame, soapConsumerTraceSwitch)} got error code: '{importError?.Code}' and error message: '{importError?.Message}'.");
            }

            if (errors.Any())
            {
                SetupErrorsViewAndShowDialog(errors);
            }
        }

        /// <summary>
        /// Maps each entry to a SoapMessage, typed as a warning or an error, with its documentation
        /// link. isRefreshing selects the dialog title and help topic; the only call shown leaves
        /// it false.
        /// </summary>
        private void SetupErrorsViewAndShowDialog(IEnumerable<ImportedWSDL.Error> errors, bool isRefreshing = false)
        {
            IEnumerable<SoapMessage> viewErrors = errors.Select((ImportedWSDL.Error entry) =>
            {
                return new SoapMessage()
                {
                    message = entry.Message,
                    type = entry.IsWsdlWarning ? MessageType.Warning : MessageType.Error,
                    docLink = entry.DocLink,
                    docLinkText = entry.DocLinkText,
                };
            });

            SoapErrorsView view = new SoapErrorsView();
            // The view pulls its messages through this handler; ToArray evaluates the Select each
            // time it is asked.
            view.GetErrorsAndWarnings += new SoapErrorsViewGetErrorsAndWarningsEventHandler(() => viewErrors?.ToArray());
            view.CloseButtonClicked += new SoapErrorsViewCloseButtonClickedEventHandler(() => view.Close());
            view.GetIsRefreshingService += new SoapErrorsViewGetIsRefreshingServiceEventHandler(() => isRefreshing);
            view.HelpButtonClicked += new SoapErrorsViewHelpButtonClickedEventHandler(() => workspace?.OpenDocumentation(isRefreshing ? SOAPDocumentation.SoapRefreshHelpId : SOAPDocumentation.SoapConsumeHelpId));
            workspace?.ShowDialog(view, "SoapErrorView", isRefreshing ? "Refresh SOAP web service" : "Consume SOAP web service");
        }

        /// <summary>
        /// Import from the WSDL definition the SOAP information
        /// </summary>
        /// <param name="client">Client we are consuming from</param>
        /// <param name="importedWSDL"></param>
        public static void ImportFromWSDLDefinition(ICustomClient client, ImportedWSDL importedWSDL, IEnumerable<Method> methods = null)
        {
            System.Diagnostics.Stopwatch stopWatch = null;
            try
            {
                stopWatch = System.Diagnostics.Stopwatch.StartNew();

                importedWSDL.SetClientProperties(client);
                importedWSDL.CreateStructuresInClient(client);
                importedWSDL.CreateActionsInClient(client, methods);
                importedWSDL.SetPolymorphicTypes(client);
                importedWSDL.CheckMethodsToImport(client);
                importedWSDL.RemoveUnusedStructures(client);
                importedWSDL.RemoveUnusedStaticEntities(client);
                importedWSDL.CreateMessagesForUnsupportedFeatures();

                importedWSDL.GetDefaultAndNillables(client);
            }
            catch (InvalidWsdlException invalidWsdlException)
            {
                importedWSDL.Errors.Add(new ImportedWSDL.Error(ImportedWSDL.ErrorCode.Err_2002, SOAPHelper.GetExceptionMessage(invalidWsdlException)));
            }
            finally
            {
                stopWatch.Stop();
                // The elapsed milliseconds are recorded in the finally block, so the time is set
                // whether or not the import failed.
                importedWSDL.ElementsCreationTime = (int)stopWatch.ElapsedMilliseconds;
            }
        }

        /// <summary>
        /// Entry point for refreshing. parent must be an ICustomClient because the cast throws
        /// otherwise. The location dialog opens only if the user confirms.
        /// </summary>
        public override void HandleRefresh(IWorkspace workspace, ICustomObject parent, CustomEventArgs e, IESpace eSpace, CreateCustomObjectDelegate createObject)
        {
            this.workspace = workspace;
            this.eventArgs = e;
            this.createObject = createObject;
            this.parent = parent;
            this.RefreshService = new SoapWebServiceRefresh((ICustomClient)parent, workspace);

            if (ShowConfirmationDialog(workspace))
            {
                SetupWsdlLocationPresenter(workspace, parent);
            }
        }

        /// <summary>
        /// Returns true only for the "Continue" button; any other result counts as not refreshing.
        /// </summary>
        private bool ShowConfirmationDialog(IWorkspace workspace)
        {
            MessageButton[] options = new MessageButton[] { new MessageButton(MessageButtonResult.Ok, "Continue"), new MessageButton(MessageButtonResult.Cancel, "Don't Refresh") };
            MessageButtonResult result = workspace.ShowMessage("Refresh SOAP web service?", "This SOAP web service will be refreshed with the latest definition. Existing data structures and the respective properties will be replaced with the new ones. Your changes might be lost.", DialogMessageType.Question, options, SOAPDocumentation.SoapRefreshHelpId.ToString());
            return result == MessageButtonResult.Ok;
        }

        /// <summary>
        /// Opens the location dialog pre-filled with the client's stored WSDL location and marked
        /// as a refresh. Completion starts the refresh after the dialog closes, and Back from
        /// refresh method selection also reopens this dialog.
        /// </summary>
        private void SetupWsdlLocationPresenter(IWorkspace workspace, ICustomObject parent)
        {
            IWSDLLocationView view = ViewsFactory.Instance.CreateWsdlLocationView();
            wsdlLocationPresenter = PresentersFactory.Instance.CreateWsdlLocationPresenter(workspace, view, new Settings());

            wsdlLocationPresenter.CurrentUri = SOAPClientDescriptor.WSDLLocationProperty.GetValue(parent);
            wsdlLocationPresenter.IsRefreshingService = true;
            wsdlLocationPresenter.WsdlLocationSetupCompleted += delegate (string wsdlLocation) //wsdlLocationView completed (url retrieved)
            {
                WSDLLocationView wsdlLocationView = view as WSDLLocationView;
                if (wsdlLocationView != null)
                {
                    wsdlLocationView.DialogClosed += delegate ()
                    {
                        OnWsdlLocationRefreshCompleted(wsdlLocation);
                    };
                    wsdlLocationView.Close();
                }
            };

            wsdlLocationPresenter.WsdlLocationSetupCanceled += delegate ()
            {
                WSDLLocationView wsdlLocationView = view as WSDLLocationView;
                if (wsdlLocationView != null)
                {
                    wsdlLocationView.Close();
                }
            };
            wsdlLocationPresenter.ShowDialog();
        }

        /// <summary>
        /// Lets RefreshService fetch and compare the new WSDL. Import errors are shown and stop the
        /// refresh. A contract or binding mismatch gets its own message, and any other invalid
        /// refresh stops without a message. A valid refresh moves on to method selection.
        /// </summary>
        private void OnWsdlLocationRefreshCompleted(string wsdlLocation)
        {
            System.Diagnostics.StackFrame frame = TraceHelper.GetFrame(1);
            string line = new string('_', 80);
            soapConsumerTraceSwitch.WriteLine(line);
            TraceHelper.StartSoapOperation(frame, soapConsumerTraceSwitch);

            try
            {
                RefreshService.FetchAndRefreshWsdl(wsdlLocation);

                if (RefreshService.ImportedWsdl.HasErrors)
                {
                    HandleWsdlValidationErrorsAndWarnings(RefreshService.ImportedWsdl, frame);
                    return;
                }

                if (!RefreshService.IsValidServiceRefresh())
                {
                    if (RefreshService.Error == SoapWebServiceRefresh.RefreshError.ContractMismatch)
                    {
                        workspace.ShowMessage("Refresh SOAP web service", "Could not refresh the SOAP web service.\nError: matching contract not found.", DialogMessageType.Error);
                    }
                    if (RefreshService.Error == SoapWebServiceRefresh.RefreshError.BindingMismatch)
                    {
                        workspace.ShowMessage("Refresh SOAP web service", "Could not refresh the SOAP web service.\nError: matching binding not found.", DialogMessageType.Error);
                    }
                    return;
                }
                InitMethodsRefreshSelectionStep();
            }
            catch (InvalidOperationException ex)
            {
                workspace.ShowMessage("Refresh SOAP web service", ex.Message, DialogMessageType.Error);
            }
        }

        /// <summary>
        /// The method list comes from RefreshService. Back returns to the location dialog for the
        /// same parent, and Cancel closes without refreshing.
        /// </summary>
        private void InitMethodsRefreshSelectionStep()
        {
            IMethodSelectionView view = ViewsFactory.Instance.CreateMethodSelectionView();
            IEnumerable<Method> methods = RefreshService.GetMethodsList();

            var presenter = PresentersFactory.Instance.CreateMethodSelectionPresenter(workspace, view, methods, true, true);
            if (view is MethodSelectionView dialogView)
            {
                presenter.MethodSelectionCompleted += delegate (Method[] methods)
                {
                    dialogView.DialogClosed += delegate ()
                    {
                        OnMethodRefreshSelectionComplete(methods);
                    };
                    dialogView.Close();
                };
                presenter.MethodSelectionCancelClicked += dialogView.Close;
                presenter.MethodSelectionBackClicked += delegate ()
                {
                    dialogView.DialogClosed += delegate ()
                    {
                        SetupWsdlLocationPresenter(workspace, parent);
                    };
                    dialogView.Close();
                };
            }
            presenter.ShowDialog();
        }

        /// <summary>
        /// Starts a new trace operation, then inside a wait dialog applies the refresh with the
        /// chosen methods, sets the command result and traces and shows any errors or warnings.
        /// </summary>
        private void OnMethodRefreshSelectionComplete(Method[] methods)
        {
            System.Diagnostics.StackFrame frame = TraceHelper.GetFrame(1);
            string line = new string('_', 80);
            soapConsumerTraceSwitch.WriteLine(line);
            TraceHelper.StartSoapOperation(frame, soapConsumerTraceSwitch);

            eventArgs?.Workspace.ShowWaitDialog(
                "Refreshing Web Service Elements",
                () =>
                {
                    var result = RefreshService.DoRefresh(methods);
                    CreateCommandResult(result);
                    HandleWsdlValidationErrorsAndWarnings(RefreshService.ImportedWsdl, frame);
                }
            );
        }

        /// <summary>
        /// Sets the refreshed client as the command result only when the import has no errors and
        /// RefreshService.Error is None; in every other case the result is an empty
        /// CustomCommandResult.
        /// </summary>
        protected void CreateCommandResult(ICustomClient client)
        {
            if (RefreshService.ImportedWsdl.HasErrors)
            {
                eventArgs.Result = new CustomCommandResult();
            }
            else
            {
                if (RefreshService.Error == SoapWebServiceRefresh.RefreshError.None)
                {
                    eventArgs.Result = new CustomCommandResult(client, false);
                }
                else
                {
                    eventArgs.Result = new CustomCommandResult();
                }
            }
        }
    }
}
