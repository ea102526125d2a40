namespace LannoTix.Interfaces.WebServices
{
    /// <summary>
    /// A failed call (server unreachable, refused or in error) returns null and leaves IsSuccess
    /// false; callers check it rather than catching.
    /// </summary>
    public interface IWebService
    {
        /// <summary>
        /// State of the last call made through this service.
        /// </summary>
        bool IsSuccess { get; }

        /// <summary>
        /// The server refused the last call's session (or the sign-in), as opposed to not answering.
        /// </summary>
        bool IsUnauthorized { get; }
    }
}
