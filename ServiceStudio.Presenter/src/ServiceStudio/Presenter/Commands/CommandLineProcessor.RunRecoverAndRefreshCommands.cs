/*
 * Runs command-line operations on an E-Space without a UI: publish, run, reference refresh and
 * change-tracking removal, each writing its outcome to a verify file, plus recovery and
 * crash-report commands. Each command declares its switch, name, accepted argument counts and
 * debug-only flag through CommandBase overrides, and does its work in Execute. The verify-style
 * commands follow one order: reset settings, read positional arguments, build a mock aggregator
 * presenter, call LoginOrThrow, load the E-Space in a using block, do the work, then write the
 * verify file. Any exception becomes an abnormal-error verify file and a failure result.
 */
using BridaNia.Model.Implementation.Oml;
using BridaNia.RuntimeCommon;
using BridaNia.RuntimeCommon.ObfuscationProperties;
using ServiceStudio.Commands;
using ServiceStudio.CrashAPI;
using ServiceStudio.Model;
using ServiceStudio.Presenter.AddRemoveReferences;
using ServiceStudio.Presenter.Crash;
using ServiceStudio.Telemetry;
using ServiceStudio.UserSettings;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;

namespace ServiceStudio.Presenter.Commands
{
	public static partial class CommandLineProcessor
	{
		/// <summary>
		/// Verify:
		///  - EspacePath: Full path of the ESpace
		///  - Verifypath: Full path of the output file containing the verification output
		///  - [Password]: Optional, password for password-protected E-Space
		/// </summary>
		private partial class PublishHandler : CommandBase
		{
			/// <summary>
			/// Arguments are positional: E-Space path, verify output path, expected-result file,
			/// constants file and helper directory, and a sixth, when present, is the password.
			/// Returns failure if anything throws or if publish logged any message of type Error,
			/// and success otherwise.
			/// </summary>
			public override Result Execute(string[] commandLineArguments, PresenterFactory presenterFactory)
			{
				// Switches settings to defaults with saving disabled and turns off auto-save
				// before any model work starts; every command that touches a model here repeats
				// these two steps.
				Settings.Instance.DisableSaveAndSetDefaults();
				Settings.Instance.AutoSaveEnabled = false;
				string eSpacePath = commandLineArguments[0];
				string verifyFile = commandLineArguments[1];
				string expectedResultFile = commandLineArguments[2];
				string constantsFile = commandLineArguments[3];
				string helperDirectory = commandLineArguments[4];
				string password = commandLineArguments.Length == 6 ? commandLineArguments[5] : null;
				// Stays null if login or loading throws, but the catch returns failure in that
				// case before HasErrorMessages is reached.
				IEnumerable<MessageDefinition> loggedErrors = null;
				try
				{
					// This one presenter is shared by login, loading, publishing and message
					// retrieval.
					MockAggregatorPresenter presenter = new MockAggregatorPresenter(null, null, true, null, null, false);
					LoginOrThrow(presenter, expectedResultFile, constantsFile, helperDirectory, true);
					using (ESpace eSpace = LoadSpace(presenter, eSpacePath, password))
					{
						// Cached verification results in the whole E-Space are discarded inside a
						// named command on the presenter context, before publishing starts.
						Command.Execute(presenter.GetPresenterContext(), StringResources.LookupString(230819), () => ModelExtensions.RecursiveInvalidateVerifyCache(eSpace));
						string temporaryFile = FileSystemUtils.GetTemporaryFile();
						// Redirects the messages provider to a fresh temporary file, so text
						// written during publish can be read back from it afterwards.
						AbstractMessagesProvider.Instance.SetOutputFile(temporaryFile, false);
						RunPublishCommand(presenter);
						// Read right after publishing, because the presenter returns only the
						// messages of its last server operation.
						loggedErrors = presenter.GetLastServerOperationMessages();
						// The verify file must exist before the block below, which reloads it with
						// XElement.Load and appends to it.
						VerifyUtils.CreateVerifyFile(eSpace, verifyFile, loggedErrors);
						try
						{
							string content = null;
							if (File.Exists(temporaryFile))
							{
								content = File.ReadAllText(temporaryFile);
							}
							// Only non-empty captured output is appended; a missing or empty
							// temporary file leaves the verify file exactly as CreateVerifyFile
							// wrote it.
							if (!StringUtils.IsEmpty(content))
							{
								XElement expectedDocument = XElement.Load(verifyFile);
								// The appended element carries type InternalError, a fixed
								// looked-up value, the captured text and two empty child elements.
								XElement expectedRoot = new XElement(StringResources.LookupString(230834),
									new XElement(StringResources.LookupString(230838), MessageType.InternalError),
									new XElement(StringResources.LookupString(230857), StringResources.LookupString(230849)),
									new XElement(StringResources.LookupString(230870), content),
									new XElement(StringResources.LookupString(230888)),
									new XElement(StringResources.LookupString(230892)));
								expectedDocument.Add(expectedRoot);
								expectedDocument.Save(verifyFile);
							}
						}
						finally
						{
							// Runs even if reading or appending throws, so the temporary file is
							// removed before that exception reaches the outer catch.
							if (File.Exists(temporaryFile))
							{
								File.Delete(temporaryFile);
							}
						}
					}
				}
				catch (Exception exception)
				{
					// Any failure, whether in login, load, publish or XML handling, is written as
					// an abnormal-error verify file for this E-Space path.
					VerifyUtils.CreateVerifyFileAbnormalError(verifyFile, eSpacePath, exception);
					return Result.ExitWithFailure;
				}
				// Publish can finish without throwing yet still log errors; those turn into a
				// failure exit code here.
				if (HasErrorMessages(loggedErrors))
				{
					return Result.ExitWithFailure;
				}
				return Result.ExitWithSuccess;
			}

