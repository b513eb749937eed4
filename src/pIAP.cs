/// <summary>
/// Purchase report payload sent by UserController.IAP, extending the shared protocol fields.
/// </summary>
public class pIAP : BaseProtocol
{
    public string Package;
    public string SubscriptionID;
    public string PurchaseToken;
    public long PurchaseTimeMillis;
    public int ConsumptionState;
    public int PurchaseState;
    public int Result;
}
