/// <summary>
/// Enumerates the two ways ammo is acquired: bought or collected.
/// </summary>
public enum AmmoAcquisitionType
{
    Buy,
    Collected,
}
