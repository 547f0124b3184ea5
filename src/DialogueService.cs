/*
 * Fetches dialogues for an event feature and posts a user's answer to one. GetAsync scopes its
 * request by the current event and the feature. DialogueResponse builds a JSON body and sends it
 * to the "/Response" path through the base service save call.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Threading.Tasks;


namespace CalvaZo
{
	public class DialogueService :BaseService<Dialogue>
	{
		public DialogueService()
		{
		}
		public override string ServiceName
		{
			get
			{ 
				return "mDialogue";
			}
		}
		public async Task<JResponse> GetAsync(int eventFeatureId,bool isTimeBasedApi=false)
		{
			JResponse results=null;
			try
			{
				var parameter=string.Format("?eventId={0}&eventFeatureId={1}",Utility.EventId,eventFeatureId);
				results=await GetAsync(parameter,true,eventFeatureId.ToString(),isTimeBasedApi);
			}
			catch (Exception ex) {
				Utility.ExceptionHandler("DialogueService", "GetAsync",ex);
			}
			return results;
		}
		public async Task<JResponse> DialogueResponse(string dialogueId,string text,string[] optionIds)
		{
			var result=new JResponse();
			// If SaveAsync throws, the caller still gets this non-null object carrying the error
			// message; if SaveAsync returns null, null is returned instead.
			result.ErrorMessage="Server Failed";
			try
			{
				var payload=new JObject();
				payload.Add("DialogueId",dialogueId);
				payload.Add("Text",text);
				// With no options, the OptionIds key is left out of the payload entirely rather
				// than sent as null.
				if(optionIds!=null)
					payload.Add("OptionIds",new JArray(optionIds));
			result=await SaveAsync(payload,"/Response",false);
			if(result!=null && result.Result!=null)
				return result;
			}
	catch (Exception ex) {
				Utility.ExceptionHandler("DialogueService", "DialogueResponse",ex);
			}
			return result;
		}
	}
}
