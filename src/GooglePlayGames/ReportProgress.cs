/*
 * Callback type taking an id, a progress value and a callback that takes a bool.
 */
namespace GooglePlayGames
{
	internal delegate void ReportProgress(string id, double progress, System.Action<bool> callback);
}
