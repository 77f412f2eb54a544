/*
 * Shows messages and option pickers either as dialogs or, in console, file-output or automated
 * runs, as answers picked without any dialog. Each message first goes through
 * ShowMessageInConsole, which writes its detail to the console or output file and may answer it at
 * once; a dialog opens only when it returns null. ProcessButtons then settles the button list and
 * the default and cancel buttons, GetFooter turns them into footer actions, and a footer press
 * records the pressed button type and closes the dialog. That type, matched by name to
 * ShowMessageResult, becomes the result. consoleMode and outputFileName are shared by every call
 * on the instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using BridaNia.RuntimeCommon;
using ServiceStudio.Framework;
using ServiceStudio.Framework.Messages;
using ServiceStudio.Framework.DependencyInjection;
using ServiceStudio.Model;
using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.View;
using IDialogPresenter = ServiceStudio.Presenter.DialogWindows.IDialogPresenter;

namespace ServiceStudio.Presenter;

public class MessagesProvider : AbstractMessagesProvider
{
     internal const string ArgumentsMessage = "Message";
     /// <summary>
     /// Label of the single footer action in SelectOption; Cancel below is that action's id.
     /// </summary>
     private const string ButtonCancel = "Cancel";
     private const string Cancel = "Cancel";
     private const string ExcelColumnsHeader = "Excel Columns";
     private const string AttributesHeader = "'{0}' Attributes";
     /// <summary>
     /// Set by RedirectOutputToConsole and never cleared here, so once it is set every later
     /// message is written to the console and answered without a dialog.
     /// </summary>
     private bool consoleMode;
     /// <summary>
     /// Empty means no output file; once SetOutputFile sets a name, every message detail is
     /// appended to that file and the message is answered without a dialog.
     /// </summary>
     private string outputFileName = string.Empty;

     public override ShowMessageResult ShowBootstrapFromExcelMessage(MessageDefinition message, string entityName,
          List<Triplet<string, Pair<string, bool>, string>> mapping, ITopLevelPresenter? topLevelPresenter)
     {
          // A non-null result means the message was answered without a dialog, so no dialog is
          // built.
          if (ShowMessageInConsole(message) is { } msgResult)
          {
               return msgResult;
          }

          var buttons = ProcessButtons(message, out var defaultButton, out var cancelButton);
          var dialog = topLevelPresenter.CreateDialog<IBootstrapDataFromExcelView>("createEntityFromExcelDialog",
               message.Message);
          // The footer is requested lazily by the dialog view, using the buttons and default
          // already settled by ProcessButtons.
          dialog.Item2.GetFooterActions += () => GetFooter(buttons, defaultButton);
          // The lambda captures the local cancelButton, so the ref overwrite inside ProcessButtons
          // replaces it with the pressed button's type; if the dialog closes without a footer
          // press, it keeps the computed cancel button.
          dialog.Item2.FooterActionTriggered += (actionActionId) => ProcessButtons(actionActionId, dialog.Item1.Close, ref cancelButton);

          var view = dialog.Item3;
          view.GetInitialBootstrapDataInfo += () => new BootstrapDataFromExcelInfo
          {
               message = message.Detail,
               isErrorMessage = message.Type == MessageType.Error,
               moreInformation = message.ExtraInfo,
               bootstrapTable = GetBootstrapTable(entityName, mapping)
          };
          view.Load();
          dialog.Item1.DisplayModal();
          // The button type is turned into the result by its enum name, for example ButtonType.Yes
          // becomes ShowMessageResult.Yes; a name with no matching member leaves result at its
          // default value.
          Enum.TryParse<ShowMessageResult>(cancelButton.ToString(), out var result);
          return result;
     }

     /// <summary>
     /// Console, file and automated runs answer the message without a dialog. Otherwise a message
     /// dialog shows the text, detail, extra information and optional link, with each rich content
     /// rendered at its placeholder by the factory that can render it; the answer is the button the
     /// user pressed, or the cancel button when the dialog is closed another way. A non-modal message
     /// still waits for its answer, but does not block the other windows.
     /// </summary>
     public override ShowMessageResult ShowMessage(MessageDefinition message, bool isModal, ITopLevelPresenter topLevelPresenter, Uri url = null,
          string urlText = null, string customIcon = null, IMessageRichContent[] richContentInfo = null)
     {
          if (ShowMessageInConsole(message) is { } msgResult)
          {
               return msgResult;
          }

          var buttons = ProcessButtons(message, out var defaultButton, out var cancelButton);
          // The tuple holds the dialog presenter that shows and closes the window, the dialog
          // frame that owns the footer, and the message view inside it.
          var (dialogPresenter, dialogView, view) = topLevelPresenter.CreateDialog<IMessagesView>("messageDialog", message.Type.ToString());
          dialogView.GetFooterActions += () => GetFooter(buttons, defaultButton);
          dialogView.FooterActionTriggered += (actionId) => ProcessButtons(actionId, dialogPresenter.Close, ref cancelButton);

          view.GetInitialMessagesInfo += () => new MessagesInfo
          {
               message = message.Message,
               messageUrl = url?.ToString(),
               messageUrlText = urlText,
               description = message.Detail,
               moreInformation = message.ExtraInfo,
               messageType = ToMessageViewType(message.Type),
               customIcon = customIcon
          };

          if (richContentInfo != null)
          {
               // The factories are enumerated once into an array, and a null registry result
               // becomes an empty array, so the loop below never sees null.
               var factories = AutoRegistryDependency.Get<IMessageWebViewFactory>()?.ToArray() ?? Array.Empty<IMessageWebViewFactory>();
               foreach (var content in richContentInfo.Where(content => content != null))
               {
                    // Null contents are skipped, and only the first factory whose CanRender
                    // accepts a content renders it; a content with no such factory is left out of
                    // the dialog.
                    factories.FirstOrDefault(factory => factory.CanRender(content))?.CreateWebView(view, content);
               }
          }

          view.Load();
          // DisplayModal returns only after the dialog closes, so cancelButton already holds the
          // answer when the result is parsed below; isTrueModal decides only whether other windows
          // are blocked meanwhile.
          dialogPresenter.DisplayModal(isTrueModal: isModal);
          Enum.TryParse<ShowMessageResult>(cancelButton.ToString(), out var result);
          return result;
     }

     /// <summary>
     /// Maps each message type to one of the view's icon categories: Error, BugReport, Fatal,
     /// Exception and Critical share the error look, both question kinds share the question look,
     /// and any type not listed, Information among them, falls back to Information.
     /// </summary>
     private static MessageViewType ToMessageViewType(MessageType type)
     {
          switch (type)
          {
               case MessageType.Warning:
                    return MessageViewType.Warning;
               case MessageType.Error:
               case MessageType.BugReport:
               case MessageType.Fatal:
               case MessageType.Exception:
               case MessageType.Critical:
                    return MessageViewType.Error;
               case MessageType.Question:
               case MessageType.BinaryQuestion:
                    return MessageViewType.Question;
               case MessageType.Help:
                    return MessageViewType.Help;
               case MessageType.Success:
                    return MessageViewType.Success;
               default:
                    return MessageViewType.Information;
          }
     }

     private DialogFooterAction[] GetFooter(MessageDefinition.Button[] buttons, MessageDefinition.ButtonType defaultButton)
     {
          return buttons.Select(button => GetFooterActionInfo(button, defaultButton)).ToArray();
     }

     /// <summary>
     /// Builds one footer action whose id is the button type's name, the same text that
     /// ProcessButtons later parses back into the pressed button type.
     /// </summary>
     private static DialogFooterAction GetFooterActionInfo(MessageDefinition.Button button, MessageDefinition.ButtonType defaultButton)
     {
          var isHelp = button.Type == MessageDefinition.ButtonType.Help;

          return new DialogFooterAction
          {
               id = button.Type == MessageDefinition.ButtonType.Help ? MessageDefinition.ButtonType.Help.ToString() : button.Type.ToString(),
               label = isHelp ? string.Empty : button.Caption.Replace("&", string.Empty),
               isEnabled = true,
               alignment = isHelp ? DialogFooterActionAlignment.Left : DialogFooterActionAlignment.Right,
               actionType = GetFooterActionType(button.Type, defaultButton)
          };
     }

     /// <summary>
     /// The default button wins over all other roles, so a Cancel button that is also the default
     /// is shown as Primary, not Cancel; buttons with no special role are Secondary.
     /// </summary>
     private static DialogFooterActionType GetFooterActionType(MessageDefinition.ButtonType buttonType, MessageDefinition.ButtonType defaultButton)
     {
          if (buttonType == defaultButton)
          {
               return DialogFooterActionType.Primary;
          }

          if (buttonType == MessageDefinition.ButtonType.Cancel)
          {
               return DialogFooterActionType.Cancel;
          }

          if (buttonType == MessageDefinition.ButtonType.Help)
          {
               return DialogFooterActionType.Help;
          }

          if (buttonType == MessageDefinition.ButtonType.Feedback)
          {
               return DialogFooterActionType.Feedback;
          }

          return DialogFooterActionType.Secondary;
     }

     /// <summary>
     /// Returns the zero-based index of the clicked option, or null when the dialog is closed
     /// through its Cancel footer action or in any other way without a click.
     /// </summary>
     public override int? SelectOption<T>(string title, string prompt, T[] options, ITopLevelPresenter? topLevelPresenter)
     {
          int? optionIndex = null;
          var dialog = topLevelPresenter.CreateDialog<ISelectOptionView>("selectOptionDialog", title.WithoutAccelerators());

          var view = dialog.Item3;
          view.GetOptions += () => new SelectOptionsDetails { message = prompt, options = GetOptionsInfo<T>(options) };
          view.OptionClicked += (optionNumber) =>
          {
               // The index is recorded before Close so that it is set by the time DisplayModal
               // returns below.
               optionIndex = (int)optionNumber;
               dialog.Item1.Close();
          };

          var footerAction = new DialogFooterAction
          {
               id = Cancel,
               label = ButtonCancel,
               isEnabled = true,
               alignment = DialogFooterActionAlignment.Right,
               actionType = DialogFooterActionType.Cancel
          };

          dialog.Item2.GetFooterActions += () => [footerAction];
          // Every footer action, and there is only Cancel, closes the dialog without setting
          // optionIndex.
          dialog.Item2.FooterActionTriggered += (actionActionId) => dialog.Item1.Close();

          view.Load();
          dialog.Item1.DisplayModal();

          return optionIndex;
     }

     /// <summary>
     /// String options become plain descriptions with each "\n\r" pair turned into a tab; any other
     /// type goes through GetOptionInfo&lt;T&gt;, which chooses a description and icon by type.
     /// </summary>
     private SelectOptionInfo[] GetOptionsInfo<T>(T[] options)
     {
          var optionsInfo = typeof(T) == typeof(string)
               ? options.Select(option => new SelectOptionInfo { description = option.ToString().Replace("\n\r", "\t") }).ToArray()
               : options.Select(GetOptionInfo).ToArray();

          return optionsInfo;
     }

     private SelectOptionInfo GetOptionInfo<T>(T option)
     {
          // The tests compare T exactly, so T must be AbstractObjectKind or PropertyDescriptor
          // itself, or an enum; any other T, a subclass of either included, throws
          // NotImplementedException.
          var info = typeof(T) == typeof(AbstractObjectKind)
               ? GetOptionInfo(option as AbstractObjectKind)
               : typeof(T) == typeof(ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)
                    ? GetOptionInfo(option as ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)
                    : typeof(T).IsEnum
                         ? GetOptionInfo(option as Enum)
                         : throw new NotImplementedException("Type of option is not implemented");

          return info;
     }

     private SelectOptionInfo GetOptionInfo(Enum enumOption)
     {
          var info = new SelectOptionInfo { icon = string.Empty, description = enumOption.ToString() };

          return info;
     }

     private SelectOptionInfo GetOptionInfo(ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor propertyDescriptor)
     {
          var info = new SelectOptionInfo { description = propertyDescriptor.DisplayName, icon = propertyDescriptor.Icon.URL };

          return info;
     }

     private SelectOptionInfo GetOptionInfo(AbstractObjectKind objectKind)
     {
          var info = new SelectOptionInfo { description = objectKind.DisplayName, icon = objectKind.Icon.URL };

          return info;
     }

     /// <summary>
     /// Without append the file is emptied or created first; with append, earlier content is kept
     /// and new message details are added after it.
     /// </summary>
     public override void SetOutputFile(string filename, bool append)
     {
          if (!append)
          {
               File.WriteAllText(filename, string.Empty);
          }

          outputFileName = filename;
     }

     public override void RedirectOutputToConsole()
     {
          consoleMode = true;
     }

     /// <summary>
     /// Parses the pressed footer action id back into a button type and then closes the dialog;
     /// Enum.TryParse sets result to the default button type when the id does not parse.
     /// </summary>
     private void ProcessButtons(string buttons, Action action, ref MessageDefinition.ButtonType result)
     {
          Enum.TryParse(buttons, out result);
          action();
     }

     /// <summary>
     /// Returns null when the caller must show a dialog, otherwise the automatic answer; the detail
     /// is written to the console (standard error only for Error, standard output for every other
     /// type) and to the output file before the answer is chosen.
     /// </summary>
     private ShowMessageResult? ShowMessageInConsole(MessageDefinition message)
     {
          if (consoleMode)
          {
               switch (message.Type)
               {
                    case MessageType.Error:
                         Console.Error.WriteLine(message.Detail);
                         break;
                    default:
                         Console.WriteLine(message.Detail);
                         break;
               }
          }

          if (!string.IsNullOrEmpty(outputFileName))
          {
               LogToFile(message.Detail);
          }

          // A dialog is needed only when there is no output file, no console mode, no playback
          // running and no request to close the next dialog automatically; under unit tests that
          // case throws instead, so no test can block on a window.
          if (string.IsNullOrEmpty(outputFileName) && !consoleMode &&
              !Runtime.Instance.Playbacker.IsRunning && !Runtime.Instance.ShouldAutoCloseNextDialog)
          {
               if (Runtime.Instance.RunningUnitTests)
               {
                    throw new InvalidOperationException(StringResources.LookupString(54798) + message.ToString());
               }

               return null;
          }

          // The automatic answer takes the first button type present in the order OK, Yes,
          // YesToAll, Cancel, and no buttons counts as OK; for example Yes and No gives Yes, while
          // a message with only No throws.
          if (message.Buttons.Length == 0 || message.Buttons.Any(button => button.Type == MessageDefinition.ButtonType.OK))
          {
               return ShowMessageResult.Ok;
          }

          if (message.Buttons.Any(button => button.Type == MessageDefinition.ButtonType.Yes))
          {
               return ShowMessageResult.Yes;
          }

          if (message.Buttons.Any(button => button.Type == MessageDefinition.ButtonType.YesToAll))
          {
               return ShowMessageResult.YesToAll;
          }

          if (message.Buttons.Any(button => button.Type == MessageDefinition.ButtonType.Cancel))
          {
               return ShowMessageResult.Cancel;
          }

          throw new InvalidOperationException();
     }

     private void LogToFile(string line)
     {
          DebugExtensions.MustNotBeEmpty(outputFileName);
          File.AppendAllText(outputFileName, line + Environment.NewLine);
     }

     /// <summary>
     /// Returns the final button list and picks the default and cancel buttons. Feedback is dropped
     /// when disabled, OK is added when nothing is left, then Help and Feedback may be appended.
     /// Missing roles are then filled in and the result is checked.
     /// </summary>
     private MessageDefinition.Button[] ProcessButtons(MessageDefinition message, out MessageDefinition.ButtonType defaultButton, out MessageDefinition.ButtonType cancelButton)
     {
          var defaultButtonLocal = message.DefaultButton;
          var cancelButtonLocal = message.CancelButton;
          var buttons = message.Buttons;
          // This flag controls the Feedback button, not the Help button: it is added only for
          // submittable messages while feedback is enabled.
          var helpButton = message.Submitable && !ServiceStudio.UserSettings.Settings.Instance.IsFeedbackDisabled;
          const string reportFeedbackMessage = "https://success.bridania.com/Documentation/How-to-guides/Support_and_contact_channels/Report_issues_or_give_feedback_on_your_Personal_Pages_or_BridaNia_Server_and_ODC_software";
          var helpRef = message.HelpRef.ToString();

          if (ServiceStudio.UserSettings.Settings.Instance.IsFeedbackDisabled)
          {
               if (buttons.Any(x => x.Type == MessageDefinition.ButtonType.Feedback))
               {
                    buttons = buttons.Where(x => x.Type != MessageDefinition.ButtonType.Feedback).ToArray();
                    if (defaultButtonLocal == MessageDefinition.ButtonType.Feedback)
                    {
                         // A role that pointed at the removed Feedback button is cleared so that
                         // the fallback rules below choose it again.
                         defaultButtonLocal = MessageDefinition.ButtonType.None;
                    }
                    if (cancelButtonLocal == MessageDefinition.ButtonType.Feedback)
                    {
                         cancelButtonLocal = MessageDefinition.ButtonType.None;
                    }
               }
          }

          if (buttons.Length == 0)
          {
               // An empty list becomes a single OK button that is the default, and it is also the
               // cancel button unless a cancel button was already given.
               buttons = buttons.Concat(new MessageDefinition.Button[] { new(MessageDefinition.ButtonType.OK, null, null, true) }).ToArray();

               if (cancelButtonLocal == MessageDefinition.ButtonType.None)
               {
                    cancelButtonLocal = MessageDefinition.ButtonType.OK;
               }

               defaultButtonLocal = MessageDefinition.ButtonType.OK;
          }

          // Help is appended after every other button, even after the OK just added, so a message
          // with a help reference and no buttons ends with OK and Help.
          if (!string.IsNullOrEmpty(helpRef) && helpRef != reportFeedbackMessage)
          {
               buttons = buttons.Concat(new MessageDefinition.Button[] { new(MessageDefinition.ButtonType.Help, null, null, true) }).ToArray();
          }

          if (helpButton)
          {
               if (buttons.Count(button => button.Type == MessageDefinition.ButtonType.Feedback) == 0)
               {
                    // The appended Feedback button also replaces any default chosen earlier.
                    buttons = buttons.Concat(new MessageDefinition.Button[] { new(MessageDefinition.ButtonType.Feedback, "Help_Caption", null, true) }).ToArray();
                    defaultButtonLocal = MessageDefinition.ButtonType.Feedback;
               }
          }

          // With no default given, the single button is used, else Cancel, else No; for example
          // Yes and No gives a default of No, and Yes with YesToAll throws.
          if (defaultButtonLocal == MessageDefinition.ButtonType.None)
          {
               if (buttons.Length == 1)
               {
                    defaultButtonLocal = buttons[0].Type;
               }
               else if (buttons.Any(button => button.Type == MessageDefinition.ButtonType.Cancel))
               {
                    defaultButtonLocal = MessageDefinition.ButtonType.Cancel;
               }
               else if (buttons.Any(button => button.Type == MessageDefinition.ButtonType.No))
               {
                    defaultButtonLocal = MessageDefinition.ButtonType.No;
               }
               else
               {
                    throw new InvalidOperationException("Conflicting information about default button type between message definition and provider showing");
               }
          }

          if (!buttons.Any(button => button.Type == defaultButtonLocal))
          {
               throw new InvalidOperationException("Default button type is missing from the list of available MessageDefinition buttons.");
          }

          // The cancel fallback uses the same order as the default one, with OK added as the last
          // choice; for example OK and Feedback (default Feedback) gives OK as the cancel button.
          if (cancelButtonLocal == MessageDefinition.ButtonType.None)
          {
               if (buttons.Length == 1)
               {
                    cancelButtonLocal = buttons[0].Type;
               }
               else if (buttons.Any(button => button.Type == MessageDefinition.ButtonType.Cancel))
               {
                    cancelButtonLocal = MessageDefinition.ButtonType.Cancel;
               }
               else if (buttons.Any(button => button.Type == MessageDefinition.ButtonType.No))
               {
                    cancelButtonLocal = MessageDefinition.ButtonType.No;
               }
               else if (buttons.Any(button => button.Type == MessageDefinition.ButtonType.OK))
               {
                    cancelButtonLocal = MessageDefinition.ButtonType.OK;
               }
               else
               {
                    throw new InvalidOperationException("Conflicting information about default button type between message definition and provider showing");
               }
          }

          if (!buttons.Any(button => button.Type == cancelButtonLocal))
          {
               throw new InvalidOperationException("Cancel button type is missing from the list of available MessageDefinition buttons.");
          }

          var foundButtonTypes = new HashSet<MessageDefinition.ButtonType>();

          // Button types must be unique because a footer action id is the type name, so two
          // buttons of one type would share an id.
          foreach (var currButton in buttons)
          {
               if (!foundButtonTypes.Add(currButton.Type))
               {
                    throw new InvalidOperationException("Button types must not be repeated or the behavior is unpredictable");
               }
          }

          defaultButton = defaultButtonLocal;
          cancelButton = cancelButtonLocal;
          return buttons;
     }

     /// <summary>
     /// Each mapping entry becomes one row: First is the Excel column, Second.First the attribute,
     /// Second.Second the warning flag and Third the tooltip; entity "Customer" gives the header
     /// "'Customer' Attributes".
     /// </summary>
     private BootstrapTable GetBootstrapTable(string entityName, List<Triplet<string, Pair<string, bool>, string>> mapping)
     {
          var header = new BootstrapTableRow
          {
               firstColumn = ExcelColumnsHeader,
               secondColumn = string.Format(AttributesHeader, entityName)
          };

          var rows = mapping.Select(t => new BootstrapTableRow
          {
               firstColumn = t.First,
               secondColumn = t.Second.First,
               tooltip = t.Third,
               isWarningCase = t.Second.Second
          });

          return new BootstrapTable
          {
               headerRow = header,
               attributeRows = rows.ToArray()
          };
     }

     private static MessageViewType MessageTypeConverter(MessageType type)
     {
          switch (type)
          {
               case MessageType.Warning: return MessageViewType.Warning;
               case MessageType.Success: return MessageViewType.Success;
               case MessageType.Error:   return MessageViewType.Error;
               case MessageType.Information: return MessageViewType.Information;
               case MessageType.Help:    return MessageViewType.Help;
               default:                  throw new InvalidOperationException("Unknown message type while applying conversion" + type);
          }
     }
}
