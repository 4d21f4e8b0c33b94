namespace PELTANIX.VUE.Common.Entities
{
    /// <summary>
    /// The member names are the texts that USP_PP_Validate_CustomDBRulesInfo returns.
    /// </summary>
    public enum MessageType
    {
        Error,
        Warning,
        Information
    }
}
