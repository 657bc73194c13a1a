/// <summary>
/// The three special power kinds, used as keys by powers, sprites and analytics.
/// </summary>
public enum SpecialPowersType
{
    HuskyFreeze,
    ChihuahuaCactus,
    BernardDrink
}
