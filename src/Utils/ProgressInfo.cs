/*
 * Holds three integers: a total, a starting value and a current value.
 */
namespace Utils
{
    public class ProgressInfo
    {
        public int totalValue { get; set; }
        public int initValue { get; set; }
        public int currentValue { get; set; }
    }
}
