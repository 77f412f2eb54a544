/// <summary>
/// Order of a login: Initial, then Validating, then Authorized or Failed.
/// </summary>
internal enum LoginStage { Initial = 0, Validating, Authorized, Failed }
