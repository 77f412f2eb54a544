using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using System.Net;
using BridaNia.RuntimeCommon;
using System.Collections.Specialized;
using System.Threading;
using System.Reactive.Concurrency;
using ServiceStudio.FeatureManagement.FeatureManagement;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive;
using System.Diagnostics;
using System.Reactive.Threading.Tasks;
using ServiceStudio.UserSettings;
using System.ServiceModel;
using BridaNia.Communication.WebServices;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;

#region Beta

namespace ServiceStudio.FeatureManagement
{
	// This class holds the application's IBetaLog and decides whether its publishing pipeline gets initialized.
	public static class Beta
	{
		#region Fields

		// make sure you change this for BETA with sufix 'x' (beta1 => beta1x)
		private const bool IS_BETA_BUILD = false;

		public static readonly IBetaLog Log;

		private static bool _skipInit = false;

		#endregion


		#region Constructors

		static Beta()
		{
			// This only sets the flag. Whether publishing starts is decided later, when Init reads
			// SkipInit.
			if (!Features.Instance.BetaLogMetricsOnNonBeta)
			{
				SkipInit = true;
			}

			// we exceptionally allow BetaLog to be created regardless of the IS_BETA_BUILD constant. this is so that undocumented features
			// are not silently left un-signalled in case of not creating a beta build.
			Log = new BetaLog();
		}

		#endregion


		#region Methods

		/// <summary>
		/// This method should be called in Unit Tests only. It will flush the log and reset it without setting up any publishing,
		/// so nothing is sent to the server.
		/// </summary>
		public static void SetupForUnitTests()
		{
			// SkipInit is set before Init, so Init only replaces the subject and subscribes
			// nothing.
			SkipInit = true;
			BetaLog betaLog = (BetaLog)Log;
			betaLog.Flush();
			betaLog.BufferMethod = null;
			betaLog.PublishMethod = null;
			betaLog.Init();
		}

		/// <summary>
		/// This method should be called in Unit Tests only. Allows us to cleanup and prepare a subscription using the provided parameters.
		/// This allows us to validate publish calls.
		/// </summary>
		/// <param name="bufferFunc">Buffer method, ie:. message => message.Buffer(200)</param>
		/// <param name="publishFunc">Publish method, ie:. message => Observable.Return(Unit.Default)</param>
		public static void SetupForUnitTests(Func<IObservable<string>, IObservable<IList<string>>> bufferFunc, Func<IList<string>, IObservable<Unit>> publishFunc)
		{
			// SkipInit is cleared before Init, so the supplied functions are wired into the
			// pipeline.
			SkipInit = false;
			BetaLog betaLog = (BetaLog)Log;
			betaLog.Flush();
			betaLog.BufferMethod = bufferFunc;
			betaLog.PublishMethod = publishFunc;
			betaLog.Init();
		}

		internal static bool SkipInit
		{
			get
			{
				lock (typeof(Beta))
				{
					return _skipInit;
				}
			}

			set
			{
				lock (typeof(Beta))
				{
					_skipInit = value;
				}
			}
		}

		#endregion
	}

	// this is the non-beta IBetaLog. All methods attempt to do nothing. Should never be known in any way outside this file.
	// there is no need to demand that this, special version of the implementation, have any more qualities than what is
	// stated in the interface.
	class VoidLog : IBetaLog
	{
		#region Methods

		public void Notify(string msg)
		{
		}

		public void Time(string msg, Action timeAction)
		{
			// in VoidLog's case, note that we establish no time tracking; we just execute the action.
			timeAction();
		}

		public void Flush()
		{
		}
		public void Init()
		{
		}

		#endregion
	}

	class BetaLog : IBetaLog
	{
		#region Fields

		// should we have to move this server to any other URL, all we need to do is change this constant, rebuild and release in Release Candidate.
		private const string endpointurl = "http://betalogs.example/BetaLogs/log.aspx";

		private IConnectableObservable<Unit> publications;
		private readonly string logfile;
		private readonly string ssversion;

		private Func<IObservable<string>, IObservable<IList<string>>> bufferMethod;
		private Func<IList<string>, IObservable<Unit>> publishMethod;