			/// <summary>
			/// A null sequence counts as no errors, and only MessageType.Error counts, so warnings
			/// and InternalError entries do not fail the command.
			/// </summary>
			private bool HasErrorMessages(IEnumerable<MessageDefinition> messages)
			{
				if (messages == null)
				{
					return false;
				}
				return messages.Any(message => message.Type == MessageType.Error);
			}
		}

		/// <summary>
		/// Run:
		///  - EspacePath: Full path of the ESpace
		///  - Verifypath: Full path of the output file containing the verification output
		///  - [recover]: Optional, publishes before running and keeps the publish messages
		///  - [Password]: Optional, password for password-protected E-Space
		/// </summary>
		internal class RunCommand : CommandBase
		{
			public override CommandLineSwitch CommandSwitch
			{
				get
				{
					return CommandLineSwitch.Run;
				}
			}

			public override string CommandName
			{
				get
				{
					return StringResources.LookupString(230885);
				}
			}

			/// <summary>
			/// Five base arguments, then a sixth that is either the recover keyword or a password,
			/// then a seventh that is the password when the sixth is the keyword.
			/// </summary>
			public override int[] ArgumentCounts
			{
				get
				{
					return new int[]
					{
						5,
						6,
						7
					};
				}
			}

			public override bool IsDebugOnly
			{
				get
				{
					// Whether this command counts as debug-only follows the runtime's debug mode.
					return ServiceStudio.Runtime.Instance.DebugMode;
				}
			}

