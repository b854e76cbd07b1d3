/// <summary>
/// Multiplies width by height, divides by a nonzero divisor smaller than the product or else
/// subtracts the divisor, then returns pi times that value squared, truncated to long.
/// </summary>
public class AreaCalculator
{
    private long CircleArea(int radius)
    {
        return (long) (System.Math.PI * radius * radius);
    }

    public long Calculate(int width, int height, int divisor = 0)
    {
        int product = width * height;
        if (divisor != 0 && product > divisor)
        {
            product = product / divisor;
        }
        else
        {
            product = product - divisor;
        }
        return this.CircleArea(product);
    }
}
