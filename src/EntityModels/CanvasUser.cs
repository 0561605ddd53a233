namespace EntityModels
{
    /// <summary>
    /// A platform user account linked to a user SID.
    /// </summary>
    public class CanvasUser : EntityBase
    {
        public long CanvasUsersId { get; set; }
        public string email { get; set; }
        public string telreLiaUserSid { get; set; }
    }
}
