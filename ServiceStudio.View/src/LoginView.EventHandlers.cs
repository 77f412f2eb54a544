/*
 * Delegate signatures for login-method changes and email validation requests.
 */
namespace ServiceStudio.View;

public delegate void LoginViewLoginMethodChangedEventHandler(LoginMethod currentLoginMethod);

public delegate void LoginViewValidateEmailEventHandler(string email);
