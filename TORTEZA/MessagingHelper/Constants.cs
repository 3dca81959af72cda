namespace TORTEZA.MessagingHelper
{
    /// <summary>
    /// Outlook's numeric codes for the item properties the writers map (PR_IMPORTANCE,
    /// PR_SENSITIVITY, PR_FLAG_STATUS, PR_FLAG_ICON).
    /// </summary>
    public static class Constants
    {
        public enum OutlookImportance
        {
            LOW = 0,
            NORMAL = 1,
            HIGH = 2
        }

        public enum OutlookSensitivity
        {
            NORMAL = 0,
            PERSONAL = 1,
            PRIVATE = 2,
            CONFIDENTIAL = 3
        }

        public enum FlagStatus
        {
            COMPLETE = 1,
            MARKED = 2
        }

        public enum OutlookFlagIcon
        {
            CLEAR = 0,
            PURPLE = 1,
            ORANGE = 2,
            GREEN = 3,
            BLUE = 5,
            RED = 6,
            PINK = 7
        }
    }
}
