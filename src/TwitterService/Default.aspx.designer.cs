namespace TwitterService
{
    public partial class Default
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.XmlDataSource XmlDataSource1;

        protected global::System.Web.UI.WebControls.DataList DataList1;
    }
}
