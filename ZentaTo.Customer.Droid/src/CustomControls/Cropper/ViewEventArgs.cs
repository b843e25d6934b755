/*
 * Carries an event name plus an index, a description or an object; each constructor sets only its
 * own fields, so the rest keep null or 0.
 */
using System;

namespace ZentaTo.Customer.Droid.CustomControls.Cropper
{
    public class ViewEventArgs : EventArgs
    {
        public readonly string EventName;
        public readonly int EventIndex;
        public readonly string EventDesc;
        public readonly object CastObject;

        public ViewEventArgs(string eventName, int eventIndex) 
        {
            EventName = eventName;
            EventIndex = eventIndex;
        }

        public ViewEventArgs(string eventName, object castObject)
        {
            EventName = eventName;
            CastObject = castObject;
        }

        public ViewEventArgs(string eventName, int eventIndex, string desc) 
        {
            EventName = eventName;
            EventIndex = eventIndex;
            EventDesc = desc;
        }
    }
}
