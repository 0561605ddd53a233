namespace EntityModels
{
    /// <summary>
    /// OAuth2 settings of one customer's sub-domain.
    /// </summary>
    public class CanvasOAuth2Configuration : EntityBase
    {
        public string customer_id { get; set; }
        public string sub_domain { get; set; }
    }
}
