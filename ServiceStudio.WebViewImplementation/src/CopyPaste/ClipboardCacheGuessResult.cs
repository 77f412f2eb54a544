/*
 * Outcomes of a clipboard cache guess, counted through CountCacheGuessResult.
 */
namespace ServiceStudio.WebViewImplementation.CopyPaste;

internal enum ClipboardCacheGuessResult
{
    VerifiedCorrect = 0,
    VerifiedWrong = 1,
    Unverifiable = 2,
    NoTokenAgreed = 3,
    NoTokenDisagreed = 4,
}