			/// <summary>
			/// Argument parsing: with 5 arguments, no recover and no password; with 6, the sixth
			/// turns on recover if it matches the keyword and is otherwise the password; with 7,
			/// the sixth must be the keyword and the seventh is the password, or the command
			/// returns invalid arguments before anything is loaded. For example, [..., "Secret"]
			/// gives password "Secret" with no publish, and [..., keyword, "Secret"] gives both.
			/// </summary>
			public override Result Execute(string[] commandLineArguments, PresenterFactory presenterFactory)
			{
				Settings.Instance.DisableSaveAndSetDefaults();
				Settings.Instance.AutoSaveEnabled = false;
				bool silentAndRecover = false;
				string eSpacePath = commandLineArguments[0];
				string verifyFile = commandLineArguments[1];
				string expectedResultFile = commandLineArguments[2];
				string constantsFile = commandLineArguments[3];
				string helperDirectory = commandLineArguments[4];
				string password = null;
				if (commandLineArguments.Length == 6)
				{
					// The argument is lowercased before the comparison, so the keyword may be
					// typed in any case.
					if (commandLineArguments[5].ToLowerInvariant() == StringResources.LookupString(230473))
					{
						silentAndRecover = true;
					}
					else
					{
						password = commandLineArguments[5];
					}
				}
				else if (commandLineArguments.Length == 7)
				{
					if (commandLineArguments[5].ToLowerInvariant() == StringResources.LookupString(230473))
					{
						silentAndRecover = true;
						password = commandLineArguments[6];
					}
					else
					{
						return Result.ExitWithInvalidArguments;
					}
				}

				try
				{
					MockAggregatorPresenter presenter = new MockAggregatorPresenter(null, null, true, null, null, false);

					LoginOrThrow(presenter, expectedResultFile, constantsFile, helperDirectory, true);

					using (ESpace eSpace = LoadSpace(presenter, eSpacePath, password))
					{
						string temporaryFile = FileSystemUtils.GetTemporaryFile();

						List<MessageDefinition> buildMessages;

						// With recover, publish runs first and its messages are kept. Without it,
						// the provider is not redirected, so this method writes nothing to the
						// temporary file.
						if (silentAndRecover)
						{
							AbstractMessagesProvider.Instance.SetOutputFile(temporaryFile, false);
							RunPublishCommand(presenter);
							buildMessages = new List<MessageDefinition>(presenter.GetLastServerOperationMessages());
						}
						else
						{
							buildMessages = new List<MessageDefinition>();
						}

						// The presenter is passed in both argument positions, and
						// WaitForServerReady is called before messages are read so they come from
						// the finished run.
						Run.Instance.Execute(presenter, presenter);

						WaitForServerReady(presenter);
						// The merged list puts publish messages first and run messages after.
						// Unlike publish, this command returns success whatever message types are
						// present; only an exception makes it fail.
						List<MessageDefinition> messages = new List<MessageDefinition>();
						messages.AddRange(buildMessages);
						messages.AddRange(presenter.GetLastServerOperationMessages());

						VerifyUtils.CreateVerifyFile(eSpace, verifyFile, messages);

						try
						{
							string content = null;
							if (File.Exists(temporaryFile))
							{
								content = File.ReadAllText(temporaryFile);
							}
							if (!StringUtils.IsEmpty(content))
							{
								XElement expectedDocument = XElement.Load(verifyFile);
								XElement expectedRoot = new XElement(StringResources.LookupString(230465),
									new XElement(StringResources.LookupString(230469), MessageType.InternalError),
									new XElement(StringResources.LookupString(230488), StringResources.LookupString(230480)),
									new XElement(StringResources.LookupString(230501), content),
									new XElement(StringResources.LookupString(230527)),
									new XElement(StringResources.LookupString(230515)));
								expectedDocument.Add(expectedRoot);
								expectedDocument.Save(verifyFile);
							}
						}
						finally
						{
							if (File.Exists(temporaryFile))
							{
								File.Delete(temporaryFile);
							}
						}
					}
				}
				catch (Exception exception)
				{
					VerifyUtils.CreateVerifyFileAbnormalError(verifyFile, eSpacePath, exception);
					return Result.ExitWithFailure;
				}
				return Result.ExitWithSuccess;
			}
		}

		/// <summary>
		/// Parses and runs exactly like RunCommand and differs only in the switch it answers to.
		/// </summary>
		internal class PartialRunCommand : CommandLineProcessor.RunCommand
		{
			public override CommandLineSwitch CommandSwitch
			{
				get
				{
					return CommandLineSwitch.Partial;
				}
			}
		}

		/// <summary>
		/// Recover
		/// </summary>
		private class RecoverCommand : CommandBase
		{
			public override CommandLineSwitch CommandSwitch
			{
				get
				{
					return CommandLineSwitch.Recover;
				}
			}

			public override string CommandName
			{
				get
				{
					return StringResources.LookupString(230516);
				}
			}

			public override bool IsDebugOnly
			{
				get
				{
					return true;
				}
			}

			public override int[] ArgumentCounts
			{
				get
				{
					return new int[]
					{
						1, // EspacePath
						2  // EspacePath, Password
					};
				}
			}

