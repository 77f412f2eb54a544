/*
 * Keeps the most recently used server logins in two separate MRU lists, one for password logins
 * and one for token logins. The combined list sends AddFirst and Remove to the matching list by
 * runtime type and clears both lists together. Enumerating it yields the password-based logins
 * first and then the token-based ones. Each list uses its own comparer and maximum size through
 * MRUList.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

using ServiceStudio.Common;
using ServiceStudio.Common.ExtendedLoginInfo;

namespace ServiceStudio.UserSettings.MruServers
{
    public class MruServersList : IEnumerable<IExtendedLoginInfo>
    {
        private readonly MruPasswordBasedServersList passwordBasedServersList;
        private readonly MruTokenBasedServersList tokenBasedServersList;
        
        public MruPasswordBasedServersList PasswordBasedServersList { get { return this.passwordBasedServersList; } }
        public MruTokenBasedServersList TokenBasedServersList { get { return this.tokenBasedServersList; } }

        public MruServersList(MruPasswordBasedServersList passwordBasedServersList, MruTokenBasedServersList tokenBasedServersList)
        {
            this.passwordBasedServersList = passwordBasedServersList;
            this.tokenBasedServersList = tokenBasedServersList;
        }
        
        /// <summary>
        /// A null login fails both type tests and throws, the same as an unknown IExtendedLoginInfo
        /// implementation.
        /// </summary>
        public void AddFirst(IExtendedLoginInfo login)
        {
            if (login is ExtendedLoginInfoWithPassword)
            {
                this.PasswordBasedServersList.AddFirst(login as ExtendedLoginInfoWithPassword);
            }
            else if (login is ExtendedLoginInfoWithTokens)
            {
                this.TokenBasedServersList.AddFirst(login as ExtendedLoginInfoWithTokens);
            }
            else
            {
                throw new InvalidOperationException("Unrecognized server implementation.");
            }
        }

        /// <summary>
        /// Sends the login to the list of its runtime type. Null or an unknown type throws
        /// InvalidOperationException.
        /// </summary>
        public void Remove(IExtendedLoginInfo login)
        {
            if (login is ExtendedLoginInfoWithPassword)
            {
                this.PasswordBasedServersList.Remove(login as ExtendedLoginInfoWithPassword);
            }
            else if (login is ExtendedLoginInfoWithTokens)
            {
                this.TokenBasedServersList.Remove(login as ExtendedLoginInfoWithTokens);
            }
            else
            {
                throw new InvalidOperationException("Unrecognized server implementation.");
            }
        }

        /// <summary>
        /// Clears both lists, so enumeration then yields nothing.
        /// </summary>
        public void Clear()
        {
            this.PasswordBasedServersList.Clear();
            this.TokenBasedServersList.Clear();
        }

        // Only two lists with disjoint types so no repetition is possible
        public IEnumerator<IExtendedLoginInfo> GetEnumerator()
        {
            // Cast types the password sequence as IExtendedLoginInfo, so Concat produces one
            // sequence of that type. The order is the password list in its own order, then the
            // token list.
            return this.PasswordBasedServersList.Cast<IExtendedLoginInfo>().Concat(this.TokenBasedServersList).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public partial class MruServersListBase<T> : MRUList<T> where T:IExtendedLoginInfo
    {
        /// <summary>
        /// The base MRUList receives the maximum size and
        /// ExtendedLoginInfoComparer&lt;T&gt;.Instance as its comparer.
        /// </summary>
        public MruServersListBase(int maxSize) : base(maxSize, ExtendedLoginInfoComparer<T>.Instance) { }

        /// <summary>
        /// The entry passes through ReplaceEmptyUsernameByNull before the base AddFirst stores it.
        /// </summary>
        public override void AddFirst(T entry)
        {
            var notNullEntry = ReplaceEmptyUsernameByNull(entry);

            base.AddFirst(notNullEntry);
        }
    }

    /// <summary>
    /// The list for token-based logins, with a maximum size set by the caller.
    /// </summary>
    public class MruTokenBasedServersList : MruServersListBase<ExtendedLoginInfoWithTokens>
    {
        public MruTokenBasedServersList(int maxSize) : base(maxSize) { }
    }

    /// <summary>
    /// The list for password-based logins, with a maximum size set by the caller.
    /// </summary>
    public class MruPasswordBasedServersList : MruServersListBase<ExtendedLoginInfoWithPassword> 
    {
        public MruPasswordBasedServersList(int maxSize) : base(maxSize) { }

    }
}
