using BridaNia.Communication.Identity.Login;
using System;


namespace ServiceStudio.Common {
	/// <summary>
	/// An specialized <see cref="BridaNia.Communication.Identity.Login.ILoginInfoBase"/> for ServiceStudio.
	/// Holds some additional fields mainly for UI purposes
	/// </summary>
	public interface IExtendedLoginInfo: ILoginInfoBase, ICloneable {
		/// <summary>
		/// Date of the last login made into Service Studio with this user.
		/// By default it is set to DateTime.MinValue
		/// </summary>
		DateTime LastLogin {get;set;}

		/// <summary>
		/// A custom string name for this login info.
		/// Propmts the user for a name when a login is made.
		/// Default value is null
		/// </summary>
		string? CustomName { get; set; }

		/// <summary>
		/// Info about the company associated with this login.
		/// </summary>
		CompanyInfo? CompanyInfo { get; set; }
	}
}
