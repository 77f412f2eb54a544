namespace ServiceStudio.View
{
    // Handlers ------------------------------------------------------------------------------------

    public delegate MessagesInfo MessagesViewGetInitialMessagesInfoEventHandler();
}
