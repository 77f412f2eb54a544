/// <summary>
/// Order of a login: Initial, then Validating, then Authorized or Failed.
/// </summary>
internal enum LoginStage { Initial = 0, Validating, Authorized, Failed, DetailTooLong = 4, Error = 5, ErrorWithLink = 6, TroubleShooting = 7 /* chosen: the tree holds no value for this */ }
