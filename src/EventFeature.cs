/*
 * A stored event feature row that holds a name in two languages; LocaleName picks the one to show,
 * and the other fields are kept as they come.
 */
using System;
using SQLite;

namespace CalvaZo
{
    public class EventFeature
    {
        [PrimaryKey]
        public int Id { get; set; }
        public string Name { get; set; }
        
        public string Name1 { get; set; }
      
        /// <summary>
        /// SQLite does not store this property. It returns Name1 only when Utility.IsSecondLanguage
        /// is set and Name1 is non-empty, and otherwise Name. For example, a null Name1 returns
        /// Name.
        /// </summary>
        [Ignore]
        public string LocaleName
        {
            get
            {
                if (Utility.IsSecondLanguage)
                {
                    if (!string.IsNullOrEmpty(Name1))
                        return Name1;
                    else
                        return Name;
                }
                else
                    return Name;
            }
        }
        public string IconClass { get; set; }
        public string CSSCode { get; set; }
        public string Url { get; set; }
        public string FeatureName { get; set; }
        public int Type { get; set; }
        public int FeatureId { get; set; }
        public int EventId { get; set; }
        public bool IsDeleted { get; set; }
        public int Sequence { get; set; }
    }
}
