/*
 * The months of the year numbered 1 to 12, so each value matches DateTime.Month.
 */
namespace TORTEZA.DalvoNix
{
    public enum Months
    {
        January = 1,
        February,
        March,
        April,
        May,
        June,
        July,
        August,
        September,
        October,
        November,
        December
    }
}
