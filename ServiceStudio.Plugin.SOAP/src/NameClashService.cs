/*
 * Hands out unique names within one instance. The first request for a name returns it unchanged. A
 * repeat request gets the smallest numeric suffix, counting up from 1, that has not been issued
 * yet, and every name returned is remembered.
 */
using System.Collections.Generic;

namespace ServiceStudio.Plugin.SOAP
{
    internal class NameClashService
    {
        private HashSet<string> Elements = new HashSet<string>();
        internal NameClashService()
        {
        }

        internal string Nameclash(string name)
        {
            if (!this.Elements.Contains(name))
            {
                this.Elements.Add(name);
                return name;
            }
            else
            {
                // Example: after "Item" and "Item1" were issued, another "Item" tries Item1, finds
                // it taken, and returns Item2; a later request for "Item1" itself returns
                // "Item11".
                int i = 1;
                while (this.Elements.Contains(name + i.ToString()))
                {
                    i++;
                }
                this.Elements.Add(name + i.ToString());
                return name + i.ToString();
            }
        }
    }
}
