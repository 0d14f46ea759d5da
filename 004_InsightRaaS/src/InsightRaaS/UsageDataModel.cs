/*
 * Data-contract shapes for a usage reply: a user id, plus one service's name, current usage, free
 * and subscription quotas, service and subscription types, level, status and units. Every value is
 * a string, so no numeric parsing or validation happens here.
 */
using Autodesk.Revit;
using System.Runtime.Serialization;

namespace InsightRaaS
{
    [DataContract]
    public class UsageResponseXML
    {
        [DataMember]
        public string UserId { get; set; }
    }

    [DataContract]
    public class UsageXML
    {
        [DataMember]
        public string ServiceName { get; set; }
        [DataMember]
        public string CurrentUsage { get; set; }
        [DataMember]
        public string FreeQuota { get; set; }
        [DataMember]
        public string SubscriptionQuota { get; set; }
        [DataMember]
        public string ServiceType { get; set; }
        [DataMember]
        public string SubscriptionType { get; set; }
        [DataMember]
        public string ServiceLevel { get; set; }
        [DataMember]
        public string ServiceStatus { get; set; }
        [DataMember]
        public string Units { get; set; }

    }
}
