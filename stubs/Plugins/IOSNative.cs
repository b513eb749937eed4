// Stand-in for the iOS Native plug-in (SA.Common.Models.Result, IOSNativePopUpManager, iCloudData, IOSDialogResult):
// the shapes the game's iOS callbacks take; a message popup is written to the log.
using UnityEngine;

namespace SA.Common.Models
{
    public class Result
    {
        public bool IsSucceeded { get; }
    }
}

public class IOSNativePopUpManager
{
    public static void showMessage(string title, string message)
    {
        Debug.Log("[NativePopup] " + title + ": " + message);
    }
}

public class iCloudData
{
    public string key { get; }
    public string stringValue { get; }
    public bool IsEmpty { get { return string.IsNullOrEmpty(stringValue); } }
}

public enum IOSDialogResult
{
    RATED,
    REMIND,
    DECLINED
}
