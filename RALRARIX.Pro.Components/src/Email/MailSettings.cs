namespace RALRARIX.Pro.Components.Email
{
    /// <summary>
    /// Settings of the mail account, kept in the configuration file under "MailSettings".
    /// </summary>
    public class MailSettings
    {
        /// <summary>
        /// Gets or sets the password of the mail account.
        /// </summary>
        public string Password { get; set; }
    }
}
