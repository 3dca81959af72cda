/*
 * Handler signature for progress reports that carry one integer percentage.
 */
namespace TORTEZA.Reader
{
    public delegate void UpdatePercentage(int p_iPercentage);
}
