/*
 * Hosts the license messages web view as a control. The constructor gives the base a new
 * LicenseMessagesViewModule. Both events and RefreshMessage pass straight through to that module,
 * so the handlers attached here are the ones the script side reaches.
 */
using System.Runtime.CompilerServices;
using ReactViewControl;
using ServiceStudio.Telemetry;
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation;

public class LicenseMessagesView : ExtendedReactView, ILicenseMessagesViewModule
{
	public LicenseMessagesView() : base(new LicenseMessagesViewModule()) { }
	
	/// <summary>
	/// Built on first read and cached, so every caller shares one adapter wrapping this control.
	/// </summary>
	public ILicenseMessagesView View => view ?? (view = new LicenseMessagesViewAdapter(this));
	ILicenseMessagesView view;
	
	protected LicenseMessagesViewModule MainModule => (LicenseMessagesViewModule)base.MainModule;
	
	public event LicenseMessagesViewGetLicenseMessagesEventHandler GetLicenseMessages
	{
		add { MainModule.GetLicenseMessages += value; }
		remove { MainModule.GetLicenseMessages -= value; }
	}
	
	public event LicenseMessagesViewCallActionEventHandler CallAction
	{
		add { MainModule.CallAction += value; }
		remove { MainModule.CallAction -= value; }
	}

	public void RefreshMessage()
	{
		MainModule.RefreshMessage();
	}
}