			public override bool RequiresLoadOfAllModelFeatures
			{
				get
				{
					return true;
				}
			}

			/// <summary>
			/// Uses a presenter built with no auto-login, loads and opens the E-Space in the same
			/// aggregator, and then, in the returned presenter's context, deletes the file that was
			/// loaded. Returns StayOpen, while the other commands here return an exit result.
			/// </summary>
			public override Result Execute(string[] commandLineArguments, PresenterFactory presenterFactory)
			{
				ITopLevelPresenter presenter = presenterFactory(AutoLoginType.None);

				string url = commandLineArguments[0];
				// A missing password becomes an empty string rather than null.
				string password = commandLineArguments.Length > 1 ? commandLineArguments[1] : string.Empty;

				((ITopLevelPresenter)ESpaceLoader.TryLoadAndOpenInSameAggregator(presenter, url, password, true, true, null, null, "", false, true, false, default(bool?), false))
					.ExecuteInContext(() => File.Delete(url), false, true);

				return Result.StayOpen;
			}
		}

		/// <summary>
		/// SilentRecover
		/// </summary>
		private class SilentRecoverCommand : CommandBase
		{
			public override CommandLineSwitch CommandSwitch
			{
				get
				{
					return CommandLineSwitch.SilentRecover;
				}
			}

			public override string CommandName => StringResources.LookupString(230550);

			public override bool IsDebugOnly
			{
				get
				{
					return true;
				}
			}

			public override int[] ArgumentCounts
			{
				get
				{
					return new int[]
					{
						1, // EspacePath
						2  // EspacePath, Password
					};
				}
			}

			public override bool RequiresLoadOfAllModelFeatures
			{
				get
				{
					return true;
				}
			}

			/// <summary>
			/// Loads the E-Space directly, with no presenter or login, and sends messages to the
			/// console. With one argument the file is saved back over itself. With two, the second
			/// value is passed as the load password and is also used as the folder of the saved
			/// copy: url C:\a\x.oml with second value D:\out saves to D:\out\x.oml.
			/// </summary>
			public override Result Execute(string[] commandLineArguments, PresenterFactory presenterFactory)
			{
				Settings.Instance.DisableSaveAndSetDefaults();
				Settings.Instance.AutoSaveEnabled = false;
				AbstractMessagesProvider.Instance.RedirectOutputToConsole();
				string url = commandLineArguments[0];
				string password = commandLineArguments.Length > 1 ? commandLineArguments[1] : string.Empty;
				System.Console.WriteLine(StringResources.LookupString(230588) + url);
				using (ESpace eSpace = ESpace.Load(url, password, null, true, false, null))
				{
					string savePath;
					//If no path specified then save the file in the local folder
					if (StringUtils.IsEmpty(password))
					{
						savePath = url;
					}
					else
					{ //Otherwise we need to build a new path based on where we are saving the file
						FileInfo fileInfo = new FileInfo(url);
						savePath = Path.Combine(password, fileInfo.Name);
					}
					// The save is wrapped in SkipCreateVersionsIn, the same way
					// SaveWithoutChangeTracking saves.
					eSpace.SkipCreateVersionsIn(() => eSpace.Save(savePath));
				}

				return Result.ExitWithSuccess;
			}
		}

		/// <summary>
		/// RecoverCrash
		/// </summary>
		internal class RecoverCrashCommand : CommandBase
		{
			private const string crashSummary = "Unhandled Service Studio crash.";
			private const int ProcessWaitTimeInMs = 30000;

			public override CommandLineSwitch CommandSwitch
			{
				get
				{
					return CommandLineSwitch.RecoverCrash;
				}
			}

			public override string CommandName
			{
				get
				{
					return StringResources.LookupString(230600);
				}
			}

			public override int[] ArgumentCounts
			{
				get
				{
					return new int[]
					{
						0,
						1, // MetamodelObjectKey
						2, // MetamodelObjectKey, EspacePath
					};
				}
			}

			public override bool IsDebugOnly
			{
				get
				{
					return false;
				}
			}

			public override bool AllowProcessRecycle
			{
				get
				{
					return false;
				}
			}

