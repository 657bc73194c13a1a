// Store pack giving numberOfPowerUpsX of each special power.
[System.Serializable]
public class PowerUpsPackage {
    public string productId;
    public int numberOfPowerUpsX;
}
