/*
 * Defines two kinds of chat detail entry: a message or a date.
 */
using Android.Graphics;
using SQLite;
using Newtonsoft.Json;

namespace CalvaZo.Android
{
    public enum ChatDetailType
    {
        Message,
        Date
    }


}
