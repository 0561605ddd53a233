namespace Utilities
{
    /// <summary>
    /// Logger and status codes, with the same values as the enums in EntityModels: group 1
    /// success, 2 error, 3 not found; type 1; status 1 active.
    /// </summary>
    public class Constants
    {
        public enum LoggerGroupId
        {
            Info = 1,
            Error = 2,
            Warn = 3
        }

        public enum LoggerTypeId
        {
            DBActions = 1
        }

        public enum Status
        {
            Active = 1
        }

        public enum LOGGER_GROUPS
        {
            SYSTEMLOGGING = 1,
            APPLICATIONERROR = 2,
            DATANOTFOUND = 3
        }

        public enum ACTIVE_INACTIVE_STATUS
        {
            ACTIVE = 1
        }

        /// <summary>
        /// The member names are the action strings written to the log.
        /// </summary>
        public enum LOGGER_ACTION
        {
            Add_CanvasUserAccessTokenConfiguration,
            Save_CanvasUserAccessTokenConfiguration,
            Delete_CanvasUserAccessTokenConfiguration,
            Get_CanvasUserAccessTokenConfigurations,
            Search_CanvasUserAccessTokenConfigurations,
            Find_CanvasUserAccessTokenConfiguration
        }
    }
}
