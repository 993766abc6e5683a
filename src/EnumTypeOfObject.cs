/// <summary>
/// The kinds of army object that ArmyStats counts.
/// </summary>
public enum EnumTypeOfObject
{
    Warrior,
    Archer,
    Knight
}
