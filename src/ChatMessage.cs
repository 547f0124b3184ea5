/*
 * SQLite row holding one chat message, keyed by a string Id, with its thread id, text, sender flag
 * and creation time.
 */
using System;
using SQLite;

namespace CalvaZo
{
    public class ChatMessage
    {
        [PrimaryKey]
        public string Id { get; set; }
        public string MessageThreadId { get; set; }
        public string Message { get; set; }
        public bool IsMy { get; set; }
        public DateTime CreatedDate { get; set; }
    }
}
