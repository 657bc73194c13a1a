/// <summary>
/// Serializable power type with an amount, used in DataProgress and LevelCollected lists.
/// </summary>
[System.Serializable]
public class SpecialPower {
    public SpecialPowersType type;
    public int amount;

    public SpecialPower() {
    }

    public SpecialPower(SpecialPowersType type, int amount) {
        this.type = type;
        this.amount = amount;
    }
}
