/*
 * Constants for database page sizes, page header sizes and format version numbers, one name per
 * Exchange release.
 */
namespace EdbEngine
{
	internal enum PageSize
	{
        EXCHANGE2003 = 4096,
        EXCHANGE2007 = 8192,
        EXCHANGE2010_16K = 16384,
        EXCHANGE2010_32K = 32768,
        /// <summary>
        /// Shares 32768 with EXCHANGE2010_32K, so turning 32768 back into a name cannot tell the
        /// two apart.
        /// </summary>
        EXCHANGE2013 = 32768
	}

	internal enum PageHeadSize
	{
		Exchange2003 = 40,
		Exchange2007 = 40,
		Exchange2010 = 80,
		Exchange2013 = 80
		
	}

	internal enum FormatVersion
	{
        EXCHANGE2003 = 11,
        EXCHANGE2007 = 12,
        EXCHANGE2010 = 17,
        EXCHANGE2013 = 20,
        EXCHANGE2016 = 0x3c
	}
}
