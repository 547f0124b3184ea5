/*
 * Registers and deregisters the device with the account API. Both methods serialize a
 * RegisterDevice object to JSON and send it through the base service save call, to the "RegDevice"
 * or "DeRegDevice" path. Each returns the reply's Result as text.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CalvaZo
{ 
	public class RegisterDeviceService : BaseService<RegisterDevice>
	{ 		
		public RegisterDeviceService() : base()
		{	
		}
		public override string ServiceName
		{
			get
			{ 
				return "mAccount/";
			}
		}
		public async Task<string> RegisterDevice(RegisterDevice objRegisterDevice)
		{
			JResponse response = null;
			try
			{
				// Serializing and then parsing turns the object into a JObject keyed by its
				// property names.
				response = await SaveAsync(JObject.Parse(JsonConvert.SerializeObject(objRegisterDevice)), "RegDevice",false);
			}
			catch (Exception ex) {
				Utility.ExceptionHandler("RegisterDeviceService", "RegisterDevice",ex);
			}
			// Returns null when the call throws or when the reply or its Result is null.
			return response?.Result?.ToString();
		}

		public async Task<string> DeRegisterDevice(RegisterDevice objRegisterDevice)
		{
			JResponse response = null;
			try
			{
				response = await SaveAsync(JObject.Parse(JsonConvert.SerializeObject(objRegisterDevice)), "DeRegDevice",false);
			}
			catch (Exception ex) {
				// Failures are logged under this method's name and leave the response null.
				Utility.ExceptionHandler("RegisterDeviceService", "DeRegisterDevice",ex);
			}
			return response?.Result?.ToString();
		}
	}
}
