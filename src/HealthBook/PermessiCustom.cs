namespace HealthBook
{
    /// <summary>
    /// Names of the permissions on a user's extra functions: the health functions, the length of
    /// sharing (one option each) and the ASL communications. They travel with the other
    /// Permesso names.
    /// </summary>
    public static class PermessiCustom
    {
        public const string HealthFunction = "HEALTH_FUNCTION";
        public const string ShareIncreaseOption1 = "SHARE_INCREASE_OPTION_1";
        public const string ShareIncreaseOption2 = "SHARE_INCREASE_OPTION_2";
        public const string ShareIncreaseOption3 = "SHARE_INCREASE_OPTION_3";
        public const string ShareIncreaseOption4 = "SHARE_INCREASE_OPTION_4";
        public const string ShareIncreaseOption5 = "SHARE_INCREASE_OPTION_5";
        public const string ShareDefaultOption = "SHARE_DEFAULT_OPTION";
        public const string ReceiveASLCommunicationManagement = "RECEIVE_ASL_COMMUNICATION_MANAGEMENT";
    }
}
