namespace CalvaZo.Android
{
	/// <summary>
	/// One row of the speaker detail list: a session of the speaker with its date header, the
	/// description, or one of the speaker's contacts with its icon.
	/// </summary>
	public class SessionItem
	{
		public Session session;
		public string strDateHeader;
		public string strDescription;
		public string strUserAccount;
		public string strUserAccountIcon;
	}
}
