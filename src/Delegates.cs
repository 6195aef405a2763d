namespace CodeUpdate
{
	public delegate void ChangeNextLbl();

	public delegate void PerformProgressBar();

	public delegate void deleTask();
}

namespace CodeUpdate.Method
{
	public class Methods
	{
	}
}

namespace CodeUpdate.DBHelper
{
	/// <summary>
	/// The state handed to OnCallBackDownload: the download's error text and the tables it got.
	/// </summary>
	public class CallbackObj
	{
		public string ErrMsg = "";
		public System.Data.DataSet ds = new System.Data.DataSet();
	}
}