			public override Result Execute(string[] commandLineArguments, PresenterFactory presenterFactory)
			{
				// Blocks the calling thread for a fixed 30 seconds before reading any arguments or
				// sending anything.
				int eSpaceLoadingWaitTimeInMs = 30000;
				Thread.Sleep(eSpaceLoadingWaitTimeInMs);
				string metamodelObjectKey = string.Empty;
				// Zero arguments are allowed and the array is null-checked, so missing values stay
				// empty strings, and SubmitCrashReport then attaches no E-Space and adds no key.
				if (commandLineArguments != null && commandLineArguments.Length >= 1)
				{
					metamodelObjectKey = commandLineArguments[0];
				}
				string eSpacePath = string.Empty;
				if (commandLineArguments != null && commandLineArguments.Length >= 2)
				{
					eSpacePath = commandLineArguments[1];
				}
				SubmitCrashReport(metamodelObjectKey, eSpacePath);
				return Result.ExitWithSuccess;
			}

			/// <summary>
			/// Sends the crash report and the E-Space file.
			/// </summary>
			/// <param name="metamodelObjectKey">Key of the model object associated with the crash, sometimes an empty string.</param>
			/// <param name="eSpacePath">Opened E-Space file path.</param>
			private static void SubmitCrashReport(string metamodelObjectKey, string eSpacePath)
			{
				// Each crash metadata file becomes an attachment holding the UTF-8 bytes of its
				// contents.
				var crashReportFiles = CrashMetadataServiceFactory
					.GetInstance()
					.GetCrashMetadataFiles()
					.Select(cmf => new FeedbackSubmissionProvider.FeedbackAttachment(cmf.FileName, System.Text.Encoding.UTF8.GetBytes(cmf.Contents)))
					.ToList();

				//Attach E-Space to report if it exists
				if (File.Exists(eSpacePath))
				{
					// The E-Space is read fully into memory and then deleted from disk, so it
					// exists afterwards only as this attachment. An empty path fails File.Exists
					// and skips this step.
					crashReportFiles.Add(new FeedbackSubmissionProvider.FeedbackAttachment(StringResources.LookupString(230632), File.ReadAllBytes(eSpacePath)));
					File.Delete(eSpacePath);
				}

				Dictionary<string, object> data = new Dictionary<string, object>();

				// The object key goes into the telemetry parameters only when it is non-empty.
				if (!string.IsNullOrEmpty(metamodelObjectKey))
				{
					data.Add(StringResources.LookupString(230640), metamodelObjectKey);
				}

				// Logs an unrecoverable crash with scope Unspecified and experience SSOffline; the
				// returned id is passed to SubmitFeedback to link the feedback to this event.
				var exceptionId = SSTelemetry.Error.Crash(
					exception: new Exception(StringResources.LookupString(231174)),
					isUnrecoverable: true,
					exceptionScope: ExceptionType.Unspecified.ToString(),
					crashExperience: CrashExperience.SSOffline.ToString(),
					extraParameters: data
				);

				RuntimeImplementation.Instance.SubmitFeedback(
					null,
					FeedbackSubmissionProvider.SubmitFeedbackFrom.RecoverFromCrash,
					StringResources.LookupString(231174),
					crashReportFiles.ToArray(),
					string.Empty,
					string.Empty,
					exceptionId,
					true,
					() => string.Empty,
					null);

				// Called after SubmitFeedback returns, so the command's exit result is produced
				// only after this call completes.
				CrashReporter.WaitForRunningProcesses();
			}
		}

		/// <summary>
		/// Refresh
		/// </summary>
		[DoNotObfuscateType]
		internal class RefreshCommand : CommandBase
		{
			public override CommandLineSwitch CommandSwitch
			{
				get
				{
					return CommandLineSwitch.Refresh;
				}
			}

			public override string CommandName
			{
				get
				{
					return StringResources.LookupString(231206);
				}
			}

			public override bool IsDebugOnly
			{
				get
				{
					return true;
				}
			}

			public override int[] ArgumentCounts
			{
				get
				{
					return new int[]
					{
						5,
						6, // ..., password
					};
				}
			}

			public override bool RequiresLoadOfAllModelFeatures
			{
				get
				{
					return true;
				}
			}

