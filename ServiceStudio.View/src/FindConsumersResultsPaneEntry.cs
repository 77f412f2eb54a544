/*
 * Tracks one ESpace's result in a find-consumers search for a given object: the ESpace's key and
 * name, the usage count, a FindConsumersState that starts as Waiting, and the elapsed time. The
 * start time is captured at construction, and Duration is recomputed on every SetState call, so it
 * measures the time up to the latest state change. A communication error is reported only when the
 * error flag is set and the state is Error, in whichever order SetCommunicationError and SetState
 * were called.
 */
using System;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.View
{
    public class FindConsumersResultsPaneEntry : ICommandTarget
    {
        private readonly AbstractObject searchObject;
        private readonly ObjectKey key;
        private readonly string name;
        private int occurrences;
        private FindConsumersState state;
        private readonly Icon icon;
        private readonly ESpace ownerESpace;
        private bool communicationError;
        private TimeSpan findDuration;
        private readonly DateTime findStartTime;
        
        public FindConsumersResultsPaneEntry(AbstractObject searchObject, ObjectKey eSpaceKey, string eSpaceName, ESpace ownerESpace)
        {
            this.searchObject = searchObject;
            this.ownerESpace = ownerESpace;

            this.key = eSpaceKey;
            this.name = eSpaceName;
            this.occurrences = 0;
            this.state = FindConsumersState.Waiting;
            // Every entry loads the same icon from this resource path.
            this.icon = "ServiceStudio.Common/Images/BridaNia.ico".ToIcon();
            this.findDuration = TimeSpan.Zero;
            // UtcNow is used at both ends of the duration, so local clock-zone changes do not skew
            // it.
            this.findStartTime = DateTime.UtcNow;
        }

        public bool IsLocal
        {
            get
            {
                // Compares keys, so this is true when the searched ESpace's key matches the owner
                // ESpace of the searched object. ownerESpace must be non-null here.
                return ownerESpace.Key == eSpaceKey;
            }
        }

        public ESpace OwnerESpace
        {
            get
            {
                return ownerESpace;
            }
        }

        public ObjectKey eSpaceKey
        {
            get
            {
                return key;
            }
        }

        public string eSpaceName
        {
            get
            {
                return name;
            }
        }

        public AbstractObject SearchObject
        {
            get
            {
                return searchObject;
            }
        }

        public Icon Icon
        {
            get
            {
                return icon;
            }
        }

        public int Occurrences
        {
            get
            {
                return occurrences;
            }
            set
            {
                occurrences = value;
            }
        }

        public string Usages
        {
            get
            {
                // Example: 0 gives "No usages", 1 gives "1 usage" and 3 gives "3 usages".
                if (occurrences == 0)
                {
                    return "No usages";
                }
                else
                {
                    return $"{occurrences} usage{(occurrences == 1 ? "" : "s")}";
                }
            }
        }

        /// <summary>
        /// Each call overwrites the state and re-measures the time since construction, so a call
        /// made after Done also changes Duration.
        /// </summary>
        public void SetState(FindConsumersState state)
        {
            this.state = state;
            this.findDuration = DateTime.UtcNow.Subtract(findStartTime);
        }

        public void SetCommunicationError()
        {
            communicationError = true;
        }

        public bool IsCommunicationError
        {
            get
            {
                // Needs both the Error state and the flag set by SetCommunicationError.
                return state == FindConsumersState.Error && communicationError;
            }
        }

        public bool IsFinished
        {
            get
            {
                // Only Done counts as finished. Error or any other state returns false.
                return state == FindConsumersState.Done;
            }
        }

        public FindConsumersState State
        {
            get
            {
                return state;
            }
        }

        public TimeSpan Duration
        {
            get
            {
                return findDuration;
            }
        }
    }
}
