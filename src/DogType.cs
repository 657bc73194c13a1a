/// <summary>
/// Enumerates dog kinds; None sits between DogPoliceman and Akita, not last.
/// </summary>
public enum DogType
{
    Husky,
    Labrador,
    Poodle,
    StBernard,
    Beagle,
    Chihuahua,
    Terrier,
    GermanShepard,
    GreatDane,
    DogPoliceman,
    None,
	Akita,
	ChowChow,
	Pariah

}
