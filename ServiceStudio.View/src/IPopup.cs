/*
 * A popup contract with a single Close method.
 */
namespace ServiceStudio.View;

public interface IPopup
{
    void Close();
}
