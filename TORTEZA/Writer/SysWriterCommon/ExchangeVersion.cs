/*
 * Exchange server generations that ExchangeUserCredentials.ExchangeVersion can name, in
 * declaration order.
 */
namespace TORTEZA.Writer.SysWriterCommon
{
    public enum ExchangeVersion
    {
        Exchange2003,
        Exchange2007,
        Exchange2010,
        Exchange2013,
        Exchange2016
    }
}
