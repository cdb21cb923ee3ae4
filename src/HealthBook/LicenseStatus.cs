namespace HealthBook
{
    /// <summary>
    /// State of a licence or calendar contract, from its expiry date.
    /// </summary>
    public enum LicenseStatus
    {
        Valid,
        Expiring,
        Expired
    }
}
