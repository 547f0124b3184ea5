/*
 * Reminder choices whose values equal their delay in minutes; zero means none.
 */
using SQLite;
using Newtonsoft.Json;
using System.Net.NetworkInformation;

namespace CalvaZo
{
	public enum SessionReminder
	{
		NoReminder=0,
		After10Min=10,
		After30Min=30,
		After60Min=60

	}
}
