/*
 * A distribution list item as a reader hands it out: the shared message fields plus the list's own
 * name, details, members and ID.
 */
using System;
using System.Collections;

namespace TORTEZA.DalvoNix
{
    [Serializable]
    public class DistListItem : GenericMessageItem
    {
        public string DLName { get; set; }
        public string Companies { get; set; }
        public string BillingInformation { get; set; }
        public string Mileage { get; set; }
        public string Department { get; set; }
        public string IMAddress { get; set; }
        public string Location { get; set; }
        public string Title { get; set; }
        public string FileAs { get; set; }
        /// <summary>
        /// An untyped list, null until set; MemberCount is a separate value and is not kept in step
        /// with it.
        /// </summary>
        public ArrayList Members { get; set; }
        public int MemberCount { get; set; }
        public DistributionListID DistList_ID { get; set; }
    }
}