			/// <summary>
			/// Takes the same five or six positional arguments as publish. It refreshes every
			/// reference, writes a verify file with no messages, and saves the E-Space back to its
			/// own path only when the refresh reports a change.
			/// </summary>
			[DoNotObfuscate]
			internal CommandLineProcessor.Result RefreshAllReferences(string[] CmdArgs)
			{
				Settings.Instance.DisableSaveAndSetDefaults();
				Settings.Instance.AutoSaveEnabled = false;
				string eSpacePath = CmdArgs[0];
				string verifyFile = CmdArgs[1];
				string expectedResultFile = CmdArgs[2];
				string constantsFile = CmdArgs[3];
				string helperDirectory = CmdArgs[4];
				string password = CmdArgs.Length == 6 ? CmdArgs[5] : null;
				try
				{
					MockAggregatorPresenter presenter = new MockAggregatorPresenter(null, null, true, null, null, false);
					LoginOrThrow(presenter, expectedResultFile, constantsFile, helperDirectory, true);
					using (ESpace mespace = LoadSpace(presenter, eSpacePath, password))
					{
						// Captured before the refresh and restored just before saving, so any
						// change the refresh makes to LastChangedBy is not written to the file.
						string lastChangedBy = mespace.LastChangedBy;

						// Replaces the protected-module check with a predicate that accepts every
						// key, and it stays that way for the rest of the process.
						Settings.Instance.AllowProtectedESpacesAndExtensions = key => true;
						bool hasChanged = ReferencesManager.RefreshAllReferences(presenter, mespace);

						// Written whether or not anything changed, and before the save.
						VerifyUtils.CreateVerifyFile(mespace, verifyFile, null);
						if (hasChanged)
						{
							mespace.LastChangedBy = lastChangedBy;
							mespace.Save(eSpacePath);
						}
					}
				}
				catch (Exception exception)
				{
					VerifyUtils.CreateVerifyFileAbnormalError(verifyFile, eSpacePath, exception);
					return Result.ExitWithFailure;
				}
				return Result.ExitWithSuccess;
			}

			/// <summary>
			/// Only forwards the arguments; presenterFactory is not used.
			/// </summary>
			public override CommandLineProcessor.Result Execute(string[] commandLineArguments, PresenterFactory presenterFactory)
			{
				return RefreshAllReferences(commandLineArguments);
			}
		}

		/// <summary>
		/// Refresh Specific
		/// </summary>
		internal class RefreshSpecificCommand : CommandBase
		{
			public override CommandLineSwitch CommandSwitch
			{
				get
				{
					return CommandLineSwitch.RefreshSpecific;
				}
			}

			public override string CommandName
			{
				get
				{
					return StringResources.LookupString(231292);
				}
			}

			public override bool IsDebugOnly
			{
				get
				{
					return false;
				}
			}

			/// <summary>
			/// Five base arguments plus 1 to 21 E-Space keys.
			/// </summary>
			public override int[] ArgumentCounts
			{
				get
				{
					return new int[]
					{
							6,
							7,
							8,
							9,
							10,
							11,
							12,
							13,
							14,
							15,
							16,
							17,
							18,
							19,
							20,
							21,
							22,
							23,
							24,
							25,
							26,
					};
				}
			}

			public override bool RequiresLoadOfAllModelFeatures
			{
				get
				{
					return true;
				}
			}

