/*
 * Named analytics event with a dictionary of extra key-value data.
 */
using System.Collections.Generic;

namespace GuildQuestAnalytics
{
    public struct AnalyticEvent
    {
        public string label;
        public Dictionary<string, object> additionalInformation;

        /// <summary>
        /// The parameterless struct default leaves additionalInformation null, so events must be
        /// built with this constructor.
        /// </summary>
        public AnalyticEvent(string label)
        {
            this.label = label;
            additionalInformation = new Dictionary<string, object>();
        }

        public void AddInformation(string label, object value)
        {
            // Dictionary.Add throws if the same label is added twice.
            additionalInformation.Add(label, value);
        }
    }
}
