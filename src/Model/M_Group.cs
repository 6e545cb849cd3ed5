namespace EvreTix.Model
{
    /// <summary>
    /// 会员组
    /// </summary>
    public class M_Group
    {
        public string GroupName { get; set; }
    }
}
