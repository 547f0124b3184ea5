namespace CalvaZo.Android
{
	/// <summary>
	/// A text answer to a dialogue, handed as JSON to the app that handles dialogue actions.
	/// </summary>
	public class DialogueAction
	{
		public DialogueAction(Dialogue dialogue)
		{
			DialogueId = dialogue.Id;
		}

		public string DialogueId { get; set; }
		public string Text { get; set; }
	}
}
