// Stand-in for the iOS Native plug-in (SA.Common.Models.Result, IOSNativePopUpManager, iCloudData, IOSDialogResult):
// plain values; a message popup is written to the log.
using UnityEngine;

namespace SA.Common.Models
{
    public class Result
    {
        public bool IsSucceeded { get; private set; }

        public Result(bool succeeded = true)
        {
            IsSucceeded = succeeded;
        }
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
    public string key { get; private set; }
    public string stringValue { get; private set; }
    public bool IsEmpty { get { return string.IsNullOrEmpty(stringValue); } }

    public iCloudData(string key, string stringValue)
    {
        this.key = key;
        this.stringValue = stringValue;
    }
}

public enum IOSDialogResult
{
    RATED,
    REMIND,
    DECLINED
}