			public override Result Execute(string[] commandLineArguments, PresenterFactory presenterFactory)
			{
				Settings.Instance.DisableSaveAndSetDefaults();
				Settings.Instance.AutoSaveEnabled = false;
				string eSpacePath = commandLineArguments[0];
				string verifyFile = commandLineArguments[1];
				string expectedResultFile = commandLineArguments[2];
				string constantsFile = commandLineArguments[3];
				string helperDirectory = commandLineArguments[4];
				// Every argument from index 5 on is a key to refresh, and repeated keys collapse
				// into one entry in the set.
				HashSet<string> eSpacesKeys = new HashSet<string>();
				for (int i = 5; i < commandLineArguments.Length; i++)
				{
					eSpacesKeys.Add(commandLineArguments[i]);
				}
				try
				{
					MockAggregatorPresenter presenter = new MockAggregatorPresenter(null, null, true, null, null, false);
					LoginOrThrow(presenter, expectedResultFile, constantsFile, helperDirectory, true);
					// There is no password argument in this command, so the E-Space is always
					// loaded with a null password.
					using (ESpace mespace = LoadSpace(presenter, eSpacePath, null))
					{
						// Same capture-and-restore of LastChangedBy as in RefreshAllReferences, so
						// a save keeps the earlier value.
						string lastChangedBy = mespace.LastChangedBy;

						Settings.Instance.AllowProtectedESpacesAndExtensions = key => true;
						bool hasChanged = ReferencesManager.RefreshSpecificReferences(presenter, mespace, eSpacesKeys);

						VerifyUtils.CreateVerifyFile(mespace, verifyFile, null);
						if (hasChanged)
						{
							mespace.LastChangedBy = lastChangedBy;
							mespace.Save(eSpacePath);
						}
					}
				}
				catch (Exception exception)
				{
					VerifyUtils.CreateVerifyFileAbnormalError(verifyFile, eSpacePath, exception);
					return Result.ExitWithFailure;
				}
				return Result.ExitWithSuccess;
			}
		}

		/// <summary>
		/// RemoveChangeTracking
		/// </summary>
		internal class RemoveChangeTrackingCommand : CommandBase
		{
			public override bool IsDebugOnly
			{
				get
				{
					return true;
				}
			}

			public override CommandLineSwitch CommandSwitch
			{
				get
				{
					return CommandLineSwitch.RemoveChangeTracking;
				}
			}

			public override string CommandName
			{
				get
				{
					return StringResources.LookupString(231392);
				}
			}

			public override int[] ArgumentCounts
			{
				get
				{
					return new int[]
					{
						1, // eSpacePath
						2, // eSpacePath, password
					};
				}
			}

			public override bool RequiresLoadOfAllModelFeatures
			{
				get
				{
					return true;
				}
			}

			/// <summary>
			/// Works on the file through Oml, without a presenter, login or ESpace load.
			/// </summary>
			public override Result Execute(string[] commandLineArguments, PresenterFactory presenterFactory)
			{
				Settings.Instance.DisableSaveAndSetDefaults();
				Settings.Instance.AutoSaveEnabled = false;
				AbstractMessagesProvider.Instance.RedirectOutputToConsole();
				string eSpacePath = commandLineArguments[0];
				RemoveChangeTrackingFromFile(eSpacePath);
				return Result.ExitWithSuccess;
			}

			/// <summary>
			/// Remove change tracking from the fragments of the E-Space file
			/// </summary>
			/// <param name="eSpacePath"></param>
			internal static void RemoveChangeTrackingFromFile(string eSpacePath)
			{
				// The Oml object is disposed when the using block ends, right after the fragments
				// have had change tracking removed.
				using (Oml espaceOml = new Oml(eSpacePath, null, null))
				{
					espaceOml.RemoveChangeTrackingFromFragments();
				}
			}

			/// <summary>
			/// Changes the caller's ESpace in place, removing its change tracking, and then saves
			/// it to the given path inside SkipCreateVersionsIn.
			/// </summary>
			public static void SaveWithoutChangeTracking(ESpace beforeEspace, string eSpacePath)
			{
				ESpace espace = beforeEspace;
				string savePath = eSpacePath;
				espace.RemoveChangeTracking();
				espace.SkipCreateVersionsIn(() => espace.Save(savePath));
			}
		}

		/// <summary>
		/// ImportResource
		/// </summary>
		private partial class ImportResourceCommand : CommandBase
		{
			public override CommandLineSwitch CommandSwitch
			{
				get
				{
					return CommandLineSwitch.ImportResource;
				}
			}

			public override bool IsDebugOnly
			{
				get
				{
					return true;
				}
			}

			public override string CommandName
			{
				get
				{
					return StringResources.LookupString(230924);
				}
			}

			public override int[] ArgumentCounts
			{
				get
				{
					// Accepts two to six arguments.
					return new int[]
					{
						2,
						3,
						4,
						5,
						6
					};
				}
			}

			public override bool RequiresLoadOfAllModelFeatures
			{
				get
				{
					return true;
				}
			}
		}
	}
}
