/*
 * Names device platforms and the kinds of content a chat entry holds.
 */
using Android.Graphics;
using SQLite;
using Android.Widget;
using Newtonsoft.Json;

namespace CalvaZo
{
	public enum DeviceType
	{
		Android,
		IOS
	}

	public enum ChatType
	{
		Text,
		Photo,
		Smiley
	}


}
