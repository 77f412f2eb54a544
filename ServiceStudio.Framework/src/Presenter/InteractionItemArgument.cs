/*
 * Carries a single settable Name string and nothing else.
 */
using System;

namespace ServiceStudio.Presenter
{
    public sealed class InteractionItemArgument
    {
        public String Name
        {
            get;
            set;
        }
    }
}
