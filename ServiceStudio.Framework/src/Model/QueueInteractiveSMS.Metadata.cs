/*
 * Exposes the node's phone-number expression as a plain property over _msisdn; the MSISDN property
 * metadata reads it through this getter, and the setter stores any value unchecked, including
 * null.
 */
namespace ServiceStudio.Model
{
    using C5;
    using System;
    using BridaNia.RuntimeCommon;
    using BridaNia.ObjectKeys;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Properties;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using BridaNia.Model;

    public static partial class Nodes
    {
        public sealed partial class QueueInteractiveSMS
        {

            public Expressions.AbstractExpression MSISDN
            {
                get { return _msisdn; }
                set { _msisdn = value; }
            }
        }
    }
}
