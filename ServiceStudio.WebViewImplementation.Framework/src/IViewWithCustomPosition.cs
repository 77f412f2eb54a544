/*
 * Internal contract with nullable top and left, both set together by ConfigurePosition.
 */
using System;

namespace ServiceStudio.WebViewImplementation.Framework
{
    interface IViewWithCustomPosition
    {
        Int32? Top { get; }
        Int32? Left { get; }

        void ConfigurePosition(Int32? left, Int32? top);
    }
}
