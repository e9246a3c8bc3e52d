using System;

namespace ObroTo.Exceptions
{
	/// <summary>
	/// This exception is used for Data Model properties when they are not
	/// available (yet). This normally comes because of an error, or because
	/// the value has been actively cleared. (when an GET command has failed)
    /// 
    /// In general when this exception is thrown the CopView will show a blank property.
	/// </summary>
	public class NotAvailableException : Exception
	{
        /// <summary>
        /// Starts as an empty string. The static constructor replaces it with the localized text
        /// when resource loading works.
        /// </summary>
        private static object GlobalDefaultValue = String.Empty;
        private object mDefaultValue = String.Empty;


        static NotAvailableException()
        {
            // Resource failures are swallowed so that loading this type never fails. The
            // empty-string default is kept in that case.
            try
            {
                AvResource resources = new AvResource(null);
                GlobalDefaultValue = resources.InstMgr.GetString("NotAvailableText");
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Remember to remediate after throw
        /// </summary>
		public NotAvailableException ( )
			: base("The read value is not available")
		{
            // Copies the shared default at construction time. Later changes to GlobalDefaultValue
            // do not affect exceptions already created.
            mDefaultValue = GlobalDefaultValue;
        }
        /// <summary>
        /// Used if we already have a backup default value.
        /// </summary>
        /// <param name="defaultValue">Value to use as the default</param>
        public NotAvailableException(object defaultValue) : this()
        {
            // Runs after this(), so a caller-supplied default, null included, overrides the shared
            // one.
            this.mDefaultValue = defaultValue;
        }

        /// <summary>
        /// Retrieve the default value for this exception, should be used instead of hard setting
        /// the  value requested to this value as this may change during run-time.
        /// </summary>
        public object DefaultValue
        {
            get
            {
                return mDefaultValue;
            }
        }
	}
}
