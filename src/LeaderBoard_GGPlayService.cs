/*
 * Connects to Google Play Games and logs connection and score events through listeners that are
 * added in Start and removed in OnDestroy. If the connection fails, the device's Google accounts
 * are fetched and listed in a dialog, and choosing yes signs in with the first account. The static
 * helpers let other scripts submit a score and open the leaderboard. Loading is asynchronous:
 * loadLeaderBoards registers a listener, and OnLeaderBoardsLoaded removes it and then shows the
 * board.
 */
using UnityEngine;
using System.Collections.Generic;
using UnionAssets.FLE;

public class LeaderBoard_GGPlayService : MonoBehaviour
{
    /// <summary>
    /// Score submission goes by this name, while finding and showing the board go by
    /// LEADERBOARD_ID.
    /// </summary>
    private const string LEADERBOARD_NAME = "leaderboard_stickman_revenge";
    private const string LEADERBOARD_ID = "YOUR_LEADERBOARD_ID";

    // Use this for initialization
    void Start()
    {
        SA_Singleton<GooglePlayConnection>.instance.addEventListener("player_connected", OnPlayerConnected);
        SA_Singleton<GooglePlayConnection>.instance.addEventListener("player_disconnected", OnPlayerDisconnected);
        GooglePlayConnection.ActionConnectionResultReceived += ActionConnectionResultReceived;
        GooglePlayManager.ActionAvailableDeviceAccountsLoaded += ActionAvailableDeviceAccountsLoaded;
        SA_Singleton<GooglePlayManager>.instance.addEventListener("score_submited", OnScoreSubmited);
        SA_Singleton<GooglePlayManager>.instance.addEventListener("score_request_received", OnScoreUpdated);
       
        // Calls the connected handler directly when a session already exists; otherwise it asks
        // for a connection, and the result arrives in ActionConnectionResultReceived.
        if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED)
        {
            OnPlayerConnected();
        }
        else
        {
            SA_Singleton<GooglePlayConnection>.instance.connect();
        }
    }

    void	OnDestroy()
    {
        Debug.Log("destroy");
        GooglePlayConnection.ActionConnectionResultReceived -= ActionConnectionResultReceived;
        GooglePlayManager.ActionAvailableDeviceAccountsLoaded -= ActionAvailableDeviceAccountsLoaded;
        SA_Singleton<GooglePlayConnection>.instance.removeEventListener("player_connected", OnPlayerConnected);
        SA_Singleton<GooglePlayConnection>.instance.removeEventListener("player_disconnected", OnPlayerDisconnected);
        SA_Singleton<GooglePlayManager>.instance.removeEventListener("score_submited", OnScoreSubmited);
        SA_Singleton<GooglePlayManager>.instance.removeEventListener("score_request_received", OnScoreUpdated);
    }
    public static void loadLeaderBoards()
    {
        // Adds the listener just before each load; OnLeaderBoardsLoaded removes it, so each call
        // shows the board at most once.
        SA_Singleton<GooglePlayManager>.instance.addEventListener("leaderboards_loaded", OnLeaderBoardsLoaded);
        SA_Singleton<GooglePlayManager>.instance.LoadLeaderBoards();
    }
    public static void OnLeaderBoardsLoaded(CEvent e)
    {
        SA_Singleton<GooglePlayManager>.instance.removeEventListener("leaderboards_loaded", OnLeaderBoardsLoaded);
        // The event payload is cast with as; the code expects a GooglePlayResult to arrive with
        // this event.
        GooglePlayResult response = e.data as GooglePlayResult;
        if (response.isSuccess)
        {
            // Even after a successful load, the board is shown only if the manager knows this ID.
            if (SA_Singleton<GooglePlayManager>.instance.GetLeaderBoard(LEADERBOARD_ID) == null)
            {
                return;
            }
            showLeaderBoard();
        }
        else
        {
        }
    }

    public static void showLeaderBoard()
    {
        SA_Singleton<GooglePlayManager>.instance.ShowLeaderBoardById(LEADERBOARD_ID);
    }
    public static void submitScore(int iscore)
    {
        Debug.Log("submit_score");
        // Sends the raw score; GameOver passes the stored best score, not the score of the last
        // round.
        SA_Singleton<GooglePlayManager>.instance.SubmitScore(LEADERBOARD_NAME, iscore);
    }

    void OnPlayerDisconnected()
    {
        Debug.Log("disconnected");
    }

    void OnPlayerConnected()
    {
        Debug.Log("connected");
    }
    void ActionConnectionResultReceived(GooglePlayConnectionResult result)
    {
        if (result.IsSuccess)
        {
            Debug.Log("Connected!");
        }
        else
        {
            Debug.Log("Cnnection failed with code: " + result.code.ToString());
            // A failed connection starts the account lookup, whose result is handled in
            // ActionAvailableDeviceAccountsLoaded.
            SA_Singleton<GooglePlayManager>.instance.RetrieveDeviceGoogleAccounts();

        }
    }

    void OnScoreSubmited(CEvent e)
    {
        Debug.Log("submit score success!");
    }

    void OnScoreUpdated()
    {

    }

    void ActionAvailableDeviceAccountsLoaded(List<string> accounts)
    {
        string info = "Device contains following google accounts:\n";

        // Builds the dialog text from the manager's account list rather than the accounts
        // argument, one account per line.
        foreach (string acc in SA_Singleton<GooglePlayManager>.instance.deviceGoogleAccountList)
        {
            info += acc + "\n";
        }

        AndroidDialog dialog = AndroidDialog.Create("Accounts Loaded", info, "Sign With Fitst one", "Do Nothing");
        // The dialog result goes to SignDialogComplete; "Do Nothing" leaves the player signed out.
        dialog.OnComplete += SignDialogComplete;
    }

    void SignDialogComplete(AndroidDialogResult res)
    {
        if (res == AndroidDialogResult.YES)
        {
            // Expects at least one entry in the manager's account list, since it signs in with
            // index 0.
            SA_Singleton<GooglePlayConnection>.instance.connect(SA_Singleton<GooglePlayManager>.instance.deviceGoogleAccountList[0]);
        }
    }

    void ActionOAuthTokenLoaded(string token)
    {

    }
}
