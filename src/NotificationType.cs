/*
 * Numbers notification and dialogue kinds from 1, so 0 names no member.
 */
namespace CalvaZo
{
    public enum NotificationType
    {
        Post = 1,
        Event = 2
    }

    public enum DialogueType
    {
        MultipleSelection = 1,
        SingleSelection = 2,
        Text = 3,
    }
}
