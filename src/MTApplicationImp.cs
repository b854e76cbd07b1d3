/// <summary>
/// Adds nothing to MTApplicationAndroidImp, so it inherits that behaviour unchanged.
/// </summary>
public class MTApplicationImp : MTApplicationAndroidImp
{
}
