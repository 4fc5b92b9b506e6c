/*
 * Interface to load or update a numbered state slot, reporting through an OnStateLoadedListener.
 */
namespace GooglePlayGames.Native
{
	internal interface AppStateClient
	{
		void LoadState(int slot, GooglePlayGames.BasicApi.OnStateLoadedListener listener);
		void UpdateState(int slot, byte[] data, GooglePlayGames.BasicApi.OnStateLoadedListener listener);
	}
}
