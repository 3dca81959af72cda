using System;
using PrinoVex.Recovery.Edb;
using log4net;
using System.Runtime.CompilerServices;
using PrinoVex.Recovery;

namespace EdbEngine
{
    /// <summary>
    /// Links an attachment's unique id to its creation and modification times. Default values give
    /// DateTime.MinValue for both times and a null id.
    /// </summary>
    [Serializable]
    public struct AttachmentDateTimeMap
    {
       internal string  f_strAttachmentUniqueId;
       internal  DateTime f_dtCreationDateTime;
       internal DateTime f_dtModificationDateTime;
    }
    /// <summary>
    /// Enum to Specify Format Version.
    /// </summary>
    enum FormatVersion : int
    {
        /// <summary>
        /// Exchange 2003
        /// </summary>
        EXCHANGE2003 = 11,
        /// <summary>
        /// Exchange 2007
        /// </summary>
        EXCHANGE2007 = 12,
        /// <summary>
        /// Exchange 2010
        /// </summary>
        EXCHANGE2010 = 17,
        /// <summary>
        /// Exchange 2013
        /// </summary>
        EXCHANGE2013 = 20,
        /// <summary>
        /// Exchange 2016
        /// </summary>
        EXCHANGE2016 = 0x3c
    }
    /// <summary>
    /// Enum to Specify Page Size based on version.
    /// </summary>
    enum PageSize : int
    {
        /// <summary>
        /// Exchange 2003 Page Size
        /// </summary>
        EXCHANGE2003 = 4096,
        /// <summary>
        /// Exchange 2007 Page Size
        /// </summary>
        EXCHANGE2007 = 8192,
        /// <summary>
        /// Exchange 2010 Page Size for Database having 16K Page Size
        /// </summary>
        EXCHANGE2010_16K = 16384,
        /// <summary>
        /// Exchange 2010 Page Size for Database having 32K Page Size
        /// </summary>
        EXCHANGE2010_32K = 32768,
        /// <summary>
        /// Exchange 2013 Page Size
        /// </summary>
        EXCHANGE2013 = 32768,
    }
    /// <summary>
    /// Enum for Page Head Size
    /// </summary>
    enum PageHeadSize : int
    {
        /// <summary>
        /// Exchange 2003 Page Head Size
        /// </summary>
        Exchange2003 = 40,
        /// <summary>
        /// Exchange 2007 Page Head Size
        /// </summary>
        Exchange2007 = 40,
        /// <summary>
        /// Exchange 2010 Page Head Size
        /// </summary>
        Exchange2010 = 80,
        /// <summary>
        /// Exchange 2013 Page Head Size
        /// </summary>
        Exchange2013 = 80
    }
}
