/*
 * Data-contract root whose one member is serialized under the name ANS and is left out of the
 * output when it is null.
 */
namespace AppNotificationsClasses
{
    using System;
    using System.Runtime.Serialization;
    /// <summary>
    /// Used for Serializing App Notifications
    /// </summary>
    [Serializable]
    [DataContract]
        public class RootObject
        {
            [DataMember(EmitDefaultValue =false,Name ="ANS")]
            public AppNotificationS AppNotificationS { get; set; }
    }
}
