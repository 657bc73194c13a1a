/// <summary>
/// Serializable store pack in DataPersistent.coinsPacks, tied to a store product id.
/// </summary>
[System.Serializable]
public class CoinsPack {
    public string packName;
    public string productId;
    public int coins;
}
