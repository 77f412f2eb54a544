/*
 * Mutable holder for SAP connection settings: server id and host, system number, router, client,
 * user and password, idle check time, a second login and password pair under the SC names, and
 * language. Every property reads and writes its own private field without checks, so any string
 * may be null or empty.
 */
namespace ServiceStudio.Plugin.SAP.DTO
{
    public class Connection
    {
        public string ServerId
        {
            get
            {
                return this.serverId;
            }
            set
            {
                this.serverId = value;
            }
        }

        public string Server
        {
            get
            {
                return this.server;
            }
            set
            {
                this.server = value;
            }
        }

        public string SystemNumber
        {
            get
            {
                return this.systemNumber;
            }
            set
            {
                this.systemNumber = value;
            }
        }

        public string SapRouter
        {
            get
            {
                return this.sapRouter;
            }
            set
            {
                this.sapRouter = value;
            }
        }

        public string Client
        {
            get
            {
                return this.client;
            }
            set
            {
                this.client = value;
            }
        }

        public string User
        {
            get
            {
                return this.user;
            }
            set
            {
                this.user = value;
            }
        }

        /// <summary>
        /// The password is kept as an ordinary string and returned exactly as it was set.
        /// </summary>
        public string Password
        {
            get
            {
                return this.password;
            }
            set
            {
                this.password = value;
            }
        }

        /// <summary>
        /// This is the only non-string setting. An instance that never sets it reports 0 rather
        /// than null.
        /// </summary>
        public int IdleCheckTime
        {
            get
            {
                return this.idleCheckTime;
            }
            set
            {
                this.idleCheckTime = value;
            }
        }

        /// <summary>
        /// SCLogin and SCPassword are stored apart from User and Password; nothing in this class
        /// relates the two pairs.
        /// </summary>
        public string SCLogin
        {
            get
            {
                return this.scLogin;
            }
            set
            {
                this.scLogin = value;
            }
        }

        public string SCPassword
        {
            get
            {
                return this.scPassword;
            }
            set
            {
                this.scPassword = value;
            }
        }

        public string Language
        {
            get
            {
                return this.language;
            }
            set
            {
                this.language = value;
            }
        }

        /// <summary>
        /// These are the backing fields, one per property. All are null on a new instance except
        /// idleCheckTime, which starts at 0.
        /// </summary>
        private string serverId;

        private string server;

        private string systemNumber;

        private string sapRouter;

        private string client;

        private string user;

        private string password;

        private int idleCheckTime;

        private string scLogin;

        private string scPassword;

        private string language;
    }
}
