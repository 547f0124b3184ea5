/*
 * Device registration payload that RegisterDeviceService serializes to JSON when it registers or
 * deregisters this device for a user.
 */
namespace CalvaZo
{
	public class RegisterDevice
	{
		public RegisterDevice()
		{
		}
		public string UserId { get; set; }

		public string DeviceToken { get; set; }

		public string UId { get; set; }

		public DeviceType DeviceType { get; set; }
		public string Make { get; set; }
		public string ServiceProvider { get; set; }
		public System.DateTime UTCTimeOffset { get; set; }
	}
}
