/*
 * Dialogue entry for an event, cached in SQLite by its string Id. Its option list is kept in the
 * strDialogueOption column as JSON, using the same string-plus-backing-field pattern as the chat
 * models.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using SQLite;

namespace CalvaZo
{
    public class Dialogue
    {
        [PrimaryKey]
        public string Id { get; set; }
        public int EventId { get; set; }
        public int EventFeatureId { get; set; }
        public string Title { get; set; }
        public int PostType { get; set; }
        public string Description { get; set; }
        public bool ShowAnsInPhone { get; set; }
        public bool SendPushWhenPublishing { get; set; }

        [JsonIgnore]
        public string strDialogueOption { get; set; }

        [JsonProperty]
        [Ignore]
        public List<DialogueOption> DialogueOptions
        {
            get
            {
                // A set string wins over the field and is deserialized on every read, so adding to
                // the returned list does not change the stored options.
                if (!string.IsNullOrWhiteSpace(strDialogueOption))
                {
                    return strDialogueOption.Deserialize<List<DialogueOption>>();
                }
                return _DialogueOption;
            }
            set
            {
                // Assigning null stores the text null, which is not blank, so later reads
                // deserialize it back to null.
                strDialogueOption = JsonConvert.SerializeObject(value);
                _DialogueOption = value;
            }
        }
        private List<DialogueOption> _DialogueOption;
        public string CreatedDate { get; set; }
        public string UpdatedDate { get; set; }
        public string DeletedDate { get; set; }
        public bool IsDeleted { get; set; }
    }

    public class DialogueOption
    {
        public string Id { get; set; }
        public string DialogueId { get; set; }
        public string OptionText { get; set; }
        public bool IsDeleted { get; set; }

        [Ignore]
        public bool IsRightAns { get; set; }
    }
}
