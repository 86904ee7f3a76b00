namespace Utage
{
    /// <summary>
    ///  簡易なバージョン管理クラス
    /// </summary>
    public class VersionUtil
    {
		/// <summary>
		/// Being const, the value is compiled into every assembly that references it.
		/// </summary>
		public const string Version = "3.1.4";
    }
}
