/*
 * Data for one chat list row: a date header or a message.
 */
namespace CalvaZo.Android
{
	using System;

	public class MessageDetail : Java.Lang.Object
	{
		public ChatDetailType Type { get; set; }
		public DateTime Date { get; set; }
		public ChatMessage MessageItem { get; set;}
	}
}
