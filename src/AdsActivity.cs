/// <summary>
/// Serializable ad counters, kept in DataProgress as adsActivity.
/// </summary>
[System.Serializable]
public class AdsActivity {
    public int numberOfRequests;
    public int numberOfShowing;
    public int numberOfComplete;
}
