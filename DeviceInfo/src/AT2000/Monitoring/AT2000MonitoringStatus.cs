/*
 * Tracks a monitoring state and an error code and keeps them consistent: a state other than Error
 * clears the error, and any real error forces the Error state. ToString renders the pair through
 * the resource manager inherited from MonitoringStatus.
 */
namespace DeviceInfo.AT2000.Monitoring
{
    public class AT2000MonitoringStatus : DeviceInfo.Monitoring.MonitoringStatus
    {
        public AT2000MonitoringStatus()
            :
            base()
        {
        }

        public AT2000MonitoringStatus(MonitoringStates state, MonitoringErrors error)
            :
            base()
        {
            // Order matters: Status is set first and Error last. A real error therefore overrides
            // the given state, while NoError leaves the state as given.
            this.Status = state;
            this.Error  = error;
        }

        public AT2000MonitoringStatus(MonitoringStates state)
            :
            base()
        {
            this.Status = state;
        }

        public AT2000MonitoringStatus(MonitoringErrors error)
            :
            base()
        {
            // With NoError the status stays Unknown.
            this.Error = error;
        }

        public MonitoringStates  Status
        {
            get
            {
                return this.mStatus;
            }
            set
            {
                this.mStatus = value;
                if(value != MonitoringStates.Error)
                {
                    this.Error = MonitoringErrors.NoError;
                }               
            }
        }

        public MonitoringErrors Error
        {
            get
            {
                return this.mError;
            }
            set
            {
                this.mError = value;
                if(value != MonitoringErrors.NoError)
                {
                    // Writes the field directly, so the Status setter's error reset does not run
                    // and undo this error.
                    this.mStatus = MonitoringStates.Error;
                }              
            }
        }

        public override string ToString()
        {
	        // The status name is the resource key; its text shows the error name where it holds {0}.
	        return string.Format(mResMgr.GetString(this.Status.ToString()),
									this.Error.ToString());
        }
        /// <summary>The current status of this instance.</summary>
        private MonitoringStates  mStatus = MonitoringStates.Unknown;
        /// <summary>The error code for this status.</summary>
        private MonitoringErrors mError = MonitoringErrors.UnknownError;
    }
}
