/*
 * Opens the saved-game picker and reduces its outcome to two statuses: Success when a game was
 * selected, and InternalError for anything else, including the player closing the UI.
 */
using System;
using GooglePlayGames;
using GooglePlayGames.BasicApi.SavedGame;

public class PlayGameServiceManager : Singleton<PlayGameServiceManager>
{
    public bool isAuthenticate;

    public void LoadGame(Action<SavedGameRequestStatus> callback)
    {
        PlayGamesPlatform.Instance.SavedGame.ShowSelectSavedGameUI("Load game", 1, false, false, (status, game) =>
        {
            callback(status == SelectUIStatus.SavedGameSelected ? SavedGameRequestStatus.Success : SavedGameRequestStatus.InternalError);
        });
    }
}
