/// <summary>
/// One block of a large number: UnitNumber (0..999) of the unit UnitSymbol ("@" ones, "K", "M"...).
/// number holds a block's value as a float while LargeNumberController rebalances the blocks.
/// </summary>
public class ScientificCount
{
    public string UnitSymbol;
    public int UnitNumber;
    public float number;
}
