/*
 * Static wrappers for game-server calls. Each one serializes its payload with JsonUtility and
 * passes it, with the caller's success and failure delegates, to the NetworkManager singleton at a
 * path under BASE_URL.
 */
using UnityEngine;

public class UserController
{
    const string BASE_URL = "https://api.game-server.example";

    public static void IAP(pIAP param, NetworkManager.RequestSuccessDelegate successDel, NetworkManager.RequestFailDelegate failDel)
    {
        string json = JsonUtility.ToJson(param);
        // IAP forwards through lambdas instead of passing the delegates directly; results still
        // reach the same callbacks.
        NetworkManager.Instance.SendPostRequest(string.Format("{0}/iap", BASE_URL), json,
            (response) =>
            {
                successDel(response);
            },
            (error) =>
            {
                failDel(error);
            });
    }

    public static void Version(NetworkManager.RequestSuccessDelegate successDel, NetworkManager.RequestFailDelegate failDel)
    {
        // Version is a GET request with no body.
        NetworkManager.Instance.SendGetRequest(string.Format("{0}/version", BASE_URL), successDel, failDel);
    }
    
    public static void DailyRecord(pDailyRecord param, NetworkManager.RequestSuccessDelegate successDel, NetworkManager.RequestFailDelegate failDel)
    {
        string json = JsonUtility.ToJson(param);
        NetworkManager.Instance.SendPostRequest(string.Format("{0}/daily/record", BASE_URL), json, successDel, failDel);
    }

    public static void DailyRank(pDailyRank param, NetworkManager.RequestSuccessDelegate successDel, NetworkManager.RequestFailDelegate failDel)
    {
        string json = JsonUtility.ToJson(param);
        // Same post pattern as DailyRecord, sent to the rank path.
        NetworkManager.Instance.SendPostRequest(string.Format("{0}/daily/rank", BASE_URL), json, successDel, failDel);
    }
}
