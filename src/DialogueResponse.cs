/*
 * Plain data object for an answer to a dialogue: free text plus a list of chosen option ids.
 */
using System.Collections.Generic;

namespace CalvaZo
{
    public class DialogueResponse
    {
        public string Id { get; set; }
        public string DialogueId { get; set; }
        public string Text { get; set; }
        public List<string> OptionIds { get; set; }
    }
}