		/// <summary>
		/// This exists so it can be overridden in testing, since we want to call the server a fixed number of times regardless of how fast
		/// it responds.
		/// </summary>
		internal Func<IObservable<string>, IObservable<IList<string>>> BufferMethod
		{
			// Assigning null restores the default of buffering in batches of 200.
			private get { return bufferMethod ?? Buffer; }
			set { bufferMethod = value; }
		}

		/// <summary>
		/// This exists so it can be overridden in testing, since we don't want to actually publish messages to the server.
		/// </summary>
		internal Func<IList<string>, IObservable<Unit>> PublishMethod
		{
			// Assigning null restores the real upload.
			private get { return publishMethod ?? PublishMessages; }
			set { publishMethod = value; }
		}

		#endregion


		#region Methods

		public void Notify(string msg)
		{
			// The opt-out setting is read on every call, so changing it takes effect immediately.
			if (!Settings.Instance.DisabledCommunications)
			{
				this.messages.OnNext(msg);
			}
		}

		/// <summary>
		/// The finally block logs the elapsed milliseconds even when timeAction throws. The
		/// exception still propagates to the caller.
		/// </summary>
		public void Time(string msg, Action timeAction)
		{
			Stopwatch sw = new Stopwatch();
			this.messages.OnNext(msg + " (timer started)");
			try
			{
				sw.Start();
				timeAction();
			}
			finally
			{
				sw.Stop();
				this.messages.OnNext(msg + " (timer stopped) " + sw.ElapsedMilliseconds);
			}
		}

		#endregion


		#region Constructors

		private Subject<string> messages = new Subject<string>();

		public BetaLog()
		{
			string fileCodeName = GetFileCodeName();
			// Seconds since 2001-01-01 in local time, as a double with a fractional part. Together
			// with the process id, this gives each run its own log name.
			double logDateTimeStamp = (DateTime.Now - new DateTime(2001, 1, 1)).TotalSeconds;

			string logFname = string.Format("{0}-{1}-{2}.log", fileCodeName, logDateTimeStamp, Process.GetCurrentProcess().Id);

			this.logfile = logFname;
			// we want to include the build number in the log id (so we know what build generated the logs) and if there's an update available we must send the current version, not the new one.
			this.ssversion = FileVersionInfo.GetVersionInfo((System.Reflection.Assembly.GetEntryAssembly() ?? System.Reflection.Assembly.GetExecutingAssembly()).Location).ProductVersion;
		}
		private static string GetFileCodeName()
		{
			// CAREFUL because we don't want to leak real user logins. The purpose of the following code is to generate a different codename for each user. We used to calculate a SHA1 of
			// the UserName, but didn't have enough entropy, and we are restricted by the characters allowed in file names. Encoding.UTF8.GetBytes(Environment.UserName) would be off-the-eight
			// but some users have ridiculous login names which would take the file name to extreme sizes. This is the simplest (and least risky) archive which solves the problem, and is just
			// enough to identify users between lists of messages.
			// Users in the "BRIDANIA" domain are named by their username so we can quickly access the data concerning them to fetch debug files, etc.

			string domainName = "";
			// An unset variable returns null and a failed read leaves "". Either way the hashed
			// branch is taken.
			try { domainName = Environment.GetEnvironmentVariable("USERDOMAIN"); } catch { }

			if (domainName == "BRIDANIA")
			{
				return Environment.UserName;
			}
			else
			{
				// Formats the int as 8 hex digits. A negative hash gives its two's complement, so
				// -1 becomes "ffffffff".
				return Environment.UserName.GetHashCode().ToString("x8");
			}
		}

