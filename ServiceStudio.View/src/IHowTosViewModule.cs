/*
 * Gives access to the how-tos view, its LinkClicked event and a settable Groups array.
 */
namespace ServiceStudio.View;

public interface IHowTosViewModule
{
    IHowTosView View { get; }

    event HowTosViewLinkClickedEventHandler LinkClicked;

    HowTosGroup[] Groups { get; set; }
}
