/*
 * Callback type taking a received invitation and whether to auto-accept it.
 */
namespace GooglePlayGames.BasicApi
{
	public delegate void InvitationReceivedDelegate(GooglePlayGames.BasicApi.Multiplayer.Invitation invitation, bool shouldAutoAccept);
}
