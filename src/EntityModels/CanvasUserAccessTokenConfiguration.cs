/*
 * Holds one user's access and refresh tokens with the customer, tenant and user identifiers they
 * belong to, beside the shared EntityBase columns; it has no behavior.
 */
using System;

namespace EntityModels
{
    /// <summary>
    /// The access and refresh tokens issued to one user.
    /// </summary>
    public class CanvasUserAccessTokenConfiguration : EntityBase
    {
        public string CustomerId { get; set; }
        public long CanvasUserId { get; set; }
        public string telreLiaUserSid { get; set; }
        public string TenantSid { get; set; }
        public string TenantName { get; set; }
        public string access_token { get; set; }
        public string refresh_token { get; set; }
        public string token_type { get; set; }
        /// <summary>
        /// Nothing here derives expires_in_time from expires_in.
        /// </summary>
        public long expires_in { get; set; }
        public DateTime last_refresh_time { get; set; }
        public DateTime expires_in_time { get; set; }
    }
}
