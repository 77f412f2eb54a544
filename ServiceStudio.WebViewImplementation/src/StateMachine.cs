/*
 * Lets threads block until a shared enum state reaches a value. SetState stores it under a lock
 * and wakes every waiter, and WaitFor rechecks in a loop, so unrelated wakeups simply wait again.
 */
using System;

namespace ServiceStudio.WebViewImplementation
{
    internal class StateMachine<StateType> where StateType : Enum
    {
        private readonly object syncObject = new object();
        /// <summary>
        /// Starts at the enum's default value until SetState is called.
        /// </summary>
        private StateType currentState;

        public void SetState(StateType state)
        {
            lock (this.syncObject)
            {
                this.currentState = state;
                System.Threading.Monitor.PulseAll(this.syncObject);
            }
        }

        public void WaitFor(StateType state)
        {
            lock (this.syncObject)
            {
                while (!this.currentState.Equals(state))
                {
                    System.Threading.Monitor.Wait(this.syncObject);
                }
            }
        }
    }
}