		public void Init()
		{
			// Flush completes the subject, and a completed subject ignores OnNext, so each Init
			// starts a new one. This runs before the SkipInit check so Notify keeps working even
			// when nothing is published.
			this.messages = new Subject<string>();

			if (Beta.SkipInit)
			{
				// don't do anything since we skip init (most possibly unit testing in progress)
				return;
			}

			// timestamp the messages, collect them in batches (200 messages by default) and publish each non-empty batch
			// on the thread pool. publishing failures are swallowed; we don't want the UI to be blocked for a number of
			// seconds because we're transmitting messages.

			IObservable<string> timeStampedMessages = from m in this.messages.Synchronize().TimeInterval()
													  select DateTime.UtcNow.ToString("O") + " (" + m.Interval + ") " + m.Value;

			IObservable<IList<string>> bufferedMessages = BufferMethod(timeStampedMessages);
			Func<IList<string>, IObservable<Unit>> publish = PublishMethod;

			// Empty batches never reach PublishMethod. SelectMany calls the selector inside
			// OnNext, and PublishMessages blocks, so uploads run one at a time on a pool thread.
			this.publications = bufferedMessages
				.Where(b => b.Any())
				.ObserveOn(ThreadPoolScheduler.Instance)
				.SelectMany(b => publish(b).Catch(Observable.Empty<Unit>()))
				.Publish();

			// The empty error handler keeps a failed upload from being rethrown on the thread
			// pool.
			this.publications.Retry().Subscribe(_ => { }, _ => { });

			// Subscribe first and connect second, so no batch is produced before an observer
			// exists. The start line is sent after Connect because the subject does not replay
			// earlier messages.
			this.publications.Connect();
			this.messages.OnNext("## logging session start ##");
		}

		private static IObservable<IList<string>> Buffer(IObservable<string> timeStampedMessages)
		{
			return timeStampedMessages.Buffer(200);
		}

		private IObservable<Unit> PublishMessages(IList<string> messages)
		{
			try
			{
				using (WebClient w = new WebClient())
				{
					NameValueCollection values = new NameValueCollection
                    {
                        { "logname", this.logfile },
                        { "version", this.ssversion },
                        { "content", messages.StrCat("\n") }
                    };
					// This is a synchronous form POST. Any response other than a trimmed "OK" is
					// treated as a failure, with the body used as the exception message.
					byte[] response = w.UploadValues(BetaLog.endpointurl, values);
					// the receiving server stamps out "OK" plainly and simply, which means success
					if (Encoding.UTF8.GetString(response).Trim() == "OK")
					{
						return Observable.Return(Unit.Default);
					}
					else
					{
						Exception ex = new Exception(Encoding.UTF8.GetString(response));
						return Observable.Throw<Unit>(ex);
					}
				}
			}
			catch (Exception ex)
			{
				// we must return an observable even in failure, because this operation happens in a different thread; the
				// error is propagated through the observable pipeline instead of being thrown.
				return Observable.Throw<Unit>(ex);
			}
		}

		public void Flush()
		{
			try
			{
				// There are no observers when Init skipped publishing, or after a previous Flush
				// completed the subject. Calling Flush twice is therefore harmless.
				if (!this.messages.HasObservers)
				{
					return;
				}
				this.messages.OnNext("## session completed ##");
				this.messages.OnCompleted();
				// quit with all messages having been output (or not)
				this.publications.Timeout(TimeSpan.FromSeconds(5)).LastOrDefault();
			}
			catch
			{
			}
		}

		#endregion
	}
}

namespace ServiceStudio.FeatureManagement
{
	public class FeatureManagementWebService : FeatureManagementCommunicationsProvider
	{
		const string baseAddress = "http://catalog.example/AppCatalogBO";

		static FeatureManagementSoapClient GetFeatureManagementSoapClient()
		{
			FeatureManagementSoapClient client = new FeatureManagementSoapClient();
			// The address is filled from configuration when present. Only without it is the
			// built-in address used.
			if (client.Endpoint.Address == null) // if the endpoint address was set explicitly, this is not null
			{
				client.Endpoint.Address = new EndpointAddress(baseAddress + "/FeatureManagement.asmx");
			}
			client.SetTimeoutInSeconds(Settings.Instance.ServerCommunicationShortTimeoutInSeconds,
				Settings.Instance.ServerCommunicationShortTimeoutInSeconds);
			return client;
		}

		public bool GetFeaturesList(string featureHash, string activationCode, string installerID, string version,
					string LUV, out FeatureManagement.Feature[] featureList, out string newFeatureHash)
		{
			FeatureManagement.FeatureManagementSoapClient client = GetFeatureManagementSoapClient();
			// The return value is the service's FeaturesUpdated flag.
			return client.GetFeatureList(featureHash, activationCode, installerID, version, LUV,
				out featureList, out newFeatureHash);
		}

	}
}

#endregion
