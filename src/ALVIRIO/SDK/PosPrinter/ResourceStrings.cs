// Stand-in: the library's log texts are hidden behind numeric ids, and their real table is not part
// of this source. This returns the id itself as text (such as "#608"); it decodes nothing.
namespace ALVIRIO.SDK.PosPrinter
{
	/// <summary>
	/// [EN] Log texts by id (stand-in that returns the id)<br/>
	/// [JA] IDによるログ文字列（IDを返す代替）<br/>
	/// </summary>
	internal static class ResourceStrings
	{
		/// <summary>
		/// [EN] Get the log text of an id<br/>
		/// [JA] IDのログ文字列を取得<br/>
		/// </summary>
		public static string GetString(int id){
			return "#" + id;
		}
	}
}	//namespace ALVIRIO.SDK.PosPrinter
