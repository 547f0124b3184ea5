/*
 * Chat thread model that travels as JSON and is cached in SQLite. Its nested UserTo and
 * LastChatDetail objects are stored as JSON strings in columns, while the object-typed properties
 * are ignored by SQLite and serialized by Json.NET. Each setter updates both the string and a
 * backing field, and each getter prefers the string.
 */
using System;
using Newtonsoft.Json;
using SQLite;

namespace CalvaZo
{
    public class ChatThread
    {
        [PrimaryKey]
        public string Id { get; set; }
        public string UserId { get; set; }

        [JsonIgnore]
        public string strUserTo { get; set; }

        [JsonProperty]
        [Ignore]
        public By UserTo {
            // When strUserTo is set, each read deserializes a new By, so changes to the returned
            // object are lost unless it is assigned back.
            get
            {
                if(!string.IsNullOrWhiteSpace(strUserTo))
                {
                    return strUserTo.Deserialize<By>();
                }
                return _UserTo;
            }
            set
            {
                // Reads value.UserId, so the setter needs a non-null By; it also keeps the UserId
                // column in step with the object.
                UserId = value.UserId;
                strUserTo = JsonConvert.SerializeObject(value);
                _UserTo = value;
            }
        }
            
        private By _UserTo;

        public DateTime LastMessageDate { get; set; }

        [JsonIgnore]
        public string strLastChatDetail { get; set; }

        [JsonProperty]
        [Ignore]
        public LastChatDetail LastChatDetail
        {
            get
            {
                if(!string.IsNullOrWhiteSpace(strLastChatDetail))
                {
                    return strLastChatDetail.Deserialize<LastChatDetail>();
                }
                return _LastChatDetail;
            }
            set
            {
                strLastChatDetail = JsonConvert.SerializeObject(value);
                _LastChatDetail = value;
            }
        }

        private LastChatDetail _LastChatDetail;
    }

    public class LastChatDetail
    {
        public string Id { get; set; }
        public string Message { get; set; }
        public string ChatThreadId { get; set; }
        public object ChatThread { get; set; }
        public DateTime CreatedDate { get; set; }
        public string CreatedBy { get; set; }
        public bool IsDeleted { get; set; }
    }
}
